// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>The SQL output converter for a SpatiaLite (SQLite) file: see SQLAusgabeKonverter.</summary>
    public partial class SpatialiteAusgabeKonverter : SQLAusgabeKonverter
    {
        public static AusgabeKonverter Erzeuge(string dateiname)
        {
            if (string.IsNullOrWhiteSpace(dateiname)) throw Fehler.Neu("Es wurde kein Dateiname angegeben.");
            return new SpatialiteAusgabeKonverter { Datei = dateiname };
        }
        protected SpatialiteAusgabeKonverter() { }
    }
}
