// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Abbruchsignal
    {
        public bool Empfange() { throw new NotImplementedException(); }
        protected Abbruchsignal() { }
    }
}
