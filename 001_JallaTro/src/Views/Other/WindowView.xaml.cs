/*
 * Builds a panel with a header grid and a body slot. The header holds an optional icon, a title, a
 * subtitle, a close button and a countdown ring, and whatever XAML places inside the view becomes
 * the body. Bindable properties hold the state, and one PropertyChanged handler, attached in the
 * constructor, copies each changed value onto named child elements, rebuilding column widths,
 * paddings and rows. RefreshSubtitle creates, updates or removes the subtitle label on demand.
 * Callers drive auto-closing through StartHideTimer, StopHideTimer and ResetHideTimer, and when
 * the ring's animation finishes, CloseCommand runs.
 */
#pragma warning disable 1591

namespace JallaTro.Views.Other {
	using System;
	using System.Collections.Generic;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[global::Xamarin.Forms.ContentPropertyAttribute("Body")]
	public partial class WindowView : global::Xamarin.Forms.ContentView {
		
		/// <summary>
		/// Its File, together with TitleDtIcon, decides whether column 0 of the header grid is 55
		/// wide or collapsed to 0.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty TitleIconProperty = global::Xamarin.Forms.BindableProperty.Create("TitleIcon", typeof(global::Xamarin.Forms.FileImageSource), typeof(global::JallaTro.Views.Other.WindowView), null, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// Any non-default value keeps the 55-wide icon column even when TitleIcon is null.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty TitleDtIconProperty = global::Xamarin.Forms.BindableProperty.Create("TitleDtIcon", typeof(global::Lanvatec.AppXam.Controls.DtLabelNames), typeof(global::JallaTro.Views.Other.WindowView), default(global::Lanvatec.AppXam.Controls.DtLabelNames), global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		public static readonly global::Xamarin.Forms.BindableProperty TitleProperty = global::Xamarin.Forms.BindableProperty.Create("Title", typeof(string), typeof(global::JallaTro.Views.Other.WindowView), string.Empty, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// Also sets the subtitle label's text color, through the binding made when that label is
		/// built.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty TitleColorProperty = global::Xamarin.Forms.BindableProperty.Create("TitleColor", typeof(global::Xamarin.Forms.Color), typeof(global::JallaTro.Views.Other.WindowView), global::Xamarin.Forms.Color.Default, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		public static readonly global::Xamarin.Forms.BindableProperty TitleBackgroundColorProperty = global::Xamarin.Forms.BindableProperty.Create("TitleBackgroundColor", typeof(global::Xamarin.Forms.Color), typeof(global::JallaTro.Views.Other.WindowView), global::Xamarin.Forms.Color.Transparent, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// A null or whitespace value removes the subtitle label; any other text creates the label
		/// or updates its text.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty SubtitleProperty = global::Xamarin.Forms.BindableProperty.Create("Subtitle", typeof(string), typeof(global::JallaTro.Views.Other.WindowView), string.Empty, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		public enum SubtitlePositionEnum {
			
			AboveTitle = 0, 
			
			UnderTitle = 1, 
		}
		
