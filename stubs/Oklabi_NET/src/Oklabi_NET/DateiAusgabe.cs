// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class DateiAusgabe
    {
        public static DateiAusgabe Erzeuge(string p1) { throw new NotImplementedException(); }
        public string GibBeschreibung() { throw new NotImplementedException(); }
        public eKodierung GibKodierung() { throw new NotImplementedException(); }
        public void Leere() { throw new NotImplementedException(); }
        public void Oeffne() { throw new NotImplementedException(); }
        public void Schliesse() { throw new NotImplementedException(); }
        public void SchreibeZeile(string p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected DateiAusgabe() { }
    }
}
