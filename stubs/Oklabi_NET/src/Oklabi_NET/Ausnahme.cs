// Stand-in for the outside OKSTRA class library (not the real library): see stubs/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class Ausnahme : System.Exception
    {
        public static string GibAusnahmeText(System.Exception p1) { throw new NotImplementedException(); }
        public string GibMeldungstext() { throw new NotImplementedException(); }
        public eMeldTyp GibSchwere() { throw new NotImplementedException(); }
        public string GibStackTrace() { throw new NotImplementedException(); }
        protected Ausnahme() { }
    }
}
