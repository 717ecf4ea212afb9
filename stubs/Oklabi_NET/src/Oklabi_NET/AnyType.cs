// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class AnyType : OklabiObjekt
    {
        public static AnyType Erzeuge(object p1) { throw new NotImplementedException(); }
        public static AnyType Erzeuge(object p1, bool p2) { throw new NotImplementedException(); }
        public void FuegeHinzu<T>(T p1) { throw new NotImplementedException(); }
        public void FuegeHinzuBei<T>(T p1, int p2) { throw new NotImplementedException(); }
        public T Gib<T>() { throw new NotImplementedException(); }
        public T2 Gib<T1, T2>() { throw new NotImplementedException(); }
        public int GibAnzahl() { throw new NotImplementedException(); }
        public T GibBei<T>(int p1) { throw new NotImplementedException(); }
        public Enumerator GibEnumerator() { throw new NotImplementedException(); }
        public string GibText() { throw new NotImplementedException(); }
        public eTyp GibTyp() { throw new NotImplementedException(); }
        public bool IstGeordnet() { throw new NotImplementedException(); }
        public bool IstMehrwertig() { throw new NotImplementedException(); }
        public bool IstUnbelegt() { throw new NotImplementedException(); }
        public void Setze<T>(T p1) { throw new NotImplementedException(); }
        protected AnyType() { }
    }
}
