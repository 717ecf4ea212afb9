using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Oklabi_NET;
using Xunit;
using Version = Oklabi_NET.Version;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Bearbeiten > Prüfen... (G13) und Bearbeiten > Grafisch darstellen... (G14): Datenbestände werden
	/// mit dem Modell gebaut und dem Hauptfenster gegeben; was ZeigeDateiAn öffnet, schreibt der
	/// xdg-open-Stand-in (stubs/xdg-open, von test.sh vorn in PATH) in die Datei XDG_OPEN_LOG.
	/// </summary>
	public class Pruefung : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "pruef-" + Guid.NewGuid().ToString("N"));
		readonly string geöffnet;
		readonly List<System.Windows.Forms.Timer> uhren = new List<System.Windows.Forms.Timer>();
		static readonly Version v2 = Version.Erzeuge(2, 21, 0);

		public Pruefung()
		{
			Directory.CreateDirectory(dir);
			geöffnet = Path.Combine(dir, "xdg-open.log");
			Environment.SetEnvironmentVariable("XDG_OPEN_LOG", geöffnet);
		}

		/// <summary>Das Hauptfenster der Oberfläche; Dispose schließt es wie Datei > Beenden (gibt das Protokoll frei).</summary>
		OKSTRAWerkzeug Fenster()
		{
			// Ist das Protokoll belegt (anderes Fenster, anderer Lauf), meldet der Start ein Ausweichprotokoll: OK.
			using (var uhr = new System.Windows.Forms.Timer { Interval = 100 })
			{
				uhr.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Modal && x.GetType().Name == "MessageBoxForm").ToList()) f.DialogResult = DialogResult.OK; };
				uhr.Start();
				fenster = new OKSTRAWerkzeug(false);
			}
			return fenster;
		}
		OKSTRAWerkzeug fenster;

		public void Dispose()
		{
			foreach (var u in uhren) u.Dispose();
			if (fenster != null) Beende(fenster);
			Environment.SetEnvironmentVariable("XDG_OPEN_LOG", null);
			try { Directory.Delete(dir, true); } catch (IOException) { }
		}

		static Geometrie Geo(eGeoTyp typ, string wkt) { return Geometrie.Erzeuge(typ, eKoordRefSys.ETRS89_UTM32, wkt); }

		static string Id(Fachobjekt f) { return f.Gib("InternId").GibText(); }

		/// <summary>Fehlerfreies Netz, das auch das Beispielprofil erlaubt: Straße, Abschnitt (Linie), Netzknoten (Punkt).</summary>
		static Datenbestand Netz(Version v, out Fachobjekt strasse, out Fachobjekt knoten)
		{
			Datenbestand b = Datenbestand.Erzeuge(v);
			strasse = Neu(b, "Strasse", "Strassenbezeichnung", "B 1");
			Neu(b, "Abschnitt", "Kennung", "A1", "auf_Strasse", strasse, "Liniengeometrie", Geo(eGeoTyp.Linie, "LINESTRING (0 0, 100 0, 100 50)"));
			knoten = Neu(b, "Netzknoten", "Kennung", "K1", "Punktgeometrie", Geo(eGeoTyp.Punkt, "POINT (30 40)"));
			return b;
		}

		/// <summary>Eine Fläche im expliziten Geometriemodell: Flaechenelement aus einer Linie über Punkte.</summary>
		static void Fläche(Datenbestand b, params double[] xy)
		{
			var punkte = new List<Fachobjekt>();
			for (int i = 0; i < xy.Length; i += 2)
			{
				AnyType k = AnyType.Erzeuge(xy[i], true);
				k.FuegeHinzu(xy[i + 1]);
				Fachobjekt lage = Neu(b, "direct_position");
				lage.Setze("Koordinate", k);
				punkte.Add(Neu(b, "Punkt", "hat_Lage", lage));
			}
			AnyType elemente = AnyType.Erzeuge(null, true);
			for (int i = 0; i < punkte.Count; i++)
				elemente.FuegeHinzu(Neu(b, "gerades_Linienelement", "beginnt_bei_Punkt", punkte[i], "endet_bei_Punkt", punkte[(i + 1) % punkte.Count]));
			Fachobjekt linie = Neu(b, "Linie");
			linie.Setze("besteht_aus_Linienelementen", elemente);
			Fachobjekt rand = Neu(b, "Linie_Flaechenelement", "hat_Linie", linie,
				"bei_Linienfunktion", Objektart.Gib("Linienfunktion", b.GibVersion()).GibEintrag(0));
			Neu(b, "Flaechenelement", "beschrieben_durch_Linien", rand);
		}

		/// <summary>Beantwortet das nächste modale Fenster (eine Meldungsbox oder sonst einen Dialog) so, wie es
		/// ein Benutzer täte; Meldungsboxen, die ein Dialog zeigt, werden mit OK geschlossen.</summary>
		void BeimNächstenDialog(Action<Form> antwort, bool meldungsbox = true)
		{
			var uhr = new System.Windows.Forms.Timer { Interval = 100 };
			uhr.Tick += (s, e) =>
			{
				Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible);
				if (f == null) return;
				bool box = f.GetType().Name == "MessageBoxForm";
				if (box != meldungsbox)
				{
					if (box) f.DialogResult = DialogResult.OK;
					return;
				}
				if (box) uhr.Stop(); // ein Dialog wird bis zu seinem Schließen immer wieder beantwortet
				f.BeginInvoke(antwort, f); // außerhalb des Takts, damit Meldungsboxen darin geschlossen werden
			};
			uhren.Add(uhr);
			uhr.Start();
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

		/// <summary>Prüft im Batch (prüfeBatch) und liefert die Fehlermeldungen.</summary>
		static List<string> PrüfeBatch(OKSTRAWerkzeug tool, Profil profil, Fachbedeutungsliste fbl = null)
		{
			var mithörer = new KopierProtokollant(null);
			try
			{
				tool.prüfeBatch(profil, fbl, null);
				return mithörer.GibFehlerliste(eMeldTyp.Fehler).Cast<string>().ToList();
			}
			finally { mithörer.Vernichte(); }
		}

		[Fact]
		public void PrüfenOhneProfilSchreibtProtokollUndZeigtEsAn()
		{
			using (OKSTRAWerkzeug tool = Fenster())
			{
				tool.Bestand = Netz(v2, out _, out _);
				tool.SetzeInfo(Path.Combine(dir, "netz.xml"), ".xml");
				BeimNächstenDialog(f => f.DialogResult = DialogResult.Yes);
				Feld<ToolStripMenuItem>(tool, "prüfenToolStripMenuItem").PerformClick();

				string log = Path.Combine(dir, "netz-pruefen.log");
				string text = File.ReadAllText(log);
				Assert.Contains("Prüfung von 3 Objekten beendet: 0 Befunde", text);
				Assert.DoesNotContain("Fehler:", text);
				Assert.Contains(log, Geöffnet(log));
			}
		}

		[Fact]
		public void PrüfenMitProfilAusDatenbestandMeldetNichtZugelasseneObjektart()
		{
			using (OKSTRAWerkzeug tool = Fenster())
			{
				Datenbestand b = Netz(v2, out _, out _);
				Fachobjekt bezirk = Neu(b, "Verwaltungsbezirk", "Bezeichnung", "Nord");
				b.SetzeProfil(Beispielprofil());
				tool.Bestand = b;
				tool.SetzeInfo(Path.Combine(dir, "netz.xml"), ".xml");
				Feld<ToolStripMenuItem>(tool, "profilBeiEinUndAusgabeVerwendenToolStripMenuItem").Checked = true;
				Rufe(tool, "bearbeiten_DropDownOpening", tool, EventArgs.Empty);
				ToolStripMenuItem prüfen = Feld<ToolStripMenuItem>(tool, "prüfenToolStripMenuItem");
				BeimNächstenDialog(f => f.DialogResult = DialogResult.No);
				prüfen.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Prüfung mit Profil aus Datenbestand").PerformClick();

				string[] fehler = File.ReadAllLines(Path.Combine(dir, "netz-pruefen.log")).Where(z => z.Contains("Fehler:")).ToArray();
				Assert.Equal(new[] { "Verwaltungsbezirk " + Id(bezirk) + ": Objektart ist im Profil Beispielprofil nicht zugelassen" },
					fehler.Select(z => z.Substring(z.IndexOf("Fehler: ") + 8)));
			}
		}

		[Theory]
		[InlineData("Pflichtangabe", "Pflichtangabe Kennung fehlt")]
		[InlineData("Typ", "hat den falschen Typ (Linie statt Punkt)")]
		[InlineData("Schlüsseltabelle", "Wert '13' von Monat fehlt in der Schlüsseltabelle Monat")]
		[InlineData("Relation", "Relation hat_Nullpunkt verweist auf das fehlende Objekt")]
		[InlineData("Profil-Objektart", "Objektart ist im Profil Beispielprofil nicht zugelassen")]
		[InlineData("Profil-Eigenschaft", "Eigenschaft OKSTRA_ID ist im Profil Beispielprofil nicht zugelassen")]
		public void PrüfungMeldetJedeArtVonFehlerMitIhremObjekt(string art, string befund)
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			{
				Datenbestand b = Netz(v2, out Fachobjekt strasse, out Fachobjekt knoten);
				Fachobjekt fehlerhaft = knoten;
				Profil profil = null;
				switch (art)
				{
					case "Pflichtangabe": knoten.Loesche("Kennung"); break;
					case "Typ": knoten.Setze("Punktgeometrie", AnyType.Erzeuge(Geo(eGeoTyp.Linie, "LINESTRING (0 0, 1 1)"))); break;
					case "Schlüsseltabelle": fehlerhaft = Neu(b, "Zeitpunkt", "Jahr", 2024, "Monat", Neu(b, "Monat", "Kennung", 13)); break;
					case "Relation": knoten.Setze("hat_Nullpunkt", AnyType.Erzeuge(Neu(Datenbestand.Erzeuge(v2), "Nullpunkt", "Kennung", "N1"))); break;
					case "Profil-Objektart": fehlerhaft = Neu(b, "Verwaltungsbezirk", "Bezeichnung", "Nord"); profil = Beispielprofil(); break;
					case "Profil-Eigenschaft": fehlerhaft = strasse; strasse.Setze("OKSTRA_ID", AnyType.Erzeuge("x")); profil = Beispielprofil(); break;
				}
				tool.Bestand = b;
				Assert.Collection(PrüfeBatch(tool, profil), m =>
				{
					Assert.StartsWith(fehlerhaft.GibObjektartname() + " " + Id(fehlerhaft) + ": ", m);
					Assert.Contains(befund, m);
				});
			}
		}

		[Fact]
		public void EinfacheUndOhnePrüfungSteuernDiePrüfungDerFachbedeutung()
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			{
				Datenbestand b = Datenbestand.Erzeuge(v2);
				Fachobjekt laterne = Neu(b, "allgemeines_Punktobjekt", "fachliche_Bedeutung", "2001", "Punktgeometrie", Geo(eGeoTyp.Punkt, "POINT (1 2)"));
				Fachobjekt unbekannt = Neu(b, "allgemeines_Punktobjekt", "fachliche_Bedeutung", "4711", "Punktgeometrie", Geo(eGeoTyp.Punkt, "POINT (3 4)"));
				tool.Bestand = b;
				Fachbedeutungsliste fbl = Fachbedeutungsliste.Erzeuge(FblVersion.Erzeuge("Fachbedeutungen NW 1.6"));
				string fehlt = "allgemeines_Punktobjekt " + Id(unbekannt) + ": Fachbedeutung '4711' fehlt";

				// Voreinstellung "einfache Prüfung": nur der unbekannte Schlüssel ist ein Fehler.
				Assert.Collection(PrüfeBatch(tool, null, fbl), m => Assert.StartsWith(fehlt, m));

				Feld<ToolStripMenuItem>(tool, "bekannteFehlerUnterdrückenToolStripMenuItem").PerformClick();
				List<string> voll = PrüfeBatch(tool, null, fbl);
				Assert.Equal(2, voll.Count);
				Assert.Contains(voll, m => m.StartsWith("allgemeines_Punktobjekt " + Id(laterne) + ": Fachbedeutung '2001' passt nicht zur Geometrie Punkt"));

				Feld<ToolStripMenuItem>(tool, "ohneToolStripMenuItem").PerformClick();
				Assert.Empty(PrüfeBatch(tool, null, fbl));
			}
		}

		[Fact]
		public void PrüfenOhneDatenPrüftNichts()
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			{
				var mithörer = new KopierProtokollant(null);
				tool.prüfeBatch(null, null, null);
				mithörer.Vernichte();
				Assert.Contains(mithörer.GibFehlerliste(eMeldTyp.Info).Cast<string>(), m => m.Contains("Es gibt keine Daten, die geprüft werden können."));
				Assert.DoesNotContain(mithörer.GibFehlerliste(eMeldTyp.Info).Cast<string>(), m => m.StartsWith("Prüfung von"));
			}
		}

		[Fact]
		public void ProfilEinerAnderenVersionVerhindertDiePrüfung()
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			{
				Datenbestand b = Netz(Version.Erzeuge(1, 14, 0), out _, out _);
				tool.Bestand = b;
				var mithörer = new KopierProtokollant(null);
				tool.prüfeBatch(Beispielprofil(), null, null);
				mithörer.Vernichte();
				var meldungen = mithörer.GibFehlerliste(eMeldTyp.Info).Cast<string>().ToList();
				Assert.Contains(meldungen, m => m.Contains("Profil-Version ist verschieden von Datenbestand-Version"));
				Assert.DoesNotContain(meldungen, m => m.StartsWith("Prüfung von"));
				Assert.Null(b.GibProfil());
			}
		}

		[Fact]
		public void GrafikEinesDatenbestandsZeigtPunktLinieUndFläche()
		{
			using (OKSTRAWerkzeug tool = Fenster())
			{
				Datenbestand b = Netz(v2, out _, out _);
				Fläche(b, 200, 0, 260, 0, 260, 60, 200, 60);
				tool.Bestand = b;
				tool.SetzeInfo(Path.Combine(dir, "netz.xml"), ".xml");
				// Der Speicherdialog schlägt "netz" im Ordner der geladenen Datei vor.
				BeimNächstenDialog(f => ((Button)f.AcceptButton).PerformClick(), false);
				Feld<ToolStripMenuItem>(tool, "datenbestandToolStripMenuItem").PerformClick();

				string svg = File.ReadAllText(Path.Combine(dir, "netz.svg"));
				Assert.Contains("<circle cx=\"30\" cy=\"40\"", svg);
				Assert.Contains("<polyline points=\"0,0 100,0 100,50\"", svg);
				Assert.Contains("<path d=\"M200,0 L260,0 L260,60 L200,60 L200,0 Z\"", svg);
				Assert.Single(System.Text.RegularExpressions.Regex.Matches(svg, "<circle"));
				Assert.Contains(new Uri(Path.Combine(dir, "netz.svg")).AbsoluteUri, Geöffnet("netz.svg"));
			}
		}

		[Fact]
		public void GrafikMehrererDatenbeständeAusDerBestandauswahl()
		{
			string vorher = Environment.CurrentDirectory;
			Environment.CurrentDirectory = dir;
			try
			{
				using (OKSTRAWerkzeug tool = Fenster())
				{
					Datenbestand a = Netz(v2, out _, out _);
					Datenbestand b = Datenbestand.Erzeuge(v2);
					Neu(b, "Netzknoten", "Kennung", "K2", "Punktgeometrie", Geo(eGeoTyp.Punkt, "POINT (500 600)"));
					tool.MultiBestand = true;
					tool.BestandListe = new ArrayList { new Datenquelle(a, "a.xml", Path.Combine(dir, "a")), new Datenquelle(b, "b.xml", Path.Combine(dir, "b")) };
					tool.Bestand = a;
					BeimNächstenDialog(f =>
					{
						Feld<Button>(f, "buttonAlle").PerformClick();
						Feld<Button>(f, "buttonWeiter").PerformClick();
					}, false);
					Feld<ToolStripMenuItem>(tool, "datenbestandToolStripMenuItem").PerformClick();

					string svg = File.ReadAllText(Path.Combine(dir, "a_b.svg"));
					int zweiter = svg.IndexOf("<g id=\"bestand2\"");
					Assert.True(svg.IndexOf("<circle cx=\"30\" cy=\"40\"") < zweiter && zweiter < svg.IndexOf("<circle cx=\"500\" cy=\"600\""));
					Assert.Contains("a_b.svg", Geöffnet("a_b.svg"));
				}
			}
			finally { Environment.CurrentDirectory = vorher; }
		}

	}
}
