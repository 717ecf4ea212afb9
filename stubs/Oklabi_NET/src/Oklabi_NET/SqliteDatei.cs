// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
// An SQLite file for the SpatiaLite converters, through Mono.Data.Sqlite (Debian's libsqlite3).
// Layout of a file:
//   oklabi_meta (schluessel, wert): modell, version, fbl, koordrefsys, hoehensystem, lokaleid, textpool,
//     profil and the metadata (GENERATOR ...);
//   oklabi_textpool (nr, text): the texts, when they are pooled (setting bTextPool);
//   one table per object type: oklabi_id = the gml:id, or with local ids (setting bLokaleId) a running
//     number with the gml:id in oklabi_gml_id; then one column per property. A single value is stored
//     as it is: geometry as WKT ("SRID=<EPSG>;" in front when the reference system has a code), date as
//     ISO text, boolean as 0/1, text as its number in the pool when pooled, relation to a key table as
//     the entry's Kennung, other relation as the target's oklabi_id. Several values: a JSON array of those.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Oklabi_NET
{
    internal sealed class SqliteDatei : IDisposable
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        readonly SqliteConnection verbindung;
        readonly DateiAusgabe protokoll;

        /// <summary>neu: a new file (an old one is deleted); else an existing file, opened read-only.
        /// Every statement run is written to protokoll (if given), values as SQL literals.</summary>
        internal SqliteDatei(string datei, bool neu, DateiAusgabe protokoll)
        {
            string pfad = Umgebung.Pfad(datei);
            if (!neu && !File.Exists(pfad)) throw Fehler.Neu("Die Datenbank-Datei \"" + datei + "\" gibt es nicht.");
            this.protokoll = protokoll;
            try
            {
                if (neu && File.Exists(pfad)) File.Delete(pfad);
                verbindung = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = pfad, FailIfMissing = !neu, ReadOnly = !neu }.ConnectionString);
                verbindung.Open();
            }
            catch (Exception ex) { throw Ausnahme.Verpacke("Die Datenbank-Datei \"" + datei + "\" kann nicht geöffnet werden", ex); }
        }

        public void Dispose() { verbindung.Dispose(); }

        SqliteCommand Befehl(string sql, object[] werte)
        {
            if (protokoll != null) protokoll.SchreibeZeile(Regex.Replace(sql, @"@p(\d+)", m => Literal(werte[int.Parse(m.Groups[1].Value)])) + ";");
            SqliteCommand c = verbindung.CreateCommand();
            c.CommandText = sql;
            for (int i = 0; i < werte.Length; i++) c.Parameters.AddWithValue("@p" + i, werte[i] ?? DBNull.Value);
            return c;
        }

        internal void Fuehre(string sql, params object[] werte)
        {
            try { using (SqliteCommand c = Befehl(sql, werte)) c.ExecuteNonQuery(); }
            catch (SqliteException ex) { throw Ausnahme.Verpacke("SQL-Fehler bei \"" + sql + "\"", ex); }
        }

        /// <summary>The rows of a query, each as column name -> value (NULL as null).</summary>
        internal List<Dictionary<string, object>> Lies(string sql, params object[] werte)
        {
            var zeilen = new List<Dictionary<string, object>>();
            try
            {
                using (SqliteCommand c = Befehl(sql, werte))
                using (SqliteDataReader r = c.ExecuteReader())
                    while (r.Read())
                    {
                        var z = new Dictionary<string, object>();
                        for (int i = 0; i < r.FieldCount; i++) z[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                        zeilen.Add(z);
                    }
            }
            catch (SqliteException ex) { throw Ausnahme.Verpacke("SQL-Fehler bei \"" + sql + "\"", ex); }
            return zeilen;
        }

        internal static string Name(string n) { return "\"" + n.Replace("\"", "\"\"") + "\""; }

        static string Literal(object o)
        {
            if (o == null || o is DBNull) return "NULL";
            if (o is string s) return "'" + s.Replace("'", "''") + "'";
            if (o is byte[] b) return "X'" + string.Concat(b.Select(x => x.ToString("X2"))) + "'";
            if (o is bool w) return w ? "1" : "0";
            if (o is double d) return d.ToString("R", inv);
            return Convert.ToString(o, inv);
        }

        /// <summary>Declared column type of a property (text in the pool: its number).</summary>
        internal static string Spaltentyp(Eigenschaft e, bool lokal, bool pool)
        {
            if (e.Max > 1) return "TEXT";
            switch (e.Art)
            {
                case Eigenschaft.Wertart.Text: return pool ? "INTEGER" : "TEXT";
                case Eigenschaft.Wertart.Ganzzahl: case Eigenschaft.Wertart.Bool: return "INTEGER";
                case Eigenschaft.Wertart.Real: return "REAL";
                case Eigenschaft.Wertart.Binaer: return "BLOB";
                case Eigenschaft.Wertart.Relation:
                    if (IstTabellenwert(e)) return Eigenschaft.Gib("Kennung", e.Ziel).Art == Eigenschaft.Wertart.Ganzzahl ? "INTEGER" : "TEXT";
                    return lokal ? "INTEGER" : "TEXT";
                default: return "TEXT";
            }
        }

        internal static bool IstTabellenwert(Eigenschaft e) { return e.Ziel != null && e.Ziel.IstSchluesseltabelle(); }

        /// <summary>Creates the meta table with its rows and the text pool table if asked.</summary>
        internal void SchreibeMeta(Dictionary<string, string> meta, bool pool)
        {
            Fuehre("CREATE TABLE oklabi_meta (schluessel TEXT PRIMARY KEY, wert TEXT)");
            foreach (var m in meta) Fuehre("INSERT INTO oklabi_meta (schluessel, wert) VALUES (@p0, @p1)", m.Key, m.Value);
            if (pool) Fuehre("CREATE TABLE oklabi_textpool (nr INTEGER PRIMARY KEY, text TEXT NOT NULL)");
        }

        /// <summary>Creates the table of an object type with a column per given property.</summary>
        internal void ErzeugeTabelle(Objektart oa, List<Eigenschaft> eig, bool lokal, bool pool)
        {
            var spalten = new List<string> { lokal ? "oklabi_id INTEGER PRIMARY KEY, oklabi_gml_id TEXT" : "oklabi_id TEXT PRIMARY KEY" };
            foreach (Eigenschaft e in eig) spalten.Add(Name(e.GibName()) + " " + Spaltentyp(e, lokal, pool));
            Fuehre("CREATE TABLE " + Name(oa.GibName()) + " (" + string.Join(", ", spalten) + ")");
        }

        /// <summary>Reports progress to w (else to the registered watcher) when the percentage changes.</summary>
        internal static void Fortschritt(Fortschrittswaechter w, long i, long n)
        {
            if (n <= 0 || (100 * i / n) == (100 * (i - 1) / n) && i != 0) return;
            if (w == null) Umgebung.Fortschritt(i, n);
            else w.Melde((int)(100 * i / n), eFortTyp.Neue_Phase_Einheit);
        }

        internal static bool IstAbgebrochen(Abbruchsignal a) { return a != null ? a.Empfange() : Umgebung.IstAbgebrochen(); }

        // ---- JSON arrays of texts and numbers (several values in one column)

        internal static string Json(IEnumerable<object> werte)
        {
            var sb = new StringBuilder("[");
            foreach (object o in werte)
            {
                if (sb.Length > 1) sb.Append(',');
                if (o == null) sb.Append("null");
                else if (o is string || o is byte[])
                {
                    string s = o is byte[] b ? Convert.ToBase64String(b) : (string)o;
                    sb.Append('"');
                    foreach (char c in s)
                        if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                        else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                    sb.Append('"');
                }
                else sb.Append(Literal(o));
            }
            return sb.Append(']').ToString();
        }

        internal static List<object> AusJson(string s)
        {
            var l = new List<object>();
            int i = s.IndexOf('[') + 1;
            if (i == 0) throw Fehler.Neu("Kein JSON-Feld: " + s);
            while (i < s.Length)
            {
                char c = s[i];
                if (c == ']') break;
                if (c == ',' || char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '"')
                {
                    var sb = new StringBuilder();
                    for (i++; s[i] != '"'; i++)
                    {
                        if (s[i] != '\\') { sb.Append(s[i]); continue; }
                        char e = s[++i];
                        if (e == 'u') { sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16)); i += 4; }
                        else sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
                    }
                    l.Add(sb.ToString());
                    i++;
                    continue;
                }
                int a = i;
                while (i < s.Length && s[i] != ',' && s[i] != ']' && !char.IsWhiteSpace(s[i])) i++;
                string t = s.Substring(a, i - a);
                long n;
                l.Add(t == "null" ? null : long.TryParse(t, NumberStyles.Integer, inv, out n) ? (object)n : double.Parse(t, inv));
            }
            return l;
        }
    }
}
