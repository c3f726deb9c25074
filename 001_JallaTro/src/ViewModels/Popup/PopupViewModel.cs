/*
 * Base class for popup view models. Both close flags default to true. Close hands off to a
 * CloseRequest handler when one is attached and otherwise goes back through the shell.
 * OnDisappearing raises OnClose.
 */
using Caliburn.Micro;
using Lanvatec.AppXam.Pages;
using System;

namespace JallaTro.ViewModels.Popup
{
	public class PopupViewModel : RScreen
	{
		/// <summary>
		/// Starts with an empty handler, so raising it needs no subscribers.
		/// </summary>
		public event EventHandler OnClose = (a, b) => { };

		public virtual bool ClosesOnBackgroundTap
		{
			get; set;
		}

		public virtual bool ClosesOnBackButton
		{
			get; set;
		}

		protected object parameter;
		public virtual object Parameter
		{
			get => parameter;
			set => Set(ref parameter, value);
		}

		public EventHandler CloseRequest;

		public PopupViewModel(IEventAggregator eventAggregator, string displayName = null)
			: base(eventAggregator, displayName)
		{
			this.ClosesOnBackgroundTap = true;
			this.ClosesOnBackButton = true;
		}

		public virtual async void Close()
		{
			if (this.CloseRequest != null)
			{
				this.CloseRequest(this, null);
			}
			else
			{
				await IoC.Get<ShellViewModel>().GoBackAsync();
			}
		}

		public virtual void OnAppearing()
		{
		}

		public virtual void OnDisappearing()
		{
			this.OnClose?.Invoke(this, null);
		}
	}
}
