// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Writes every non-empty message as one line into a DateiAusgabe and flushes it.
    /// Vernichte leaves the DateiAusgabe open; its owner closes it.</summary>
    public partial class DateiProtokollant : Protokollant
    {
        private DateiAusgabe ausgabe;

        public static DateiProtokollant Erzeuge(DateiAusgabe datei)
        {
            if (datei == null) throw new Ausnahme("DateiProtokollant ohne Datei", eMeldTyp.Fehler);
            return new DateiProtokollant { ausgabe = datei };
        }
        protected DateiProtokollant() { }

        public override eKodierung GibKodierung() { return ausgabe != null ? ausgabe.GibKodierung() : base.GibKodierung(); }

        public override void Melde(int nummer, string text, eMeldTyp typ)
        {
            DateiAusgabe a = ausgabe;
            if (a == null || string.IsNullOrEmpty(text)) return;
            a.SchreibeZeile(Zeile(text, typ));
            a.Leere();
        }

        public override void Vernichte()
        {
            ausgabe = null;
            base.Vernichte();
        }
    }
}
