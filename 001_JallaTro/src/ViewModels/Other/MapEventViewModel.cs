/*
 * Turns a MapEventData into bindable values for a map event card. Assigning a changed Parameter
 * runs ShowMapEvent, which fills the icon, location label, bold distance span, closure text, delay
 * badge, background colour and the "zastoj" flag in one pass. The helper methods read Parameter
 * directly. OnEvent switches the card to approximate distances, drops the delay badge and uses the
 * orange line colour.
 */
using System;
using Xamarin.Forms;
using JallaTro.Data.DTO.MapEvents;
using JallaTro.Data.DTO.ServiceArea;
using JallaTro.Extensions;
using JallaTro.Localization.Manager;
using JallaTro.ViewModels;
using JallaTro.Views.Other;
using JallaTro.Resources;
using Caliburn.Micro;
using IoC = Caliburn.Micro.IoC;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.Controls;

namespace JallaTro.ViewModels.Other
{
    public class MapEventViewModel : RScreen
    {
		private readonly ResourcesManager _resourcesManager;
		private MapEventData parameter;
		public MapEventData Parameter
		{
			get => parameter;
			set
			{
				// Set returns true only when the reference differs. Reassigning the same instance
				// after changing its fields does not refresh the card.
				if (Set(ref parameter , value))
				{
					ShowMapEvent();
				}
			}
		}

		private ImageSource icon;
		public ImageSource Icon
		{
			get => icon;
			set => Set(ref icon, value);
		}

		private string locationString;
		public string LocationString
		{
			get => locationString;
			set => Set(ref locationString, value);
		}

		private string description;
		public string Description
		{
			get => description;
			set => Set(ref description, value);
		}

		private FormattedString distanceFormattedText;
		public FormattedString DistanceFormattedText
		{
			get => distanceFormattedText;
			set => Set(ref distanceFormattedText, value);
		}

		private Badge delay;
		public Badge Delay
		{
			get => delay;
			set => Set(ref delay, value);
		}

		private Color eventBackgroundColor;
		public Color EventBackgroundColor
		{
			get => eventBackgroundColor;
			set => Set(ref eventBackgroundColor, value);
		}

		private bool showRazvsrcanje;
		public bool ShowRazvsrcanje
		{
			get => showRazvsrcanje;
			set => Set(ref showRazvsrcanje, value);
		}

		public MapEventViewModel(IEventAggregator eventAggregator, ResourcesManager resourcesManager) : base(eventAggregator)
		{
			_resourcesManager = resourcesManager;
		}

		private void ShowMapEvent()
		{
			// With a null Parameter, every display property keeps its previous value.
			if (Parameter == null)
				return;

			Icon = new FileImageSource
			{
				File = Parameter.UiIcon
			};

			// OnEvent is checked first. NavigationActive is compared with == true, so only a true
			// value selects "InDistance"; anything else gives "InArea".
			if (Parameter.OnEvent)
			{
				LocationString = LocalizationManager.Localize("RemainingDistance_MapEvent");
			}
			else if (Parameter.NavigationActive == true)
			{
				LocationString = LocalizationManager.Localize("InDistance");
			}
			else
			{
				LocationString = LocalizationManager.Localize("InArea");
			}


			DistanceFormattedText = new FormattedString();
			DistanceFormattedText.Spans.Add(new Span()
			{
				Text = FormatDistanceString(),
				ForegroundColor = _resourcesManager.BackgroundColor,
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
			});

			Description = FormatDescription();
			Delay = GetDelay();
			EventBackgroundColor = GetEventColor();
			// This is an exact, case-sensitive match against the type string.
			ShowRazvsrcanje = Parameter.Type == "zastoj";
		}

		private string FormatDistanceString()
		{
			if (Parameter != null)
			{
				if (Parameter.Distance.HasValue)
				{
					var approximatePrefix = Parameter.OnEvent ? "~" : "";
					var distance = Parameter.Distance.Value;

					// Distances below 950 are rounded to the nearest 100 m with Math.Round's
					// default midpoint-to-even rule. For example, 420 becomes 400 m, 250 becomes
					// 200 m, and 40 rounds to 0, which gives "<100 m" with no "~" prefix.
					if (distance < 950) //~ do zaokroževanja na 100m
					{
					var _distance = Math.Round(distance / 100) * 100;

					if (_distance == 0)
						return "<100 m";

					return $"{approximatePrefix}{_distance} m";
					}
					else if (Parameter.OnEvent)
					{
						return $"{approximatePrefix}{distance / 1000:0.0} km";
					}
					else if (distance < 100000) //Pod 100 km
					{
						// For example, 12345 gives 24.69, which rounds to 25, then 12500, then
						// 12.5 km. 960 gives "1 km" because whole values print without a decimal.
						return $"{approximatePrefix}{Math.Round(Math.Round(distance / 500) * 500 / 1000, 1)} km"; //Zaokroženo na 500m nato na km na eno decimalno
					}
					else //Nad 100km
					{
						// For example, 123456 becomes "123 km".
						return $"{approximatePrefix}{Math.Round(distance / 1000)} km"; //Zaokroženo na km
					}
				}
			}
			// Reached when Parameter is null or Distance has no value.
			return "N/A"; //Če ninma razdalje
		}

		private string FormatDescription()
		{
			return Parameter != null && Parameter.IsRoadClosed ? LocalizationManager.Localize("PopolnaZapora") : string.Empty;
		}

		private Badge GetDelay()
		{
			// There is no null check here. This relies on ShowMapEvent having already returned for
			// a null Parameter.
			if (Parameter.OnEvent)
			{
				return null;
			}

			if (!string.IsNullOrWhiteSpace(Parameter.Delay))
			{
				// The badge built by GetDelayBadge is restyled in place with the card's colours
				// and a small font.
				var delayBadge = Parameter.Delay.GetDelayBadge();
				delayBadge.BackgroundColor = _resourcesManager.BackgroundColor;
				delayBadge.TextColor = _resourcesManager.ColorSYRETECBlue;
				delayBadge.TextSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				return delayBadge;
			}

			return null;

		}

		private Color GetEventColor()
		{
			if (Parameter == null)
			{
				return _resourcesManager.ColorBlue;
			}

			if (Parameter.OnEvent)
			{
				var color = IoC.Get<ResourcesManager>().ColorOrangeLineEvent;
				return color;
			}

			// Priority is mapped to a colour through the ToColor extension.
			return Parameter.Priority.ToColor();
		}
	}
}
