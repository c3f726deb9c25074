/*
 * Calendar day details: a date, morning and afternoon description, direction, status and text, and
 * a note, all nullable.
 */
using System;

namespace JallaTro.Data.Types
{
    public class KoledarData
    {
        public DateTime? datum { get; set; }
        public string opisMorning { get; set; }
        public string opisAfternoon { get; set; }
        public string smerMorning { get; set; }
        public string smerAfternoon { get; set; }

        public string opomba { get; set; }

        public string statusMorning { get; set; }
        public string statusAfternoon { get; set; }

        public string textMorning { get; set; }
        public string textAfternoon { get; set; }
    }
}
