/*
 * Functional road classes Frc0 to Frc7; each value equals its number.
 */
namespace JallaTro.Data.DTO.Routing
{
    public enum RFunctionalRoadClass
    {
        Frc0 = 0,
        Frc1 = 1,
        Frc2 = 2,
        Frc3 = 3,
        Frc4 = 4,
        Frc5 = 5,
        Frc6 = 6,
        Frc7 = 7
    }
}
