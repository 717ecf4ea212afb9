/*
 * Runs the OKSTRA-Skript batch program and checks its console text and the files it writes. Most
 * tests load the program's assembly and call its non-public static Batch.Main in this process
 * through Lauf, which first clears the static fields a previous run left behind and redirects
 * Console.Out into a string. Two tests start the executable as its own mono process through sh
 * instead. xUnit creates a new Skript for each test, so each test works in its own temporary
 * folder, which holds a.xml from the start and is deleted with everything in it by Dispose.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Xunit;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Das Batch-Programm OKSTRA-Skript: Batch.Main mit den Optionen von performBatch und seinen Exekutoren.
	/// </summary>
	public class Skript : IDisposable
	{
		/// <summary>
		/// Type resolved once for the whole class from OKSTRA-Skript.exe in the test output folder;
		/// every reflection call below goes through it.
		/// </summary>
		static readonly Type batch = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OKSTRA-Skript.exe")).GetType("OKSTRAWerkzeug.Batch");
		/// <summary>
		/// A fresh GUID per instance keeps the files of tests running one after another from
		/// mixing.
		/// </summary>
		readonly string ordner = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));
		static readonly string Profil = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "oklabi", "profile", "Beispielprofil.xml");
		/// <summary>
		/// Env falls back to the given default when the variable is unset or empty, so these values
		/// only matter for DatenbankExportUndImport.
		/// </summary>
		static readonly string Port = Env("OKSTRA_PG_PORT", "5432"), Db = Env("OKSTRA_PG_DB", "okstra"),
			User = Env("OKSTRA_PG_USER", "okstra"), Pass = Env("OKSTRA_PG_PASSWORD", "okstra");

		public Skript()
		{
			Directory.CreateDirectory(ordner);
			// Every test can rely on a.xml being present before it runs.
			File.WriteAllText(Datei("a.xml"), Dateien.Xml);
		}

		/// <summary>
		/// The recursive delete also removes every file the program wrote during the test.
		/// </summary>
		public void Dispose() { Directory.Delete(ordner, true); }

		string Datei(string name) { return Path.Combine(ordner, name); }

		/// <summary>
		/// Writes a private static field of Batch; the null target is what makes SetValue address
		/// the static field.
		/// </summary>
		static void Setze(string feld, object wert) { batch.GetField(feld, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, wert); }

		/// <summary>Startet Batch.Main wie das Programm und liefert die Konsolenausgabe.</summary>
		internal static string Lauf(params string[] args)
		{
			// Das Programm läuft einmal je Prozess; die statischen Felder eines früheren Laufs werden geleert.
			((IList)batch.GetField("operList", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
			// Cleared together with operList so that no log file or mapping version from an
			// earlier Lauf leaks into this one.
			Setze("logfile", null);
			Setze("mapVersion", null);
			TextWriter alt = Console.Out;
			StringWriter aus = new StringWriter();
			Console.SetOut(aus);
			// Main is non-public and takes the string array as its single argument; an exception
			// from Main arrives wrapped by Invoke and still passes through the finally.
			try { batch.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args }); }
			finally { Console.SetOut(alt); }
			return aus.ToString();
		}

		/// <summary>Startet OKSTRA-Skript.exe wie aus der Shell, die Ausgabe umgelenkt in die Datei aus.</summary>
		static string Programm(string argumente, string aus)
		{
			// The whole command line goes through sh -c, so the single quotes the callers put
			// around paths are interpreted by the shell, and both stdout and stderr land in the
			// file aus.
			var psi = new ProcessStartInfo("sh", "-c \"mono OKSTRA-Skript.exe " + argumente + " > '" + aus + "' 2>&1\"")
				{ UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
			// Waits for the process to end without a timeout before the output file is read.
			using (Process p = Process.Start(psi)) p.WaitForExit();
			return File.ReadAllText(aus);
		}

		static string Entpackt(string datei)
		{
			using (StreamReader r = new StreamReader(new GZipStream(File.OpenRead(datei), CompressionMode.Decompress)))
				return r.ReadToEnd();
		}

		[Fact]
		public void DateienÜberCteUndSqliteZurück()
		{
			// Chain a.xml → b.cte → c.xml.gz and a.xml → d.db → e.xml; the last assertion compares
			// the two routes.
			Assert.Contains("---> Operation durchgeführt", Lauf("-import", "-datei", Datei("a.xml"), "-export", "-datei", Datei("b.cte"), "-format", "cte"));
			Assert.StartsWith("OKSTRA-CTE OKSTRA 2.021", File.ReadAllText(Datei("b.cte")));
			// With -komprimiert the export is written as c.xml.gz, the name read back in the last
			// assertion.
			Lauf("-import", "-datei", Datei("b.cte"), "-export", "-datei", Datei("c.xml"), "-komprimiert");
			Lauf("-import", "-datei", Datei("a.xml"), "-export", "-datei", Datei("d.db"), "-format", "sqlite");
			// Die SQLite-Datei wird unter ihrem Namen geladen.
			Lauf("-import", "-datei", Datei("d.db"), "-format", "sqlite", "-export", "-datei", Datei("e.xml"));
			// The station value 125.5 has to survive the trip through the SQLite file.
			Assert.Contains("<okstra:Station>125.5</okstra:Station>", File.ReadAllText(Datei("e.xml")));
			// The CTE route and the SQLite route must give the same XML text once the gzip file is
			// unpacked.
			Assert.Equal(File.ReadAllText(Datei("e.xml")), Entpackt(Datei("c.xml.gz")));
		}

		[Fact]
		public void PrüfungSchreibtGlobalesUndEigenesProtokoll()
		{
			// Kurzformen: -p ist protokoll, -i import, -d datei, -c check.
			Lauf("-p", Datei("g.log"), "-i", "-d", Datei("a.xml"), "-c", "-protokoll", Datei("p.log"));
			// The leading -p log gets the general run text, while the -protokoll given after -c
			// gets the check's own report.
			Assert.Contains("Prüfe geladenen Datenbestand auf Konsistenz", File.ReadAllText(Datei("g.log")));
			Assert.Contains("Prüfung von 5 Objekten beendet: 0 Befunde", File.ReadAllText(Datei("p.log")));
			// Ein Profil einer anderen Version als der Datenbestand verhindert die Prüfung.
			File.WriteAllText(Datei("k.cte"), Dateien.Cte);
			Assert.Contains("Profil-Version ist verschieden von Datenbestand-Version. Es wird keine Prüfung durchgeführt.",
				Lauf("-i", "-d", Datei("k.cte"), "-c", "-profildatei", Profil, "-profilname", "Beispielprofil"));
		}

		[Fact]
		public void ProfilBeimLadenUndAusgeben()
		{
			// Adds a Verwaltungsbezirk to the sample data; exporting with Beispielprofil must drop
			// it.
			File.WriteAllText(Datei("v.xml"), Dateien.Xml.Replace("</okstra:OKSTRA_Daten>",
				"<okstra:Verwaltungsbezirk gml:id=\"V1\"><okstra:Bezeichnung>Nord</okstra:Bezeichnung></okstra:Verwaltungsbezirk></okstra:OKSTRA_Daten>"));
			Lauf("-import", "-datei", Datei("v.xml"), "-export", "-datei", Datei("x.xml"), "-profildatei", Profil, "-profilname", "Beispielprofil");
			Assert.DoesNotContain("Verwaltungsbezirk", File.ReadAllText(Datei("x.xml")));
			// Die Datei nennt ihr Profil: mit Profil beim Laden endet der Lauf nach den Profilfehlern.
			File.WriteAllText(Datei("p.xml"), File.ReadAllText(Datei("v.xml")).Replace("<okstra:OKSTRA_Daten ", "<okstra:OKSTRA_Daten Profil=\"Beispielprofil\" "));
			string aus = Lauf("-import", "-datei", Datei("p.xml"), "-profildatei", Profil, "-profilname", "Beispielprofil", "-export", "-datei", Datei("y.xml"));
			// The run stops here, so the export after it never writes y.xml.
			Assert.Contains("Bei der Anwendung des Profils sind Fehler gemeldet worden.", aus);
			Assert.False(File.Exists(Datei("y.xml")));
		}

		[Fact]
		public void KorrekturMigrationUndTransformation()
		{
			// Operations run in order: correction with m, migration to 1.014.0, transform and
			// export, then a second transform and export of the same data.
			string aus = Lauf("-import", "-datei", Datei("a.xml"), "-k", "m", "-migriere", "1.014.0", "-transformiere", "GK3DHDN", "-export", "-datei", Datei("k.xml"),
				"-transformiere", "UTM32N", "-export", "-datei", Datei("u.xml"));
			Assert.Contains("Korrektur der Station an Strassenpunkten mit Faktor 0.001 für 2 (von 2) ausgeführt", aus);
			string xml = File.ReadAllText(Datei("k.xml"));
			// Correction factor 0.001 applied to the station: 125.5 × 0.001 = 0.1255.
			Assert.Contains("<okstra:Station>0.1255</okstra:Station>", xml);
			Assert.Contains("okstra/1.014", xml);
			Assert.Contains("srsName=\"urn:adv:crs:GK3_DHDN", xml);
			Assert.Contains("srsName=\"urn:adv:crs:UTM32N\"", File.ReadAllText(Datei("u.xml")));
		}

		[Fact]
		public void DatenbankExportUndImport()
		{
			// A random eight-character schema name keeps repeated runs against the same database
			// apart.
			string schema = "batch_" + Guid.NewGuid().ToString("N").Substring(0, 8);
			File.WriteAllText(Datei("n.xml"), @"<?xml version=""1.0"" encoding=""UTF-8""?>
<okstra:OKSTRA_Daten xmlns:okstra=""http://www.okstra.de/okstra/2.021"" xmlns:gml=""http://www.opengis.net/gml/3.2"" xmlns:xlink=""http://www.w3.org/1999/xlink"">
  <okstra:Netzknoten gml:id=""K1""><okstra:Kennung>NK1</okstra:Kennung>
    <okstra:Punktgeometrie><gml:Point srsName=""urn:adv:crs:ETRS89_UTM32""><gml:pos>362000.5 5610000.25 101.5</gml:pos></gml:Point></okstra:Punktgeometrie></okstra:Netzknoten>
  <okstra:Nullpunkt gml:id=""N1""><okstra:Kennung>A</okstra:Kennung><okstra:in_Netzknoten xlink:href=""#K1""/></okstra:Nullpunkt>
</okstra:OKSTRA_Daten>");
			// The same connection options are used for the export here and for the import run
			// below.
			string[] db = { "-host", "localhost", "-datenbank", Db, "-schema", schema, "-username", User, "-passwort", Pass, "-threads", "-1" };
			// With -dimension 2 the z value 101.5 is dropped, giving POINT(362000.5 5610000.25) in
			// the table.
			var export = new System.Collections.Generic.List<string> { "-import", "-datei", Datei("n.xml"), "-export", "-dbsrs", "UTM32N", "-dimension", "2" };
			export.AddRange(db);
			Lauf(export.ToArray());
			// The expected text is the two selected columns joined by '|'.
			Assert.Equal("NK1|POINT(362000.5 5610000.25)", Datenbank.Psql("SELECT kennung, st_astext(punktgeometrie) FROM " + schema + ".netzknoten"));
			// Der Import läuft als eigenes Programm, wie aus der Shell.
			Programm("-import -port " + Port + " " + string.Join(" ", db) + " -export -datei '" + Datei("db.xml") + "'", Datei("aus.txt"));
			Assert.Contains("<okstra:Kennung>NK1</okstra:Kennung>", File.ReadAllText(Datei("db.xml")));
		}

		[Fact]
		public void FehlerInDerKommandozeile()
		{
			Assert.Contains("Es wurden keine Parameter übergeben", Lauf());
			Assert.Contains("Es fehlt ein Argument an Position 2.", Lauf("-import", "-datei"));
			// One command line with several faults: each is reported, then the run ends with no
			// action.
			string aus = Lauf("-import", "-datei", Datei("a.xml"), "-format", "doc", "-x", "-export", "-host", "h", "-port", "x", "-dimension", "zwei", "-korrektur", "cm", "-passwort", "geheim");
			foreach (string text in new[] { "Datenformat unbekannt: doc", "Operation \"-x\" unbekannt", "Ungültige Portnummer angegeben: x",
				"Ungültige Dimension angegeben: zwei", "Ungültiger Parameter für Korrektur angegeben cm", "Fehler in Kommandozeile, es erfolgt keine Aktion." })
				Assert.Contains(text, aus);
			// The value given after -passwort must not appear in the output.
			Assert.DoesNotContain("geheim", aus);
			Assert.Contains("Importdatei " + Datei("fehlt.xml") + " existiert nicht", Lauf("-import", "-datei", Datei("fehlt.xml")));
		}

		[Fact]
		public void ZweiterWertErsetztDenErsten()
		{
			// A non-numeric Laenge makes the file fail the schema.
			File.WriteAllText(Datei("falsch.xml"), Dateien.Xml.Replace("<okstra:Laenge>1250", "<okstra:Laenge>lang"));
			// Two -datei values for one import: the second one wins and the first is named as
			// ignored.
			string aus = Lauf("-protokoll", Datei("p.log"), "-import", "-datei", Datei("a.xml"), "-datei", Datei("falsch.xml"), "-ignoriereschemafehler", "-export", "-datei", Datei("x.xml"));
			// The first file named is the one reported as ignored.
			Assert.Contains("Dateiname mehrfach angegeben, ignoriere " + Datei("a.xml"), aus);
			Assert.Contains("Schemafehler werden auf Anforderung ignoriert, Laden wird fortgesetzt.", File.ReadAllText(Datei("p.log")));
			// Geladen wird die zweite Datei, ohne den Wert, der nicht ins Modell passt.
			Assert.DoesNotContain("<okstra:Laenge>", File.ReadAllText(Datei("x.xml")));
		}

		[Fact]
		public void ProgrammMitUmgeleiteterAusgabe()
		{
			string aus = Datei("aus.txt");
			File.WriteAllText(Datei("falsch.xml"), Dateien.Xml.Replace("<okstra:Laenge>1250", "<okstra:Laenge>lang"));
			// Three operations: import a.xml, import the faulty file, export b.xml.
			string text = Programm("-import -datei '" + Datei("a.xml") + "' -import -datei '" + Datei("falsch.xml") + "' -export -datei '" + Datei("b.xml") + "'", aus);
			// The program's banner is the first text in the redirected output.
			Assert.StartsWith("OKSTRA-Skript (Version vom ", text);
			Assert.Contains("Die Ausgabe wird umgelenkt. Die Fenstergröße wird nicht verändert.", text);
			Assert.Contains("Importiere Datenbestand aus Datei " + Datei("a.xml"), text);
			// Auch ohne Konsolenfenster endet der Lauf nach der Operation mit Schemafehlern.
			Assert.Contains("Es gab Fehler bei der Ausführung der Operation 2 von 3, die weitere Bearbeitung wird abgebrochen", text);
			// Because operation 2 failed, the export in operation 3 never ran.
			Assert.False(File.Exists(Datei("b.xml")));
		}
	}
}
