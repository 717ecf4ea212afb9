// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class ProjTransformierer
    {
        public ProjTransformierer() { }
        public void Transformiere(Koordinate p1, eKoordRefSys p2, bool p3) { throw new NotImplementedException(); }
    }
}
