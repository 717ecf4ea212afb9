// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class SpatialiteEingabeKonverter : EingabeKonverter
    {
        public static SpatialiteEingabeKonverter Erzeuge(string p1) { throw new NotImplementedException(); }
        public FblVersion GibFblVersion() { throw new NotImplementedException(); }
        public Datenbestand Lade(object p1, Objektartfilter p2) { throw new NotImplementedException(); }
        public void SetzeAbbruchsignal(CancelButton p1) { throw new NotImplementedException(); }
        public void SetzeFortschrittswaechter(ProgressBar p1) { throw new NotImplementedException(); }
        public void SetzeProfilerkennung(bool p1) { throw new NotImplementedException(); }
        public void SetzeProtokoll(DateiAusgabe p1) { throw new NotImplementedException(); }
        protected SpatialiteEingabeKonverter() { }
    }
}
