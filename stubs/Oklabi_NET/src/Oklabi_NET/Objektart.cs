// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Objektart
    {
        public int CompareTo(Objektart p1) { throw new NotImplementedException(); }
        public static Objektart Gib(string p1, Version p2) { throw new NotImplementedException(); }
        public ArrayList GibBasisobjektarten() { throw new NotImplementedException(); }
        public Enumerator GibEigenschaften() { throw new NotImplementedException(); }
        public ArrayList GibEigenschaften(bool p1) { throw new NotImplementedException(); }
        public AnyType GibEintraege() { throw new NotImplementedException(); }
        public Fachobjekt GibEintrag<T>(T p1) { throw new NotImplementedException(); }
        public Enumerator GibEnumerator() { throw new NotImplementedException(); }
        public static Enumerator GibEnumerator(Version p1) { throw new NotImplementedException(); }
        public ulong GibIdentifizierer() { throw new NotImplementedException(); }
        public Fachobjekt GibInstanz() { throw new NotImplementedException(); }
        public AnyType GibKennungen() { throw new NotImplementedException(); }
        public string GibName() { throw new NotImplementedException(); }
        public int GibOID() { throw new NotImplementedException(); }
        public string GibSchemaname() { throw new NotImplementedException(); }
        public eFbGeoTyp GibSymbolart() { throw new NotImplementedException(); }
        public T GibTypkennzeichner<T>(eTypkennzeichner p1) { throw new NotImplementedException(); }
        public ArrayList GibUnterobjektarten() { throw new NotImplementedException(); }
        public Version GibVersion() { throw new NotImplementedException(); }
        public bool HatFachbedeutung() { throw new NotImplementedException(); }
        public bool HatFachkennung() { throw new NotImplementedException(); }
        public bool HatGeometrie() { throw new NotImplementedException(); }
        public bool HatGeometrie(eGeoTyp p1) { throw new NotImplementedException(); }
        public bool HatGeometrie(eGeoTyp p1, bool p2) { throw new NotImplementedException(); }
        public bool IstAbstrakt() { throw new NotImplementedException(); }
        public bool IstAufzaehlung() { throw new NotImplementedException(); }
        public bool IstErweiterbar() { throw new NotImplementedException(); }
        public bool IstFachdatentyp() { throw new NotImplementedException(); }
        public bool IstGeometriemodell() { throw new NotImplementedException(); }
        public bool IstInstanzierbar() { throw new NotImplementedException(); }
        public bool IstKonfiguriert() { throw new NotImplementedException(); }
        public bool IstKonzeptionell() { throw new NotImplementedException(); }
        public bool IstSchluesseltabelle() { throw new NotImplementedException(); }
        public bool IstSymbol() { throw new NotImplementedException(); }
        public bool IstVereinigungstyp() { throw new NotImplementedException(); }
        protected Objektart() { }
    }
}
