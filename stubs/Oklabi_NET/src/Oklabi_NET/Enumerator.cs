// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Enumerator : IEnumerator
    {
        public T GibObjekt<T>() { throw new NotImplementedException(); }
        public bool IstBeendet() { throw new NotImplementedException(); }
        public bool MoveNext() { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        public void Weiter() { throw new NotImplementedException(); }
        public void ZumAnfang() { throw new NotImplementedException(); }
        public object Current { get { throw new NotImplementedException(); } }
        public void Reset() { ZumAnfang(); }
        protected Enumerator() { }
    }
}
