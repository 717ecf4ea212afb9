// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Datum
    {
        public static Datum Erzeuge(int p1, int p2, int p3) { throw new NotImplementedException(); }
        public static Datum Erzeuge(int p1, int p2, int p3, int p4, int p5, int p6, int p7) { throw new NotImplementedException(); }
        public int Jahr() { throw new NotImplementedException(); }
        public int Minute() { throw new NotImplementedException(); }
        public int Monat() { throw new NotImplementedException(); }
        public int Sekunde() { throw new NotImplementedException(); }
        public int Stunde() { throw new NotImplementedException(); }
        public int Tag() { throw new NotImplementedException(); }
        protected Datum() { }
    }
}
