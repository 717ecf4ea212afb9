// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Receiver of messages. Registered with Umgebung.Registriere, it gets every
    /// Umgebung.Melde. The base class ignores the messages.</summary>
    public partial class Protokollant
    {
        public Protokollant() { }
        public virtual eKodierung GibKodierung() { return eKodierung.UTF8; }
        public virtual void Melde(int nummer, string text, eMeldTyp typ) { }
        /// <summary>Takes this Protokollant out of every registration.</summary>
        public virtual void Vernichte() { Umgebung.Entferne(this); }

        /// <summary>One line for a message: time, severity word for warnings and errors, text.</summary>
        internal static string Zeile(string text, eMeldTyp typ)
        {
            string s = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ";
            if (Umgebung.Schwere(typ) > Umgebung.SchwereInfo) s += Umgebung.Schwerewort(typ) + ": ";
            return s + text;
        }
    }
}
