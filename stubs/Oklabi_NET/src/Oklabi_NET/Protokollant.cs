// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Protokollant
    {
        public Protokollant() { }
        public virtual eKodierung GibKodierung() { throw new NotImplementedException(); }
        public virtual void Melde(int p1, string p2, eMeldTyp p3) { throw new NotImplementedException(); }
        public virtual void Vernichte() { throw new NotImplementedException(); }
    }
}
