// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Oklabi_NET
{
    /// <summary>Base of the input converters. For a file (XML, CTE) it reads the version from the
    /// file's head and counts the objects per type without loading them (statistics of a file).</summary>
    public partial class EingabeKonverter
    {
        internal DateiEingabe Eingabe;
        internal bool Profilerkennung;
        Version version;
        List<KeyValuePair<string, long>> zaehlung;

        /// <summary>Base64 text to binary data.</summary>
        public static Binaerdaten Dekodiere(string text)
        {
            try { return Binaerdaten.Aus(Convert.FromBase64String(text ?? "")); }
            catch (FormatException) { throw new Ausnahme("Keine gültigen Binärdaten (Base64): " + text, eMeldTyp.Fehler); }
        }
        public virtual long GibAnzahlObjekte(string objektart) { var z = Zaehlung().Find(k => k.Key == objektart); return z.Value; }
        /// <summary>Names of the object types in the file, in first-seen order.</summary>
        public virtual ArrayList GibObjektarten() { return new ArrayList(Zaehlung().Select(k => k.Key).ToList()); }
        public virtual Version GibVersion()
        {
            if (version == null) version = Fang(LiesVersion);
            return version;
        }
        /// <summary>Nothing stays open between reads.</summary>
        public virtual void Vernichte() { }
        protected EingabeKonverter() { }

        // ---- for the file readers

        internal virtual Version LiesVersion() { throw new NotImplementedException(); }
        /// <summary>Object type names of the file, one per object, in file order.</summary>
        internal virtual IEnumerable<string> LiesObjektartnamen() { throw new NotImplementedException(); }

        List<KeyValuePair<string, long>> Zaehlung()
        {
            if (zaehlung != null) return zaehlung;
            var z = new List<KeyValuePair<string, long>>();
            var unbekannt = new HashSet<string>();
            Version v = GibVersion();
            Fang(() =>
            {
                foreach (string n in LiesObjektartnamen())
                {
                    int i = z.FindIndex(k => k.Key == n);
                    if (i >= 0) z[i] = new KeyValuePair<string, long>(n, z[i].Value + 1);
                    else if (v.Def != null && Objektart.Finde(n, v.Def) != null) z.Add(new KeyValuePair<string, long>(n, 1));
                    else if (unbekannt.Add(n)) Fehler.Melde(Eingabe.Beschreibung + ": Objektart '" + n + "' gibt es in " + v.GibText(true) + " nicht", eMeldTyp.Warnung);
                }
                return 0;
            });
            return zaehlung = z;
        }

        /// <summary>Runs f; any failure becomes an Ausnahme naming the file.</summary>
        internal T Fang<T>(Func<T> f)
        {
            try { return f(); }
            catch (Ausnahme) { throw; }
            catch (Exception ex)
            {
                // a file that is not well-formed XML fails validation
                if (ex is System.Xml.XmlException) Fehler.Melde("Es gab Fehler bei der Validierung der Datei " + Eingabe.Beschreibung + ": " + ex.Message, eMeldTyp.Fehler);
                throw Ausnahme.Verpacke("Die Datei \"" + Eingabe.Beschreibung + "\" ist nicht lesbar", ex);
            }
        }
    }
}
