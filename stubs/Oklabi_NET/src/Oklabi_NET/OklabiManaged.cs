// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Net;

namespace Oklabi_NET
{
    public partial class OklabiManaged
    {
        /// <summary>Resolves XML character references and entities (&amp;amp; &amp;#176; ...) and
        /// percent escapes (%C2%B0 ...); a '%' that starts no valid escape stays as it is.</summary>
        public static string Unescape(string p1)
        {
            if (string.IsNullOrEmpty(p1)) return p1 ?? "";
            string s = p1.IndexOf('&') >= 0 ? WebUtility.HtmlDecode(p1) : p1;
            return s.IndexOf('%') >= 0 ? Uri.UnescapeDataString(s) : s;
        }
    }
}
