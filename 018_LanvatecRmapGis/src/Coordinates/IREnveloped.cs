/*
 * Implemented by anything that can report its bounding envelope.
 */
namespace Lanvatec.Rmap.Gis.Coordinates
{
    public interface IREnveloped
    {
        IREnvelope GetEnvelope();
    }
}
