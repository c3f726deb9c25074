/*
 * Carries the paragraphs for a warning popup and supplies its fixed look: a red header and close
 * button, dark gray content text, white button text and localized Warning and OK labels. Closing
 * goes through the base popup Close.
 */
using Caliburn.Micro;
using JallaTro.Localization;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using Res = JallaTro.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using JallaTro.ViewModels.Popup;
using System.Collections.Generic;
using JallaTro.Service;

namespace JallaTro.ViewModels.Popup
{
	/// <summary>
	/// The payload that NewAppPromptViewModel passes to ShowPopup, filled there with two localized
	/// paragraphs.
	/// </summary>
	public class WarningPopupData
	{
		public IList<string> Paragraphs { get; set; }
	}

	public class WarningPopupViewModel : PopupViewModel
	{
		#region Fields

		private readonly ResourcesManager _resourcesManager;

		#endregion

		#region Public Properties

		public Color HeaderBackgroundColor => _resourcesManager.ColorRed;

		/// <summary>
		/// RGB 80, 80, 80 gives a dark gray.
		/// </summary>
		public Color ContentTextColor => Color.FromRgb(80, 80, 80);

		public string HeaderText => LocalizationManager.Localize("Warning");

		public string CloseButtonText => LocalizationManager.Localize("OK");

		public Color CloseButtonTextColor => Color.White;

		public Color CloseButtonColor => _resourcesManager.ColorRed;

		public System.Windows.Input.ICommand CloseCommand => new Command(() =>
		{
			this.Close();
		});

		#endregion

		#region Constructors

		public WarningPopupViewModel(IEventAggregator eventAggregator,
			ResourcesManager resourcesManager) : base(eventAggregator)
		{
			_resourcesManager = resourcesManager;
		}

		#endregion
	}
}
