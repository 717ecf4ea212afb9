// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Version
    {
        public static Version Erzeuge(int p1, int p2, int p3) { throw new NotImplementedException(); }
        public static Version Erzeuge(int p1, int p2, int p3, Fachmodell p4) { throw new NotImplementedException(); }
        public static Enumerator GibEnumerator() { throw new NotImplementedException(); }
        public Fachmodell GibFachdatenmodell() { throw new NotImplementedException(); }
        public int GibHauptversion() { throw new NotImplementedException(); }
        public eModellierung GibModellierung() { throw new NotImplementedException(); }
        public Enumerator GibSchemaEnumerator() { throw new NotImplementedException(); }
        public string GibText() { throw new NotImplementedException(); }
        public string GibText(bool p1) { throw new NotImplementedException(); }
        public int GibUnterversion() { throw new NotImplementedException(); }
        public bool HatFachbedeutung() { throw new NotImplementedException(); }
        public bool IstGleich(Version p1) { throw new NotImplementedException(); }
        public bool IstKleiner(Version p1) { throw new NotImplementedException(); }
        public Version Kopiere() { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected Version() { }
    }
}
