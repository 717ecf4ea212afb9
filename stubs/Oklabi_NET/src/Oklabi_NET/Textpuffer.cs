// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>An in-memory text buffer; its Ausgabe is a TextpufferAusgabe.</summary>
    public partial class Textpuffer
    {
        private TextpufferAusgabe ausgabe;

        public static Textpuffer Erzeuge() { return new Textpuffer { ausgabe = TextpufferAusgabe.Erzeuge() }; }
        public Ausgabe GibAusgabe() { return ausgabe; }
        protected Textpuffer() { }
    }
}
