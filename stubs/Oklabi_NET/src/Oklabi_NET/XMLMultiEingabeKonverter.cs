// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class XMLMultiEingabeKonverter : EingabeKonverter
    {
        public static XMLMultiEingabeKonverter Erzeuge(DateiEingabe p1) { throw new NotImplementedException(); }
        public int GibAnzahlSchemafehler() { throw new NotImplementedException(); }
        public FblVersion GibFblVersion() { throw new NotImplementedException(); }
        public Version GibVersion(bool p1) { throw new NotImplementedException(); }
        public ArrayList LadeDaten(object p1, Objektartfilter p2) { throw new NotImplementedException(); }
        public void SetzeProfilerkennung(bool p1) { throw new NotImplementedException(); }
        public void SetzeSchemaLocation(string p1) { throw new NotImplementedException(); }
        protected XMLMultiEingabeKonverter() { }
    }
}
