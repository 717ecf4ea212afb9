// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;

namespace Oklabi_NET
{
    /// <summary>An HTTP request whose answer is read like a file. The request is sent once, at the first
    /// GibPfadname or GibFehlermeldung: GET to URL + request text, or POST of the payload (text/xml).
    /// A user or password is sent as a Basic authorization header. The answer is written to a temporary
    /// file; on a failure there is no file and GibFehlermeldung tells why.</summary>
    public partial class HttpEingabe
    {
        string url = "", anfrage = "", payload = "", benutzer = "", passwort = "", pfad, fehler;
        bool post, geholt;

        public static HttpEingabe Erzeuge() { return new HttpEingabe(); }
        /// <summary>"" when the request succeeded.</summary>
        public string GibFehlermeldung() { Hole(); return fehler; }
        public string GibPfadname() { Hole(); return pfad; }
        public void SetzePassword(string kennwort) { passwort = kennwort ?? ""; }
        public void SetzePayload(string inhalt) { payload = inhalt ?? ""; }
        public void SetzePostRequest(bool aktiv) { post = aktiv; }
        public void SetzeRequest(string anfragetext) { anfrage = anfragetext ?? ""; }
        public void SetzeURL(string adresse) { url = adresse ?? ""; }
        public void SetzeUser(string benutzername) { benutzer = benutzername ?? ""; }
        /// <summary>Deletes the answer file.</summary>
        public void Vernichte() { if (pfad != null && File.Exists(pfad)) File.Delete(pfad); }
        protected HttpEingabe() { }

        void Hole()
        {
            if (geholt) return;
            geholt = true;
            fehler = "";
            pfad = Path.Combine(Path.GetTempPath(), "wfs-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                HttpWebRequest r = (HttpWebRequest)WebRequest.Create(url + anfrage);
                if (benutzer.Length > 0 || passwort.Length > 0)
                    r.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(benutzer + ":" + passwort));
                if (post)
                {
                    byte[] b = Encoding.UTF8.GetBytes(payload);
                    r.Method = "POST";
                    r.ContentType = "text/xml; charset=utf-8";
                    r.ContentLength = b.Length;
                    using (Stream s = r.GetRequestStream()) s.Write(b, 0, b.Length);
                }
                using (WebResponse a = r.GetResponse())
                using (Stream s = a.GetResponseStream())
                using (FileStream f = File.Create(pfad))
                    s.CopyTo(f);
            }
            catch (Exception ex)
            {
                fehler = ex.Message;
                WebException w = ex as WebException;
                if (w != null && w.Response != null)
                    using (StreamReader l = new StreamReader(w.Response.GetResponseStream())) fehler += "\n" + l.ReadToEnd();
                Vernichte();
            }
        }
    }
}
