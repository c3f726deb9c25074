/*
 * Carries the culture chosen in a culture change, set by the constructor and not changeable from
 * outside.
 */
using System.Globalization;

namespace JallaTro.Localization.Publishing
{
    public class CultureChangeData
    {
        public CultureInfo NewLang { get; private set; }

        public CultureChangeData(CultureInfo newLang)
        {
            NewLang = newLang;
        }
    }
}
