// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class ProgressBar : Fortschrittswaechter
    {
        public ProgressBar(System.Windows.Forms.ProgressBar p1, System.Windows.Forms.Label p2) { }
        public bool LabelSichtbar(bool p1) { throw new NotImplementedException(); }
        public System.Windows.Forms.ProgressBar m_Progress { get; }
    }
}
