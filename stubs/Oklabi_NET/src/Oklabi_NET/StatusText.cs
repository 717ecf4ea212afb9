// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class StatusText : Protokollant
    {
        public StatusText(System.Windows.Forms.TextBox p1, System.Windows.Forms.TextBox p2) { }
    }
}
