// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>A date, optionally with time (the 7-argument form's last value is milliseconds).</summary>
    public partial class Datum
    {
        DateTime wert;
        bool mitZeit;

        internal static Datum Aus(DateTime d, bool mitZeit) { return new Datum { wert = d, mitZeit = mitZeit }; }
        internal DateTime Wert { get { return wert; } }
        /// <summary>ISO text: "yyyy-MM-dd" or "yyyy-MM-ddTHH:mm:ss".</summary>
        internal string GibText() { return wert.ToString(mitZeit ? "yyyy-MM-dd'T'HH:mm:ss" : "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture); }
        public override string ToString() { return GibText(); }

        public static Datum Erzeuge(int jahr, int monat, int tag) { return Aus(new DateTime(jahr, monat, tag), false); }
        /// <summary>With all time parts 0 it is a date (as the database import builds a date).</summary>
        public static Datum Erzeuge(int jahr, int monat, int tag, int stunde, int minute, int sekunde, int millisekunde) { return Aus(new DateTime(jahr, monat, tag, stunde, minute, sekunde, millisekunde), (stunde | minute | sekunde | millisekunde) != 0); }
        public int Jahr() { return wert.Year; }
        public int Minute() { return wert.Minute; }
        public int Monat() { return wert.Month; }
        public int Sekunde() { return wert.Second; }
        public int Stunde() { return wert.Hour; }
        public int Tag() { return wert.Day; }
        protected Datum() { }
    }
}
