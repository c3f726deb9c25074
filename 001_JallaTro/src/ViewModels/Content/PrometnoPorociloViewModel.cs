/*
 * Shows a traffic report as a list of titled sections and controls audio playback of that report.
 * Activation and pull-to-refresh publish LoadData<Porocilo> requests. The NewData<Porocilo>
 * handler converts the payload, assigns PrometnoPorocilo on the UI thread and refreshes the title.
 * Assigning PrometnoPorocilo turns each non-blank content category into a PrometnoPorociloSection,
 * sorts the sections and replaces Items. Player Status messages switch the loading flag and the
 * play/stop icon, and the Play command reads that icon to decide whether to publish PlayPorocilo
 * or Stop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Audio;
using JallaTro.Converters;
using JallaTro.Data.Types;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Content
{
	public class PrometnoPorociloViewModel : RScreenList<PrometnoPorociloSection>, IHandleWithTask<NewData<Porocilo>>, IHandle, IHandle<Status>
	{
		private readonly Html2FormattedString html2FormattedString = new Html2FormattedString();

		private readonly ResourcesManager _resourcesManager;

		private bool isRefreshing;

		private bool _playLoading;

		/// <summary>
		/// Starts as the play icon. Handle(Status) switches it between play and stop, and the Play
		/// command reads it to choose what to publish.
		/// </summary>
		private FileImageSource _playIcon = play;

		private bool _isVisible;

		private Porocilo prometnoPorocilo;

		private string _lastModifiedDate;

		private string _lastModifiedTimeOfDay;

		private NewData<Porocilo> lastPorociloMessage;

		public bool IsRefreshing
		{
			get
			{
				return isRefreshing;
			}
			set
			{
				Set(ref isRefreshing, value, "IsRefreshing");
			}
		}

		/// <summary>
		/// A new Command is built on each read. IsRefreshing is set here and cleared only when the
		/// NewData handler runs, so the indicator stays on until data arrives.
		/// </summary>
		public ICommand RefreshCommand
		{
			get
			{
				return new Command(delegate()
				{
					IsRefreshing = true;
					_eventAggregator.PublishOnBackgroundThread(new LoadData<Porocilo>
					{
						Refresh = true
					});
				});
			}
		}

		public ICommand Play
		{
			get
			{
				return new Command(delegate()
				{
					// Does nothing while no report is loaded or while the player is still loading.
					if (PrometnoPorocilo != null && !PlayLoading)
					{
						// play builds a new FileImageSource on every read, so the icon is compared
						// by file name and not by reference. A play icon means nothing is playing,
						// so playback is requested; otherwise Stop is published.
						if (PlayIcon.File == play.File)
						{
							_eventAggregator.PublishOnBackgroundThread(new PlayPorocilo(PrometnoPorocilo));
						}
						else
						{
							_eventAggregator.PublishOnBackgroundThread(new Stop());
						}
					}
				});
			}
		}

		public bool PlayLoading
		{
			get
			{
				return _playLoading;
			}
			set
			{
				Set(ref _playLoading, value, "PlayLoading");
			}
		}

		/// <summary>
		/// Picks the dark or light asset from the theme the app requests at the moment of each
		/// read.
		/// </summary>
		private static FileImageSource play => new FileImageSource
		{
			File = string.Format("btn_play_{0}", (Application.Current.RequestedTheme == OSAppTheme.Dark) ? "dark" : "light")
		};

		private static FileImageSource stop => new FileImageSource
		{
			File = string.Format("btn_stop_{0}", (Application.Current.RequestedTheme == OSAppTheme.Dark) ? "dark" : "light")
		};

		public FileImageSource PlayIcon
		{
			get
			{
				return _playIcon;
			}
			set
			{
				Set(ref _playIcon, value, "PlayIcon");
			}
		}

		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				Set(ref _isVisible, value, "IsVisible");
			}
		}

		public Porocilo PrometnoPorocilo
		{
			get
			{
				return prometnoPorocilo;
			}
			set
			{
				// Set returns false when the value is unchanged, and then the sections are not
				// rebuilt.
				if (!Set(ref prometnoPorocilo, value, "PrometnoPorocilo"))
				{
					return;
				}
				Color colorSYRETECBlue = _resourcesManager.ColorSYRETECBlue;
				Color colorRed = _resourcesManager.ColorRed;
				List<PrometnoPorociloSection> list = new List<PrometnoPorociloSection>();
				// Each category with non-blank content becomes one section. Blank or
				// whitespace-only content adds nothing.
				if (!string.IsNullOrWhiteSpace(value.ContentPomembnoSLO))
				{
					// Only this section has a red title, a red icon and a red border. Its
					// initializer overrides the blue icon color that the section constructor sets.
					list.Add(new PrometnoPorociloSection
					{
						Sort = (value.SortPomembnoSLO ?? 9999),
						Title = value.TitlePomembnoSLO,
						Icon = DtLabelNames.IconInfo,
						Content = html2FormattedString.Convert(value.ContentPomembnoSLO, null, null, null) as FormattedString,
						TitleColor = colorRed,
						TitleFontAttributes = FontAttributes.Bold,
						IconColor = colorRed,
						BorderColor = colorRed
					});
				}
				if (!string.IsNullOrWhiteSpace(value.ContentNesreceSLO))
				{
					list.Add(new PrometnoPorociloSection
					{
						Sort = (value.SortNesreceSLO ?? 9999),
						Title = value.TitleNesreceSLO,
						Icon = DtLabelNames.IconWarning,
						Content = html2FormattedString.Convert(value.ContentNesreceSLO, null, null, null) as FormattedString,
						TitleColor = colorSYRETECBlue,
						TitleFontAttributes = FontAttributes.Bold
					});
				}
				if (!string.IsNullOrWhiteSpace(value.ContentZastojiSLO))
				{
					list.Add(new PrometnoPorociloSection
					{
						Sort = (value.SortZastojiSLO ?? 9999),
						Title = value.TitleZastojiSLO,
						Icon = DtLabelNames.IconTraffic,
						Content = html2FormattedString.Convert(value.ContentZastojiSLO, null, null, null) as FormattedString,
						TitleColor = colorSYRETECBlue,
						TitleFontAttributes = FontAttributes.Bold
					});
				}
				if (!string.IsNullOrWhiteSpace(value.ContentVremeSLO))
				{
					list.Add(new PrometnoPorociloSection
					{
						Sort = (value.SortVremeSLO ?? 9999),
						Title = value.TitleVremeSLO,
						Icon = DtLabelNames.IconInfo,
						Content = html2FormattedString.Convert(value.ContentVremeSLO, null, null, null) as FormattedString,
						TitleColor = colorSYRETECBlue,
						TitleFontAttributes = FontAttributes.Bold
					});
				}
				if (!string.IsNullOrWhiteSpace(value.ContentOvireSLO))
				{
					list.Add(new PrometnoPorociloSection
					{
						Sort = (value.SortOvireSLO ?? 9999),
						Title = value.TitleOvireSLO,
						Icon = DtLabelNames.IconInfo,
						Content = html2FormattedString.Convert(value.ContentOvireSLO, null, null, null) as FormattedString,
						TitleColor = colorSYRETECBlue,
						TitleFontAttributes = FontAttributes.Bold
					});
				}
				if (!string.IsNullOrWhiteSpace(value.ContentDeloNaCestiSLO))
				{
					list.Add(new PrometnoPorociloSection
					{
						Sort = (value.SortDeloNaCestiSLO ?? 9999),
						Title = value.TitleDeloNaCestiSLO,
						Icon = DtLabelNames.IconTools,
						Content = html2FormattedString.Convert(value.ContentDeloNaCestiSLO, null, null, null) as FormattedString,
						TitleColor = colorSYRETECBlue,
						TitleFontAttributes = FontAttributes.Bold
					});
				}
				if (!string.IsNullOrWhiteSpace(value.ContentOpozorilaSLO))
				{
					list.Add(new PrometnoPorociloSection
					{
						Sort = (value.SortOpozorilaSLO ?? 9999),
						Title = value.TitleOpozorilaSLO,
						Icon = DtLabelNames.IconInfo,
						Content = html2FormattedString.Convert(value.ContentOpozorilaSLO, null, null, null) as FormattedString,
						TitleColor = colorSYRETECBlue,
						TitleFontAttributes = FontAttributes.Bold
					});
				}
				if (!string.IsNullOrWhiteSpace(value.ContentMednarodneInformacijeSLO))
				{
					list.Add(new PrometnoPorociloSection
					{
						Sort = (value.SortMednarodneInformacijeSLO ?? 9999),
						Title = value.TitleMednarodneInformacijeSLO,
						Icon = DtLabelNames.IconEurope,
						Content = html2FormattedString.Convert(value.ContentMednarodneInformacijeSLO, null, null, null) as FormattedString,
						TitleColor = colorSYRETECBlue,
						TitleFontAttributes = FontAttributes.Bold
					});
				}
				if (!string.IsNullOrWhiteSpace(value.ContentSplosnoSLO))
				{
					list.Add(new PrometnoPorociloSection
					{
						Sort = (value.SortSplosnoSLO ?? 9999),
						Title = value.TitleSplosnoSLO,
						Icon = DtLabelNames.IconInfo,
						Content = html2FormattedString.Convert(value.ContentSplosnoSLO, null, null, null) as FormattedString,
						TitleColor = colorSYRETECBlue,
						TitleFontAttributes = FontAttributes.Bold
					});
				}
				// orderby is a stable sort, so sections with equal Sort keep the order in which
				// they were added. For example, two sections without a key both get 9999 and stay
				// in that order. The whole collection is replaced, not edited.
				base.Items = new ObservableCollection<PrometnoPorociloSection>(from x in list
					orderby x.Sort
					select x);
			}
		}

		public string LastModifiedDate
		{
			get
			{
				return _lastModifiedDate;
			}
			set
			{
				Set(ref _lastModifiedDate, value, "LastModifiedDate");
			}
		}

		public string LastModifiedTimeOfDay
		{
			get
			{
				return _lastModifiedTimeOfDay;
			}
			set
			{
				Set(ref _lastModifiedTimeOfDay, value, "LastModifiedTimeOfDay");
			}
		}

		public PrometnoPorociloViewModel(IEventAggregator eventAggregator, ResourcesManager resourcesManager)
			: base(eventAggregator, LocalizationManager.Localize("Content_PrometnoPorocilo"))
		{
			_resourcesManager = resourcesManager;
		}

		/// <summary>
		/// Each activation requests the report without Refresh and shows the refresh indicator
		/// until the NewData handler clears it. It also asks for the map button to be shown.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
			IsRefreshing = true;
			_eventAggregator.PublishOnBackgroundThread(new LoadData<Porocilo>());
			_eventAggregator.PublishOnBackgroundThread(new MessageActivateMapButton());
		}

		/// <summary>
		/// When the last message carries a modification time, the date and time fields are filled
		/// and the title gets the localized name plus the local short time. Otherwise both fields
		/// are emptied and the title is just the name.
		/// </summary>
		protected override void UpdateDisplayName()
		{
			if (lastPorociloMessage != null && lastPorociloMessage.LastModified.HasValue)
			{
				DateTime value = lastPorociloMessage.LastModified.Value.LocalDateTime;
				LastModifiedDate = value.ToShortDateString();
				// value is already local time, so ToLocalTime leaves it unchanged.
				LastModifiedTimeOfDay = value.ToLocalTime().ToShortTimeString();
				base.DisplayName = string.Format("{0} {1:t}", LocalizationManager.Localize("Content_PrometnoPorocilo"), lastPorociloMessage.LastModified?.ToLocalTime());
			}
			else
			{
				base.DisplayName = LocalizationManager.Localize("Content_PrometnoPorocilo");
				LastModifiedDate = string.Empty;
				LastModifiedTimeOfDay = string.Empty;
			}
		}

		/// <summary>
		/// Stores the message first so UpdateDisplayName can read its timestamp. The payload is
		/// converted on the calling thread, and the bound properties are changed only on the UI
		/// thread. IsVisible is false when the converted report is empty.
		/// </summary>
		public async Task Handle(NewData<Porocilo> message)
		{
			lastPorociloMessage = message;
			Porocilo prometnoPorocilo = Porocilo.GetDataPorocilo(message.Data);
			await Execute.OnUIThreadAsync(delegate
			{
				IsVisible = prometnoPorocilo.IsEmpty() == false;
				PrometnoPorocilo = prometnoPorocilo;
				IsRefreshing = false;
				UpdateDisplayName();
			});
		}

		/// <summary>
		/// Loading only sets PlayLoading and leaves the icon as it is. Any other status clears
		/// PlayLoading and shows stop while playing, play otherwise.
		/// </summary>
		public void Handle(Status msg)
		{
			if (msg.PlayerStatus == AudioStatus.Loading)
			{
				PlayLoading = true;
				return;
			}
			PlayLoading = false;
			bool isPlaying = msg.PlayerStatus == AudioStatus.Playing;
			PlayIcon = (isPlaying ? stop : play);
		}
	}
	public class PrometnoPorociloSection
	{
		public int Sort { get; set; }

		public string Title { get; set; }

		public Color TitleColor { get; set; }

		public FontAttributes TitleFontAttributes { get; set; }

		public DtLabelNames Icon { get; set; }

		public FormattedString Content { get; set; }

		public Color IconColor { get; set; }

		public Color BorderColor { get; set; }

		/// <summary>
		/// Every section gets a blue icon color by default. Object initializers run after this
		/// constructor, which is how the red icon of the important section replaces it.
		/// </summary>
		public PrometnoPorociloSection()
		{
			ResourcesManager resourcesManager = Caliburn.Micro.IoC.Get<ResourcesManager>();
			IconColor = resourcesManager.ColorSYRETECBlue;
		}
	}
}
