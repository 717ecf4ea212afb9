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

        public KopierProtokollant(string p1)
        {
            hoerer = new Hoerer();
            if (!string.IsNullOrEmpty(p1))
            {
                try
                {
                    DateiAusgabe a = DateiAusgabe.Erzeuge(p1);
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

        /// <summary>Number of messages with the severity of p1 (Fehler, Warnung or Info).</summary>
        public int GibFehlerzahl(eMeldTyp p1)
        {
            lock (hoerer) return hoerer.Liste(Umgebung.Schwere(p1)).Count;
        }

        /// <summary>Texts of the messages with the severity of p1, in order of arrival.</summary>
        public IEnumerable GibFehlerliste(eMeldTyp p1)
        {
            lock (hoerer) return new List<string>(hoerer.Liste(Umgebung.Schwere(p1)));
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

            public override void Melde(int p1, string p2, eMeldTyp p3)
            {
                if (string.IsNullOrEmpty(p2)) return;
                lock (this)
                {
                    Liste(Umgebung.Schwere(p3)).Add(p2);
                    if (ausgabe != null) { ausgabe.SchreibeZeile(Zeile(p2, p3)); ausgabe.Leere(); }
                }
            }
        }
    }
}
