using System.Globalization;

namespace JallaTro.Localization.Interfaces
{
    /// <summary>
    /// Sets and reads the UI culture used at runtime for picking translated text.
    /// </summary>
    public interface ILocalizationManager
    {
        /// <summary>
        /// Sets the current UI culture info, to be used in runtime
        /// </summary>
        void SetUICultureInfo(CultureInfo ci);

        /// <summary>
        /// Returns the current UI cultre
        /// </summary>
        CultureInfo GetLocalCultureInfo();
    }
}
