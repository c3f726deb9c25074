/*
 * Route path modes: Dynamic is -1, Shortest 0, Fastest 1.
 */
namespace JallaTro.Data.DTO.Routing
{
    public enum PathMode
    {
        Dynamic = -1,
        Shortest = 0,
        Fastest = 1
    }
}
