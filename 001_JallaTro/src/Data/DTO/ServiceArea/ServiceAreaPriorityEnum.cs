/*
 * Service area priorities: OnEvent is -1, then Info through OverrideAll are zero to three.
 */
namespace JallaTro.Data.DTO.ServiceArea
{
    public enum ServiceAreaPriorityEnum
    {
        OnEvent = -1,
        Info = 0,
        Warning = 1,
        Danger = 2,
        OverrideAll = 3,
    }
}
