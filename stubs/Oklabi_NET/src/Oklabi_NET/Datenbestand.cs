// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Datenbestand
    {
        public int CompareTo(Datenbestand p1) { throw new NotImplementedException(); }
        public static Datenbestand Erzeuge(Version p1) { throw new NotImplementedException(); }
        public Fachobjekt FuegeHinzu(Objektart p1) { throw new NotImplementedException(); }
        public int GibAnzahl() { throw new NotImplementedException(); }
        public int GibAnzahlObjekte(string p1) { throw new NotImplementedException(); }
        public string GibBeschreibung() { throw new NotImplementedException(); }
        public Enumerator GibEnumerator() { throw new NotImplementedException(); }
        public Enumerator GibEnumerator(Objektartfilter p1) { throw new NotImplementedException(); }
        public FblVersion GibFblVersion() { throw new NotImplementedException(); }
        public eKoordRefSys GibKoordRefSys() { throw new NotImplementedException(); }
        public ArrayList GibObjektarten() { throw new NotImplementedException(); }
        public Profil GibProfil() { throw new NotImplementedException(); }
        public static Datenbestand GibStandardbestand(Version p1) { throw new NotImplementedException(); }
        public Version GibVersion() { throw new NotImplementedException(); }
        public void InitialisiereHoehensystem(eKoordRefSys p1) { throw new NotImplementedException(); }
        public void InitialisiereKoordRefSys(eKoordRefSys p1) { throw new NotImplementedException(); }
        public void Migriere(Datenbestand p1, Version p2, Datenbestand p3) { throw new NotImplementedException(); }
        public void SetzeFbl(Fachbedeutungsliste p1) { throw new NotImplementedException(); }
        public void SetzeProfil(Profil p1) { throw new NotImplementedException(); }
        public Fachobjekt Suche(string p1) { throw new NotImplementedException(); }
        public void Transformiere(eKoordRefSys p1) { throw new NotImplementedException(); }
        public void Vereinige(Datenbestand p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        public void Verschiebe(Fachobjekt p1) { throw new NotImplementedException(); }
        public void WendeVorgabeHoehenwertAn() { throw new NotImplementedException(); }
        protected Datenbestand() { }
    }
}
