// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    /// <summary>Knows which coordinate reference systems the stand-in can transform between.</summary>
    public partial class Transformierer
    {
        /// <summary>Supported systems and their EPSG codes (each named alias maps to its code).</summary>
        private static readonly Dictionary<eKoordRefSys, int> epsg = new Dictionary<eKoordRefSys, int>
        {
            { eKoordRefSys.DHDN3GK2, 31466 }, { eKoordRefSys.DHDN_3GK2, 31466 }, { eKoordRefSys.GK2_DHDN, 31466 }, { eKoordRefSys.gk2_dhdn, 31466 }, { eKoordRefSys.EPSG31466, 31466 },
            { eKoordRefSys.DHDN3GK3, 31467 }, { eKoordRefSys.DHDN_3GK3, 31467 }, { eKoordRefSys.GK3_DHDN, 31467 }, { eKoordRefSys.gk3_dhdn, 31467 }, { eKoordRefSys.EPSG31467, 31467 },
            { eKoordRefSys.DHDN3GK4, 31468 }, { eKoordRefSys.DHDN_3GK4, 31468 }, { eKoordRefSys.GK4_DHDN, 31468 }, { eKoordRefSys.gk4_dhdn, 31468 }, { eKoordRefSys.EPSG31468, 31468 },
            { eKoordRefSys.DHDN3GK5, 31469 }, { eKoordRefSys.DHDN_3GK5, 31469 }, { eKoordRefSys.GK5_DHDN, 31469 }, { eKoordRefSys.gk5_dhdn, 31469 }, { eKoordRefSys.EPSG31469, 31469 },
            { eKoordRefSys.ETRS89_UTM32, 25832 }, { eKoordRefSys.ETRS89Geo3UTM32, 25832 }, { eKoordRefSys.UTM32N, 25832 }, { eKoordRefSys.EPSG25832, 25832 },
            { eKoordRefSys.ETRS89_UTM33, 25833 }, { eKoordRefSys.ETRS89Geo3UTM33, 25833 }, { eKoordRefSys.UTM33N, 25833 }, { eKoordRefSys.EPSG25833, 25833 },
            { eKoordRefSys.WGS84, 4326 }, { eKoordRefSys.WGS84_LATLON, 4326 }, { eKoordRefSys.WGS84Geo3Geogr2, 4326 },
            { eKoordRefSys.WGS84_LATLONH, 4979 }, { eKoordRefSys.WGS84Geo3GeogrH2, 4979 }, { eKoordRefSys.EPSG4979, 4979 },
            { eKoordRefSys.ETRS89, 4937 }, { eKoordRefSys.ETRS89_LATLONH, 4937 }, { eKoordRefSys.ETRS89Geo3GeogrH2, 4937 }, { eKoordRefSys.EPSG4937, 4937 },
        };

        public bool IstUnterstuetzt(eKoordRefSys p1) { return epsg.ContainsKey(p1); }
        protected Transformierer() { }

        internal static Transformierer Erzeuge() { return new Transformierer(); }

        /// <summary>EPSG code of a supported system, 0 for any other.</summary>
        internal static int GibEpsg(eKoordRefSys krs)
        {
            int code;
            return epsg.TryGetValue(krs, out code) ? code : 0;
        }

        /// <summary>The supported systems, in the order of the table above.</summary>
        internal static IEnumerable<eKoordRefSys> Unterstuetzte() { return epsg.Keys; }
    }
}
