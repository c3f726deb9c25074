/*
 * Describes a measurement unit by name, abbreviation, type and a factor to its base unit: metre
 * for linear units and radian for angular ones. The two factory methods build the predefined units
 * from integer ids and return null for ids they do not list.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public class RUnit
    {
        /// <summary>
        /// The angular ids share values with TYPE_LINEAR and TYPE_ANGULAR; for example, DEGREE
        /// equals TYPE_ANGULAR.
        /// </summary>
        public const int RADIAN = 1;
        public const int DEGREE = 2;
        public const int ARC_SECOND = 3;
        public const int TYPE_LINEAR = 1;
        public const int TYPE_ANGULAR = 2;

        public const int METER = 20;
        public const int KILOMETER = 21;
        public const int MILE = 22;
        public const int NAUTICALMILE = 23;
        public const int FOOT = 24;
        public const int USSURVEYFOOT = 25;
        public const int CLARKESFOOT = 26;

        public String name;
        public String baseUnit;
        public String abbreviation;
        public int type;
        /// <summary>
        /// A value in this unit times the factor gives base units; for example, 5 km × 1000.0 =
        /// 5000 m.
        /// </summary>
        public double conversionFactor;

        public RUnit(int type, String name, String abbreviation, double conversionFactor)
        {
            // An unknown type code falls back to linear, so baseUnit is always "meter" or
            // "radian".
            if (type != TYPE_LINEAR && type != TYPE_ANGULAR)
            {
                type = TYPE_LINEAR;
            }
            this.type = type;
            if (type == TYPE_LINEAR)
            {
                this.baseUnit = "meter";
            }
            else
            {
                this.baseUnit = "radian";
            }
            this.name = name;
            this.abbreviation = abbreviation;
            this.conversionFactor = conversionFactor;
        }

        public static RUnit createLinearUnit(int predefinedUnit)
        {
            switch (predefinedUnit)
            {
                case METER:
                    return new RUnit(TYPE_LINEAR, "meter", "m", 1.0);
                case KILOMETER:
                    return new RUnit(TYPE_LINEAR, "kilometer", "km", 1000.0);
                case MILE:
                    return new RUnit(TYPE_LINEAR, "mile", "mi", 1609.344);
                case NAUTICALMILE:
                    return new RUnit(TYPE_LINEAR, "nautical mile", "NM", 1852.0);
                case FOOT:
                    return new RUnit(TYPE_LINEAR, "foot", "ft", 0.3048);
                case USSURVEYFOOT:
                    return new RUnit(TYPE_LINEAR, "US survey foot", "ftUS",
                            0.30480060960121920243);
                case CLARKESFOOT:
                    return new RUnit(TYPE_LINEAR, "Clarke's foot", "ftCla",
                            0.3047972654);
                // DEGREE also yields a linear unit, at 111321.0 m per degree;
                // RCoordinateSystemFactory uses it as the horizontal unit of its Google Mercator
                // systems.
                case DEGREE:
                    return new RUnit(TYPE_LINEAR, "degree", "deg", 111321.0);
            }
            return null;
        }

        public static RUnit createAngularUnit(int predefinedUnit)
        {
            switch (predefinedUnit)
            {
                case RADIAN:
                    return new RUnit(TYPE_ANGULAR, "radian", "rad", 1);
                case DEGREE:
                    return new RUnit(TYPE_ANGULAR, "degree", "deg",
                            Math.PI / 180.0);
                // 648000 is 180 × 3600, the number of arc-seconds in π radians.
                case ARC_SECOND:
                    return new RUnit(TYPE_ANGULAR, "arc-second", "sec",
                            Math.PI / 648000.0);
            }
            return null;
        }
    }
}
