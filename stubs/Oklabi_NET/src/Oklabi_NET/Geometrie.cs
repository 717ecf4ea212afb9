// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Geometrie
    {
        public static Geometrie Erzeuge(eGeoTyp p1, eKoordRefSys p2, string p3) { throw new NotImplementedException(); }
        public static Geometrie Erzeuge(eGeoTyp p1, eKoordRefSys p2, string p3, eLinientyp p4) { throw new NotImplementedException(); }
        public Enumerator GibEnumerator() { throw new NotImplementedException(); }
        public eGeoTyp GibGeometrietyp() { throw new NotImplementedException(); }
        public eKoordRefSys GibKoordRefSys() { throw new NotImplementedException(); }
        public double GibLaenge() { throw new NotImplementedException(); }
        public string GibText() { throw new NotImplementedException(); }
        public string GibWKB() { throw new NotImplementedException(); }
        public string GibWKT() { throw new NotImplementedException(); }
        public Geometrie Interpoliere(double p1) { throw new NotImplementedException(); }
        public bool IstLeer() { throw new NotImplementedException(); }
        public Geometrie Transformiere(eKoordRefSys p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        public Geometrie Wandle2D() { throw new NotImplementedException(); }
        protected Geometrie() { }
    }
}
