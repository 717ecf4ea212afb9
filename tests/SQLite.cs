/*
 * Writes a small data set built in memory to SQLite or SpatiaLite files through the main window's
 * menus, loads it back and compares both through a sorted text image. Each test instance gets one
 * window, made in the constructor and ended in Dispose, and a temp folder of its own that is
 * deleted afterwards. Klicke wraps each menu click in a Dialoge scope given the file to pick and
 * returns the messages it collected. The sqlite3 command reads the databases apart from the
 * program, both to replay the logged SQL and to list tables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Oklabi_NET;
using Xunit;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// SQLite/SpatiaLite-Datenbanken: Daten ausgeben, Daten laden, Protokoll-Varianten,
	/// Tabellen für ein Profil anlegen. Die Tabellen werden mit dem sqlite3-Befehl gelesen.
	/// </summary>
	public class SQLite : IDisposable
	{
		/// <summary>
		/// A GUID in the name gives every instance its own folder, so runs never share database
		/// files.
		/// </summary>
		readonly string ordner = Path.Combine(Path.GetTempPath(), "sqlite-test-" + Guid.NewGuid().ToString("N"));
		readonly OKSTRAWerkzeug tool;

		public SQLite()
		{
			Directory.CreateDirectory(ordner);
			using (new Dialoge(null, null))
				tool = new OKSTRAWerkzeug(false);
		}

		public void Dispose() { Beende(tool); Directory.Delete(ordner, true); }

		/// <summary>Ein kleiner Datenbestand mit Texten, Zahlen, Datum, Geometrien, Relationen und Schlüsselwert.</summary>
		static Datenbestand Beispiel()
		{
			Oklabi_NET.Version v = Oklabi_NET.Version.Erzeuge(2, 21, 0);
			Datenbestand d = Datenbestand.Erzeuge(v);
			Fachobjekt strasse = d.FuegeHinzu(Objektart.Gib("Strasse", v));
			// The apostrophes in the text exercise quoting in the written SQL.
			strasse.Setze("Strassenbezeichnung", AnyType.Erzeuge("B 1 'Süd'"));
			// Abschnitt and Ast each get a length, a line geometry and a relation to the Strasse,
			// plus their own Strassenpunkt pointing back at them, so relations are stored in both
			// directions between kinds.
			foreach (string art in new[] { "Abschnitt", "Ast" })
			{
				Fachobjekt a = d.FuegeHinzu(Objektart.Gib(art, v));
				a.Setze("Kennung", AnyType.Erzeuge(art + "1"));
				a.Setze("Laenge", AnyType.Erzeuge(120));
				a.Setze("auf_Strasse", AnyType.Erzeuge(strasse));
				a.Setze("Liniengeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Linie, eKoordRefSys.ETRS89_UTM32, "LINESTRING (1 2, 3.5 4)")));
				Fachobjekt sp = d.FuegeHinzu(Objektart.Gib("Strassenpunkt", v));
				sp.Setze("Station", AnyType.Erzeuge(12.25));
				sp.Setze("auf_Abschnitt_oder_Ast", AnyType.Erzeuge(a));
			}
			Fachobjekt knoten = d.FuegeHinzu(Objektart.Gib("Netzknoten", v));
			knoten.Setze("Kennung", AnyType.Erzeuge("K1"));
			// A 3D point checks that the Z value survives the round trip.
			knoten.Setze("Punktgeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Punkt, eKoordRefSys.ETRS89_UTM32, "POINT Z (5 6 7.5)")));
			Fachobjekt prüfung = d.FuegeHinzu(Objektart.Gib("Pruefung", v));
			prüfung.Setze("Art_Pruefung", AnyType.Erzeuge(Objektart.Gib("Art_Pruefung", v).GibEintrag("H")));
			prüfung.Setze("Pruefdatum", AnyType.Erzeuge(Datum.Erzeuge(2024, 5, 6)));
			Fachobjekt lage = d.FuegeHinzu(Objektart.Gib("direct_position", v));
			// Holds two numbers, the second added after creation, to cover a property with several
			// values.
			AnyType koord = AnyType.Erzeuge(1.5, true);
			koord.FuegeHinzu(-2.25);
			lage.Setze("Koordinate", koord);
			return d;
		}

		/// <summary>Jeder Wert jedes Objekts als Text (Relationen als gml:id des Ziels), sortiert.</summary>
		static string Abbild(Datenbestand d)
		{
			var zeilen = new List<string>();
			Enumerator e = d.GibEnumerator();
			while (e.MoveNext())
			{
				var f = (Fachobjekt)e.Current;
				zeilen.Add(f.GibObjektartname() + " " + f.Gib("InternId").GibText());
				foreach (string n in f.GibEigenschaftsnamen())
				{
					var werte = new List<string>();
					Enumerator w = f.Gib(n).GibEnumerator();
					while (w.MoveNext())
						werte.Add(w.Current is Fachobjekt z ? z.Gib("InternId").GibText() : w.Current is Geometrie g ? g.GibText()
							: Convert.ToString(w.Current, CultureInfo.InvariantCulture) + ":" + w.Current.GetType().Name);
					zeilen.Add(f.Gib("InternId").GibText() + "." + n + " = " + string.Join(", ", werte));
				}
			}
			zeilen.Sort(StringComparer.Ordinal);
			return string.Join("\n", zeilen);
		}

		static string Sqlite3(string db, string sql)
		{
			// Database and SQL each go in double quotes, with quotes inside the SQL escaped by a
			// backslash.
			var p = Process.Start(new ProcessStartInfo("sqlite3", "\"" + db + "\" \"" + sql.Replace("\"", "\\\"") + "\"")
				{ RedirectStandardOutput = true, UseShellExecute = false });
			// Output is read to the end before WaitForExit, so a full pipe cannot stall the
			// process; surrounding whitespace is trimmed.
			string aus = p.StandardOutput.ReadToEnd().Trim();
			p.WaitForExit();
			return aus;
		}

		/// <summary>Klickt den Menüeintrag, wählt im Dateidialog die Datei und gibt die Meldungen zurück.</summary>
		List<string> Klicke(string datei, params string[] pfad)
		{
			using (Dialoge d = new Dialoge(null, null, datei))
			{
				Menü(tool.MainMenuStrip.Items, pfad).PerformClick();
				return d.Meldungen;
			}
		}

		[Fact]
		public void Laden_GibtGespeichertenBestandZurück()
		{
			// The same object is given to the window and kept in d, so NotSame shows that loading
			// put a new data set in place.
			Datenbestand d = tool.Bestand = Beispiel();
			string vorher = Abbild(d), db = Path.Combine(ordner, "netz.db");
			// An empty message list means writing and reading both went through without complaint.
			Assert.Empty(Klicke(db, "Datei", "Daten ausgeben...", "SQLite...", "SpatiaLite-DB"));
			Assert.Empty(Klicke(db, "Datei", "Daten laden", "SQLite...", "SpatiaLite-DB"));
			Assert.NotSame(d, tool.Bestand);
			Assert.Equal(vorher, Abbild(tool.Bestand));
		}

		[Fact]
		public void Laden_KeineDatenbank_MeldetFehler()
		{
			string db = Path.Combine(ordner, "kaputt.db");
			// A text file with a .db name is not a database; the error has to name the file and no
			// data set is left loaded.
			File.WriteAllText(db, "keine Datenbank");
			Assert.Contains(Klicke(db, "Datei", "Daten laden", "SQLite...", "SpatiaLite-DB"), m => m.StartsWith("Es ist ein Fehler aufgetreten") && m.Contains("kaputt.db"));
			Assert.Null(tool.Bestand);
		}

		[Fact]
		public void MitProtokoll_SchreibenUndLesenIhrSql()
		{
			tool.Bestand = Beispiel();
			string db = Path.Combine(ordner, "netz.sqlite");
			// The protocol variant writes the SQL beside the database, named after it with
			// -write.sql, and with -read.sql when loading.
			Assert.Empty(Klicke(db, "Datei", "Daten ausgeben...", "SQLite...", "SpatiaLite-DB mit Protokoll"));
			// Das geschriebene SQL baut dieselbe Datenbank noch einmal auf.
			string kopie = Path.Combine(ordner, "kopie.db");
			// .read replays the logged SQL into a new file; identical query results show the log
			// rebuilds the same tables and rows.
			Sqlite3(kopie, ".read '" + Path.Combine(ordner, "netz-write.sql") + "'");
			string abfrage = "SELECT * FROM Strasse; SELECT * FROM Abschnitt; SELECT * FROM direct_position";
			Assert.Equal(Sqlite3(db, abfrage), Sqlite3(kopie, abfrage));
			Assert.Empty(Klicke(db, "Datei", "Daten laden", "SQLite...", "SpatiaLite-DB mit Protokoll"));
			Assert.Contains("Abschnitt", File.ReadAllText(Path.Combine(ordner, "netz-read.sql")));
		}

		[Fact]
		public void TabellenFürProfil_NurFürZugelasseneObjektarten()
		{
			string db = Path.Combine(ordner, "profil.db");
			Menü(tool.MainMenuStrip.Items, "Einstellungen", "Profile...", "Profildatei Beispielprofil.xml ...", "Beispielprofil").PerformClick();
			Assert.Empty(Klicke(db, "Bearbeiten", "SQLite...", "Tabellen für Profil anlegen mit Protokoll"));
			// Das Beispielprofil verlangt Strasse und lässt Verwaltungsbezirk nicht zu.
			Assert.Equal("Strasse", Sqlite3(db, "SELECT name FROM sqlite_master WHERE name IN ('Strasse', 'Verwaltungsbezirk')"));
			Assert.True(File.Exists(Path.Combine(ordner, "profil-write.sql")));
		}
	}
}
