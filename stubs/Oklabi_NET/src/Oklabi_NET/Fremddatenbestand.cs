// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    /// <summary>Objects of a neighbouring standard (ISYBAU), by their Objektbezeichnung.</summary>
    public partial class Fremddatenbestand
    {
        internal readonly Dictionary<string, Fremdobjekt> Objekte = new Dictionary<string, Fremdobjekt>();

        public int GibAnzahl() { return Objekte.Count; }
        public Fremdobjekt Suche(string objektbezeichnung) { Fremdobjekt f; return objektbezeichnung != null && Objekte.TryGetValue(objektbezeichnung, out f) ? f : null; }
        public void Vernichte() { Objekte.Clear(); }
        internal Fremddatenbestand() { }
    }
}
