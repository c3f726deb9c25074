/*
 * Empty class with no fields, so instances carry information only through their type.
 */
using Caliburn.Micro;


namespace JallaTro.Settings.Publishing
{
    public class CultureInfoChanged
    {
        public CultureInfoChanged()
        {
        }
    }
}