		/// <summary>
		/// Read only when the subtitle label is first created, where it chooses between appending
		/// to TitleContainer and inserting at index 0.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty SubtitlePositionProperty = global::Xamarin.Forms.BindableProperty.Create("SubtitlePosition", typeof(global::JallaTro.Views.Other.WindowView.SubtitlePositionEnum), typeof(global::JallaTro.Views.Other.WindowView), WindowView.SubtitlePositionEnum.UnderTitle, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// Negative values, including the -1 default, give an auto-sized header row, while zero or
		/// more sets a fixed height. The handler runs only on a change, so the default alone does
		/// not reshape the row.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty HeaderHeightProperty = global::Xamarin.Forms.BindableProperty.Create("HeaderHeight", typeof(double), typeof(global::JallaTro.Views.Other.WindowView), -1d, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// Top becomes the grid's top padding, and Right widens the close column and the close
		/// button's margin; Left and Bottom are not read.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty HeaderPaddingProperty = global::Xamarin.Forms.BindableProperty.Create("HeaderPadding", typeof(global::Xamarin.Forms.Thickness), typeof(global::JallaTro.Views.Other.WindowView), new global::Xamarin.Forms.Thickness(), global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		public static readonly global::Xamarin.Forms.BindableProperty CloseBackgroundColorProperty = global::Xamarin.Forms.BindableProperty.Create("CloseBackgroundColor", typeof(global::Xamarin.Forms.Color), typeof(global::JallaTro.Views.Other.WindowView), global::Xamarin.Forms.Color.Transparent, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// The default is one no-op Command instance shared by every WindowView, so executing it
		/// does nothing until a command is bound.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty TitleTapCommandProperty = global::Xamarin.Forms.BindableProperty.Create("TitleTapCommand", typeof(global::System.Windows.Input.ICommand), typeof(global::JallaTro.Views.Other.WindowView), new global::Xamarin.Forms.Command(() => { }), global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// Executed with a null parameter when the countdown ring finishes its animation; defaults
		/// to a shared no-op Command.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty CloseCommandProperty = global::Xamarin.Forms.BindableProperty.Create("CloseCommand", typeof(global::System.Windows.Input.ICommand), typeof(global::JallaTro.Views.Other.WindowView), new global::Xamarin.Forms.Command(() => { }), global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		public static readonly global::Xamarin.Forms.BindableProperty IsLoadingProperty = global::Xamarin.Forms.BindableProperty.Create("IsLoading", typeof(bool), typeof(global::JallaTro.Views.Other.WindowView), false, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// Copied to both WidthRequest and HeightRequest of the ring, keeping it square; the 40
		/// default reaches the ring only after the value changes.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty CloseProgressRingSizeProperty = global::Xamarin.Forms.BindableProperty.Create("CloseProgressRingSize", typeof(double), typeof(global::JallaTro.Views.Other.WindowView), 40d, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		public static readonly global::Xamarin.Forms.BindableProperty CloseProgressRingBaseColorProperty = global::Xamarin.Forms.BindableProperty.Create("CloseProgressRingBaseColor", typeof(global::Xamarin.Forms.Color), typeof(global::JallaTro.Views.Other.WindowView), global::Xamarin.Forms.Color.Transparent, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		public static readonly global::Xamarin.Forms.BindableProperty DraggerVisibleProperty = global::Xamarin.Forms.BindableProperty.Create("DraggerVisible", typeof(bool), typeof(global::JallaTro.Views.Other.WindowView), false, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		public static readonly global::Xamarin.Forms.BindableProperty DraggerColorProperty = global::Xamarin.Forms.BindableProperty.Create("DraggerColor", typeof(global::Xamarin.Forms.Color), typeof(global::JallaTro.Views.Other.WindowView), global::Xamarin.Forms.Color.Default, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// A value above zero shows the countdown ring and is the length a parameterless
		/// StartHideTimer uses. Zero or a negative value hides the ring and makes a parameterless
		/// StartHideTimer do nothing.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty VisibleDurationProperty = global::Xamarin.Forms.BindableProperty.Create("VisibleDuration", typeof(int), typeof(global::JallaTro.Views.Other.WindowView), 0, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// Filled from the view's XAML content through the ContentProperty attribute. The handler
		/// places it in BodyContainer instead of replacing this view's own Content, so the header
		/// stays.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty BodyProperty = global::Xamarin.Forms.BindableProperty.Create("Body", typeof(global::Xamarin.Forms.View), typeof(global::JallaTro.Views.Other.WindowView), null, global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// Left and Right pad the whole grid and are then cancelled for the body by BodyContainer's
		/// negative margin, as the BodyPadding branch shows.
		/// </summary>
		public static readonly global::Xamarin.Forms.BindableProperty BodyPaddingProperty = global::Xamarin.Forms.BindableProperty.Create("BodyPadding", typeof(global::Xamarin.Forms.Thickness), typeof(global::JallaTro.Views.Other.WindowView), new global::Xamarin.Forms.Thickness(), global::Xamarin.Forms.BindingMode.OneWay, null, null, null, null, null);
		
