// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Fremddatenbestand
    {
        public int GibAnzahl() { throw new NotImplementedException(); }
        public Fremdobjekt Suche(string p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected Fremddatenbestand() { }
    }
}
