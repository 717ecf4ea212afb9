// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class DBImporteur
    {
        public static DBImporteur Erzeuge(Datenbestand p1) { throw new NotImplementedException(); }
        public void Uebernimm(string p1, AnyType p2, string p3, string p4, AnyType p5, bool p6, bool p7) { throw new NotImplementedException(); }
        public void Verflechte() { throw new NotImplementedException(); }
        public void Verknuepfe(string p1, AnyType p2, string p3, string p4, string p5, AnyType p6, string p7, bool p8) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected DBImporteur() { }
    }
}
