// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace Oklabi_NET
{
    /// <summary>Knows which reference systems the stand-in can transform between, and transforms
    /// positions with ProjNET (datum shifts by 7-parameter Helmert transformations, no grid files).
    /// Heights are not transformed: ProjNET knows no height systems.</summary>
    public partial class Transformierer
    {
        /// <summary>Datum: ellipsoid (a, 1/f) and the Helmert parameters to WGS84 (position vector).</summary>
        static readonly Dictionary<string, string> datum = new Dictionary<string, string>
        {
            { "DHDN", "SPHEROID[\"Bessel 1841\",6377397.155,299.1528128],TOWGS84[598.1,73.7,418.2,0.202,0.045,-2.455,6.7]" },
            { "Pulkovo 1942(83)", "SPHEROID[\"Krassowsky 1940\",6378245,298.3],TOWGS84[24,-123,-94,0.02,-0.25,-0.13,1.1]" },
            { "ETRS89", "SPHEROID[\"GRS 1980\",6378137,298.257222101],TOWGS84[0,0,0,0,0,0,0]" },
            { "WGS84", "SPHEROID[\"WGS 84\",6378137,298.257223563],TOWGS84[0,0,0,0,0,0,0]" },
        };
        /// <summary>EPSG code: datum, and for Transverse Mercator central meridian, scale and false easting.</summary>
        static readonly Dictionary<int, Tuple<string, double, double, double>> systeme = new Dictionary<int, Tuple<string, double, double, double>>
        {
            { 31466, Tuple.Create("DHDN", 6.0, 1.0, 2500000.0) }, { 31467, Tuple.Create("DHDN", 9.0, 1.0, 3500000.0) },
            { 31468, Tuple.Create("DHDN", 12.0, 1.0, 4500000.0) }, { 31469, Tuple.Create("DHDN", 15.0, 1.0, 5500000.0) },
            { 2397, Tuple.Create("Pulkovo 1942(83)", 9.0, 1.0, 3500000.0) }, { 2398, Tuple.Create("Pulkovo 1942(83)", 12.0, 1.0, 4500000.0) },
            { 2399, Tuple.Create("Pulkovo 1942(83)", 15.0, 1.0, 5500000.0) },
            { 25831, Tuple.Create("ETRS89", 3.0, 0.9996, 500000.0) }, { 25832, Tuple.Create("ETRS89", 9.0, 0.9996, 500000.0) },
            { 25833, Tuple.Create("ETRS89", 15.0, 0.9996, 500000.0) },
            { 4258, Tuple.Create("ETRS89", double.NaN, 0.0, 0.0) }, { 4937, Tuple.Create("ETRS89", double.NaN, 0.0, 0.0) },
            { 4326, Tuple.Create("WGS84", double.NaN, 0.0, 0.0) }, { 4979, Tuple.Create("WGS84", double.NaN, 0.0, 0.0) },
        };
        static readonly Dictionary<long, MathTransform> trafos = new Dictionary<long, MathTransform>();

        public bool IstUnterstuetzt(eKoordRefSys koordRefSys) { return !OklabiObjekt.IstHoehensystem(koordRefSys) && systeme.ContainsKey(OklabiObjekt.GibEpsgCode(koordRefSys)); }
        protected Transformierer() { }

        internal static Transformierer Erzeuge() { return new Transformierer(); }

        /// <summary>EPSG code of a supported system, 0 for any other.</summary>
        internal static int GibEpsg(eKoordRefSys krs) { return Erzeuge().IstUnterstuetzt(krs) ? OklabiObjekt.GibEpsgCode(krs) : 0; }

        /// <summary>The supported systems, in enum order (aliases included).</summary>
        internal static IEnumerable<eKoordRefSys> Unterstuetzte() { return Enum.GetValues(typeof(eKoordRefSys)).Cast<eKoordRefSys>().Where(k => GibEpsg(k) != 0); }

        /// <summary>No reference or height system: the values 0 (undefiniert ...), Unbestimmt and egalbzw.</summary>
        internal static bool IstKeins(eKoordRefSys k) { return k == eKoordRefSys.undefiniert || k == eKoordRefSys.Unbestimmt || k == eKoordRefSys.egalbzw; }

        static string Wkt(int code)
        {
            var s = systeme[code];
            var c = CultureInfo.InvariantCulture;
            string geo = "GEOGCS[\"" + s.Item1 + "\",DATUM[\"" + s.Item1 + "\"," + datum[s.Item1] + "],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]";
            if (double.IsNaN(s.Item2)) return geo;
            return "PROJCS[\"EPSG " + code + "\"," + geo + ",PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\","
                + s.Item2.ToString(c) + "],PARAMETER[\"scale_factor\"," + s.Item3.ToString(c) + "],PARAMETER[\"false_easting\"," + s.Item4.ToString(c)
                + "],PARAMETER[\"false_northing\",0],UNIT[\"metre\",1]]";
        }

        /// <summary>Transforms x (easting or longitude) and y in place from one supported system into another.</summary>
        internal static void Transformiere(eKoordRefSys von, eKoordRefSys nach, double[] c)
        {
            int a = OklabiObjekt.GibEpsgCode(von), b = OklabiObjekt.GibEpsgCode(nach);
            if (a == b) return;
            MathTransform t;
            lock (trafos)
                if (!trafos.TryGetValue(a * 100000L + b, out t))
                {
                    var f = new CoordinateSystemFactory();
                    t = new CoordinateTransformationFactory().CreateFromCoordinateSystems(f.CreateFromWkt(Wkt(a)), f.CreateFromWkt(Wkt(b))).MathTransform;
                    trafos[a * 100000L + b] = t;
                }
            double x = c[0], y = c[1];
            lock (t) t.Transform(ref x, ref y);
            c[0] = x; c[1] = y;
        }
    }
}
