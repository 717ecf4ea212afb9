// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class SQLAusgabeKonverter : AusgabeKonverter
    {
        public void SchreibeTabellen(Profil p1) { throw new NotImplementedException(); }
        public void SetzeAbbruchsignal(CancelButton p1) { throw new NotImplementedException(); }
        public void SetzeFortschrittswaechter(Fortschrittswaechter p1) { throw new NotImplementedException(); }
        public void SetzeProtokoll(DateiAusgabe p1) { throw new NotImplementedException(); }
        protected SQLAusgabeKonverter() { }
    }
}
