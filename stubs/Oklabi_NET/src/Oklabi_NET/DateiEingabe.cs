// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

namespace Oklabi_NET
{
    /// <summary>A file to be read. Erzeuge throws an Ausnahme if the file does not exist. The
    /// stand-in's readers use the internal members, which undo gzip compression (recognised by its
    /// magic bytes) and find the text encoding.</summary>
    public partial class DateiEingabe
    {
        private string beschreibung;

        public static DateiEingabe Erzeuge(string dateiname)
        {
            if (string.IsNullOrWhiteSpace(dateiname)) throw new Ausnahme("Es wurde kein Dateiname angegeben.", eMeldTyp.Fehler);
            if (!File.Exists(Umgebung.Pfad(dateiname))) throw new Ausnahme("Die Datei \"" + dateiname + "\" existiert nicht.", eMeldTyp.Fehler);
            return new DateiEingabe { beschreibung = dateiname };
        }
        /// <summary>gelesenePruefsumme = the checksum written in the file's last line ("PRUEFSUMME hex", "" if none),
        /// berechnetePruefsumme = the MD5 checksum of the (decompressed) bytes before that line; true if both agree.</summary>
        public bool VergleichePruefsumme(ref string gelesenePruefsumme, ref string berechnetePruefsumme)
        {
            byte[] b = LiesBytes();
            int laenge;
            string summe;
            Dateiformat.TrennePruefsumme(b, out laenge, out summe);
            gelesenePruefsumme = summe;
            berechnetePruefsumme = Dateiformat.Pruefsumme(b, laenge);
            return string.Equals(gelesenePruefsumme, berechnetePruefsumme, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>Nothing stays open between reads, so there is nothing to release.</summary>
        public void Vernichte() { }
        protected DateiEingabe() { }

        // ---- for the stand-in's readers

        /// <summary>The file name as given.</summary>
        internal string Beschreibung { get { return beschreibung; } }

        /// <summary>The file name with the platform's separators.</summary>
        internal string Pfad { get { return Umgebung.Pfad(beschreibung); } }

        /// <summary>True if the file starts with the gzip magic bytes.</summary>
        internal bool IstKomprimiert
        {
            get
            {
                try
                {
                    using (FileStream f = File.OpenRead(Pfad))
                        return f.ReadByte() == 0x1f && f.ReadByte() == 0x8b;
                }
                catch (Exception ex) { throw Ausnahme.Verpacke("Die Datei \"" + beschreibung + "\" kann nicht gelesen werden", ex); }
            }
        }

        /// <summary>A new stream over the (decompressed) content; the caller disposes it.</summary>
        internal Stream OeffneStrom()
        {
            bool gz = IstKomprimiert;
            try
            {
                Stream s = File.OpenRead(Pfad);
                return gz ? new GZipStream(s, CompressionMode.Decompress) : s;
            }
            catch (Exception ex) { throw Ausnahme.Verpacke("Die Datei \"" + beschreibung + "\" kann nicht gelesen werden", ex); }
        }

        /// <summary>The (decompressed) content as bytes.</summary>
        internal byte[] LiesBytes()
        {
            using (Stream s = OeffneStrom())
            using (MemoryStream m = new MemoryStream())
            {
                try { s.CopyTo(m); }
                catch (Exception ex) { throw Ausnahme.Verpacke("Die Datei \"" + beschreibung + "\" kann nicht gelesen werden", ex); }
                return m.ToArray();
            }
        }

        /// <summary>The content as text. Encoding: byte order mark, else the encoding named in an
        /// XML declaration, else UTF-8 if the bytes are valid UTF-8, else Windows-1252.</summary>
        internal string LiesText()
        {
            byte[] b = LiesBytes();
            if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
            if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE) return Encoding.Unicode.GetString(b, 2, b.Length - 2);
            if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF) return Encoding.BigEndianUnicode.GetString(b, 2, b.Length - 2);
            string kopf = Encoding.ASCII.GetString(b, 0, Math.Min(b.Length, 200));
            Match m = Regex.Match(kopf, "^\\s*<\\?xml[^>]*encoding\\s*=\\s*[\"']([^\"']+)[\"']");
            if (m.Success)
            {
                try { return Encoding.GetEncoding(m.Groups[1].Value).GetString(b); }
                catch (ArgumentException) { }
            }
            try { return new UTF8Encoding(false, true).GetString(b); }
            catch (DecoderFallbackException) { return DateiAusgabe.Zeichensatz(eKodierung.Cp1252).GetString(b); }
        }

        /// <summary>A reader over LiesText().</summary>
        internal TextReader OeffneLeser() { return new StringReader(LiesText()); }
    }
}
