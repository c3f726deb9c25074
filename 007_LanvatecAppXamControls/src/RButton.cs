/*
 * A Button that enables Android default padding, default shadow and legacy color mode, and
 * upper-cases its Text whenever it changes.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Lanvatec.AppXam.Controls
{
    public class RButton : Xamarin.Forms.Button
    {
        public RButton()
        {
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetUseDefaultPadding(true).SetUseDefaultShadow(true)
                .SetIsLegacyColorModeEnabled(true);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Writing the upper-case text raises this again, but the second pass sets an equal
            // value, so the loop ends; blank text is left unchanged.
            if (propertyName.Equals("Text"))
                TextToUpper();
        }

        private void TextToUpper()
        {
            if (!string.IsNullOrWhiteSpace(Text)) Text = Text.ToUpper();
        }
    }
}
