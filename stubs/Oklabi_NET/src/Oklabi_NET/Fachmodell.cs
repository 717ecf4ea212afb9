// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Fachmodell
    {
        string name;

        public static Fachmodell Gib(string modellname) { return new Fachmodell { name = string.IsNullOrEmpty(modellname) ? "OKSTRA" : modellname }; }
        /// <summary>Namensraum: the version's XML namespace from the schema; wri_SchemaDatei: the schema file name.</summary>
        public string GibEigenschaft(eModelleigenschaft eigenschaft, Version version)
        {
            if (eigenschaft == eModelleigenschaft.wri_SchemaDatei) return name.ToLower() + "-" + version.GibText() + ".xsd";
            return version.Definition.Namensraum;
        }
        public string GibName() { return name; }
        public void Vernichte() { }
        protected Fachmodell() { }
    }
}
