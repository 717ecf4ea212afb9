using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Oklabi_NET;
using Xunit;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// SQLite/SpatiaLite-Datenbanken: Daten ausgeben (G6), Daten laden (G3), Protokoll-Varianten,
	/// Tabellen für ein Profil anlegen (G8). Die Tabellen werden mit dem sqlite3-Befehl gelesen.
	/// </summary>
	public class SQLite : IDisposable
	{
		readonly string ordner = Path.Combine(Path.GetTempPath(), "sqlite-test-" + Guid.NewGuid().ToString("N"));

		public SQLite() { Directory.CreateDirectory(ordner); }
		public void Dispose() { Fehlermeldung.ProtokolliereMeldungen(null); Directory.Delete(ordner, true); }

		/// <summary>Ein kleiner Datenbestand mit Texten, Zahlen, Datum, Geometrien, Relationen und Schlüsselwert.</summary>
		static Datenbestand Beispiel()
		{
			Oklabi_NET.Version v = Oklabi_NET.Version.Erzeuge(2, 21, 0);
			Datenbestand d = Datenbestand.Erzeuge(v);
			Fachobjekt strasse = d.FuegeHinzu(Objektart.Gib("Strasse", v));
			strasse.Setze("Strassenbezeichnung", AnyType.Erzeuge("B 1 'Süd'"));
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
			knoten.Setze("Punktgeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Punkt, eKoordRefSys.ETRS89_UTM32, "POINT Z (5 6 7.5)")));
			Fachobjekt prüfung = d.FuegeHinzu(Objektart.Gib("Pruefung", v));
			prüfung.Setze("Art_Pruefung", AnyType.Erzeuge(Objektart.Gib("Art_Pruefung", v).GibEintrag("H")));
			prüfung.Setze("Pruefdatum", AnyType.Erzeuge(Datum.Erzeuge(2024, 5, 6)));
			Fachobjekt lage = d.FuegeHinzu(Objektart.Gib("direct_position", v));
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
			var p = Process.Start(new ProcessStartInfo("sqlite3", "\"" + db + "\" \"" + sql.Replace("\"", "\\\"") + "\"")
				{ RedirectStandardOutput = true, UseShellExecute = false });
			string aus = p.StandardOutput.ReadToEnd().Trim();
			p.WaitForExit();
			return aus;
		}

		/// <summary>Die gesammelten Meldungen, ohne die über eine schon belegte Protokolldatei des Programms.</summary>
		static string[] Texte(MeldungProtokoll meldungen)
		{
			return Feld<ListBox>(meldungen, "meldungProtokollListe").Items.Cast<string>().Where(m => !m.Contains("Das Protokoll \"")).ToArray();
		}
		/// <summary>Schließt das Fenster wie der Benutzer (gibt u. a. die Protokolldatei des Programms frei).</summary>
		static void Schließe(OKSTRAWerkzeug tool)
		{
			Beende(tool);
			tool.Dispose();
		}

		[Fact]
		public void Ausgeben_SchreibtJedeObjektartInEigeneTabelle()
		{
			Datenbestand d = Beispiel();
			string db = Path.Combine(ordner, "netz.sqlite");
			using (var tool = new OKSTRAWerkzeug(false, true))
				tool.Entlade_Bestand(d, false, true, false, db, -1, null, null);
			string strasse = Sqlite3(db, "SELECT oklabi_id FROM Strasse");
			Assert.Equal("B 1 'Süd'", Sqlite3(db, "SELECT Strassenbezeichnung FROM Strasse"));
			Assert.Equal(strasse + "|Abschnitt1|SRID=25832;LINESTRING (1 2, 3.5 4)", Sqlite3(db, "SELECT auf_Strasse, Kennung, Liniengeometrie FROM Abschnitt"));
			Assert.Equal("H|2024-05-06", Sqlite3(db, "SELECT Art_Pruefung, Pruefdatum FROM Pruefung"));
			Assert.Equal("[1.5,-2.25]", Sqlite3(db, "SELECT Koordinate FROM direct_position"));
			Assert.Equal("OKSTRA-Skript|OKSTRA|2.21.0", Sqlite3(db, "SELECT group_concat(wert, '|') FROM (SELECT wert FROM oklabi_meta WHERE schluessel IN ('modell', 'version', 'GENERATOR') ORDER BY schluessel)"));
		}

		[Theory]
		[InlineData(false, false)]
		[InlineData(true, true)]
		public void Laden_GibtGespeichertenBestandZurück(bool lokaleId, bool textpool)
		{
			Datenbestand d = Beispiel();
			string db = Path.Combine(ordner, "netz.db");
			Umgebung.SetzeEinstellung(eEinstellung.bLokaleId, lokaleId);
			Umgebung.SetzeEinstellung(eEinstellung.bTextPool, textpool);
			try
			{
				using (var tool = new OKSTRAWerkzeug(false, true))
				{
					tool.Entlade_Bestand(d, false, true, false, db, -1, null, null);
					// Lokale Ids sind laufende Nummern, Texte stehen im Textpool.
					Assert.Equal(lokaleId ? "integer" : "text", Sqlite3(db, "SELECT typeof(oklabi_id) FROM Strasse"));
					Assert.Equal(textpool ? "B 1 'Süd'" : "", Sqlite3(db, "SELECT t.text FROM Strasse s, oklabi_textpool t WHERE t.nr = s.Strassenbezeichnung"));
					var meldungen = new List<string>();
					tool.Meldekanal = m => meldungen.Add(m);
					tool.LadeOkstraDatei(db, false, null, null);
					Assert.Empty(meldungen);
					Assert.Equal(Abbild(d), Abbild(tool.Bestand));
				}
			}
			finally
			{
				Umgebung.SetzeEinstellung(eEinstellung.bLokaleId, false);
				Umgebung.SetzeEinstellung(eEinstellung.bTextPool, false);
			}
		}

		[Fact]
		public void Laden_KeineDatenbank_MeldetFehler()
		{
			string db = Path.Combine(ordner, "kaputt.db");
			File.WriteAllText(db, "keine Datenbank");
			using (var tool = new OKSTRAWerkzeug(false, true))
			{
				var meldungen = new List<string>();
				tool.Meldekanal = m => meldungen.Add(m);
				tool.LadeOkstraDatei(db, false, null, null);
				Assert.Contains(meldungen, m => m.StartsWith("Warnung Es ist ein Fehler aufgetreten") && m.Contains("kaputt.db"));
				Assert.Null(tool.Bestand);
			}
		}

		[Fact]
		public void MitProtokoll_SchreibenUndLesenIhrSql()
		{
			Datenbestand d = Beispiel();
			string db = Path.Combine(ordner, "netz.sqlite");
			var meldungen = new MeldungProtokoll();
			Fehlermeldung.ProtokolliereMeldungen(meldungen);
			var tool = new OKSTRAWerkzeug(false);
			try
			{
				// Wie spatialiteEntladen_click nach der Dateiauswahl.
				Feld<ToolStripMenuItem>(tool, "sQLiteUnload").Checked = true;
				Rufe(tool, "Entladen_Click", Feld<ToolStripMenuItem>(tool, "unloadSpatiaLiteDBMitProtokoll"), EventArgs.Empty, d, null,
					Feld<System.Windows.Forms.ProgressBar>(tool, "progressBar1"), db, -1);
				// Das geschriebene SQL baut dieselbe Datenbank noch einmal auf.
				string kopie = Path.Combine(ordner, "kopie.db");
				Sqlite3(kopie, ".read '" + Path.Combine(ordner, "netz-write.sql") + "'");
				string abfrage = "SELECT * FROM Strasse; SELECT * FROM Abschnitt; SELECT * FROM direct_position";
				Assert.Equal(Sqlite3(db, abfrage), Sqlite3(kopie, abfrage));
				// Wie sQLiteToolStripMenuItem_Click nach der Dateiauswahl.
				Rufe(tool, "LadeDatei", Feld<ToolStripMenuItem>(tool, "loadSpatiaLiteDBMitProtokoll"), EventArgs.Empty, false, db, false, true, true);
				Assert.Equal(Abbild(d), Abbild(tool.Bestand));
				Assert.Contains("SELECT * FROM \"Abschnitt\";", File.ReadAllLines(Path.Combine(ordner, "netz-read.sql")));
			}
			finally { Schließe(tool); }
			Assert.Empty(Texte(meldungen));
		}

		[Fact]
		public void TabellenFürProfil_SindLeerMitErlaubtenSpalten()
		{
			Profil profil = Beispielprofil();
			string db = Path.Combine(ordner, "profil.db");
			var meldungen = new MeldungProtokoll();
			Fehlermeldung.ProtokolliereMeldungen(meldungen);
			var tool = new OKSTRAWerkzeug(false);
			try
			{
				// Wie Entlade_Profil nach der Dateiauswahl.
				Rufe(tool, "Entladen_Click", Feld<ToolStripMenuItem>(tool, "tabellenFürProfilAnlegenMitProtokoll"), EventArgs.Empty, null, profil,
					Feld<System.Windows.Forms.ProgressBar>(tool, "progressBar1"), db, -1);
			}
			finally { Schließe(tool); }
			Assert.Empty(Texte(meldungen));
			Assert.Equal("Abschnitt,Art_Pruefung,Ast,Netzknoten,Nullpunkt,Pruefung,Strasse,Strassenpunkt",
				Sqlite3(db, "SELECT group_concat(name) FROM (SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'oklabi%' ORDER BY name)"));
			Assert.Equal("oklabi_id,Strassenbezeichnung,hat_Abschnitt_oder_Ast", Sqlite3(db, "SELECT group_concat(name) FROM pragma_table_info('Strasse')"));
			Assert.Equal("0", Sqlite3(db, "SELECT count(*) FROM Strasse"));
			Assert.Contains("CREATE TABLE \"Netzknoten\" (oklabi_id TEXT PRIMARY KEY, \"OKSTRA_ID\" TEXT, \"Kennung\" TEXT, \"ID\" TEXT, \"hat_Nullpunkt\" TEXT, \"Punktgeometrie\" TEXT);",
				File.ReadAllLines(Path.Combine(ordner, "profil-write.sql")));
		}
	}
}
