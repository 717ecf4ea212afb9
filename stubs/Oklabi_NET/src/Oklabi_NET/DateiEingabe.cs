// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class DateiEingabe
    {
        public static DateiEingabe Erzeuge(string p1) { throw new NotImplementedException(); }
        public bool VergleichePruefsumme(ref string p1, ref string p2) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected DateiEingabe() { }
    }
}
