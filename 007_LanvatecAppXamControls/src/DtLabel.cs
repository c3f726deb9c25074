/*
 * Shows an icon glyph from a platform-chosen icon font. Assigning DtIcon looks up the
 * DtUnicodeValueAttribute on the chosen enum member through the GetAttribute extension and copies
 * its string into Text. The font family is fixed once in the constructor, and Text is rewritten
 * only when DtIcon changes, so the registered default never sets Text by itself.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    public class DtLabel : Label
    {
        public DtLabelNames DtIcon
        {
            get => (DtLabelNames)GetValue(DtIconProperty);
            set => SetValue(DtIconProperty, value);
        }

        public bool DisableAccessibilitySizing
        {
            get => (bool)GetValue(DisableAccessibilitySizingProperty);
            set => SetValue(DisableAccessibilitySizingProperty, value);
        }

        public bool ApplyCorrectionTranslation
        {
            get => (bool)GetValue(ApplyCorrectionTranslationProperty);
            set => SetValue(ApplyCorrectionTranslationProperty, value);
        }

        /// <summary>
        /// Android gets the "DT" family and every other platform gets "DTold"; a later FontFamily
        /// assignment replaces this choice.
        /// </summary>
        public DtLabel()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                FontFamily = "DT";
            }
            else
            {
                FontFamily = "DTold";
            }
        }
                
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Bindable properties raise change notification only when the value differs, so
            // assigning dt_default to a new label leaves Text untouched. The chosen member must
            // carry a DtUnicodeValueAttribute, or reading Text from the null lookup result throws.
            if (propertyName == DtIconProperty.PropertyName)
            {
                Text = DtIcon.GetAttribute<DtUnicodeValueAttribute>().Text;
            }
        }

        #region Bindable Properties
        public static readonly BindableProperty DtIconProperty =
            BindableProperty.Create(nameof(DtIcon), typeof(DtLabelNames), typeof(DtLabel), DtLabelNames.dt_default);

        public static readonly BindableProperty DisableAccessibilitySizingProperty =
            BindableProperty.Create(nameof(DisableAccessibilitySizing), typeof(bool), typeof(DtLabel), false);

        public static readonly BindableProperty ApplyCorrectionTranslationProperty =
            BindableProperty.Create(nameof(ApplyCorrectionTranslation), typeof(bool), typeof(DtLabel), true);
        #endregion
    }
}
