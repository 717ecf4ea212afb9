// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Exception of the library: a message text and a severity.</summary>
    public partial class Ausnahme : System.Exception
    {
        private readonly string text = "";
        private readonly eMeldTyp schwere = eMeldTyp.Fehler;

        protected Ausnahme() { }

        internal Ausnahme(string meldungstext, eMeldTyp schwere = eMeldTyp.Fehler, Exception ursache = null)
            : base(meldungstext, ursache)
        {
            text = meldungstext ?? "";
            this.schwere = schwere;
        }

        /// <summary>Wraps any exception: "kontext: message" (or the message alone), the original as cause.</summary>
        internal static Ausnahme Verpacke(string kontext, Exception ex)
        {
            if (ex is Ausnahme a && string.IsNullOrEmpty(kontext)) return a;
            string m = GibAusnahmeText(ex);
            return new Ausnahme(string.IsNullOrEmpty(kontext) ? m : kontext + ": " + m, eMeldTyp.Fehler, ex);
        }

        /// <summary>The message text of a library exception, otherwise the exception's message; causes are appended.</summary>
        public static string GibAusnahmeText(System.Exception ausnahme)
        {
            if (ausnahme == null) return "";
            string s;
            if (ausnahme is Ausnahme a) s = a.GibMeldungstext();
            else if (ausnahme is NurLesen n) s = n.GibMeldungstext();
            else if (ausnahme is ProfilFehler f) s = f.GibMeldungstext();
            else s = ausnahme.GetType().Name + ": " + ausnahme.Message;
            if (ausnahme.InnerException != null && !(ausnahme is Ausnahme))
                s += " (" + GibAusnahmeText(ausnahme.InnerException) + ")";
            return s;
        }

        public string GibMeldungstext() { return text; }
        public eMeldTyp GibSchwere() { return schwere; }
        /// <summary>Stack trace of this exception and, after it, of its cause.</summary>
        public string GibStackTrace()
        {
            string s = StackTrace ?? "";
            if (InnerException != null && InnerException.StackTrace != null)
                s += (s.Length > 0 ? Environment.NewLine : "") + InnerException.StackTrace;
            return s;
        }
    }
}
