// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Textpuffer
    {
        public static Textpuffer Erzeuge() { throw new NotImplementedException(); }
        public Ausgabe GibAusgabe() { throw new NotImplementedException(); }
        protected Textpuffer() { }
    }
}
