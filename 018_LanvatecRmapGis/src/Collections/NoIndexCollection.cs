/*
 * Enumerating this collection delegates to Query with All2d, the envelope spanning the entire
 * finite 2D range, and the non-generic enumerator forwards to the generic one.
 */
using System.Collections;
using System.Collections.Generic;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Collections
{
    public partial class NoIndexCollection<T> : IREnvelopeIndexedCollection<T> where T: IREnveloped
    {
        public IEnumerator<T> GetEnumerator()
        {
            return Query(REnvelope.All2d).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
