// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Oklabi_NET
{
    /// <summary>Reads the stand-in's CTE format, a line-based clear-text encoding (see the README):
    /// a head line "OKSTRA-CTE model version", head lines FACHBEDEUTUNGEN/PROFIL/GENERATOR, then per
    /// object "OBJEKT type gml-id" followed by lines "property = value" or "property -> gml-id".</summary>
    public partial class CTEEingabeKonverter : EingabeKonverter
    {
        internal const string Kennung = "OKSTRA-CTE";

        public static CTEEingabeKonverter Erzeuge(DateiEingabe datei) { return new CTEEingabeKonverter { Eingabe = datei }; }
        /// <summary>The head line FACHBEDEUTUNGEN; null when the file names none.</summary>
        public FblVersion GibFblVersion()
        {
            string s = Fang(() => Kopf("FACHBEDEUTUNGEN"));
            return s == null ? null : FblVersion.Erzeuge(s);
        }
        /// <summary>The data set of the file (filter, objektartfilter: no filter is applied).</summary>
        public Datenbestand Lade(object filter, Objektartfilter objektartfilter)
        {
            var z = new Dateiformat.Zaehler();
            Umgebung.Fortschritt(0, eFortTyp.Neue_Phase_Prozent);
            Datenbestand d = Fang(() =>
            {
                var rb = new RohBestand { Version = GibVersion(), Fbl = Kopf("FACHBEDEUTUNGEN"), Profil = Kopf("PROFIL") };
                RohObjekt o = null;
                bool fremd = false;
                int nr = 0;
                foreach (string zeile in Zeilen())
                {
                    nr++;
                    string s = zeile.Trim();
                    string ort = Eingabe.Beschreibung + " Zeile " + nr;
                    if (nr == 1 || s.Length == 0 || s.StartsWith("#") || s.StartsWith(Dateiformat.Marke) || s.StartsWith("FACHBEDEUTUNGEN ") || s.StartsWith("PROFIL ") || s.StartsWith("GENERATOR ")) continue;
                    if (s.StartsWith("OBJEKT "))
                    {
                        string[] t = s.Substring(7).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        o = new RohObjekt { Art = t[0], Id = t.Length > 1 ? t[1] : null, Ort = ort };
                        rb.Objekte.Add(o);
                        fremd = false;
                        continue;
                    }
                    if (fremd |= s.StartsWith("FREMDOBJEKT ")) continue; // packed foreign data (README): not read back
                    int v = s.IndexOf("->"), g = s.IndexOf('=');
                    if (o == null || (v < 0 && g < 0)) { Dateiformat.Melde(ref z.Schema, ort + ": Zeile nicht verständlich: " + s); continue; }
                    if (v >= 0 && (g < 0 || v < g)) o.Werte.Add(new RohWert { Name = s.Substring(0, v).Trim(), Verweis = s.Substring(v + 2).Trim() });
                    else
                    {
                        string w = zeile.Substring(zeile.IndexOf('=') + 1);
                        o.Werte.Add(new RohWert { Name = s.Substring(0, g).Trim(), Text = Entschluessele(w.StartsWith(" ") ? w.Substring(1) : w) });
                    }
                }
                return Dateiformat.Baue(rb, Profilerkennung, z, Eingabe.Beschreibung);
            });
            Dateiformat.MeldeErgebnis(z, Eingabe.Beschreibung);
            Umgebung.Fortschritt(0, eFortTyp.Ende_Phase);
            return d;
        }
        public void SetzeProfilerkennung(bool aktiv) { Profilerkennung = aktiv; }
        protected CTEEingabeKonverter() { }

        IEnumerable<string> Zeilen()
        {
            using (TextReader r = Eingabe.OeffneLeser())
                for (string z = r.ReadLine(); z != null; z = r.ReadLine()) yield return z;
        }

        /// <summary>The value of the head line "WORT value" (before the first object); null if absent.</summary>
        string Kopf(string wort)
        {
            foreach (string z in Zeilen())
            {
                if (z.StartsWith("OBJEKT ")) break;
                if (z.StartsWith(wort + " ")) return z.Substring(wort.Length + 1).Trim();
            }
            return null;
        }

        internal override Version LiesVersion()
        {
            foreach (string z in Zeilen())
            {
                string[] t = z.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length != 3 || t[0] != Kennung) throw new Ausnahme("Die Datei \"" + Eingabe.Beschreibung + "\" beginnt nicht mit \"" + Kennung + " Modell Version\".", eMeldTyp.Fehler);
                return Dateiformat.VersionAusText(t[1], t[2]);
            }
            throw new Ausnahme("Die Datei \"" + Eingabe.Beschreibung + "\" ist leer.", eMeldTyp.Fehler);
        }

        internal override IEnumerable<string> LiesObjektartnamen()
        {
            foreach (string z in Zeilen())
                if (z.StartsWith("OBJEKT ")) yield return z.Substring(7).Trim().Split(' ')[0];
        }

        /// <summary>Escapes in values: \\ = backslash, \n = line feed, \r = carriage return.</summary>
        internal static string Verschluessele(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Entschluessele(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
    }
}
