/*
 * Shows a fixed set of vignette tabs: one information tab and three vehicle-class tabs. GetItems
 * builds every tab in code from localized strings, asset names and fixed prices, and nothing here
 * loads data. Links open through Xamarin.Essentials Launcher, using URLs from the injected
 * settings. Activation only asks for the map button to be shown.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.Localization.Manager;
using Lanvatec.AppXam.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Content
{
	public class VinjeteViewModel : RScreenList<VinjeteTab>
	{
		private readonly Settings.Settings _settings;

		/// <summary>
		/// A new Command is created on each read. It opens the URL in
		/// VinjeteSeznamIzmerjenihVozilUrl, and the Uri constructor throws if that setting is not
		/// an absolute URI.
		/// </summary>
		private ICommand SeznamIzmerjenihVozilButtonTap => new Command(async delegate()
		{
			await Launcher.OpenAsync(new System.Uri(_settings.VinjeteSeznamIzmerjenihVozilUrl));
		});

		private ICommand StoreButtonTap => new Command(delegate()
		{
		});

		public VinjeteViewModel(IEventAggregator eventAggregator, Settings.Settings settings)
			: base(eventAggregator, LocalizationManager.Localize("VinjeteView"))
		{
			_settings = settings;
		}

		/// <summary>
		/// Builds four new tabs on each call. The first tab sets Buttons and no Items, while the
		/// three class tabs set Items and no Buttons, so the list that is not set stays null.
		/// </summary>
		protected override IEnumerable<VinjeteTab> GetItems()
		{
			ObservableCollection<VinjeteTab> observableCollection = new ObservableCollection<VinjeteTab>();
			// TitleShort is the localized title lowercased with the current culture.
			observableCollection.Add(new VinjeteTab
			{
				TitleShort = LocalizationManager.Localize("VinjeteView").ToLower(),
				Icon = "e_vinjete",
				Title = LocalizationManager.Localize("VinjeteView"),
				Subtitle = LocalizationManager.Localize("VinjeteView_EVinjete_Subtitle"),
				Description = LocalizationManager.Localize("VinjeteView_EVinjete_Description"),
				StoreTap = StoreButtonTap,
				Buttons = new List<Button>
				{
					new Button
					{
						// Tapping the button opens the URL in VinjeteEVinjeteInfoUrl, with the
						// same Uri rule as the command above.
						Text = LocalizationManager.Localize("AboutView_MoreButton"),
						Command = new Command(async delegate()
						{
							await Launcher.OpenAsync(new System.Uri(_settings.VinjeteEVinjeteInfoUrl));
						})
					}
				}
			});
			observableCollection.Add(new VinjeteTab
			{
				TitleShort = LocalizationManager.Localize("VinjeteView_Class1_Short"),
				Icon = "vinjete_1",
				Title = LocalizationManager.Localize("VinjeteView_Class1"),
				Subtitle = LocalizationManager.Localize("VinjeteView_Class1_Subtitle"),
				Description = string.Empty,
				StoreTap = StoreButtonTap,
				Items = new List<VinjeteTab.VinjeteTabItem>
				{
					new VinjeteTab.VinjeteTabItem
					{
						// Each item pairs an image asset name with a localized duration label and
						// a fixed price.
						Image = "vinjete_Vinjete_L_motor.jpg",
						Type = LocalizationManager.Localize("VinjeteView_Year"),
						Price = 58.7f
					},
					new VinjeteTab.VinjeteTabItem
					{
						Image = "vinjete_Vinjete_M_motor.jpg",
						Type = LocalizationManager.Localize("VinjeteView_HalfYear"),
						Price = 32f
					},
					new VinjeteTab.VinjeteTabItem
					{
						Image = "vinjete_Vinjete_7D_motor.jpg",
						Type = LocalizationManager.Localize("VinjeteView_Week"),
						Price = 8f
					}
				}
			});
			observableCollection.Add(new VinjeteTab
			{
				TitleShort = LocalizationManager.Localize("VinjeteView_Class2A_Short"),
				Icon = "vinjete_2A",
				Title = LocalizationManager.Localize("VinjeteView_Class2A"),
				Subtitle = LocalizationManager.Localize("VinjeteView_Class2A_Subtitle"),
				Description = LocalizationManager.Localize("VinjeteView_Class2A_Description"),
				StoreTap = StoreButtonTap,
				Items = new List<VinjeteTab.VinjeteTabItem>
				{
					new VinjeteTab.VinjeteTabItem
					{
						Image = "vinjete_Vinjete_L_avto.jpg",
						Type = LocalizationManager.Localize("VinjeteView_Year"),
						Price = 117.5f
					},
					new VinjeteTab.VinjeteTabItem
					{
						Image = "vinjete_Vinjete_M_avto.jpg",
						Type = LocalizationManager.Localize("VinjeteView_Month"),
						Price = 32f
					},
					new VinjeteTab.VinjeteTabItem
					{
						Image = "vinjete_Vinjete_7D_avto.jpg",
						Type = LocalizationManager.Localize("VinjeteView_Week"),
						Price = 16f
					}
				}
			});
			// Only this tab gets SeznamIzmerjenihVozilTap; on the other three it stays null.
			observableCollection.Add(new VinjeteTab
			{
				TitleShort = LocalizationManager.Localize("VinjeteView_Class2B_Short"),
				Icon = "vinjete_2B",
				Title = LocalizationManager.Localize("VinjeteView_Class2B"),
				Subtitle = LocalizationManager.Localize("VinjeteView_Class2B_Subtitle"),
				Description = LocalizationManager.Localize("VinjeteView_Class2B_Description"),
				SeznamIzmerjenihVozilTap = SeznamIzmerjenihVozilButtonTap,
				StoreTap = StoreButtonTap,
				Items = new List<VinjeteTab.VinjeteTabItem>
				{
					new VinjeteTab.VinjeteTabItem
					{
						Image = "vinjete_Vinjete_L_kombi.jpg",
						Type = LocalizationManager.Localize("VinjeteView_Year"),
						Price = 235f
					},
					new VinjeteTab.VinjeteTabItem
					{
						Image = "vinjete_Vinjete_M_kombi.jpg",
						Type = LocalizationManager.Localize("VinjeteView_Month"),
						Price = 64.1f
					},
					new VinjeteTab.VinjeteTabItem
					{
						Image = "vinjete_Vinjete_7D_kombi.jpg",
						Type = LocalizationManager.Localize("VinjeteView_Week"),
						Price = 32f
					}
				}
			});
			return observableCollection;
		}

		/// <summary>
		/// Asks for the map button on every activation, as the report screen does.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
			_eventAggregator.PublishOnBackgroundThread(new MessageActivateMapButton());
		}
	}
	/// <summary>
	/// Holds the data for one tab. It raises no change notifications, so its values are meant to be
	/// set once when GetItems builds it.
	/// </summary>
	public class VinjeteTab
	{
		public string TitleShort { get; set; }

		public string Icon { get; set; }

		public string Title { get; set; }

		public string Subtitle { get; set; }

		public string Description { get; set; }

		public ICommand SeznamIzmerjenihVozilTap { get; set; }

		public ICommand StoreTap { get; set; }

		public List<VinjeteTabItem> Items { get; set; }

		public List<Button> Buttons { get; set; }

		/// <summary>
		/// One purchasable option within a class tab. The view reads Image as an asset name and
		/// Type as a label that is already localized.
		/// </summary>
		public class VinjeteTabItem
		{
			public string Image { get; set; }

			public string Type { get; set; }

			public float Price { get; set; }
		}
	}
}
