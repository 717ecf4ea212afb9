// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Oklabi_NET
{
    /// <summary>A text file being written. Oeffne creates or overwrites it (gzip-compressed if the
    /// name ends in .gz); the encoding follows the setting encodingXmlExport at opening time.
    /// SchreibeZeile opens the file if it is not open yet.</summary>
    public partial class DateiAusgabe
    {
        private string beschreibung;
        private TextWriter schreiber;
        private eKodierung kodierung = eKodierung.UTF8;
        private bool? komprimiert;

        public static DateiAusgabe Erzeuge(string dateiname)
        {
            if (string.IsNullOrWhiteSpace(dateiname)) throw new Ausnahme("Es wurde kein Dateiname angegeben.", eMeldTyp.Fehler);
            return new DateiAusgabe { beschreibung = dateiname };
        }
        protected DateiAusgabe() { }

        /// <summary>The file name as given.</summary>
        public string GibBeschreibung() { return beschreibung; }

        public eKodierung GibKodierung()
        {
            lock (this) return schreiber != null ? kodierung : KodierungAusEinstellung();
        }

        public void Oeffne()
        {
            lock (this)
            {
                if (schreiber != null) return;
                kodierung = KodierungAusEinstellung();
                Stream strom = null;
                try
                {
                    strom = new FileStream(Pfad, FileMode.Create, FileAccess.Write, FileShare.Read);
                    if (Komprimiert) strom = new GZipStream(strom, CompressionMode.Compress);
                    schreiber = new StreamWriter(strom, Zeichensatz(kodierung));
                }
                catch (Exception ex)
                {
                    if (strom != null) strom.Dispose();
                    throw Ausnahme.Verpacke("Die Datei \"" + beschreibung + "\" kann nicht zum Schreiben geöffnet werden", ex);
                }
            }
        }

        public void SchreibeZeile(string zeile) { Schreibe((zeile ?? "") + Environment.NewLine); }

        /// <summary>Writes buffered text to the file.</summary>
        public void Leere() { lock (this) if (schreiber != null) schreiber.Flush(); }

        public void Schliesse()
        {
            lock (this)
            {
                if (schreiber == null) return;
                try { schreiber.Dispose(); }
                finally { schreiber = null; }
            }
        }

        public void Vernichte() { Schliesse(); }

        // ---- for the stand-in's writers

        /// <summary>The file name with the platform's separators.</summary>
        internal string Pfad { get { return Umgebung.Pfad(beschreibung); } }

        /// <summary>Whether the file is written gzip-compressed; defaults to "name ends in .gz", can be set before Oeffne.</summary>
        internal bool Komprimiert
        {
            get { return komprimiert ?? beschreibung.EndsWith(".gz", StringComparison.OrdinalIgnoreCase); }
            set { komprimiert = value; }
        }

        internal bool IstOffen { get { lock (this) return schreiber != null; } }

        /// <summary>Writes text as it is (no line end), opening the file if needed.</summary>
        internal void Schreibe(string text)
        {
            lock (this)
            {
                if (schreiber == null) Oeffne();
                try { schreiber.Write(text); }
                catch (Exception ex) { throw Ausnahme.Verpacke("Fehler beim Schreiben in \"" + beschreibung + "\"", ex); }
            }
        }

        internal static eKodierung KodierungAusEinstellung()
        {
            string s = (Umgebung.GibEinstellung<string>(eEinstellung.encodingXmlExport) ?? "").Replace("-", "").ToLowerInvariant();
            if (s == "windows1252" || s == "cp1252") return eKodierung.Cp1252;
            if (s == "iso88591" || s == "latin1") return eKodierung.Latin1;
            return eKodierung.UTF8;
        }

        /// <summary>The .NET encoding for an eKodierung (UTF-8 without byte order mark).</summary>
        internal static Encoding Zeichensatz(eKodierung k)
        {
            if (k == eKodierung.Cp1252)
            {
                try { return Encoding.GetEncoding(1252); }
                catch (Exception) { return Encoding.GetEncoding(28591); }
            }
            if (k == eKodierung.Latin1) return Encoding.GetEncoding(28591);
            return new UTF8Encoding(false);
        }
    }
}
