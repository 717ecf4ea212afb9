// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Threading;

namespace Oklabi_NET
{
    public partial class OklabiObjekt
    {
        static long zaehler;
        readonly ulong id = (ulong)Interlocked.Increment(ref zaehler);

        /// <summary>EPSG code of a reference or height system; 0 if it has none.</summary>
        public static int GibEpsgCode(eKoordRefSys p1)
        {
            string n = p1.ToString().ToUpper().Replace("_", "");
            if (n.StartsWith("EPSG")) { int c; return int.TryParse(n.Substring(4), out c) ? c : 0; }
            switch (n)
            {
                case "DHDN3GK2": case "GK2DHDN": return 31466;
                case "DHDN3GK3": case "GK3DHDN": return 31467;
                case "DHDN3GK4": case "GK4DHDN": return 31468;
                case "DHDN3GK5": case "GK5DHDN": return 31469;
                case "ETRS89UTM31": case "ETRS89GEO3UTM31": return 25831;
                case "ETRS89UTM32": case "ETRS89GEO3UTM32": case "UTM32N": return 25832;
                case "ETRS89UTM33": case "ETRS89GEO3UTM33": case "UTM33N": return 25833;
                case "ETRS89": case "ETRS89LATLON": case "ETRS89GEO3GEOGR2": return 4258;
                case "ETRS89LATLONH": case "ETRS89GEO3GEOGRH2": return 4937;
                case "WGS84": case "WGS84LATLON": case "WGS84GEO3GEOGR2": return 4326;
                case "WGS84LATLONH": case "WGS84GEO3GEOGRH2": return 4979;
                case "DHHN92": return 5783;
                case "DHHN2016": return 7837;
                case "RDAMERSFOORT": return 28992;
                default: return 0;
            }
        }
        public ulong GibIdentifizierer() { return id; }
        public static bool IstHoehensystem(eKoordRefSys p1) { return p1 == eKoordRefSys.DHHN92 || p1 == eKoordRefSys.DHHN_2016 || p1 == eKoordRefSys.euref89_dhhn92; }
        public static bool IstKoordRefSys(eKoordRefSys p1) { return GibEpsgCode(p1) != 0 && !IstHoehensystem(p1); }
        /// <summary>Fachobjekt: removes it from its data set; other objects: releases the handle.</summary>
        public void Vernichte() { VernichteIntern(); }
        internal virtual void VernichteIntern() { }
        protected OklabiObjekt() { }
    }
}
