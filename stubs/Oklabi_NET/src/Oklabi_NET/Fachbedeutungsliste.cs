// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Oklabi_NET
{
    /// <summary>A code list read from fb-&lt;Land&gt;-&lt;vv&gt;.csv in Umgebung.GibFbVerzeichnis();
    /// lines "key;geometry type (Punkt|Linie|Flaeche|...);text", '#' starts a comment.</summary>
    public partial class Fachbedeutungsliste
    {
        FblVersion version;
        readonly List<string[]> zeilen = new List<string[]>(); // land, key, geotyp, text
        static ulong zaehler;
        readonly ulong id = ++zaehler;

        public static Fachbedeutungsliste Erzeuge(FblVersion fblVersion)
        {
            var l = new Fachbedeutungsliste { version = fblVersion };
            foreach (string datei in fblVersion.Dateien())
            {
                string[] teile = Path.GetFileNameWithoutExtension(datei).Split('-');
                string land = string.Join("-", teile, 1, teile.Length - 2);
                foreach (string z in File.ReadAllLines(datei, Encoding.UTF8))
                {
                    if (z.Trim().Length == 0 || z.TrimStart().StartsWith("#")) continue;
                    string[] f = z.Split(new[] { ';' }, 3);
                    if (f.Length == 3) l.zeilen.Add(new[] { land, f[0].Trim(), f[1].Trim(), f[2].Trim() });
                }
            }
            return l;
        }
        public FblVersion GibFblVersion() { return version; }
        public ulong GibIdentifizierer() { return id; }
        /// <summary>The text for the key and geometry type (an entry with empty type fits every type), preferring the state's entry; "" if none.</summary>
        public string GibText(string schluessel, eGeoTyp geoTyp, eBundesland bundesland)
        {
            string treffer = "";
            foreach (string[] z in zeilen)
            {
                if (z[1] != schluessel) continue;
                eGeoTyp g;
                if (z[2].Length > 0 && !(Enum.TryParse(z[2], out g) && (g == geoTyp || (g == eGeoTyp.Linie && geoTyp == eGeoTyp.MultiLinie)))) continue;
                if (z[0] == bundesland.ToString()) return z[3];
                if (treffer.Length == 0) treffer = z[3];
            }
            return treffer;
        }
        public void Vernichte() { }
        protected Fachbedeutungsliste() { }
    }
}
