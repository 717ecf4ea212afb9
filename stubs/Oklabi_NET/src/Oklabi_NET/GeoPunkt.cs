// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class GeoPunkt : Geometrie
    {
        public static GeoPunkt Erzeuge(Koordinate p1) { throw new NotImplementedException(); }
        public eKoordRefSys GibHoehensystem() { throw new NotImplementedException(); }
        public double X() { throw new NotImplementedException(); }
        public double Y() { throw new NotImplementedException(); }
        public double Z() { throw new NotImplementedException(); }
        protected GeoPunkt() { }
    }
}
