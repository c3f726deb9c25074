#pragma warning disable 1591

namespace Lanvatec.AppXam.Controls.Droid {
    public partial class Resource {
        public partial class Style {
            private Style() {
            }
        }
    }
}
