/*
 * Describes a single list or content item. It holds display text, images, bound data, a source
 * notice, links, optional coordinates and context-menu actions. Entries can only be created
 * through the FormatEntry factories, because the constructor is private. The two context commands
 * publish a ContentFavourites message through the IoC event aggregator, which lets whatever
 * subscribes add or remove the entry from favourites. Most properties are plain auto-properties
 * and raise no change notification. BadgePositioning and DescriptionLineBreakMode are the only
 * ones that notify bindings.
 */
using System;

using Caliburn.Micro;
using System.Windows.Input;

namespace Lanvatec.AppXam.Pages {
	public class ContentEntry : PropertyChangedBase {

		protected static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Generic convenience overload. It forwards every argument unchanged and passes typeof(T)
		/// as the detail view model type.
		/// </summary>
		public static ContentEntry FormatEntry<T>(
			string title,
			object bindedData,
			string description,
			string imagePath,
			string imagePathFallback,
			string contentName,
			string id,
			string sourceNoticeText,
			string sourceNoticeIcon,
			string sourceNoticeLink,
			string externalUrl,
			string additionalInfoUrl = null,
			string odsek = null,
			double? stacionaza = null,
			int? smerStacionaza = null
		) {

			return FormatEntry(
				title,
				bindedData,
				description,
				imagePath,
				imagePathFallback,
				contentName,
				id,
				sourceNoticeText,
				sourceNoticeIcon,
				sourceNoticeLink,
				externalUrl,
				typeof(T),
				additionalInfoUrl,
				odsek,
				stacionaza,
				smerStacionaza
			);
		}

		/// <summary>
		/// Also fixes ImageSize at 30 and RowSpan at 1. X, Y, ImagePathRemote and
		/// CanAddToFavourites keep their defaults (null, null, null, false) until they are set
		/// afterwards.
		/// </summary>
		public static ContentEntry FormatEntry(
			string title,
			object data,
			string description,
			string icon,
			string fallbackIcon,
			string contentType,
			string id,
			string noticeText,
			string noticeIcon,
			string noticeLink,
			string externalUrl,
			Type detailViewType = null,
			string additionalInfoUrl = null,
			string odsek = null,
			double? stacionaza = null,
			int? smer = null
		) {

			return new ContentEntry() {
				Title = title,
				BindedData = data,
				Description = description,
				ImagePath = icon,
				ImagePathFallback = fallbackIcon,
				ImageSize = 30,
				RowSpan = 1,

				ContentName = contentType,
				Id = id,

				SourceNoticeText = noticeText,
				SourceNoticeIcon = noticeIcon,
				SourceNoticeLink = noticeLink,
				ExternalUrl = externalUrl,

				AdditionalInfoUrl = additionalInfoUrl,
				DetailViewModelType = detailViewType,

				Odsek = odsek,
				Stacionaza = stacionaza,
				SmerStacionaza = smer,
			};

		}

		/// <summary>
		/// Sets the context-menu captions and icons, and sets the default coordinate reference to
		/// EPSG:4326, which is WGS 84 longitude and latitude.
		/// </summary>
		private ContentEntry() {
			ContextItem1Text = "Dodaj";
			ContextItem1Icon = "tabIcon_moje.png";

			ContextItem2Text = "Odstrani";
			ContextItem2Icon = "tabIcon_moje.png";

			Projection = "EPSG:4326";
		}

		#region Properties

		public double? X { get; set; }
		public double? Y { get; set; }
		public string Projection { get; set; }

		public string ContextItem1Text { get; set; }
		public string ContextItem1Icon { get; set; }
		/// <summary>
		/// Each read builds a new Command. It can always execute, and it publishes an add request
		/// (Add = true) carrying this entry's current Id and ContentName on a background thread.
		/// </summary>
		public ICommand ContextItem1 {
			get {
				return new Xamarin.Forms.Command(() => {
					IoC.Get<IEventAggregator>().PublishOnBackgroundThread(new ContentFavourites() {
						Id = Id,
						ContentName = ContentName,
						Add = true
					});
				}, () => {
					return true;
				});
			}
		}

		public string ContextItem2Text { get; set; }
		public string ContextItem2Icon { get; set; }
		/// <summary>
		/// Works the same way as ContextItem1 but publishes Add = false, which marks the message as
		/// a removal.
		/// </summary>
		public ICommand ContextItem2 {
			get {
				return new Xamarin.Forms.Command(() => {
					IoC.Get<IEventAggregator>().PublishOnBackgroundThread(new ContentFavourites() {
						Id = Id,
						ContentName = ContentName,
						Add = false
					});
				}, () => {
					return true;
				});
			}
		}

		public string Title { get; set; }
		public string Description { get; set; }

		public object BindedData { get; set; }

		public string ImagePath { get; set; }
		public string ImagePathRemote { get; set; }
		public string ImagePathFallback { get; set; }
		public int ImageSize { get; set; }

		public int RowSpan { get; set; }

		public bool CanAddToFavourites { get; set; }

		public string ContentName { get; set; }
		public string Id { get; set; }

		private Pages.BadgePositioning _badgePositioning;
		/// <summary>
		/// Notifies bindings when changed, so a view can rearrange badges after the entry has been
		/// created.
		/// </summary>
		public BadgePositioning BadgePositioning {
			get {
				return _badgePositioning;
			}
			set {
				Set(ref _badgePositioning, value);
			}
		}

		/// <summary>
		/// Descriptions are truncated at the tail unless a caller chooses another mode.
		/// </summary>
		private Xamarin.Forms.LineBreakMode descriptionLineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation;
		public Xamarin.Forms.LineBreakMode DescriptionLineBreakMode {
			get {
				return descriptionLineBreakMode;
			}
			set {
				Set(ref descriptionLineBreakMode, value);
			}
		}

		/// <summary>
		/// Set from the generic type argument or the detailViewType parameter of FormatEntry, and
		/// null when neither supplies one.
		/// </summary>
		public Type DetailViewModelType { get; set; }

		public string SourceNoticeText { get; set; }
		public string SourceNoticeIcon { get; set; }
		public string SourceNoticeLink { get; set; }

		public string ExternalUrl { get; set; }

		public string AdditionalInfoUrl { get; set; }

		public string Odsek { get; set; }
		public double? Stacionaza { get; set; }
		public int? SmerStacionaza { get; set; }

		#endregion
	}
}
