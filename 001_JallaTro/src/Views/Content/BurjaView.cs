using JallaTro.Abstract;

namespace JallaTro.Views.Content
{
    //one separate view for each case
    public class BurjaView : ListContentView
    {
        /// <summary>
        /// ListContentView supplies all layout and behavior; this type adds nothing.
        /// </summary>
        public BurjaView() : base()
        {
            
        }
    }
}
