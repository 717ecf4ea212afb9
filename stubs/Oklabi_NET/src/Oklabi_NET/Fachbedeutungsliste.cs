// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Fachbedeutungsliste
    {
        public static Fachbedeutungsliste Erzeuge(FblVersion p1) { throw new NotImplementedException(); }
        public FblVersion GibFblVersion() { throw new NotImplementedException(); }
        public ulong GibIdentifizierer() { throw new NotImplementedException(); }
        public string GibText(string p1, eGeoTyp p2, eBundesland p3) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected Fachbedeutungsliste() { }
    }
}