		public global::Xamarin.Forms.FileImageSource TitleIcon {
			get {
				return ((global::Xamarin.Forms.FileImageSource)(base.GetValue(global::JallaTro.Views.Other.WindowView.TitleIconProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.TitleIconProperty, value);
			}
		}
		
		public global::Lanvatec.AppXam.Controls.DtLabelNames TitleDtIcon {
			get {
				return ((global::Lanvatec.AppXam.Controls.DtLabelNames)(base.GetValue(global::JallaTro.Views.Other.WindowView.TitleDtIconProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.TitleDtIconProperty, value);
			}
		}
		
		public string Title {
			get {
				return ((string)(base.GetValue(global::JallaTro.Views.Other.WindowView.TitleProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.TitleProperty, value);
			}
		}
		
		public global::Xamarin.Forms.Color TitleColor {
			get {
				return ((global::Xamarin.Forms.Color)(base.GetValue(global::JallaTro.Views.Other.WindowView.TitleColorProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.TitleColorProperty, value);
			}
		}
		
		public global::Xamarin.Forms.Color TitleBackgroundColor {
			get {
				return ((global::Xamarin.Forms.Color)(base.GetValue(global::JallaTro.Views.Other.WindowView.TitleBackgroundColorProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.TitleBackgroundColorProperty, value);
			}
		}
		
		public string Subtitle {
			get {
				return ((string)(base.GetValue(global::JallaTro.Views.Other.WindowView.SubtitleProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.SubtitleProperty, value);
			}
		}
		
		public global::JallaTro.Views.Other.WindowView.SubtitlePositionEnum SubtitlePosition {
			get {
				return ((global::JallaTro.Views.Other.WindowView.SubtitlePositionEnum)(base.GetValue(global::JallaTro.Views.Other.WindowView.SubtitlePositionProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.SubtitlePositionProperty, value);
			}
		}
		
		public double HeaderHeight {
			get {
				return ((double)(base.GetValue(global::JallaTro.Views.Other.WindowView.HeaderHeightProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.HeaderHeightProperty, value);
			}
		}
		
		public global::Xamarin.Forms.Thickness HeaderPadding {
			get {
				return ((global::Xamarin.Forms.Thickness)(base.GetValue(global::JallaTro.Views.Other.WindowView.HeaderPaddingProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.HeaderPaddingProperty, value);
			}
		}
		
		public global::Xamarin.Forms.Color CloseBackgroundColor {
			get {
				return ((global::Xamarin.Forms.Color)(base.GetValue(global::JallaTro.Views.Other.WindowView.CloseBackgroundColorProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.CloseBackgroundColorProperty, value);
			}
		}
		
		public global::System.Windows.Input.ICommand TitleTapCommand {
			get {
				return ((global::System.Windows.Input.ICommand)(base.GetValue(global::JallaTro.Views.Other.WindowView.TitleTapCommandProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.TitleTapCommandProperty, value);
			}
		}
		
		public global::System.Windows.Input.ICommand CloseCommand {
			get {
				return ((global::System.Windows.Input.ICommand)(base.GetValue(global::JallaTro.Views.Other.WindowView.CloseCommandProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.CloseCommandProperty, value);
			}
		}
		
		public bool IsLoading {
			get {
				return ((bool)(base.GetValue(global::JallaTro.Views.Other.WindowView.IsLoadingProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.IsLoadingProperty, value);
			}
		}
		
		public double CloseProgressRingSize {
			get {
				return ((double)(base.GetValue(global::JallaTro.Views.Other.WindowView.CloseProgressRingSizeProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.CloseProgressRingSizeProperty, value);
			}
		}
		
		public global::Xamarin.Forms.Color CloseProgressRingBaseColor {
			get {
				return ((global::Xamarin.Forms.Color)(base.GetValue(global::JallaTro.Views.Other.WindowView.CloseProgressRingBaseColorProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.CloseProgressRingBaseColorProperty, value);
			}
		}
		
		public bool DraggerVisible {
			get {
				return ((bool)(base.GetValue(global::JallaTro.Views.Other.WindowView.DraggerVisibleProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.DraggerVisibleProperty, value);
			}
		}
		
		public global::Xamarin.Forms.Color DraggerColor {
			get {
				return ((global::Xamarin.Forms.Color)(base.GetValue(global::JallaTro.Views.Other.WindowView.DraggerColorProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.DraggerColorProperty, value);
			}
		}
		
		public int VisibleDuration {
			get {
				return ((int)(base.GetValue(global::JallaTro.Views.Other.WindowView.VisibleDurationProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.VisibleDurationProperty, value);
			}
		}
		
		public global::Xamarin.Forms.View Body {
			get {
				return ((global::Xamarin.Forms.View)(base.GetValue(global::JallaTro.Views.Other.WindowView.BodyProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.BodyProperty, value);
			}
		}
		
		public global::Xamarin.Forms.Thickness BodyPadding {
			get {
				return ((global::Xamarin.Forms.Thickness)(base.GetValue(global::JallaTro.Views.Other.WindowView.BodyPaddingProperty)));
			}
			set {
				base.SetValue(global::JallaTro.Views.Other.WindowView.BodyPaddingProperty, value);
			}
		}
		
		/// <summary>
		/// Subtitle label created lazily; it is null whenever Subtitle is blank.
		/// </summary>
		private global::Xamarin.Forms.Label _subtitle;
		
		public WindowView() {
			// Must run before the handler is attached, because the handler reads named children
			// such as GridContainer that exist only after InitializeComponent.
			this.InitializeComponent();
			this.PropertyChanged += this.OnPropertyChanged;
			// Links the auto-close timer to the close action: when the ring's animation ends,
			// CloseCommand is executed.
			this.CloseProgressRing.AnimationFinished += (s, e) => {
				this.CloseCommand?.Execute(null);
			};
			
			// At this point HeaderPadding still holds its default empty Thickness, so the top
			// padding is 0 until HeaderPadding is set.
			this.GridContainer.Padding = new Thickness(0, HeaderPadding.Top, 0, 0);
		}
		
		/// <summary>
		/// Dispatches on the property name as a string, so renaming a bindable property means
		/// updating the matching literal here. Properties with no branch, such as Title or
		/// TitleColor, are left alone by this handler.
		/// </summary>
		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			if (e.PropertyName.Equals("Body")) {
				this.BodyContainer.Content = this.Body;
			} else if (e.PropertyName.Equals("CloseProgressRingBaseColor")) {
				this.CloseProgressRing.RingBaseColor = this.CloseProgressRingBaseColor;
			} else if (e.PropertyName.Equals("CloseProgressRingSize")) {
				this.CloseProgressRing.WidthRequest = this.CloseProgressRingSize;
				this.CloseProgressRing.HeightRequest = this.CloseProgressRingSize;
			} else if (e.PropertyName.Equals("HeaderHeight")) {
				UpdateHeaderHeight();
			} else if (e.PropertyName.Equals("TitleIcon") || e.PropertyName.Equals("TitleDtIcon")) {
				// A non-blank TitleIcon.File or a non-default TitleDtIcon gives width 55. A null
				// icon with TitleDtIcon at its default gives 0, which collapses the icon column.
				this.GridContainer.ColumnDefinitions[0].Width = new GridLength(((TitleIcon != null && !string.IsNullOrWhiteSpace(TitleIcon.File)) || TitleDtIcon != default(Lanvatec.AppXam.Controls.DtLabelNames)) ? 55 : 0);
			} else if (e.PropertyName.Equals("Subtitle") || e.PropertyName.Equals("SubtitlePosition")) {
				RefreshSubtitle();
			} else if (e.PropertyName.Equals("VisibleDuration")) {
				// Only a positive duration shows the ring, matching the condition StartHideTimer
				// uses for its fallback.
				this.CloseProgressRing.IsVisible = VisibleDuration > 0;
			} else if (e.PropertyName.Equals("HeaderPadding")) {
				// Both padding branches rebuild the same grid padding from BodyPadding's Left and
				// Right and HeaderPadding's Top, so changing either one keeps the other's values.
				this.GridContainer.Padding = new Thickness(BodyPadding.Left, HeaderPadding.Top, BodyPadding.Right, 0);
				// Example: HeaderPadding.Right = 8 gives the close button a right margin of 18 and
				// widens column 2 to 60 through the implicit double-to-GridLength conversion. A
				// Right of 0 or less leaves the column at 52.
				this.CloseButton.Margin = new Thickness(0, 0, HeaderPadding.Right + 10, 0);
				if (HeaderPadding.Right > 0){
					this.GridContainer.ColumnDefinitions[2].Width = (52 + HeaderPadding.Right);
				}else{
					this.GridContainer.ColumnDefinitions[2].Width = 52;
				}
			} else if (e.PropertyName.Equals("BodyPadding")) {
				this.GridContainer.Padding = new Thickness(BodyPadding.Left, HeaderPadding.Top, BodyPadding.Right, 0);
				// The negative margin cancels the grid's side padding so BodyContainer spans the
				// full width, and adding BodyPadding back inside it pads only the content.
				// Example: Left = 12 gives grid padding 12, container margin -12 and inner padding
				// 12.
				this.BodyContainer.Margin = new Thickness(-BodyPadding.Left, 0, -BodyPadding.Right, 0);
				this.BodyContainer.Padding = BodyPadding;
			}
		}
		
		/// <summary>
		/// Keeps at most one subtitle label in TitleContainer. Blank text removes the label and
		/// forgets it, the first non-blank text builds it, and later text only updates it.
		/// </summary>
		private void RefreshSubtitle() {
			if (string.IsNullOrWhiteSpace(this.Subtitle)) {
				// The Contains check keeps removal from acting on a label that is not in the
				// container.
				if (this._subtitle != null && this.TitleContainer.Children.Contains(_subtitle)) {
					this.TitleContainer.Children.Remove(this._subtitle);
					_subtitle = null;
				}
				
				this._subtitle = null;
				
				return;
			} 
			
			if (this._subtitle == null) {
				// BindingContext = this lets the TextColor binding below resolve TitleColor on
				// this view, so the subtitle follows later title color changes.
				this._subtitle = new Label {
					Text = this.Subtitle,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					BindingContext = this
				};
				
				this._subtitle.SetBinding(Label.TextColorProperty, nameof(WindowView.TitleColor));
				
				// SubtitlePosition is read only here, when the label is built; changing it later
				// while a label exists only resets the text.
				if (this.SubtitlePosition == SubtitlePositionEnum.UnderTitle) {
					this.TitleContainer.Children.Add(_subtitle);
				} else {
					this.TitleContainer.Children.Insert(0, _subtitle);
				}
			} else {
				this._subtitle.Text = this.Subtitle;
			}
		}

		
		/// <summary>
		/// Example: HeaderHeight 60 fixes row 0 at 60 and puts Dragger in row 0. A value of 0 gives
		/// a zero-height row with Dragger in row 1, and -1 sizes the row to its content, also with
		/// Dragger in row 1.
		/// </summary>
		private void UpdateHeaderHeight() {
			if (HeaderHeight >= 0) {
				GridContainer.RowDefinitions[0].Height=new GridLength(HeaderHeight);
			} else {
				this.GridContainer.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);
			}
			
			this.Dragger.SetValue(Grid.RowProperty, HeaderHeight > 0 ? 0 : 1);
		}
		
		/// <summary>
		/// Starts close hide timer with specific duration or with default value
		/// </summary>
		public void StartHideTimer(uint durationOverride = 0) {
			// A positive override wins; otherwise a positive VisibleDuration is cast to uint and
			// used. Example: StartHideTimer() with VisibleDuration 3000 calls Countdown(3000), and
			// with VisibleDuration 0 nothing starts.
			if (durationOverride > 0) {
				CloseProgressRing.Countdown(durationOverride);
			} else if (VisibleDuration > 0) {
				CloseProgressRing.Countdown((uint)VisibleDuration);
			}
		}
		
		/// <summary>
		/// Unlike StopHideTimer, this also sets Progress back to 0 after stopping, so the ring
		/// shows an empty state before the next countdown.
		/// </summary>
		public void ResetHideTimer() {
			CloseProgressRing.StopProgress();
			CloseProgressRing.Progress = 0;
		}
		
		/// <summary>
		/// Stops the ring without touching Progress, so the ring keeps showing how far it had run.
		/// </summary>
		public void StopHideTimer() {
			CloseProgressRing.StopProgress();
		}
	}
}

#pragma warning restore 1591
