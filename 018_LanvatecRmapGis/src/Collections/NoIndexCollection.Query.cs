/*
 * Keeps items in a plain list and answers an envelope query by testing every item lazily, so cost
 * grows with the item count.
 */
using System.Collections.Generic;
using System.Linq;
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Collections
{
    public partial class NoIndexCollection<T>
    {
        private readonly List<T> _items = new List<T>();

        public void Add(T item)
        {
            _items.Add(item);
        }

        public IEnumerable<T> Query(IREnvelope envelope)
        {
            return _items.Where(item => envelope.Overlaps(item.GetEnvelope()));
        }
    }
}
