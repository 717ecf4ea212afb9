// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class EingabeKonverter
    {
        public static Binaerdaten Dekodiere(string p1) { throw new NotImplementedException(); }
        public long GibAnzahlObjekte(string p1) { throw new NotImplementedException(); }
        public ArrayList GibObjektarten() { throw new NotImplementedException(); }
        public Version GibVersion() { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected EingabeKonverter() { }
    }
}
