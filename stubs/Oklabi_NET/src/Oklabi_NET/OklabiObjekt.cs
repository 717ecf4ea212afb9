// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class OklabiObjekt
    {
        public static int GibEpsgCode(eKoordRefSys p1) { throw new NotImplementedException(); }
        public ulong GibIdentifizierer() { throw new NotImplementedException(); }
        public static bool IstHoehensystem(eKoordRefSys p1) { throw new NotImplementedException(); }
        public static bool IstKoordRefSys(eKoordRefSys p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected OklabiObjekt() { }
    }
}
