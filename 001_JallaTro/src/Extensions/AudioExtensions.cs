using JallaTro.Audio;
using JallaTro.Localization;
using JallaTro.Localization.Manager;
using JallaTro.Settings;

namespace JallaTro.Extensions
{
    public static class AudioExtensions
    {
        /// <summary>
        /// Selects the voice for the given tone in the current locale and returns it as a string ready to be passed to the audio player.
        /// </summary>
        /// <param name="tone">tone</param>
        /// <returns>string ready to be passed to the player for playing audio</returns>
        public static string ToUrlString(this GovorecTone tone)
        {
            // Every non-Slovenian culture uses the first pair. Any tone other than Male gets the
            // second value of a pair. The values are already URL-encoded for direct use.
            if (LocalizationManager.IsSlovenian(AppResources.Culture) is false)
            {
                return tone == GovorecTone.Male ?
                    "SAPI%2FCereVoice+Adam+4.0.4" :
                    "Speech%2FTTS_MS_en-US_Helen_11.0";
            }

            return tone == GovorecTone.Male ?
                    "SAPI%2FeBraRenato" :
                    "SAPI%2FeBraNadja";
        }
    }
}
