#pragma warning disable 1591

namespace JallaTro.Droid {
    
    
    /// <summary>
    ///  Aapt-generated resource assembly
    /// </summary>
    public partial class Resource {
        
        public partial class Color {
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
    }
}
