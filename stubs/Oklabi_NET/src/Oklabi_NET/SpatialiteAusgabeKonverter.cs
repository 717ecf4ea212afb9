// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>The SQL output converter for a SpatiaLite (SQLite) file: see SQLAusgabeKonverter.</summary>
    public partial class SpatialiteAusgabeKonverter : SQLAusgabeKonverter
    {
        public static AusgabeKonverter Erzeuge(string p1)
        {
            if (string.IsNullOrWhiteSpace(p1)) throw Fehler.Neu("Es wurde kein Dateiname angegeben.");
            return new SpatialiteAusgabeKonverter { Datei = p1 };
        }
        protected SpatialiteAusgabeKonverter() { }
    }
}
