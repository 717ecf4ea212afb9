// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;
using Oklabi_NET;

namespace Oklabi_NET_Forms
{
    public partial class KoordinatenEingabe
    {
        public KoordinatenEingabe(string p1, bool p2) { }
        public void ShowDialog(System.Windows.Forms.IWin32Window p1) { throw new NotImplementedException(); }
        public bool Validiere() { throw new NotImplementedException(); }
        public Koordinate Lage { get; }
        public ArrayList Verlauf { get; }
    }
}
