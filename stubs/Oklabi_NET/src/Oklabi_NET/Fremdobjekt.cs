// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    /// <summary>An object of a neighbouring standard: element name, Objektbezeichnung, simple values, linked Fachobjekte.</summary>
    public partial class Fremdobjekt
    {
        internal string Art, Kennung;
        internal readonly Dictionary<string, string> Werte = new Dictionary<string, string>();
        internal readonly List<Fachobjekt> Verknuepft = new List<Fachobjekt>();

        public void Verknuepfe(Fachobjekt fachobjekt) { if (!Verknuepft.Contains(fachobjekt)) Verknuepft.Add(fachobjekt); }
        internal Fremdobjekt() { }
    }
}
