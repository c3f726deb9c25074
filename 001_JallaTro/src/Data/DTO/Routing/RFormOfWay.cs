/*
 * Form-of-way categories for roads, numbered zero to seven, with Undefined at zero and Other last.
 */
namespace JallaTro.Data.DTO.Routing
{
    public enum RFormOfWay
    {
        Undefined = 0,
        Motorway = 1,
        MultipleCarriageWay = 2,
        SingleCarriageWay = 3,
        Roundabout = 4,
        TrafficSquare = 5,
        SlipRoad = 6,
        Other = 7
    }
}
