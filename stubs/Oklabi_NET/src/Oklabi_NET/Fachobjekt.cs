// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Fachobjekt : OklabiObjekt
    {
        public int CompareTo(object p1) { throw new NotImplementedException(); }
        public void FuegeHinzu(string p1, AnyType p2) { throw new NotImplementedException(); }
        public AnyType Gib(string p1) { throw new NotImplementedException(); }
        public int GibBenutzerattribut() { throw new NotImplementedException(); }
        public Datenbestand GibDatenbestand() { throw new NotImplementedException(); }
        public ArrayList GibEigenschaften(bool p1) { throw new NotImplementedException(); }
        public IEnumerable GibEigenschaftsnamen() { throw new NotImplementedException(); }
        public int GibInternId() { throw new NotImplementedException(); }
        public Objektart GibObjektart() { throw new NotImplementedException(); }
        public string GibObjektartname() { throw new NotImplementedException(); }
        public Version GibVersion() { throw new NotImplementedException(); }
        public bool HatEigenschaft(string p1) { throw new NotImplementedException(); }
        public bool HatTyp(Objektartfilter p1) { throw new NotImplementedException(); }
        public bool IstGueltig() { throw new NotImplementedException(); }
        public bool IstReferenz() { throw new NotImplementedException(); }
        public Fachobjekt Kopiere() { throw new NotImplementedException(); }
        public void Loesche(string p1) { throw new NotImplementedException(); }
        public void Loesche(string p1, AnyType p2) { throw new NotImplementedException(); }
        public void Setze(string p1, AnyType p2) { throw new NotImplementedException(); }
        public void SetzeBenutzerattribut(long p1) { throw new NotImplementedException(); }
        public void SetzeInternId(int p1) { throw new NotImplementedException(); }
        public void SetzeOKSTRAID() { throw new NotImplementedException(); }
        public void SetzeReferenz(bool p1) { throw new NotImplementedException(); }
        public void Verknuepfe(Fremdobjekt p1) { throw new NotImplementedException(); }
        protected Fachobjekt() { }
    }
}
