/*
 * Parses an "AUTHORITY:NUMBER" code into its parts and derives a numeric id from them. The
 * constructor upper-cases the code and calls the same static parsers that the factory calls
 * directly.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public class RCrsId
    {
        public String crsCode;
        public String crsCodeAthority;
        public int crsCodeNumber;
        public String crsName;
        /// <summary>
        /// EPSG codes keep their number and AUTO codes get 10000 added; any other authority, or a
        /// number of 0 or below, gives -1.
        /// </summary>
        public long crsUniqueId;

        public RCrsId(String crsCode, String crsName)
        {
            this.crsCode = crsCode.ToUpper();
            this.crsCodeAthority = getCrsCodeAuthority(crsCode);
            this.crsCodeNumber = getCrsCodeNumber(crsCode, crsCodeAthority);
            this.crsName = crsName;
            this.crsUniqueId = getCrsUniqueId(crsCodeAthority, crsCodeNumber);
        }
        /// <summary>
        /// Builds a NONE code from the current millisecond, 0 to 999, so the unique id is always -1
        /// and the name is "Unknown".
        /// </summary>
        public RCrsId()
            : this("NONE:" + Convert.ToString(DateTime.Now.Millisecond), "Unknown")
        {
        }

        public static int getCrsCodeNumber(String crsCode, String authority)
        {
            String crsCodeUpper = crsCode.ToUpper();
            String prefix = authority.ToUpper() + ":";
            int result = -1;
            // Substring relies on the prefix starting at index 0, which holds when the authority
            // came from getCrsCodeAuthority. For example, "EPSG:4326" gives 4326, while
            // "EPSG:4326x" fails to parse and gives -1.
            if (crsCodeUpper.IndexOf(prefix) >= 0)
            {
                try
                {
                    result = Int32.Parse(crsCodeUpper.Substring(prefix.Length));
                }
                catch (Exception)
                {
                    result = -1;
                }
            }
            return result;
        }

        public static String getCrsCodeAuthority(String crsCode)
        {
            String crsCodeUpper = crsCode.ToUpper();
            try
            {
                // With no colon, IndexOf returns -1, Substring throws, and the empty authority is
                // returned.
                return crsCodeUpper.Substring(0, crsCodeUpper.IndexOf(":"));
            }
            catch (Exception)
            {
                return "";
            }
        }
        private static long getCrsUniqueId(String crsCodeAthority, int crsCodeNumber)
        {
            long uniqueId = -1;

            if (crsCodeAthority.ToUpper().Equals("EPSG".ToUpper()) && crsCodeNumber > 0)
            {
                uniqueId = crsCodeNumber;
            }
            else if (crsCodeAthority.ToUpper().Equals("AUTO".ToUpper())
                 && crsCodeNumber > 0)
            {
                uniqueId = 10000 + crsCodeNumber;
            }

            return uniqueId;
        }

    }
}
