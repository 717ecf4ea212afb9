/*
 * Tests the database plugins against a local PostgreSQL server. A sample data set is built in code
 * and pushed through the plugin menu entries of a fresh main window, with Dialoge answering the
 * login, settings and file dialogs. The schemas are then inspected through the psql command line.
 * Each test drops and recreates its own schema, so tests never read each other's tables. Plugin
 * messages, and the texts of the message boxes shown, are collected into one string that the tests
 * search.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Oklabi_NET;
using Xunit;
using Version = Oklabi_NET.Version;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Datenbank-Plugins (Okstra2Db, Db2Okstra, Profil2Db) gegen den PostgreSQL-Server auf localhost.
	/// </summary>
	public class Datenbank
	{
		/// <summary>
		/// The same connection values go into the control file, psql and the login dialog, so all
		/// three reach the same database.
		/// </summary>
		static readonly string Port = Env("OKSTRA_PG_PORT", "5432"), Db = Env("OKSTRA_PG_DB", "okstra"),
			User = Env("OKSTRA_PG_USER", "okstra"), Pass = Env("OKSTRA_PG_PASSWORD", "okstra");

		/// <summary>
		/// Builds a control file of key=value lines; for example, Steuerung("t_x", "0") gives
		/// schema=t_x and threads=0. coordrefsys 25832 matches the CRS of the sample geometries.
		/// </summary>
		static string Steuerung(string schema, string threads = "-1")
		{
			return "server=localhost\ndatenbank=" + Db + "\nschema=" + schema + "\nport=" + Port + "\nuser=" + User +
				"\npassword=" + Pass + "\nthreads=" + threads + "\nencoding=UTF8\ndimension=3\ncoordrefsys=25832\ngenericgeometry=false\nexpress=true\nreducegeometry=false";
		}

		internal static string Psql(string sql)
		{
			// -At makes psql print unaligned rows without headers: columns joined by "|", rows by
			// newlines, which is the form the assertions compare. The SQL is wrapped in double
			// quotes, so it must not contain any.
			var psi = new ProcessStartInfo("psql", "-h localhost -p " + Port + " -U " + User + " -d " + Db + " -At -c \"" + sql + "\"")
				{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			// The password is passed in the environment, so psql never prompts for it.
			psi.EnvironmentVariables["PGPASSWORD"] = Pass;
			// Standard error is appended, so server errors show up in the returned text; Trim
			// removes the final newline.
			using (Process p = Process.Start(psi)) { string aus = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd(); p.WaitForExit(); return aus.Trim(); }
		}

		/// <summary>Sammelt alle Meldungen der Umgebung.</summary>
		sealed class Sammler : Protokollant
		{
			public readonly System.Text.StringBuilder Text = new System.Text.StringBuilder();
			/// <summary>
			/// The lock serialises appends that arrive from different threads.
			/// </summary>
			public override void Melde(int nummer, string text, eMeldTyp typ) { lock (Text) Text.AppendLine(text); }
		}

		/// <summary>
		/// Six objects: a node with an ID and a 3D point, a Nullpunkt that references it, a
		/// district, a section with a length and a line, a road point on that section, and a check
		/// with a key entry and a date. The export and import tests check each of these values.
		/// </summary>
		static Datenbestand Beispielbestand()
		{
			Version v = Version.Erzeuge(2, 21, 0);
			Datenbestand b = Datenbestand.Erzeuge(v);
			Fachobjekt k = b.FuegeHinzu(Objektart.Gib("Netzknoten", v));
			k.Setze("Kennung", AnyType.Erzeuge("NK1"));
			k.Setze("ID", AnyType.Erzeuge("4711"));
			k.Setze("Punktgeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Punkt, eKoordRefSys.EPSG25832, "POINT (362000.5 5610000.25 101.5)")));
			Fachobjekt n = b.FuegeHinzu(Objektart.Gib("Nullpunkt", v));
			n.Setze("Kennung", AnyType.Erzeuge("A"));
			n.Setze("in_Netzknoten", AnyType.Erzeuge(k));
			b.FuegeHinzu(Objektart.Gib("Verwaltungsbezirk", v)).Setze("Bezeichnung", AnyType.Erzeuge("Kreis Süd"));
			Fachobjekt a = b.FuegeHinzu(Objektart.Gib("Abschnitt", v));
			a.Setze("Kennung", AnyType.Erzeuge("AB1"));
			a.Setze("Laenge", AnyType.Erzeuge(1500));
			a.Setze("Liniengeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Linie, eKoordRefSys.EPSG25832, "LINESTRING (362000 5610000 100, 362100.5 5610050 101)")));
			Fachobjekt sp = b.FuegeHinzu(Objektart.Gib("Strassenpunkt", v));
			sp.Setze("Station", AnyType.Erzeuge(123.25));
			sp.Setze("auf_Abschnitt_oder_Ast", AnyType.Erzeuge(a));
			sp.Setze("Punktgeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Punkt, eKoordRefSys.EPSG25832, "POINT (362010 5610005 100.5)")));
			Fachobjekt p = b.FuegeHinzu(Objektart.Gib("Pruefung", v));
			// The key is an entry of the Art_Pruefung catalogue, not a new object of the data set.
			p.Setze("Art_Pruefung", AnyType.Erzeuge(Objektart.Gib("Art_Pruefung", v).GibEintrag("H")));
			p.Setze("Pruefdatum", AnyType.Erzeuge(Datum.Erzeuge(2024, 5, 6)));
			return b;
		}

		static System.Collections.Generic.List<Fachobjekt> Objekte(Datenbestand b)
		{
			var liste = new System.Collections.Generic.List<Fachobjekt>();
			Enumerator e = b.GibEnumerator();
			while (e.MoveNext()) liste.Add((Fachobjekt)e.Current);
			return liste;
		}

		/// <summary>
		/// Klickt im Hauptfenster mit dem Beispielprofil (Einstellungen > Profile...) und dem Datenbestand den Menüeintrag
		/// eines Datenbank-Plugins und bedient die Dialoge wie ein Benutzer: Anmeldung (DBParameter) mit dem Schema,
		/// Einstellungen (DBAuswahl) "Wählen", Rückfragen "Ja", Dateiauswahl die Steuerdatei. Liefert alle Meldungen.
		/// </summary>
		static string Klicke(string schema, string steuerdatei, Datenbestand bestand, Action<OKSTRAWerkzeug> danach, params string[] pfad)
		{
			// Registered for the whole run and unregistered in finally, so a failed assertion does
			// not leave it attached.
			Sammler s = new Sammler();
			Umgebung.Registriere(s);
			try
			{
				// Every message box is recorded in the collector and answered Yes.
				using (new Dialoge(t => { s.Melde(0, t, eMeldTyp.Hinweis); return DialogResult.Yes; }, f =>
				{
					if (f.GetType().Name == "DBParameter")
					{
						s.Melde(0, "Anmeldedialog", eMeldTyp.Hinweis);
						// The first six text boxes are filled in layout order with host, database,
						// schema, port, user and password; the "Anmeldedialog" marker lets tests
						// see whether a login was needed.
						var felder = Alle(f).OfType<TextBox>().ToArray();
						string[] werte = { "localhost", Db, schema, Port, User, Pass };
						for (int i = 0; i < werte.Length; i++) felder[i].Text = werte[i];
						((Button)f.AcceptButton).PerformClick();
					}
					else if (f.GetType().Name == "DBAuswahl") Element<Button>(f, "buttonSchliessen").PerformClick();
				}, steuerdatei))
				using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
				{
					// The data set is handed to the new window before any menu click.
					tool.Bestand = bestand;
					// The sample profile is selected first, because the profile entries and the
					// profile export depend on it.
					Menü(tool.MainMenuStrip.Items, "Einstellungen", "Profile...", "Profildatei Beispielprofil.xml ...", "Beispielprofil").PerformClick();
					Menü(tool.MainMenuStrip.Items, pfad).PerformClick();
					// danach runs before Beende, because closing the window frees the data set.
					if (danach != null) danach(tool);
					Beende(tool);
				}
			}
			finally { s.Vernichte(); }
			return s.Text.ToString();
		}

		/// <summary>Datei > Daten ausgeben... > Datenbank > entladen > in Datenbank, Steuerdatei lesen: schreibt den Datenbestand
		/// nach den Zeilen der Steuerdatei (ohne sie: Steuerung(schema)) in das (neu angelegte) Schema.</summary>
		static string Exportiere(string schema, string steuerung = null, Datenbestand bestand = null)
		{
			// Drops and recreates the schema, so every run starts without tables.
			Psql("DROP SCHEMA IF EXISTS " + schema + " CASCADE; CREATE SCHEMA " + schema);
			string datei = Path.Combine(Path.GetTempPath(), schema + ".settings");
			// The control file starts with a comment line, followed by the settings.
			File.WriteAllText(datei, "# Datenbank-Export\n" + (steuerung ?? Steuerung(schema)));
			// schema is null because the control file supplies the connection; the export test
			// checks that no login dialog appeared.
			return Klicke(null, datei, bestand ?? Beispielbestand(), null, "Datei", "Daten ausgeben...", "Datenbank", "entladen", "in Datenbank, Steuerdatei lesen");
		}

		[Fact]
		public void ExportSchreibtZeilen()
		{
			string sql = Path.Combine(Path.GetTempPath(), "t_export.sql");
			Assert.DoesNotContain("Anmeldedialog", Exportiere("t_export", Steuerung("t_export") + "\nprotokoll=" + sql));
			// The point is stored as a 3D MULTIPOINT with SRID 25832.
			Assert.Equal("NK1|4711|MULTIPOINT Z ((362000.5 5610000.25 101.5))|25832",
				Psql("SELECT kennung, id, st_astext(punktgeometrie), st_srid(punktgeometrie) FROM t_export.netzknoten"));
			Assert.Equal("A", Psql("SELECT kennung FROM t_export.nullpunkt"));
			// The reference from the Nullpunkt to the node is stored in zwischentab as the node's
			// role hat_Nullpunkt.
			Assert.Equal("hat_Nullpunkt|netzknoten|nullpunkt", Psql("SELECT role, source, target FROM t_export.zwischentab WHERE id = (SELECT oid FROM t_export.netzknoten)"));
			Assert.Equal("OKSTRA-2.021", Psql("SELECT value FROM t_export._metadaten_ WHERE key = 'version'"));
			// Zahlen, Schlüsselwert, Datum
			Assert.Equal("1500|MULTILINESTRING Z ((362000 5610000 100,362100.5 5610050 101))|123.25|H|2024-05-06 00:00:00",
				Psql("SELECT a.laenge, st_astext(a.liniengeometrie), s.station, k.kennung, p.pruefdatum FROM t_export.abschnitt a, t_export.strassenpunkt s, t_export.pruefung p JOIN t_export.art_pruefung k ON k.oid = p.art_pruefung"));
			// die Zeile protokoll= der Steuerdatei schreibt das SQL-Protokoll
			Assert.Contains("netzknoten", File.ReadAllText(sql));
		}

		[Fact]
		public void ExportMitThreadsDerEinstellung()
		{
			Datenbestand b = Beispielbestand();
			b.FuegeHinzu(Objektart.Gib("Verwaltungsbezirk", b.GibVersion())).Setze("Bezeichnung", AnyType.Erzeuge("Kreis Nord"));
			// threads=0 selects parallel transfer, which the messages confirm; the second district
			// checks that both rows arrive.
			string meldungen = Exportiere("t_threads", Steuerung("t_threads", "0"), b);
			Assert.Contains("parallele Übertragung", meldungen);
			Assert.Equal("Kreis Nord\nKreis Süd", Psql("SELECT bezeichnung FROM t_threads.verwaltungsbezirk ORDER BY 1"));
			// The art_pruefung column holds a text prefixed with "Art_Pruefung.", which is removed
			// before the comparison.
			Assert.Equal("1500|123.25|H", Psql("SELECT a.laenge, s.station, p.art_pruefung FROM t_threads.abschnitt a, t_threads.strassenpunkt s, t_threads.pruefung p").Replace("Art_Pruefung.", ""));
		}

		[Fact]
		public void ExportLegtSelbstbezüglicheObjektartAnUndSchreibtLeereFachbedeutung()
		{
			// Nullpunkt vor (ohne) Netzknoten: seine Tabelle wird über hat_Nachfolger_hist_Objekt (auf Nullpunkt) nur einmal angelegt;
			// ein Punktobjekt ohne fachliche_Bedeutung bekommt _fbid_ 16
			Version v = Version.Erzeuge(2, 21, 0);
			Datenbestand b = Datenbestand.Erzeuge(v);
			b.FuegeHinzu(Objektart.Gib("Nullpunkt", v)).Setze("Kennung", AnyType.Erzeuge("A"));
			b.FuegeHinzu(Objektart.Gib("allgemeines_Punktobjekt", v)).Setze("Punktgeometrie", AnyType.Erzeuge(Geometrie.Erzeuge(eGeoTyp.Punkt, eKoordRefSys.EPSG25832, "POINT (362000 5610000 100)")));
			string meldungen = Exportiere("t_zyklus", null, b);
			Assert.DoesNotContain("Fehler", meldungen);
			Assert.Equal("A", Psql("SELECT kennung FROM t_zyklus.nullpunkt"));
			Assert.Equal("16|", Psql("SELECT _fbid_, _fbtext_ FROM t_zyklus.allgemeines_punktobjekt"));
		}

		[Fact]
		public void ImportLiestDenBestandZurück()
		{
			// Fills the schema with the sample data set before it is read back.
			Exportiere("t_import");
			// Datei > Daten laden > Datenbank > laden > in Bestand (vor dem Schließen gelesen: dabei wird der Bestand freigegeben)
			string meldungen = Klicke("t_import", null, null, tool =>
			{
				Datenbestand geladen = tool.Bestand;
				// die Zeilen der Schlüsseltabelle sind die Einträge der Version, keine Objekte des Bestands
				Assert.Equal(6, geladen.GibAnzahl());
				Fachobjekt k = Objekte(geladen).Single(f => f.GibObjektartname() == "Netzknoten");
				Fachobjekt n = Objekte(geladen).Single(f => f.GibObjektartname() == "Nullpunkt");
				Assert.Equal("NK1", k.Gib("Kennung").GibText());
				Assert.Equal("4711", k.Gib("ID").GibText());
				// The exported MULTIPOINT comes back as a single POINT with all three coordinates.
				Assert.Equal("POINT (362000.5 5610000.25 101.5)", k.Gib("Punktgeometrie").Gib<Geometrie>().GibWKT());
				Assert.Equal("A", n.Gib("Kennung").GibText());
				Assert.Same(k, n.Gib("in_Netzknoten").Gib<Fachobjekt>());
				Assert.Equal("Kreis Süd", Objekte(geladen).Single(f => f.GibObjektartname() == "Verwaltungsbezirk").Gib("Bezeichnung").GibText());
				Fachobjekt a = Objekte(geladen).Single(f => f.GibObjektartname() == "Abschnitt"), sp = Objekte(geladen).Single(f => f.GibObjektartname() == "Strassenpunkt");
				Assert.Equal(1500, a.Gib("Laenge").Gib<int>());
				Assert.Equal("LINESTRING (362000 5610000 100, 362100.5 5610050 101)", a.Gib("Liniengeometrie").Gib<Geometrie>().GibWKT());
				Assert.Equal(123.25, sp.Gib("Station").Gib<double>());
				Assert.Equal("POINT (362010 5610005 100.5)", sp.Gib("Punktgeometrie").Gib<Geometrie>().GibWKT());
				Assert.Same(a, sp.Gib("auf_Abschnitt_oder_Ast").Gib<Fachobjekt>());
				Fachobjekt p = Objekte(geladen).Single(f => f.GibObjektartname() == "Pruefung");
				Assert.Equal("H", p.Gib("Art_Pruefung").Gib<Fachobjekt>().Gib("Kennung").GibText());
				Assert.Equal("2024-05-06", p.Gib("Pruefdatum").GibText());
			}, "Datei", "Daten laden", "Datenbank", "laden", "in Bestand");
			Assert.Contains("Anmeldedialog", meldungen);
		}

		[Fact]
		public void ExportMitProfilLässtNichtZugelasseneObjektartenAus()
		{
			Datenbestand b = Beispielbestand();
			// Adds a road whose OKSTRA_ID the profile forbids.
			Neu(b, "Strasse", "Strassenbezeichnung", "B 1", "OKSTRA_ID", "S1");
			string meldungen = Exportiere("t_profilexport", Steuerung("t_profilexport") + "\nprofil=true", b);
			Assert.Contains("Objektart Verwaltungsbezirk ist im Profil nicht unterstützt", meldungen);
			// Only tables of object types the profile allows are created; verwaltungsbezirk is
			// missing.
			Assert.Equal("netzknoten\nnullpunkt", Psql("SELECT table_name FROM information_schema.tables WHERE table_schema='t_profilexport' AND table_name IN ('netzknoten','nullpunkt','verwaltungsbezirk') ORDER BY 1"));
			// das Beispielprofil verbietet Strasse.OKSTRA_ID (geerbt von OKSTRA_Objekt)
			Assert.Equal("strassenbezeichnung", Psql("SELECT column_name FROM information_schema.columns WHERE table_schema='t_profilexport' AND table_name='strasse' AND column_name IN ('okstra_id','strassenbezeichnung')"));
		}

		[Fact]
		public void FalschesPasswortEndetMitMeldung()
		{
			// OKSTRA-Skript -export mit falschem Passwort (die Oberfläche fragt dann im Anmeldedialog nach)
			Psql("DROP SCHEMA IF EXISTS t_passwort CASCADE; CREATE SCHEMA t_passwort");
			// The script reads the XML sample from Dateien before it tries to export.
			string datei = Path.Combine(Path.GetTempPath(), "t_passwort.xml");
			File.WriteAllText(datei, Dateien.Xml);
			string aus = Skript.Lauf("-import", "-datei", datei, "-export", "-host", "localhost", "-port", Port, "-datenbank", Db, "-schema", "t_passwort", "-username", User, "-passwort", "falsch");
			Assert.Contains("password authentication failed", aus);
			Assert.Contains("Fehler bei Verbindung mit der Datenbank.", aus);
			// The failed login must leave the schema without tables.
			Assert.Equal("0", Psql("SELECT count(*) FROM information_schema.tables WHERE table_schema='t_passwort'"));
		}

		[Fact]
		public void GestoppterServerEndetMitMeldung()
		{
			// OKSTRA-Skript -import von einem Port, auf dem kein Server lauscht
			string aus = Skript.Lauf("-import", "-host", "localhost", "-port", "1", "-datenbank", Db, "-username", User, "-passwort", Pass);
			Assert.Contains("Verbindung mit der Datenbank '" + Db + "' auf localhost ist fehlgeschlagen", aus);
			Assert.Contains("Fehler bei Verbindung mit der Datenbank.", aus);
		}

		[Fact]
		public void ProfilTabellenWerdenErstellt()
		{
			Psql("DROP SCHEMA IF EXISTS t_profil CASCADE; CREATE SCHEMA t_profil");
			// The login dialog supplies the schema in which the profile tables are created.
			string meldungen = Klicke("t_profil", null, null, null, "Bearbeiten", "Plugins...", "Datenbank", "Profil", "Tabellen für Profil erstellen (alle Eigenschaften)");
			Assert.Contains("Beende Erzeugung der Datenbanktabellen für Profil \"Beispielprofil\"", meldungen);
			// Only the profile's types get tables; verwaltungsbezirk does not.
			Assert.Equal("art_pruefung\nstrasse\nstrassenpunkt", Psql("SELECT table_name FROM information_schema.tables WHERE table_schema='t_profil' AND table_name IN ('art_pruefung','strasse','strassenpunkt','verwaltungsbezirk') ORDER BY 1"));
		}

		[Fact]
		public void PrüfungMeldetNichtZugelasseneTabelle()
		{
			Exportiere("t_pruefung");
			// Checks the exported tables against the sample profile; only verwaltungsbezirk is
			// outside it.
			string meldungen = Klicke("t_pruefung", null, null, null, "Bearbeiten", "Plugins...", "Datenbank", "Profil", "vorhandene Tabellen gegen Profil prüfen");
			Assert.Contains("Objektart verwaltungsbezirk ist nicht zugelassen", meldungen);
			Assert.DoesNotContain("Objektart netzknoten ist nicht zugelassen", meldungen);
			// The check must reach the database and report only the disallowed table.
			Assert.DoesNotContain("Fehler beim Zugriff auf die Datenbank", meldungen);
		}
	}
}
