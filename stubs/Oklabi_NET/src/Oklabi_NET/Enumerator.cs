// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>Walks a snapshot of a list. A fresh enumerator serves both loop styles:
    /// <c>while (!e.IstBeendet()) { e.GibObjekt..; e.Weiter(); }</c> and <c>while (e.MoveNext()) { e.Current.. }</c>.</summary>
    public partial class Enumerator : IEnumerator
    {
        IList liste = new ArrayList();
        int pos;
        bool vorAnfang = true;

        internal static Enumerator Aus(IList l) { return new Enumerator { liste = l }; }

        public T GibObjekt<T>() { return AnyType.Wandle<T>(Current); }
        public bool IstBeendet() { return pos >= liste.Count; }
        public bool MoveNext()
        {
            if (vorAnfang) vorAnfang = false; else if (pos < liste.Count) pos++;
            return pos < liste.Count;
        }
        public void Vernichte() { }
        public void Weiter() { vorAnfang = false; if (pos < liste.Count) pos++; }
        public void ZumAnfang() { pos = 0; vorAnfang = true; }
        public object Current
        {
            get
            {
                if (pos >= liste.Count) throw new InvalidOperationException("Enumerator ist beendet");
                return liste[pos];
            }
        }
        public void Reset() { ZumAnfang(); }
        protected Enumerator() { }
    }
}
