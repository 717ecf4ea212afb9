// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Oklabi_NET
{
    /// <summary>A value: empty, one value, or a list of values (mehrwertig).</summary>
    public partial class AnyType : OklabiObjekt
    {
        internal List<object> Werte = new List<object>();
        internal bool Mehrwertig, Geordnet;

        internal static AnyType Aus(IEnumerable<object> werte, bool mehrwertig, bool geordnet)
        {
            var a = new AnyType { Mehrwertig = mehrwertig, Geordnet = geordnet };
            a.Werte.AddRange(werte);
            return a;
        }

        public static AnyType Erzeuge(object wert) { return Erzeuge(wert, false); }
        public static AnyType Erzeuge(object wert, bool mehrwertig)
        {
            var a = new AnyType { Mehrwertig = mehrwertig, Geordnet = mehrwertig };
            if (wert is AnyType b) { a.Werte.AddRange(b.Werte); a.Mehrwertig |= b.Mehrwertig; }
            else if (wert != null) a.Werte.Add(wert);
            return a;
        }
        public void FuegeHinzu<T>(T wert)
        {
            if (wert == null) return;
            Werte.Add(wert);
            if (Werte.Count > 1) Mehrwertig = true;
        }
        /// <summary>Sets position index (appends when index is past the end).</summary>
        public void FuegeHinzuBei<T>(T wert, int index)
        {
            if (index < Werte.Count) Werte[index] = wert; else Werte.Add(wert);
            if (Werte.Count > 1) Mehrwertig = true;
        }
        public T Gib<T>()
        {
            if (typeof(T) == typeof(Koordinate) && Werte.Count >= 2 && !(Werte[0] is Koordinate))
                return (T)(object)Koordinate.Erzeuge(Wandle<double>(Werte[0]), Wandle<double>(Werte[1]),
                    Werte.Count > 2 ? Wandle<double>(Werte[2]) : double.NaN, eKoordRefSys.Keine);
            // An empty value gives null; asked as a number or truth value it throws, as unboxing nothing does.
            return Werte.Count == 0 ? (T)(object)null : Wandle<T>(Werte[0]);
        }
        /// <summary>T2 = ArrayList: the values in order; T2 = Hashtable: value -> position.</summary>
        public T2 Gib<T1, T2>()
        {
            if (typeof(T2) == typeof(Hashtable))
            {
                var h = new Hashtable();
                for (int i = 0; i < Werte.Count; i++) if (!h.ContainsKey(Werte[i])) h.Add(Wandle<T1>(Werte[i]), i);
                return (T2)(object)h;
            }
            var l = new ArrayList();
            foreach (object o in Werte) l.Add(Wandle<T1>(o));
            return (T2)(object)l;
        }
        public int GibAnzahl() { return Werte.Count; }
        public T GibBei<T>(int index) { return Wandle<T>(Werte[index]); }
        public Enumerator GibEnumerator() { return Enumerator.Aus(new ArrayList(Werte)); }
        public string GibText()
        {
            var t = new List<string>();
            foreach (object o in Werte) t.Add(Text(o));
            return string.Join(" ", t);
        }
        public eTyp GibTyp() { return Werte.Count == 0 ? eTyp.Nichts : TypVon(Werte[0]); }
        public bool IstGeordnet() { return Geordnet; }
        public bool IstMehrwertig() { return Mehrwertig || Werte.Count > 1; }
        public bool IstUnbelegt() { return Werte.Count == 0; }
        /// <summary>Replaces the content by the single value wert.</summary>
        public void Setze<T>(T wert) { Werte.Clear(); if (wert != null) Werte.Add(wert); }
        protected AnyType() { }

        internal static eTyp TypVon(object o)
        {
            if (o is string) return eTyp.Zeichenkette;
            if (o is int || o is short || o is byte || o is uint) return eTyp.Zdt;
            if (o is long || o is ulong) return eTyp.LangeGanzeZahl;
            if (o is double || o is decimal) return eTyp.BereichFlt;
            if (o is float) return eTyp.Gleitpunktzahl;
            if (o is bool) return eTyp.Wahrheitswert;
            if (o is Datum) return eTyp.Datum;
            if (o is Binaerdaten) return eTyp.BINAER;
            if (o is Geometrie) return eTyp.Geometrie;
            if (o is Koordinate) return eTyp.Koordinate;
            if (o is Fachobjekt) return eTyp.Fachobjekt;
            return eTyp.Unbekannt;
        }

        internal static string Text(object o)
        {
            if (o == null) return "";
            if (o is Fachobjekt f) return f.GibInternIdText();
            if (o is Geometrie g) return g.GibWKT();
            if (o is Koordinate k) return k.GibText();
            if (o is Datum d) return d.GibText();
            if (o is Binaerdaten b) return b.GibText();
            if (o is bool x) return x ? "true" : "false";
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        /// <summary>Converts a stored value to the type a caller asks for (numbers and text both ways).</summary>
        internal static T Wandle<T>(object o)
        {
            if (o is T t) return t;
            if (o == null) return default(T);
            Type z = typeof(T);
            if (z == typeof(string)) return (T)(object)Text(o);
            if (z == typeof(object)) return (T)o;
            try
            {
                if (o is string s && z == typeof(bool)) return (T)(object)(s == "1" || s.ToLower() == "true" || s.ToLower() == "ja");
                if (o is IConvertible && typeof(IConvertible).IsAssignableFrom(z))
                    return (T)Convert.ChangeType(o, z, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) { throw Fehler.Neu("Wert '" + Text(o) + "' ist nicht als " + z.Name + " lesbar", ex); }
            throw Fehler.Neu("Wert vom Typ " + o.GetType().Name + " ist nicht als " + z.Name + " lesbar");
        }
    }
}
