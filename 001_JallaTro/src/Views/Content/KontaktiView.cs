/*
 * A ListContentView subclass whose empty constructor adds no behavior of its own.
 */
using JallaTro.Abstract;


namespace JallaTro.Views.Content
{
    public class KontaktiView : ListContentView
    {
        public KontaktiView()
        {
        }
    }
}
