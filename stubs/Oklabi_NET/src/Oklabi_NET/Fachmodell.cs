// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Fachmodell
    {
        public static Fachmodell Gib(string p1) { throw new NotImplementedException(); }
        public string GibEigenschaft(eModelleigenschaft p1, Version p2) { throw new NotImplementedException(); }
        public string GibName() { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected Fachmodell() { }
    }
}
