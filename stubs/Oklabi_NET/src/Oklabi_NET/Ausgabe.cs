// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>A text sink (the stand-in has one kind: TextpufferAusgabe).</summary>
    public partial class Ausgabe
    {
        protected Ausgabe() { }

        /// <summary>Appends one line.</summary>
        internal virtual void SchreibeZeile(string zeile) { }
    }
}
