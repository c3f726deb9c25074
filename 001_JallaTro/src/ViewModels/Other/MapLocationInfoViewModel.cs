/*
 * Exposes bindable title, description, colour, spinner and separator values for a map location
 * info overlay. The values are copied from a MapLocationInfoData whenever a different, non-null
 * Parameter is assigned. Assigning null changes nothing, so the previous values stay visible.
 */
using Caliburn.Micro;
using JallaTro.Data.DTO;
using Xamarin.Forms;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Pages;

namespace JallaTro.ViewModels.Other
{
    public class MapLocationInfoViewModel : RScreen, IMapInfoOverlayContent
    {
		private MapLocationInfoData parameter;
		public MapLocationInfoData Parameter
		{
			get => parameter;
			set
			{
				// OnParameterSet runs only when the value changed and is not null, because it
				// dereferences the field.
				if (Set(ref parameter, value) && value != null)
				{
					OnParameterSet();
				}
			}
		}

		/// <summary>
		/// This is a plain auto-property without Set, so bindings are not notified when it changes.
		/// </summary>
		public bool IsLoading { get; set; }

		/// <summary>
		/// Part of IMapInfoOverlayContent; this overlay always reports no size limit.
		/// </summary>
		public bool HasSizeLimit => false;

		private string _icon;
		public string Icon
		{
			get => _icon;
			set => Set(ref _icon, value);
		}

		private DtLabelNames titleIcon;
		public DtLabelNames TitleIcon
		{
			get => titleIcon;
			set => Set(ref titleIcon, value);
		}

		private bool titleIconVisible;
		public bool TitleIconVisible
		{
			get => titleIconVisible;
			set => Set(ref titleIconVisible, value);
		}

		private string title;
		public string Title
		{
			get => title;
			set => Set(ref title, value);
		}

		private string subtitle;
		public string Subtitle
		{
			get => subtitle;
			set => Set(ref subtitle, value);
		}

		private Color titleColor;
		public Color TitleColor
		{
			get => titleColor;
			set => Set(ref titleColor, value);
		}

		private bool spinnerVisible;
		public bool SpinnerVisible
		{
			get => spinnerVisible;
			set => Set(ref spinnerVisible, value);
		}

		private string description;
		public string Description
		{
			get => description;
			set => Set(ref description, value);
		}

		private Color descriptionColor;
		public Color DescriptionColor
		{
			get => descriptionColor;
			set => Set(ref descriptionColor, value);
		}

		private bool titleDescriptionSeparatorVisible;
		public bool TitleDescriptionSeparatorVisible
		{
			get => titleDescriptionSeparatorVisible;
			set => Set(ref titleDescriptionSeparatorVisible, value);
		}

		private bool buttonsSeparatorVisible;
		public bool ButtonsSeparatorVisible
		{
			get => buttonsSeparatorVisible;
			set => Set(ref buttonsSeparatorVisible, value);
		}

		public MapLocationInfoViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

		void OnParameterSet()
		{
			TitleIcon = parameter.TitleIcon;
			// The icon is shown only when TitleIcon differs from default(DtLabelNames).
			TitleIconVisible = parameter.TitleIcon != default;
			Title = parameter.Title;
			TitleColor = parameter.TitleColor;
			SpinnerVisible = parameter.SpinnerVisible;
			Description = parameter.Description;
			DescriptionColor = parameter.DescriptionColor;
			TitleDescriptionSeparatorVisible = parameter.TitleDescriptionSeparator;
			// The separator above the buttons needs both a non-blank description and at least one
			// button. A null ButtonsData hides it.
			ButtonsSeparatorVisible = !string.IsNullOrWhiteSpace(parameter.Description) && parameter.ButtonsData != null && parameter.ButtonsData.Count > 0;
		}
	}
}
