// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Thrown when something read-only is to be changed.</summary>
    public partial class NurLesen : System.Exception
    {
        private readonly string text = "";

        protected NurLesen() { }
        internal NurLesen(string meldungstext) : base(meldungstext) { text = meldungstext ?? ""; }

        public string GibMeldungstext() { return text; }
    }
}
