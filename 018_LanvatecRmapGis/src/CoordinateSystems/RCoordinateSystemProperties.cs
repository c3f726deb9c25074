/*
 * Holds the descriptive values of a coordinate system that callers read. The setters are internal,
 * so only code in this assembly fills them, such as the wrapper's CoreCs setter and the unknown
 * system's constructor. A wrapper without a core leaves every value at its default.
 */
using Lanvatec.Rmap.Gis.Coordinates;
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems
{
    /// <summary>
    /// Representes a collection of common properties exposed directly by user
    /// </summary>
    public class RCoordinateSystemProperties
    {
        string crsCode;
        double toMetersConversionFactor;
        string unitsAbbreviation;
        string xAxisAbbreviation;
        string yAxisAbbreviation;

        /// <summary>
        /// Expressed in the system's own units, not in WGS84; it is null when the wrapper could not
        /// build it.
        /// </summary>
        IREnvelope validArea;

        public string CrsCode
        {
            get => crsCode;
            internal set => crsCode = value;
        }

        [Obsolete]
        public double ToMetersConversionFactor
        {
            get => toMetersConversionFactor;
            internal set => toMetersConversionFactor = value;
        }

        public string UnitsAbbreviation
        {
            get => unitsAbbreviation;
            internal set => unitsAbbreviation = value;
        }

        public string XAxisAbbreviation
        {
            get => xAxisAbbreviation;
            internal set => xAxisAbbreviation = value;
        }

        public string YAxisAbbreviation
        {
            get => yAxisAbbreviation;
            internal set => yAxisAbbreviation = value;
        }

        [Obsolete]
        public IREnvelope ValidArea
        {
            get => validArea;
            internal set => validArea = value;
        }
    }
}
