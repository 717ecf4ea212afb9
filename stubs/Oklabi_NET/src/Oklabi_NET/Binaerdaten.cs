// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Binaerdaten
    {
        internal byte[] Daten = new byte[0];

        internal static Binaerdaten Aus(byte[] b) { return new Binaerdaten { Daten = b ?? new byte[0] }; }
        /// <summary>The bytes as Base64 text.</summary>
        public string GibText() { return Convert.ToBase64String(Daten); }
        protected Binaerdaten() { }
    }
}
