// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Objektartfilter
    {
        public Objektartfilter() { }
        public static Objektartfilter Erzeuge(ArrayList p1) { throw new NotImplementedException(); }
        public void FuegeHinzu(Objektart p1) { throw new NotImplementedException(); }
        public void Invertiere(bool p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
    }
}
