// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Thrown when a profile cannot be read or does not fit.</summary>
    public partial class ProfilFehler : System.Exception
    {
        private readonly string text = "";

        protected ProfilFehler() { }
        internal ProfilFehler(string meldungstext) : base(meldungstext) { text = meldungstext ?? ""; }

        public string GibMeldungstext() { return text; }
    }
}
