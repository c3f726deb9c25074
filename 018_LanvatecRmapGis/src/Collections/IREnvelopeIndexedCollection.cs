/*
 * A collection of enveloped items, enumerable in full or queried by an envelope.
 */
using System.Collections.Generic;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Collections
{
    public interface IREnvelopeIndexedCollection<T> : IEnumerable<T> where T : IREnveloped
    {
        IEnumerable<T> Query(IREnvelope envelope);
    }
}
