// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Koordinate
    {
        public static Koordinate Erzeuge(double p1, double p2, eKoordRefSys p3) { throw new NotImplementedException(); }
        public static Koordinate Erzeuge(double p1, double p2, double p3, eKoordRefSys p4) { throw new NotImplementedException(); }
        public static Koordinate Erzeuge(double p1, double p2, double p3, eKoordRefSys p4, eKoordRefSys p5) { throw new NotImplementedException(); }
        public eKoordRefSys GibHoehensystem() { throw new NotImplementedException(); }
        public eKoordRefSys GibKoordRefSys() { throw new NotImplementedException(); }
        public string GibText() { throw new NotImplementedException(); }
        public double X() { throw new NotImplementedException(); }
        public double Y() { throw new NotImplementedException(); }
        public double Z() { throw new NotImplementedException(); }
        protected Koordinate() { }
    }
}
