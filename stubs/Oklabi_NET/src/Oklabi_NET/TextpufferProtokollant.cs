// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Writes the text of every non-empty message as one line into an Ausgabe.</summary>
    public partial class TextpufferProtokollant : Protokollant
    {
        private Ausgabe ausgabe;

        public static TextpufferProtokollant Erzeuge(Ausgabe ziel)
        {
            if (ziel == null) throw new Ausnahme("TextpufferProtokollant ohne Ausgabe", eMeldTyp.Fehler);
            return new TextpufferProtokollant { ausgabe = ziel };
        }
        protected TextpufferProtokollant() { }

        public override void Melde(int nummer, string text, eMeldTyp typ)
        {
            if (ausgabe != null && !string.IsNullOrEmpty(text)) ausgabe.SchreibeZeile(text);
        }
    }
}
