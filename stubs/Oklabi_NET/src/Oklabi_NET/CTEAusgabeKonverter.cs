// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class CTEAusgabeKonverter
    {
        public static AusgabeKonverter Erzeuge(DateiAusgabe p1) { throw new NotImplementedException(); }
    }
}
