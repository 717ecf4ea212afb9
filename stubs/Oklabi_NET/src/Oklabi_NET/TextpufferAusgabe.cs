// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class TextpufferAusgabe : Ausgabe
    {
        public string GibPuffer() { throw new NotImplementedException(); }
        protected TextpufferAusgabe() { }
    }
}
