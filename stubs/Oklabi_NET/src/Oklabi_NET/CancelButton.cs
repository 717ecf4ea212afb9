// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class CancelButton : Abbruchsignal
    {
        public CancelButton(System.Windows.Forms.Button p1) { }
        public void Klick() { throw new NotImplementedException(); }
    }
}
