/*
 * Holds a small copyable record of one timeline colour segment, and a screen that lists the same
 * grouped content items as the dashboard.
 */
using System.Collections;
using System.Collections.Generic;
using Caliburn.Micro;
using JallaTro.Account.Publishing;
using JallaTro.ViewModels.Content;
using Lanvatec.AppXam.Pages;


namespace JallaTro.ViewModels
{
    public class NaPotiTimelineColorData
    {
        public float Start { get; set; }
        public float Length { get; set; }
        public Xamarin.Forms.Color Color { get; set; }

        /// <summary>
        /// Returns a new instance with the same start, length and colour, so changing the copy
        /// leaves the source unchanged.
        /// </summary>
        public NaPotiTimelineColorData Copy()
        {
	        return new NaPotiTimelineColorData()
	        {
		        Start = Start,
		        Length = Length,
		        Color = Color
	        };
        }
    }
    public class HomeViewModel : RScreenList<IEnumerable<ContentViewModel>>
    {
        public HomeViewModel(IEventAggregator eventAggregator) : base(eventAggregator) { }

        protected override IEnumerable<IEnumerable<ContentViewModel>> GetItems()
        {
	        return Init.HomeViewModelList();
        }

        public void Handle(LoggedInStatusChangeData msg)
        {
	        
        }
    }
}
