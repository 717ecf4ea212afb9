// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Profil
    {
        public bool ErlaubtNurFachkennung(Eigenschaft p1) { throw new NotImplementedException(); }
        public bool ErlaubtNurFachkennung(Enumerator p1) { throw new NotImplementedException(); }
        public bool ErlaubtNurFachobjekt(Eigenschaft p1) { throw new NotImplementedException(); }
        public bool ErlaubtNurFachobjekt(Enumerator p1) { throw new NotImplementedException(); }
        public int GibAnzahlEintraege(Objektart p1) { throw new NotImplementedException(); }
        public int GibAnzahlEintraege(Objektart p1, Eigenschaft p2) { throw new NotImplementedException(); }
        public int GibAnzahlEintraege(Objektart p1, Enumerator p2) { throw new NotImplementedException(); }
        public int GibAnzahlObjektarten() { throw new NotImplementedException(); }
        public string GibDateiname() { throw new NotImplementedException(); }
        public Enumerator GibEigenschaften(Eigenschaft p1) { throw new NotImplementedException(); }
        public Enumerator GibEigenschaften(Objektart p1) { throw new NotImplementedException(); }
        public AnyType GibEintraege(Objektart p1, Eigenschaft p2) { throw new NotImplementedException(); }
        public AnyType GibEintraege(Objektart p1, Enumerator p2) { throw new NotImplementedException(); }
        public Fachobjekt GibEintrag<T>(Objektart p1, T p2) { throw new NotImplementedException(); }
        public ArrayList GibFblVersionen() { throw new NotImplementedException(); }
        public ulong GibIdentifizierer() { throw new NotImplementedException(); }
        public ArrayList GibKardinalitaet(Eigenschaft p1) { throw new NotImplementedException(); }
        public ArrayList GibKardinalitaet(Enumerator p1) { throw new NotImplementedException(); }
        public ArrayList GibKardinalitaet(Objektart p1) { throw new NotImplementedException(); }
        public AnyType GibKennungen(Objektart p1) { throw new NotImplementedException(); }
        public AnyType GibKennungen(Objektart p1, Eigenschaft p2) { throw new NotImplementedException(); }
        public AnyType GibKennungen(Objektart p1, Enumerator p2) { throw new NotImplementedException(); }
        public ArrayList GibKoordRefSys() { throw new NotImplementedException(); }
        public int GibLaenge(Eigenschaft p1) { throw new NotImplementedException(); }
        public int GibLaenge(Enumerator p1) { throw new NotImplementedException(); }
        public int GibLaengeMin(Eigenschaft p1) { throw new NotImplementedException(); }
        public int GibLaengeMin(Enumerator p1) { throw new NotImplementedException(); }
        public string GibMuster(Eigenschaft p1) { throw new NotImplementedException(); }
        public string GibMuster(Enumerator p1) { throw new NotImplementedException(); }
        public string GibName() { throw new NotImplementedException(); }
        public ArrayList GibObergrenze(Eigenschaft p1) { throw new NotImplementedException(); }
        public ArrayList GibObergrenze(Enumerator p1) { throw new NotImplementedException(); }
        public Enumerator GibObjektarten() { throw new NotImplementedException(); }
        public static Enumerator GibProfile() { throw new NotImplementedException(); }
        public static Profil GibStandardprofil(Version p1) { throw new NotImplementedException(); }
        public ArrayList GibUntergrenze(Eigenschaft p1) { throw new NotImplementedException(); }
        public ArrayList GibUntergrenze(Enumerator p1) { throw new NotImplementedException(); }
        public Version GibVersion() { throw new NotImplementedException(); }
        public bool IstErweiterbar(Objektart p1) { throw new NotImplementedException(); }
        public bool IstStandardprofil() { throw new NotImplementedException(); }
        public bool IstZugelassen(Eigenschaft p1) { throw new NotImplementedException(); }
        public bool IstZugelassen(Objektart p1) { throw new NotImplementedException(); }
        public bool IstZugelassen<T>(T p1) { throw new NotImplementedException(); }
        public bool IstZugelassen(Objektart p1, Eigenschaft p2) { throw new NotImplementedException(); }
        public bool IstZugelassen(Objektart p1, Enumerator p2) { throw new NotImplementedException(); }
        public bool IstZugelassen<T>(T p1, Eigenschaft p2) { throw new NotImplementedException(); }
        public bool IstZugelassen<T>(T p1, Enumerator p2) { throw new NotImplementedException(); }
        public static void SetzeProfildatei(string p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected Profil() { }
    }
}
