// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Fachmodell
    {
        string name;

        public static Fachmodell Gib(string p1) { return new Fachmodell { name = string.IsNullOrEmpty(p1) ? "OKSTRA" : p1 }; }
        /// <summary>Namensraum: the version's XML namespace from the schema; wri_SchemaDatei: the schema file name.</summary>
        public string GibEigenschaft(eModelleigenschaft p1, Version p2)
        {
            if (p1 == eModelleigenschaft.wri_SchemaDatei) return name.ToLower() + "-" + p2.GibText() + ".xsd";
            return p2.Definition.Namensraum;
        }
        public string GibName() { return name; }
        public void Vernichte() { }
        protected Fachmodell() { }
    }
}
