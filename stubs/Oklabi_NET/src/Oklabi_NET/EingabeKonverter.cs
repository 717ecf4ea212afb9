// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Base of the input converters; GibVersion asks the converter's own LiesVersion.</summary>
    public partial class EingabeKonverter
    {
        internal virtual Version LiesVersion() { throw new NotImplementedException(); }

        public static Binaerdaten Dekodiere(string p1) { throw new NotImplementedException(); }
        public long GibAnzahlObjekte(string p1) { throw new NotImplementedException(); }
        public ArrayList GibObjektarten() { throw new NotImplementedException(); }
        public Version GibVersion() { return LiesVersion(); }
        public void Vernichte() { }
        protected EingabeKonverter() { }
    }
}
