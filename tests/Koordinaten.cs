/*
 * Tests the coordinate and height menus of the main window on Netzknoten data built in code. Each
 * test opens the window through Mit, assigns Bestand, clicks a menu path with Klicke and reads the
 * points back with Punkte to check reference system and values. Antworte is the common base: while
 * the action runs, a 50 ms Windows Forms timer clicks a button in every modal dialog, and Mit uses
 * it both for opening and for closing the window. One test instead runs the script interface on a
 * CTE file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Oklabi_NET;
using Xunit;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Bearbeiten > Migrieren, Koordinatensystem, Höhensystem, Vorgabe Höhenwert und
	/// Einstellungen > Koordinatensystem. Die Daten werden im Code erzeugt und dem Formular
	/// übergeben; Rückfragen beantwortet ein Zeitgeber.
	/// </summary>
	public class Koordinaten
	{
		// Zwei Punkte in GK3 (DHDN) und ihre Werte in UTM32 (ETRS89), unabhängig von ProjNET mit
		// PROJ 9.1 (cs2cs) gerechnet, mit denselben 7 Parametern (EPSG:1777):
		// cs2cs +proj=tmerc +lon_0=9 +k=1 +x_0=3500000 +ellps=bessel +towgs84=598.1,73.7,418.2,0.202,0.045,-2.455,6.7
		//       +to +proj=utm +zone=32 +ellps=GRS80 +towgs84=0,0,0
		static readonly double[][] gk3 = { new[] { 3477500.0, 5552300.0 }, new[] { 3534000.0, 5687000.0, 150.25 } };
		/// <summary>
		/// Index i here belongs to gk3[i]; the transformation test compares both axes with a
		/// tolerance of 0.01, and only the second gk3 point carries a height.
		/// </summary>
		static readonly double[][] utm32 = { new[] { 477434.6270, 5550519.0178 }, new[] { 533913.1420, 5685164.5476 } };
		// cs2cs zurück, ausgehend von den auf mm gerundeten UTM32-Werten des Datenbestands
		static readonly double[][] gk3Zurück = { new[] { 3477499.9998, 5552300.0051 }, new[] { 3533999.9998, 5687000.0050 } };

		/// <summary>
		/// Version 1.14 for hauptversion below 2, otherwise 2.21. Each array becomes one
		/// Netzknoten: two values give a 2D point, three give a point with height, all in krs. The
		/// Kennung is "K" plus d.GibAnzahl() read after the object was added.
		/// </summary>
		static Datenbestand Netz(int hauptversion, eKoordRefSys krs, params double[][] punkte)
		{
			Oklabi_NET.Version v = hauptversion < 2 ? Oklabi_NET.Version.Erzeuge(1, 14, 0) : Oklabi_NET.Version.Erzeuge(2, 21, 0);
			Datenbestand d = Datenbestand.Erzeuge(v);
			foreach (double[] p in punkte)
			{
				Fachobjekt f = d.FuegeHinzu(Objektart.Gib("Netzknoten", v));
				f.FuegeHinzu("Kennung", AnyType.Erzeuge("K" + d.GibAnzahl()));
				f.FuegeHinzu("Punktgeometrie", AnyType.Erzeuge(GeoPunkt.Erzeuge(p.Length > 2 ?
					Koordinate.Erzeuge(p[0], p[1], p[2], krs) : Koordinate.Erzeuge(p[0], p[1], krs))));
			}
			return d;
		}

		/// <summary>
		/// Keeps enumeration order and skips every other object type; the tests index the result as
		/// p[0] and p[1] in the order the points were created. The cast throws if a Punktgeometrie
		/// is not a GeoPunkt.
		/// </summary>
		static List<GeoPunkt> Punkte(OKSTRAWerkzeug tool)
		{
			var l = new List<GeoPunkt>();
			Enumerator e = tool.Bestand.GibEnumerator();
			for (; !e.IstBeendet(); e.Weiter())
				if (e.GibObjekt<Fachobjekt>().GibObjektartname() == "Netzknoten")
					l.Add((GeoPunkt)e.GibObjekt<Fachobjekt>().Gib("Punktgeometrie").Gib<Geometrie>());
			return l;
		}

		/// <summary>Führt aktion aus und beantwortet jede Rückfrage mit antwort; gibt ihre Texte zurück.</summary>
		static List<string> Antworte(DialogResult antwort, Action aktion)
		{
			var texte = new List<string>();
			var zeitgeber = new Timer { Interval = 50 };
			zeitgeber.Tick += (s, e) =>
			{
				// Copied with ToList because clicking closes the form and changes OpenForms during
				// the loop.
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
				{
					texte.Add(string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)) + " " + f.Text);
					Button knopf = f.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == antwort || b.Text == antwort.ToString())
						?? f.Controls.OfType<Button>().First();
					knopf.PerformClick();
				}
			};
			zeitgeber.Start();
			try { aktion(); }
			finally { zeitgeber.Dispose(); }
			return texte;
		}

		/// <summary>Klickt den Menüeintrag auf dem Pfad der Texte (oder Tags) und beantwortet jede Rückfrage mit antwort.</summary>
		static List<string> Klicke(OKSTRAWerkzeug tool, DialogResult antwort, params object[] pfad)
		{
			// pfad may mix strings and enum values such as eKoordRefSys.UTM32N; Menü resolves each
			// step by text or tag.
			return Antworte(antwort, () => Menü(tool.MainMenuStrip.Items, pfad).PerformClick());
		}

		/// <summary>Hauptfenster, gezeigt wie beim Programmstart; danach Datei >
		/// Beenden, das das Protokoll für das nächste Fenster freigibt.</summary>
		static void Mit(Action<OKSTRAWerkzeug> test)
		{
			OKSTRAWerkzeug tool = null;
			Antworte(DialogResult.OK, () => { tool = new OKSTRAWerkzeug(false); tool.Show(); });
			try { test(tool); }
			finally
			{
				Antworte(DialogResult.No, () => tool.Schließe());
				tool.Dispose();
			}
		}

		[Fact]
		public void TransformierenGK3NachUTM32UndZurück()
		{
			Mit(tool =>
			{
				tool.Bestand = Netz(2, eKoordRefSys.GK3_DHDN, gk3);
				Klicke(tool, DialogResult.Yes, "Bearbeiten", "Koordinatensystem...", "transformieren...", eKoordRefSys.UTM32N);
				List<GeoPunkt> p = Punkte(tool);
				for (int i = 0; i < 2; i++)
				{
					Assert.Equal(eKoordRefSys.UTM32N, p[i].GibKoordRefSys());
					Assert.InRange(p[i].X() - utm32[i][0], -0.01, 0.01);
					Assert.InRange(p[i].Y() - utm32[i][1], -0.01, 0.01);
				}
				// The height passes through the transformation unchanged and is compared exactly.
				Assert.Equal(150.25, p[1].Z());
				Klicke(tool, DialogResult.Yes, "Bearbeiten", "Koordinatensystem...", "transformieren...", eKoordRefSys.GK3_DHDN);
				p = Punkte(tool);
				for (int i = 0; i < 2; i++)
				{
					Assert.Equal(eKoordRefSys.GK3_DHDN, p[i].GibKoordRefSys());
					// Compared with the back-calculated values rather than gk3, because the
					// forward result was rounded to mm before the way back.
					Assert.InRange(p[i].X() - gk3Zurück[i][0], -0.01, 0.01);
					Assert.InRange(p[i].Y() - gk3Zurück[i][1], -0.01, 0.01);
				}
				// Jedes System steht einmal im Menü, der Platzhalter ETRS89_UTM32 nicht
				var texte = Menü(tool.MainMenuStrip.Items, "Bearbeiten", "Koordinatensystem...", "transformieren...").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToList();
				// Equal counts mean no menu text occurs twice.
				Assert.Equal(texte.Distinct().Count(), texte.Count);
				Assert.DoesNotContain(texte, t => t.StartsWith("ETRS89_UTM32"));
			});
		}

		[Fact]
		public void InitialisierenBelegtNurPunkteOhneSystem()
		{
			Mit(tool =>
			{
				// Only the first point lacks a reference system; Vereinige adds the second,
				// already tagged GK3_DHDN, to the same data set.
				Datenbestand d = Netz(2, eKoordRefSys.Unbestimmt, gk3[0]);
				d.Vereinige(Netz(2, eKoordRefSys.GK3_DHDN, gk3[1]));
				tool.Bestand = d;
				Klicke(tool, DialogResult.Yes, "Bearbeiten", "Koordinatensystem...", "initialisieren...", eKoordRefSys.UTM32N);
				List<GeoPunkt> p = Punkte(tool);
				Assert.Equal(new[] { eKoordRefSys.UTM32N, eKoordRefSys.GK3_DHDN }, p.Select(x => x.GibKoordRefSys()).ToArray());
				// Initialising only assigns the system, so X keeps its input value.
				Assert.Equal(gk3[0][0], p[0].X());
			});
		}

		[Fact]
		public void AustauschenUndEntfernenÄndernKeineKoordinaten()
		{
			Mit(tool =>
			{
				// GK3 numbers tagged as UTM32N: austauschen and entfernen only relabel, so Y stays
				// exactly gk3[1][1] after each step.
				tool.Bestand = Netz(2, eKoordRefSys.UTM32N, gk3);
				Klicke(tool, DialogResult.Yes, "Bearbeiten", "Koordinatensystem...", "austauschen...", eKoordRefSys.GK3_DHDN);
				Assert.All(Punkte(tool), x => Assert.Equal(eKoordRefSys.GK3_DHDN, x.GibKoordRefSys()));
				Assert.Equal(gk3[1][1], Punkte(tool)[1].Y());
				Klicke(tool, DialogResult.Yes, "Bearbeiten", "Koordinatensystem...", "entfernen...", "Koordinatensystem");
				Assert.All(Punkte(tool), x => Assert.False(OklabiObjekt.IstKoordRefSys(x.GibKoordRefSys())));
				Assert.Equal(gk3[1][1], Punkte(tool)[1].Y());
			});
		}

		[Fact]
		public void HöhensystemInitialisierenUndEntfernen()
		{
			Mit(tool =>
			{
				tool.Bestand = Netz(2, eKoordRefSys.GK3_DHDN, gk3);
				Klicke(tool, DialogResult.Yes, "Bearbeiten", "Höhensystem...", "initialisieren...", eKoordRefSys.DHHN92);
				// Every point, including the 2D one, is expected to carry DHHN92 afterwards.
				Assert.All(Punkte(tool), x => Assert.Equal(eKoordRefSys.DHHN92, x.GibHoehensystem()));
				// ProjNET rechnet keine Höhen um: es gibt keinen Eintrag dafür
				Assert.Empty(Menü(tool.MainMenuStrip.Items, "Bearbeiten", "Höhensystem...", "transformieren...").DropDownItems);
				Klicke(tool, DialogResult.Yes, "Bearbeiten", "Höhensystem...", "entfernen...", "Höhensystem");
				Assert.All(Punkte(tool), x => Assert.False(OklabiObjekt.IstHoehensystem(x.GibHoehensystem())));
				// Removing the height system keeps the Z value itself.
				Assert.Equal(150.25, Punkte(tool)[1].Z());
			});
		}

		[Fact]
		public void HöhensystemWechselWirdGemeldetStattGerechnet()
		{
			// A CTE file with one GK3_DHDN*DHHN92 point with height is imported, transformed to
			// DHHN_2016 and exported. The run must report a transformation error, and the exported
			// point must keep 3534000 5687000 150.25.
			string ein = Path.GetTempFileName() + ".cte", aus = ein + ".aus.cte";
			File.WriteAllText(ein, "OKSTRA-CTE OKSTRA 2.021\nOBJEKT Netzknoten K1\n  Kennung = K1\n" +
				"  Punktgeometrie = urn:adv:crs:GK3_DHDN*DHHN92;POINT Z (3534000 5687000 150.25)\n");
			string text = Skript.Lauf("-import", "-datei", ein, "-format", "cte", "-transformiere", "DHHN_2016", "-export", "-datei", aus, "-format", "cte");
			Assert.Contains("Es gab Fehler bei der Transformation", text);
			Assert.Contains("GK3_DHDN*DHHN92;POINT (3534000 5687000 150.25)", File.ReadAllText(aus));
		}

		[Fact]
		public void HöhensystemInVersion1WirdAbgelehnt()
		{
			Mit(tool =>
			{
				tool.Bestand = Netz(1, eKoordRefSys.GK3_DHDN, gk3);
				// Version 1 data: the dialog is answered with OK, its text must contain "Warnung",
				// and no point may get a height system.
				List<string> texte = Klicke(tool, DialogResult.OK, "Bearbeiten", "Höhensystem...", "initialisieren...", eKoordRefSys.DHHN92);
				Assert.Contains(texte, t => t.Contains("Warnung"));
				Assert.All(Punkte(tool), x => Assert.False(OklabiObjekt.IstHoehensystem(x.GibHoehensystem())));
			});
		}

		[Fact]
		public void VorgabeHöhenwertAnwenden()
		{
			Mit(tool =>
			{
				tool.Bestand = Netz(2, eKoordRefSys.GK3_DHDN, gk3);
				// The setting is restored in finally so later tests see the old value. The 2D
				// point gets 99.5, while the point with 150.25 keeps its own height.
				float alt = Umgebung.GibEinstellung<float>(eEinstellung.geometriehoeheVorgabeExport);
				Umgebung.SetzeEinstellung<float>(eEinstellung.geometriehoeheVorgabeExport, 99.5f);
				try { Klicke(tool, DialogResult.OK, "Bearbeiten", "Vorgabe Höhenwert", "Anwenden"); }
				finally { Umgebung.SetzeEinstellung<float>(eEinstellung.geometriehoeheVorgabeExport, alt); }
				Assert.Equal(new[] { 99.5, 150.25 }, Punkte(tool).Select(x => x.Z()).ToArray());
			});
		}

		[Fact]
		public void MigrierenNach2021MitProtokoll()
		{
			// A fresh folder per run, because the migration log is written next to the file set
			// with SetzeInfo.
			string ordner = Path.Combine(Path.GetTempPath(), "okstra-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(ordner);
			try
			{
				Mit(tool =>
				{
					Datenbestand d = Netz(1, eKoordRefSys.GK3_DHDN, gk3);
					Oklabi_NET.Version v1 = d.GibVersion();
					// The attribute on the first object and the added Fehlstationierungspunkt are
					// expected to disappear in 2.021 and to be named in the log; only the two
					// Netzknoten remain, with unchanged coordinates.
					d.GibEnumerator().GibObjekt<Fachobjekt>().FuegeHinzu("Informationstext", AnyType.Erzeuge("geht verloren"));
					d.FuegeHinzu(Objektart.Gib("Fehlstationierungspunkt", v1)).FuegeHinzu("Station", AnyType.Erzeuge(12.5));
					tool.Bestand = d;
					tool.SetzeInfo(Path.Combine(ordner, "netz.xml"), ".xml");
					Klicke(tool, DialogResult.Yes, "Bearbeiten", "Migrieren...", "OKSTRA-2.021");
					Assert.Equal("OKSTRA-2.021", tool.Bestand.GibVersion().GibText(true));
					Assert.Equal(2, tool.Bestand.GibAnzahl());
					Assert.Equal(gk3[1][0], Punkte(tool)[1].X());
					Assert.Equal(eKoordRefSys.GK3_DHDN, Punkte(tool)[1].GibKoordRefSys());
					// The log name is derived from netz.xml as netz-migrieren.log in the same
					// folder.
					string log = File.ReadAllText(Path.Combine(ordner, "netz-migrieren.log"));
					Assert.Contains("Fehlstationierungspunkt", log);
					Assert.Contains("Netzknoten.Informationstext", log);
				});
			}
			finally { Directory.Delete(ordner, true); }
		}

		[Fact]
		public void KoordinatenreferenzsystemWählen()
		{
			Mit(tool =>
			{
				// Choosing a system stores it in GewähltesKoordinatensystem; "Aus Eingabedaten"
				// then resets it to undefiniert.
				Klicke(tool, DialogResult.OK, "Einstellungen", "Koordinatensystem", "Koordinatenreferenzsystem...", eKoordRefSys.UTM32N);
				Assert.Equal(eKoordRefSys.UTM32N, tool.GewähltesKoordinatensystem);
				var texte = Menü(tool.MainMenuStrip.Items, "Einstellungen", "Koordinatensystem", "Koordinatenreferenzsystem...").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToList();
				Assert.Equal(texte.Distinct().Count(), texte.Count);
				Klicke(tool, DialogResult.OK, "Einstellungen", "Koordinatensystem", "Aus Eingabedaten");
				Assert.Equal(eKoordRefSys.undefiniert, tool.GewähltesKoordinatensystem);
			});
		}
	}
}
