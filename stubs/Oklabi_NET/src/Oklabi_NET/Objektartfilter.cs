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
        public static Objektartfilter Erzeuge(ArrayList p1)
        {
            var f = new Objektartfilter();
            foreach (object o in p1) if (o is Objektart oa) f.FuegeHinzu(oa); else if (o != null) f.namen.Add(o.ToString());
            return f;
        }
        public void FuegeHinzu(Objektart p1) { if (p1 != null && !namen.Contains(p1.GibName())) namen.Add(p1.GibName()); }
        public void Invertiere(bool p1) { invertiert = p1; }
        public void Vernichte() { }

        internal bool Passt(Objektart oa)
        {
            bool drin = false;
            for (Objektart a = oa; a != null && !drin; a = a.Basis) drin = namen.Contains(a.GibName());
            return drin != invertiert;
        }
    }
}
