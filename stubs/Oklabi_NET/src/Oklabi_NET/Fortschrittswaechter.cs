// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Fortschrittswaechter
    {
        public Fortschrittswaechter() { }
        public virtual void Melde(int p1, eFortTyp p2) { throw new NotImplementedException(); }
        public virtual void Vernichte() { throw new NotImplementedException(); }
    }
}
