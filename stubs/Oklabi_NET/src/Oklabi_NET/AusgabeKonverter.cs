// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class AusgabeKonverter
    {
        public void Entlade(Datenbestand p1) { throw new NotImplementedException(); }
        public void Komprimiere(bool p1) { throw new NotImplementedException(); }
        public void SetzeDimension(int p1) { throw new NotImplementedException(); }
        public void SetzeFblVersion(FblVersion p1) { throw new NotImplementedException(); }
        public void SetzeKonkordanz(DateiAusgabe p1, string p2, string p3, string p4) { throw new NotImplementedException(); }
        public void SetzeMetadaten(eMetadaten p1, string p2) { throw new NotImplementedException(); }
        public void SetzeProfilerkennung(bool p1) { throw new NotImplementedException(); }
        public void SetzeSortierung(eSort p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected AusgabeKonverter() { }
    }
}
