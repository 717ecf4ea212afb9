using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Oklabi_NET;
using Xunit;
using Version = Oklabi_NET.Version;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Bearbeiten > Prüfen... und Bearbeiten > Grafisch darstellen...: Datenbestände werden
	/// mit dem Modell gebaut und dem Hauptfenster gegeben; was ZeigeDateiAn öffnet, schreibt der
	/// xdg-open-Stand-in (stubs/xdg-open, von test.sh vorn in PATH) in die Datei XDG_OPEN_LOG.
	/// </summary>
	public class Pruefung : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "pruef-" + Guid.NewGuid().ToString("N"));
		readonly string geöffnet;
		static readonly Version v2 = Version.Erzeuge(2, 21, 0);
		readonly OKSTRAWerkzeug tool;

		public Pruefung()
		{
			Directory.CreateDirectory(dir);
			geöffnet = Path.Combine(dir, "xdg-open.log");
			Environment.SetEnvironmentVariable("XDG_OPEN_LOG", geöffnet);
			// Ist das Protokoll belegt (anderes Fenster, anderer Lauf), meldet der Start ein Ausweichprotokoll: OK.
			using (new Dialoge(null, null))
				tool = new OKSTRAWerkzeug(false);
		}

		public void Dispose()
		{
			Beende(tool);
			Environment.SetEnvironmentVariable("XDG_OPEN_LOG", null);
			try { Directory.Delete(dir, true); } catch (IOException) { }
		}

		static Geometrie Geo(eGeoTyp typ, string wkt) { return Geometrie.Erzeuge(typ, eKoordRefSys.ETRS89_UTM32, wkt); }

		static string Id(Fachobjekt f) { return f.Gib("InternId").GibText(); }

		/// <summary>Fehlerfreies Netz, das auch das Beispielprofil erlaubt: Straße, Abschnitt (Linie), Netzknoten (Punkt).</summary>
		static Datenbestand Netz(out Fachobjekt knoten)
		{
			Datenbestand b = Datenbestand.Erzeuge(v2);
			Fachobjekt strasse = Neu(b, "Strasse", "Strassenbezeichnung", "B 1");
			Neu(b, "Abschnitt", "Kennung", "A1", "auf_Strasse", strasse, "Liniengeometrie", Geo(eGeoTyp.Linie, "LINESTRING (0 0, 100 0, 100 50)"));
			knoten = Neu(b, "Netzknoten", "Kennung", "K1", "Punktgeometrie", Geo(eGeoTyp.Punkt, "POINT (30 40)"));
			return b;
		}

		/// <summary>Klickt Bearbeiten > Prüfen... (> pfad), beantwortet die Meldungen mit antwort und gibt sie zurück.</summary>
		List<string> Prüfe(DialogResult antwort, params string[] pfad)
		{
			using (Dialoge d = new Dialoge(t => antwort, null))
			{
				Menü(tool.MainMenuStrip.Items, new[] { "Bearbeiten", "Prüfen..." }.Concat(pfad).ToArray()).PerformClick();
				return d.Meldungen;
			}
		}

		/// <summary>Prüft den Datenbestand (ohne das Protokoll anzuzeigen) und liefert die Befunde aus netz-pruefen.log.</summary>
		string[] Befunde(params string[] pfad)
		{
			Prüfe(DialogResult.No, pfad);
			return File.ReadAllLines(Path.Combine(dir, "netz-pruefen.log")).Where(z => z.Contains("Fehler: ")).Select(z => z.Substring(z.IndexOf("Fehler: ") + 8)).ToArray();
		}

		/// <summary>Gibt dem Hauptfenster den Datenbestand, als wäre er aus netz.xml geladen.</summary>
		void Setze(Datenbestand b)
		{
			tool.Bestand = b;
			tool.SetzeInfo(Path.Combine(dir, "netz.xml"), ".xml");
		}

		/// <summary>Wartet, bis der xdg-open-Stand-in eine Zeile mit dem Text geschrieben hat.</summary>
		string Geöffnet(string text)
		{
			for (int i = 0; i < 100; i++)
			{
				if (File.Exists(geöffnet) && File.ReadAllText(geöffnet).Contains(text)) return File.ReadAllText(geöffnet);
				Thread.Sleep(100);
			}
			return File.Exists(geöffnet) ? File.ReadAllText(geöffnet) : "";
		}

		[Fact]
		public void PrüfenSchreibtBefundeMitIhremObjektInsProtokollUndZeigtEsAn()
		{
			Assert.Equal(new[] { "Es gibt keine Daten, die geprüft werden können." }, Prüfe(DialogResult.OK));
			Setze(Netz(out Fachobjekt knoten));
			knoten.Loesche("Kennung");
			Assert.Equal(new[] { "Die Prüfung ist abgeschlossen. Wollen Sie das Protokoll ansehen?" }, Prüfe(DialogResult.Yes));
			string log = Path.Combine(dir, "netz-pruefen.log");
			string text = File.ReadAllText(log);
			Assert.Contains("Prüfung von 3 Objekten beendet: 1 Befunde", text);
			Assert.Contains("Fehler: Netzknoten " + Id(knoten) + ": Pflichtangabe Kennung fehlt", text);
			Assert.Contains(log, Geöffnet(log));
		}

		[Fact]
		public void PrüfenMitProfilAusDatenbestandMeldetNichtZugelasseneObjektart()
		{
			Datenbestand b = Netz(out _);
			Fachobjekt bezirk = Neu(b, "Verwaltungsbezirk", "Bezeichnung", "Nord");
			b.SetzeProfil(Beispielprofil());
			Setze(b);
			Menü(tool.MainMenuStrip.Items, "Einstellungen", "Profile...", "Profil verwenden").PerformClick();
			Assert.Equal(new[] { "Verwaltungsbezirk " + Id(bezirk) + ": Objektart ist im Profil Beispielprofil nicht zugelassen" },
				Befunde("Prüfung mit Profil aus Datenbestand"));
		}

		[Fact]
		public void GewählteFachbedeutungslisteUndEinfacheOderOhnePrüfungSteuernDiePrüfung()
		{
			Datenbestand b = Datenbestand.Erzeuge(v2);
			Fachobjekt laterne = Neu(b, "allgemeines_Punktobjekt", "fachliche_Bedeutung", "2001", "Punktgeometrie", Geo(eGeoTyp.Punkt, "POINT (1 2)"));
			Fachobjekt unbekannt = Neu(b, "allgemeines_Punktobjekt", "fachliche_Bedeutung", "4711", "Punktgeometrie", Geo(eGeoTyp.Punkt, "POINT (3 4)"));
			Setze(b);
			// Voreinstellung: Liste "alle Bundesländer" 1.6, "einfache Prüfung": nur der unbekannte Schlüssel ist ein Fehler.
			string fehlt = "allgemeines_Punktobjekt " + Id(unbekannt) + ": Fachbedeutung '4711' fehlt in der Liste Fachbedeutungen ";
			Assert.Equal(new[] { fehlt + "1.6" }, Befunde());
			// Einstellungen > Fachbedeutungen > NW > Version 1.6 (fb-NW-16.csv kennt 2001 als Linie, nicht 4711)
			Menü(tool.MainMenuStrip.Items, "Einstellungen", "Fachbedeutungen", "NW", "Version 1.6").PerformClick();
			Assert.Equal(new[] { fehlt + "NW 1.6" }, Befunde());
			Menü(tool.MainMenuStrip.Items, "Einstellungen", "Fachbedeutungen", "einfache Prüfung").PerformClick();
			string[] voll = Befunde();
			Assert.Equal(2, voll.Length);
			Assert.Contains(voll, m => m.StartsWith("allgemeines_Punktobjekt " + Id(laterne) + ": Fachbedeutung '2001' passt nicht zur Geometrie Punkt"));
			Menü(tool.MainMenuStrip.Items, "Einstellungen", "Fachbedeutungen", "ohne Prüfung").PerformClick();
			Assert.Empty(Befunde());
		}

		[Fact]
		public void GrafikEinesDatenbestandsWirdGeschriebenUndAngezeigt()
		{
			Setze(Netz(out _));
			// Der Speicherdialog schlägt "netz" im Ordner der geladenen Datei vor.
			using (new Dialoge(null, null, new string[] { null }))
				Menü(tool.MainMenuStrip.Items, "Bearbeiten", "Grafisch darstellen...", "Datenbestand...").PerformClick();
			Assert.True(File.Exists(Path.Combine(dir, "netz.svg")));
			Assert.Contains(new Uri(Path.Combine(dir, "netz.svg")).AbsoluteUri, Geöffnet("netz.svg"));
		}

		[Fact]
		public void GrafikMehrererDatenbeständeAusDerBestandauswahl()
		{
			string vorher = Environment.CurrentDirectory;
			Environment.CurrentDirectory = dir;
			try
			{
				Datenbestand a = Netz(out _);
				Datenbestand b = Datenbestand.Erzeuge(v2);
				Neu(b, "Netzknoten", "Kennung", "K2", "Punktgeometrie", Geo(eGeoTyp.Punkt, "POINT (500 600)"));
				tool.MultiBestand = true;
				tool.BestandListe = new ArrayList { new Datenquelle(a, "a.xml", Path.Combine(dir, "a")), new Datenquelle(b, "b.xml", Path.Combine(dir, "b")) };
				tool.Bestand = a;
				using (new Dialoge(null, f =>
				{
					Element<Button>(f, "buttonAlle").PerformClick();
					Element<Button>(f, "buttonWeiter").PerformClick();
				}))
					Menü(tool.MainMenuStrip.Items, "Bearbeiten", "Grafisch darstellen...", "Datenbestand...").PerformClick();
				// Die Ausgabe heißt nach beiden gewählten Datenbeständen.
				Assert.True(File.Exists(Path.Combine(dir, "a_b.svg")));
				Assert.Contains("a_b.svg", Geöffnet("a_b.svg"));
			}
			finally { Environment.CurrentDirectory = vorher; }
		}
	}
}
