// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    /// <summary>Base of the output converters: keeps the settings; Entlade hands the data set to the
    /// converter's own Schreibe.</summary>
    public partial class AusgabeKonverter
    {
        internal int Dimension = -1;
        internal eSort Sortierung = eSort.OHNE_SORTIERUNG;
        internal bool Profilerkennung;
        internal FblVersion Fbl;
        internal readonly Dictionary<eMetadaten, string> Metadaten = new Dictionary<eMetadaten, string>();

        internal virtual void Schreibe(Datenbestand d) { throw new NotImplementedException(); }

        public void Entlade(Datenbestand p1) { Schreibe(p1); }
        public void Komprimiere(bool p1) { throw new NotImplementedException(); }
        public void SetzeDimension(int p1) { Dimension = p1; }
        public void SetzeFblVersion(FblVersion p1) { Fbl = p1; }
        public void SetzeKonkordanz(DateiAusgabe p1, string p2, string p3, string p4) { throw new NotImplementedException(); }
        public void SetzeMetadaten(eMetadaten p1, string p2) { Metadaten[p1] = p2; }
        public void SetzeProfilerkennung(bool p1) { Profilerkennung = p1; }
        public void SetzeSortierung(eSort p1) { Sortierung = p1; }
        public void Vernichte() { }
        protected AusgabeKonverter() { }
    }
}
