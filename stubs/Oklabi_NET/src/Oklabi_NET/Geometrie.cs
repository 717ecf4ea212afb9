// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Oklabi_NET
{
    /// <summary>A geometry: parts of coordinates (x, y, z; z NaN = none) in a reference system.
    /// Punkt: one part of one position; Linie: one part; MultiLinie: several parts; Flaeche: rings.</summary>
    public partial class Geometrie
    {
        internal eGeoTyp Typ;
        internal eKoordRefSys Krs = eKoordRefSys.Keine, Hoehe = eKoordRefSys.Keine;
        internal List<List<double[]>> Teile = new List<List<double[]>>();
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        internal static Geometrie Neu(eGeoTyp t)
        {
            Geometrie g = t == eGeoTyp.Punkt ? new GeoPunkt() : t == eGeoTyp.Flaeche ? new GeoFlaeche() : t == eGeoTyp.Linie || t == eGeoTyp.MultiLinie ? (Geometrie)new GeoLinie() : new Geometrie();
            g.Typ = t;
            return g;
        }
        internal IEnumerable<double[]> Punkte { get { return Teile.SelectMany(p => p); } }
        internal Geometrie Kopiere()
        {
            Geometrie g = Neu(Typ);
            g.Krs = Krs; g.Hoehe = Hoehe;
            g.Teile = Teile.Select(p => p.Select(c => (double[])c.Clone()).ToList()).ToList();
            return g;
        }
        internal void SetzeKoordRefSys(eKoordRefSys k) { Krs = k; }
        internal void SetzeHoehensystem(eKoordRefSys k) { Hoehe = k; }
        internal void SetzeFehlendeHoehe(double z) { foreach (double[] c in Punkte) if (double.IsNaN(c[2])) c[2] = z; }
        /// <summary>In place into zielsystem: a reference system transforms the positions (without one they are only
        /// labelled), a height system labels heights without one (heights are never converted).
        /// False if that cannot be done.</summary>
        internal bool TransformiereHier(eKoordRefSys zielsystem)
        {
            if (OklabiObjekt.IstHoehensystem(zielsystem))
            {
                if (Transformierer.IstKeins(Hoehe)) Hoehe = zielsystem;
                return OklabiObjekt.GibEpsgCode(Hoehe) == OklabiObjekt.GibEpsgCode(zielsystem);
            }
            Transformierer t = Transformierer.Erzeuge();
            if (!Transformierer.IstKeins(Krs) && OklabiObjekt.GibEpsgCode(Krs) != OklabiObjekt.GibEpsgCode(zielsystem))
            {
                if (!t.IstUnterstuetzt(Krs) || !t.IstUnterstuetzt(zielsystem)) return false;
                foreach (double[] c in Punkte) Transformierer.Transformiere(Krs, zielsystem, c);
            }
            Krs = zielsystem;
            return true;
        }

        /// <summary>wkt is a WKT text: POINT, LINESTRING, MULTILINESTRING or POLYGON, 2D or 3D.</summary>
        public static Geometrie Erzeuge(eGeoTyp geoTyp, eKoordRefSys koordRefSys, string wkt)
        {
            Geometrie g = Neu(geoTyp);
            g.Krs = koordRefSys;
            string s = (wkt ?? "").Trim();
            int a = s.IndexOf('(');
            if (a >= 0)
            {
                string kopf = s.Substring(0, a).Trim().ToUpper();
                string innen = s.Substring(a).Replace("(", " ( ").Replace(")", " ) ").Replace(",", " , ");
                List<double[]> teil = null; var zahlen = new List<double>();
                Action schliesse = () => { if (zahlen.Count > 0) { teil.Add(new[] { zahlen[0], zahlen[1], zahlen.Count > 2 ? zahlen[2] : double.NaN }); zahlen.Clear(); } };
                foreach (string w in innen.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (w == "(") { if (teil == null || teil.Count > 0) { teil = new List<double[]>(); g.Teile.Add(teil); } }
                    else if (w == ",") schliesse();
                    else if (w == ")") schliesse();
                    else zahlen.Add(double.Parse(w, inv));
                }
                g.Teile.RemoveAll(t => t.Count == 0);
                if (geoTyp == eGeoTyp.Linie && kopf.StartsWith("MULTI") && g.Teile.Count > 1) g.Typ = eGeoTyp.MultiLinie; // one part is a line
            }
            return g;
        }
        public static Geometrie Erzeuge(eGeoTyp geoTyp, eKoordRefSys koordRefSys, string wkt, eLinientyp linientyp) { return Erzeuge(geoTyp, koordRefSys, wkt); }
        /// <summary>Over the positions, as GeoPunkte.</summary>
        public Enumerator GibEnumerator()
        {
            var l = new ArrayList();
            foreach (double[] c in Punkte) l.Add(GeoPunkt.Erzeuge(Koordinate.Erzeuge(c[0], c[1], c[2], Krs, Hoehe)));
            return Enumerator.Aus(l);
        }
        public eGeoTyp GibGeometrietyp() { return Typ; }
        public eKoordRefSys GibKoordRefSys() { return Krs; }
        /// <summary>Length of lines and ring perimeters (2D); 0 for a point.</summary>
        public double GibLaenge()
        {
            double l = 0;
            foreach (var t in Teile) for (int i = 1; i < t.Count; i++) l += Math.Sqrt(Math.Pow(t[i][0] - t[i - 1][0], 2) + Math.Pow(t[i][1] - t[i - 1][1], 2));
            return l;
        }
        /// <summary>"EPSG:code;WKT" (without code when the reference system is not set).</summary>
        public string GibText() { int c = OklabiObjekt.GibEpsgCode(Krs); return (c != 0 ? "EPSG:" + c + ";" : "") + GibWKT(); }
        /// <summary>Hex text of the well-known binary form (little endian, 2D or 3D).</summary>
        public string GibWKB()
        {
            bool z = Punkte.Any(c => !double.IsNaN(c[2]));
            var b = new List<byte>();
            Action<uint> u = x => b.AddRange(BitConverter.GetBytes(x));
            Action<List<double[]>> pts = t => { foreach (double[] c in t) { b.AddRange(BitConverter.GetBytes(c[0])); b.AddRange(BitConverter.GetBytes(c[1])); if (z) b.AddRange(BitConverter.GetBytes(double.IsNaN(c[2]) ? 0 : c[2])); } };
            uint zz = z ? 1000u : 0u;
            b.Add(1);
            switch (Typ)
            {
                case eGeoTyp.Punkt: u(1 + zz); pts(Teile.Count > 0 ? Teile[0] : new List<double[]> { new[] { double.NaN, double.NaN, double.NaN } }); break;
                case eGeoTyp.Linie: u(2 + zz); u((uint)(Teile.Count > 0 ? Teile[0].Count : 0)); if (Teile.Count > 0) pts(Teile[0]); break;
                case eGeoTyp.Flaeche: u(3 + zz); u((uint)Teile.Count); foreach (var t in Teile) { u((uint)t.Count); pts(t); } break;
                default: u(5 + zz); u((uint)Teile.Count); foreach (var t in Teile) { b.Add(1); u(2 + zz); u((uint)t.Count); pts(t); } break;
            }
            return string.Concat(b.Select(x => x.ToString("X2")));
        }
        public string GibWKT()
        {
            bool z = Punkte.Any(c => !double.IsNaN(c[2]));
            Func<double[], string> p = c => c[0].ToString("R", inv) + " " + c[1].ToString("R", inv) + (z ? " " + (double.IsNaN(c[2]) ? 0 : c[2]).ToString("R", inv) : "");
            Func<List<double[]>, string> t = l => "(" + string.Join(", ", l.Select(p)) + ")";
            // 3D is written without the " Z" tag, as the callers expect ("POINT (x y z)")
            if (IstLeer()) return (Typ == eGeoTyp.Punkt ? "POINT" : Typ == eGeoTyp.Flaeche ? "POLYGON" : Typ == eGeoTyp.MultiLinie ? "MULTILINESTRING" : "LINESTRING") + " EMPTY";
            switch (Typ)
            {
                case eGeoTyp.Punkt: return "POINT " + t(Teile[0]);
                case eGeoTyp.Linie: return "LINESTRING " + t(Teile[0]);
                case eGeoTyp.Flaeche: return "POLYGON (" + string.Join(", ", Teile.Select(t)) + ")";
                default: return "MULTILINESTRING (" + string.Join(", ", Teile.Select(t)) + ")";
            }
        }
        /// <summary>The line with extra positions inserted so that no step is longer than abstand.</summary>
        public Geometrie Interpoliere(double abstand)
        {
            Geometrie g = Kopiere();
            if (abstand <= 0) return g;
            foreach (var t in g.Teile)
                for (int i = t.Count - 1; i > 0; i--)
                {
                    double[] a = t[i - 1], e = t[i];
                    int n = (int)Math.Ceiling(Math.Sqrt(Math.Pow(e[0] - a[0], 2) + Math.Pow(e[1] - a[1], 2)) / abstand);
                    for (int j = n - 1; j >= 1; j--)
                    {
                        double f = (double)j / n;
                        t.Insert(i, new[] { a[0] + f * (e[0] - a[0]), a[1] + f * (e[1] - a[1]), a[2] + f * (e[2] - a[2]) });
                    }
                }
            return g;
        }
        public bool IstLeer() { return !Punkte.Any(); }
        /// <summary>A copy transformed into zielsystem (see TransformiereHier).</summary>
        public Geometrie Transformiere(eKoordRefSys zielsystem)
        {
            Geometrie g = Kopiere();
            if (!g.TransformiereHier(zielsystem))
                throw Fehler.Neu("Es gab Fehler bei der Transformation: " + Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)(OklabiObjekt.IstHoehensystem(zielsystem) ? Hoehe : Krs))
                    + " nach " + Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)zielsystem) + " wird nicht unterstützt");
            return g;
        }
        public void Vernichte() { }
        public Geometrie Wandle2D()
        {
            Geometrie g = Kopiere();
            foreach (double[] c in g.Punkte) c[2] = double.NaN;
            g.Hoehe = eKoordRefSys.Keine;
            return g;
        }
        protected Geometrie() { }
    }
}
