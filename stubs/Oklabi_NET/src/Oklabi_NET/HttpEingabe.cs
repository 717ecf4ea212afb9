// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    public partial class HttpEingabe
    {
        public static HttpEingabe Erzeuge() { throw new NotImplementedException(); }
        public string GibFehlermeldung() { throw new NotImplementedException(); }
        public string GibPfadname() { throw new NotImplementedException(); }
        public void SetzePassword(string p1) { throw new NotImplementedException(); }
        public void SetzePayload(string p1) { throw new NotImplementedException(); }
        public void SetzePostRequest(bool p1) { throw new NotImplementedException(); }
        public void SetzeRequest(string p1) { throw new NotImplementedException(); }
        public void SetzeURL(string p1) { throw new NotImplementedException(); }
        public void SetzeUser(string p1) { throw new NotImplementedException(); }
        public void Vernichte() { throw new NotImplementedException(); }
        protected HttpEingabe() { }
    }
}
