// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;
using Oklabi_NET;

namespace OklabiPruefNET
{
    public partial class Geometrieanzeige
    {
        public Geometrieanzeige(string p1) { }
        public void Zeige() { throw new NotImplementedException(); }
        public bool DateiHalten { get; set; }
        public string URL { get; }
    }
}
