// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Globalization;

namespace Oklabi_NET
{
    public partial class Koordinate
    {
        double x, y, z = double.NaN;
        eKoordRefSys krs = eKoordRefSys.Keine, hoehe = eKoordRefSys.Keine;
        internal double ZRoh { get { return z; } }
        internal void Setze(double x, double y, eKoordRefSys krs, eKoordRefSys hoehe) { this.x = x; this.y = y; this.krs = krs; this.hoehe = hoehe; }

        public static Koordinate Erzeuge(double xWert, double yWert, eKoordRefSys koordRefSys) { return new Koordinate { x = xWert, y = yWert, krs = koordRefSys }; }
        public static Koordinate Erzeuge(double xWert, double yWert, double zWert, eKoordRefSys koordRefSys) { return new Koordinate { x = xWert, y = yWert, z = zWert, krs = koordRefSys }; }
        public static Koordinate Erzeuge(double xWert, double yWert, double zWert, eKoordRefSys koordRefSys, eKoordRefSys hoehensystem) { return new Koordinate { x = xWert, y = yWert, z = zWert, krs = koordRefSys, hoehe = hoehensystem }; }
        public eKoordRefSys GibHoehensystem() { return hoehe; }
        public eKoordRefSys GibKoordRefSys() { return krs; }
        /// <summary>"x y" or "x y z" (invariant culture).</summary>
        public string GibText()
        {
            var c = CultureInfo.InvariantCulture;
            return x.ToString("R", c) + " " + y.ToString("R", c) + (double.IsNaN(z) ? "" : " " + z.ToString("R", c));
        }
        public double X() { return x; }
        public double Y() { return y; }
        /// <summary>The height; 0 when there is none.</summary>
        public double Z() { return double.IsNaN(z) ? 0 : z; }
        protected Koordinate() { }
    }
}
