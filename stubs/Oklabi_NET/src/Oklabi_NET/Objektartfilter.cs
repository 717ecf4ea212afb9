// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oklabi_NET
{
    /// <summary>A set of object types (an object passes if its type or one of its base types is in
    /// the set); inverted, it passes the others.</summary>
    public partial class Objektartfilter
    {
        readonly List<string> namen = new List<string>();
        bool invertiert;

        public Objektartfilter() { }
        public static Objektartfilter Erzeuge(ArrayList objektarten)
        {
            var f = new Objektartfilter();
            foreach (object o in objektarten) if (o is Objektart oa) f.FuegeHinzu(oa); else if (o != null) f.namen.Add(o.ToString());
            return f;
        }
        public void FuegeHinzu(Objektart objektart) { if (objektart != null && !namen.Contains(objektart.GibName())) namen.Add(objektart.GibName()); }
        public void Invertiere(bool aktiv) { invertiert = aktiv; }
        public void Vernichte() { }

        internal bool Passt(Objektart oa)
        {
            bool drin = false;
            for (Objektart a = oa; a != null && !drin; a = a.Basis) drin = namen.Contains(a.GibName());
            return drin != invertiert;
        }
    }
}
