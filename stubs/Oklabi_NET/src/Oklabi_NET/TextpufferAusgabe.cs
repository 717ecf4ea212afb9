// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Text;

namespace Oklabi_NET
{
    /// <summary>Collects lines in memory; GibPuffer returns them, one per line.</summary>
    public partial class TextpufferAusgabe : Ausgabe
    {
        private readonly StringBuilder puffer = new StringBuilder();

        public string GibPuffer() { lock (puffer) return puffer.ToString(); }
        protected TextpufferAusgabe() { }

        internal static TextpufferAusgabe Erzeuge() { return new TextpufferAusgabe(); }

        internal override void SchreibeZeile(string zeile)
        {
            lock (puffer)
            {
                if (puffer.Length > 0) puffer.Append('\n');
                puffer.Append(zeile);
            }
        }
    }
}
