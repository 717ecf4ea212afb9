// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class KopierProtokollant
    {
        public KopierProtokollant(string p1) { }
        public IEnumerable GibFehlerliste(eMeldTyp p1) { throw new NotImplementedException(); }
        public int GibFehlerzahl(eMeldTyp p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
    }
}
