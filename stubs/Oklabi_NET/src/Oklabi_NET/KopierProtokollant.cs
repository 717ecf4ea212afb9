// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    /// <summary>While it exists, hears every message (besides the registered Protokollanten),
    /// copies it into the file named in the constructor (none if null or empty) and keeps the
    /// texts by severity for GibFehlerzahl/GibFehlerliste.</summary>
    public partial class KopierProtokollant
    {
        private readonly Hoerer hoerer;

        public KopierProtokollant(string datei)
        {
            hoerer = new Hoerer();
            if (!string.IsNullOrEmpty(datei))
            {
                try
                {
                    DateiAusgabe a = DateiAusgabe.Erzeuge(datei);
                    a.Oeffne();
                    hoerer.ausgabe = a;
                }
                catch (Ausnahme ex)
                {
                    // Without its file the copy still counts; the failure is reported.
                    Umgebung.Melde(-1, ex.GibMeldungstext(), eMeldTyp.Warnung);
                }
            }
            Umgebung.Abonniere(hoerer);
        }

        /// <summary>Number of messages with the severity of typ (Fehler, Warnung or Info).</summary>
        public int GibFehlerzahl(eMeldTyp typ)
        {
            lock (hoerer) return hoerer.Liste(Umgebung.Schwere(typ)).Count;
        }

        /// <summary>Texts of the messages with the severity of typ, in order of arrival.</summary>
        public IEnumerable GibFehlerliste(eMeldTyp typ)
        {
            lock (hoerer) return new List<string>(hoerer.Liste(Umgebung.Schwere(typ)));
        }

        public void Vernichte()
        {
            hoerer.Vernichte();
            lock (hoerer)
            {
                if (hoerer.ausgabe != null) { hoerer.ausgabe.Schliesse(); hoerer.ausgabe = null; }
            }
        }

        private class Hoerer : Protokollant
        {
            internal DateiAusgabe ausgabe;
            private readonly Dictionary<int, List<string>> texte = new Dictionary<int, List<string>>();

            internal List<string> Liste(int schwere)
            {
                List<string> l;
                if (!texte.TryGetValue(schwere, out l)) texte[schwere] = l = new List<string>();
                return l;
            }

            public override void Melde(int nummer, string text, eMeldTyp typ)
            {
                if (string.IsNullOrEmpty(text)) return;
                lock (this)
                {
                    Liste(Umgebung.Schwere(typ)).Add(text);
                    if (ausgabe != null) { ausgabe.SchreibeZeile(Zeile(text, typ)); ausgabe.Leere(); }
                }
            }
        }
    }
}
