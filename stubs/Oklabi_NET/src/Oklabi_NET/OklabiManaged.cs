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
        public static string Unescape(string text)
        {
            if (string.IsNullOrEmpty(text)) return text ?? "";
            string s = text.IndexOf('&') >= 0 ? WebUtility.HtmlDecode(text) : text;
            return s.IndexOf('%') >= 0 ? Uri.UnescapeDataString(s) : s;
        }
    }
}
