// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class FblVersion
    {
        public static FblVersion Erzeuge(string p1) { throw new NotImplementedException(); }
        public static FblVersion Erzeuge(int p1, int p2) { throw new NotImplementedException(); }
        public static FblVersion Erzeuge(int p1, int p2, string p3) { throw new NotImplementedException(); }
        public string GibBundesland() { throw new NotImplementedException(); }
        public int GibHauptversion() { throw new NotImplementedException(); }
        public ulong GibIdentifizierer() { throw new NotImplementedException(); }
        public string GibText() { throw new NotImplementedException(); }
        public int GibUnterversion() { throw new NotImplementedException(); }
        public bool IstGueltig() { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected FblVersion() { }
    }
}
