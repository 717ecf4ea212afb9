using System;
using System.Collections;
using System.Collections.Generic;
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
	/// Profile, Fachbedeutungslisten, Umgebung, Hilfe und Info (Einstellungen, ?, Navigator im Profilmodus).
	/// </summary>
	public class Profile
	{
		static readonly string ordner = Path.Combine(Path.GetTempPath(), "okstra-profile-tests");

		static ToolStripMenuItem Eintrag(ToolStripMenuItem menü, params string[] pfad)
		{
			foreach (string t in pfad) menü = menü.DropDownItems.OfType<ToolStripMenuItem>().First(m => m.Text.StartsWith(t));
			return menü;
		}
		static string Datei(string name, string inhalt)
		{
			Directory.CreateDirectory(ordner);
			string d = Path.Combine(ordner, name);
			if (inhalt != null) File.WriteAllText(d, inhalt);
			return d;
		}

		[Fact]
		public void ProfilAusOrdnerUndEingebundenerDateiWählen()
		{
			string d = Datei("zusatz.xml", "<profile><profil name=\"Zusatzprofil\" modellversion=\"1.014\" modell=\"OKSTRA\"><paket name=\"Strassennetz\"/></profil></profile>");
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				ToolStripMenuItem profile = Feld<ToolStripMenuItem>(tool, "profileToolStripMenuItem");
				TextBox anzeige = Feld<TextBox>(tool, "textBoxProfil");
				tool.reset_profil_Click(tool, EventArgs.Empty);
				Eintrag(profile, "Profildatei Beispielprofil.xml", "Beispielprofil").PerformClick();
				Assert.Equal("Profil: Beispielprofil", anzeige.Text);
				Assert.False(tool.GewähltesProfil.IstZugelassen(Objektart.Gib("Verwaltungsbezirk", tool.GewähltesProfil.GibVersion())));
				// Profildatei einbinden...: nach der Dateiauswahl
				Profil.SetzeProfildatei(d);
				tool.reset_profil_Click(tool, EventArgs.Empty);
				Assert.Null(tool.GewähltesProfil);
				Eintrag(profile, "Profildatei zusatz.xml", "Zusatzprofil").PerformClick();
				Assert.Equal("Profil: Zusatzprofil", anzeige.Text);
				Assert.Equal("1.014", tool.GewähltesProfil.GibVersion().GibText());
				Eintrag(profile, "Profilauswahl aufheben").PerformClick();
				Assert.Null(tool.GewähltesProfil);
				Beende(tool);
			}
		}

		[Fact]
		public void StandardprofilErlaubtAlles()
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				ToolStripMenuItem profile = Feld<ToolStripMenuItem>(tool, "profileToolStripMenuItem");
				tool.reset_profil_Click(tool, EventArgs.Empty);
				Eintrag(profile, "Standardprofil", "OKSTRA-2.021").PerformClick();
				Profil p = tool.GewähltesProfil;
				Assert.True(p.IstStandardprofil());
				Assert.True(p.IstZugelassen(Objektart.Gib("Verwaltungsbezirk", p.GibVersion())));
				Assert.Equal("Profil: Standardprofil OKSTRA-2.021", Feld<TextBox>(tool, "textBoxProfil").Text);
				Beende(tool);
			}
		}

		[Fact]
		public void ProfilmodusÄndernPrüfenSpeichernUndWiederLaden()
		{
			string d = Datei("gespeichert.xml", null);
			File.Delete(d);
			// im Batch-Modus ohne Meldungsboxen; das Profil wie mit Einstellungen > Profile... gewählt
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			{
				tool.GewähltesProfil = Beispielprofil();
				Rufe(tool, "profilEditierenToolStripMenuItem_Click", tool, EventArgs.Empty);
				Navigator nav = Navigator.GibNavigator;
				TreeView baum = Feld<TreeView>(nav, "explorerDialogBaum");
				// Kontextmenü "Ändere Verfügbarkeit": Objektart Nullpunkt und Schlüsseltabelle Art_Pruefung abwählen
				TreeNode nullpunkt = Eintrag(baum, "Schema Strassennetz", "Nullpunkt");
				TreeNode art = Eintrag(baum, "Schema Allgemeine_Objekte", "Art_Pruefung");
				foreach (TreeNode n in new[] { nullpunkt, art })
				{
					baum.SelectedNode = n;
					baum.Focus();
					Rufe(nav, "toggleOa_Click", nav, EventArgs.Empty);
				}
				Assert.Equal(0, ((ProfilEintrag)art.Tag).Wert);
				// Prüfe Profil: Pruefung verlangt Art_Pruefung
				Rufe(nav, "prüfeToolStripMenuItem_Click", nav, EventArgs.Empty);
				Assert.NotEmpty(Feld<IList>(nav, "prüfKnoten"));
				Rufe(nav, "schlüsseltabellenErgänzenToolStripMenuItem_Click", nav, EventArgs.Empty);
				Assert.Equal(1, ((ProfilEintrag)art.Tag).Wert);
				// Profil speichern: nach der Dateiauswahl
				Rufe(nav, "ExportiereProfil", d, baum.Nodes);
				Assert.False(nav.ProfilGeändert);
				// Datei > Abbrechen: schließt ohne Rückfrage
				Rufe(nav, "beendenToolStripMenuItem_Click", nav, EventArgs.Empty);
			}
			Profil.SetzeProfildatei(d);
			Enumerator en = Profil.GibProfile();
			Profil p = null;
			while (en.MoveNext()) if (en.GibObjekt<Profil>().GibDateiname() == d) p = en.GibObjekt<Profil>();
			Assert.Equal("Beispielprofil", p.GibName());
			Oklabi_NET.Version v = p.GibVersion();
			Assert.False(p.IstZugelassen(Objektart.Gib("Nullpunkt", v)));
			Assert.False(p.IstZugelassen(Objektart.Gib("Verwaltungsbezirk", v)));
			Assert.True(p.IstZugelassen(Objektart.Gib("Art_Pruefung", v)));
			Assert.True(p.IstZugelassen(Objektart.Gib("Strasse", v)));
		}

		static TreeNode Eintrag(TreeView baum, string schema, string text)
		{
			return baum.Nodes.Cast<TreeNode>().First(n => n.Text == schema).Nodes.Cast<TreeNode>().First(n => n.Text == text);
		}

		[Fact]
		public void FachbedeutungslisteWählen()
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				ToolStripMenuItem fb = Feld<ToolStripMenuItem>(tool, "fachbedeutungenToolStripMenuItem");
				ToolStripMenuItem nw = fb.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
					.First(m => m.Tag is FblVersion && ((FblVersion)m.Tag).GibBundesland() == "NW");
				nw.PerformClick();
				FblVersion v = tool.GewählteFBListe.GibFblVersion();
				Assert.Equal("NW", v.GibBundesland());
				Assert.Equal(6, v.GibUnterversion());
				Assert.True(nw.Checked);
				Beende(tool);
			}
		}

		[Fact]
		public void ProfilBeiAusgabeLässtNichtZugelasseneObjekteAus()
		{
			string d = Datei("mitprofil.xml", null);
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			{
				Profil p = Beispielprofil();
				Datenbestand b = Datenbestand.Erzeuge(p.GibVersion());
				b.FuegeHinzu(Objektart.Gib("Strasse", p.GibVersion())).Setze("Strassenbezeichnung", AnyType.Erzeuge("B 51"));
				b.FuegeHinzu(Objektart.Gib("Verwaltungsbezirk", p.GibVersion())).Setze("Bezeichnung", AnyType.Erzeuge("Nord"));
				// wie die Ausgabe mit "Profil verwenden" (im Batch das Profil der Operation)
				tool.Entlade_Bestand(b, true, false, false, d, -1, null, p);
			}
			string inhalt = File.ReadAllText(d);
			Assert.Contains("B 51", inhalt);
			Assert.DoesNotContain("Verwaltungsbezirk", inhalt);
		}

		[Fact]
		public void UmgebungÜbernimmtGeänderteEinstellung()
		{
			bool vorher = Umgebung.GibEinstellung<bool>(eEinstellung.schluesseltabellenPruefen);
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			using (EinstellungenDialog dialog = new EinstellungenDialog(tool))
			{
				try
				{
					// Einstellungen > Umgebung...: Wert in der Liste geändert, dann "Übernehmen"
					Einstellung e = Feld<ListView>(dialog, "listViewEinstellungen").Items.Cast<ListViewItem>()
						.Select(i => i.Tag as Einstellung).First(x => x != null && x.Setzung == eEinstellung.schluesseltabellenPruefen);
					e.Setting = !vorher;
					Rufe(dialog, "buttonÜbernehmen_Click", dialog, EventArgs.Empty);
					Assert.Equal(!vorher, Umgebung.GibEinstellung<bool>(eEinstellung.schluesseltabellenPruefen));
				}
				finally { Umgebung.SetzeEinstellung<bool>(eEinstellung.schluesseltabellenPruefen, vorher); }
			}
		}

		[Fact]
		public void HilfeÖffnetDieHilfeseite()
		{
			string log = Datei("xdg-open.log", "");
			Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
			string alt = Umgebung.GibEinstellung<string>(eEinstellung.eDokuPfad);
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			{
				try
				{
					Umgebung.SetzeEinstellung<string>(eEinstellung.eDokuPfad, Path.GetDirectoryName(typeof(OKSTRAWerkzeug).Assembly.Location));
					// ? > Hilfe anzeigen...
					Rufe(tool, "hilfeToolStripMenuItem_Click", tool, EventArgs.Empty);
					for (int i = 0; i < 50 && File.ReadAllText(log).Length == 0; i++) System.Threading.Thread.Sleep(100);
				}
				finally { Umgebung.SetzeEinstellung<string>(eEinstellung.eDokuPfad, alt); Environment.SetEnvironmentVariable("XDG_OPEN_LOG", null); }
			}
			string geöffnet = File.ReadAllText(log).Trim().Replace('\\', '/');
			Assert.EndsWith("OKSTRAWerkzeug.htm", geöffnet);
			Assert.True(File.Exists(geöffnet));
		}

		[Fact]
		public void EinstellungGiltNachNeustart()
		{
			bool vorher = Umgebung.GibEinstellung<bool>(eEinstellung.fachbedeutungslistenPruefen);
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			using (EinstellungenDialog dialog = new EinstellungenDialog(tool))
			{
				Einstellung e = Feld<ListView>(dialog, "listViewEinstellungen").Items.Cast<ListViewItem>()
					.Select(i => i.Tag as Einstellung).First(x => x != null && x.Setzung == eEinstellung.fachbedeutungslistenPruefen);
				AppDomain neustart = null;
				try
				{
					// Einstellungen > Umgebung... (ZeigeAn ohne Anzeige), Wert geändert, "Speichern & Schließen"
					dialog.Aktualisiere(true);
					e.Setting = !vorher;
					Rufe(dialog, "buttonSchliessen_Click", dialog, EventArgs.Empty);
					// Neustart: die Bibliothek wird neu geladen und liest beim Start ihre Einstellungsdatei
					neustart = AppDomain.CreateDomain("Neustart", null, AppDomain.CurrentDomain.SetupInformation);
					neustart.DoCallBack(LiesEinstellungNachStart);
					Assert.Equal(!vorher, (bool)neustart.GetData("wert"));
				}
				finally
				{
					if (neustart != null) AppDomain.Unload(neustart);
					e.Setting = vorher;
					e.Setze();
				}
			}
		}
		static void LiesEinstellungNachStart()
		{
			AppDomain.CurrentDomain.SetData("wert", Umgebung.GibEinstellung<bool>(eEinstellung.fachbedeutungslistenPruefen));
		}

		[Fact]
		public void GewählteFachbedeutungslisteEntscheidetÜberDiePrüfung()
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
			{
				Oklabi_NET.Version v = Oklabi_NET.Version.Erzeuge(2, 21, 0);
				Datenbestand b = Datenbestand.Erzeuge(v);
				foreach (string fb in new[] { "1001", "4711" })
					b.FuegeHinzu(Objektart.Gib("allgemeines_Punktobjekt", v)).Setze("fachliche_Bedeutung", AnyType.Erzeuge(fb));
				tool.Bestand = b;
				Func<List<string>> prüfe = () =>
				{
					KopierProtokollant mithörer = new KopierProtokollant(null);
					tool.prüfeBatch(null, null, null); // Bearbeiten > Prüfen mit der gewählten Liste
					mithörer.Vernichte();
					return mithörer.GibFehlerliste(eMeldTyp.Fehler).Cast<string>().ToList();
				};
				// Einstellungen > Fachbedeutungen > NW > Version 1.6 (fb-NW-16.csv kennt 1001, nicht 4711)
				ToolStripMenuItem fbMenü = Feld<ToolStripMenuItem>(tool, "fachbedeutungenToolStripMenuItem");
				Eintrag(fbMenü, "NW", "Version 1.6").PerformClick();
				Assert.Collection(prüfe(), m => Assert.Contains("Fachbedeutung '4711' fehlt in der Liste Fachbedeutungen NW 1.6", m));
				Eintrag(fbMenü, "ohne Prüfung").PerformClick();
				Assert.Empty(prüfe());
			}
		}

		[Fact]
		public void ProfileditorUndWerkzeugStartenSichGegenseitig()
		{
			// "mono" im PATH zeichnet seine Argumente auf, je eines in einer Zeile
			string aufruf = Datei("mono.log", ""), mono = Datei("mono", "#!/bin/sh\nprintf '%s\\n' \"$@\" >> '" + aufruf + "'\n");
			System.Diagnostics.Process.Start("chmod", "+x " + mono).WaitForExit();
			string pfad = Environment.GetEnvironmentVariable("PATH"), bin = Path.GetDirectoryName(typeof(OKSTRAWerkzeug).Assembly.Location);
			Environment.SetEnvironmentVariable("PATH", ordner + ":" + pfad);
			try
			{
				Func<string[]> gestartet = () =>
				{
					for (int i = 0; i < 50 && File.ReadAllText(aufruf).Length == 0; i++) System.Threading.Thread.Sleep(100);
					System.Threading.Thread.Sleep(200);
					string[] z = File.ReadAllLines(aufruf);
					File.WriteAllText(aufruf, "");
					return z;
				};
				Profil beispiel = null;
				using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
				{
					// Bearbeiten > Profileditor... (openProfilEditor_Click mit dem Programmordner)
					tool.ZeigeDateiAn(Path.Combine(bin, "OKSTRA-Profileditor.exe"), "Profileditor");
					Assert.Equal(new[] { Path.Combine(bin, "OKSTRA-Profileditor.exe") }, gestartet());
				}
				using (OKSTRAWerkzeug editor = new OKSTRAWerkzeug(true, true))
				{
					beispiel = Beispielprofil();
					editor.GewähltesProfil = beispiel;
					// im Profileditor: Bearbeiten > OKSTRA-Werkzeug... (openOkstraWerkzeug_Click mit dem Programmordner)
					editor.ZeigeDateiAn(Path.Combine(bin, "OKSTRA-Werkzeug.exe"), "Werkzeug");
				}
				string[] a = gestartet();
				Assert.Equal(new[] { Path.Combine(bin, "OKSTRA-Werkzeug.exe"), "-", "depending", "-profildatei", beispiel.GibDateiname(), "-profilname", "Beispielprofil" }, a);
				// wie Tools.Main die Argumente liest (Element 0 ist das Programm)
				using (OKSTRAWerkzeug werkzeug = new OKSTRAWerkzeug(false, true) { IsDepending = a[2] == "depending", Profildatei = a[4], Profilname = a[6] })
				{
					Rufe(werkzeug, "OKSTRAWerkzeug_Load", werkzeug, EventArgs.Empty);
					Assert.Equal("Beispielprofil", werkzeug.GewähltesProfil.GibName());
				}
			}
			finally { Environment.SetEnvironmentVariable("PATH", pfad); }
		}

		[Fact]
		public void InfoZeigtDieVersionsangaben()
		{
			// NavigatorInfo liest VersionInfo.txt im Programmordner (im Test der Ordner des Testprogramms)
			string bin = Path.GetDirectoryName(typeof(OKSTRAWerkzeug).Assembly.Location);
			string info = Path.Combine(Application.StartupPath, "VersionInfo.txt");
			bool kopiert = !File.Exists(info);
			if (kopiert) File.Copy(Path.Combine(bin, "VersionInfo.txt"), info);
			try
			{
				using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false, true))
				{
					string[] texte = null;
					using (Timer uhr = new Timer { Interval = 100 })
					{
						uhr.Tick += (s, e) =>
						{
							NavigatorInfo f = Application.OpenForms.OfType<NavigatorInfo>().FirstOrDefault(x => x.Visible);
							if (f == null) return;
							texte = new[] { "textBoxÜberschrift1", "textBoxWerkzeug", "textBoxReleasedatum", "textBoxVersion" }.Select(n => Feld<TextBox>(f, n).Text).ToArray();
							f.Close();
						};
						uhr.Start();
						// ? > Info...
						tool.ZeigeInfo_Click(tool, EventArgs.Empty);
					}
					Assert.Equal(new[] { "OKSTRA-Werkzeug", "Werkzeug-Version: 1.0 Entwicklungsstand", "Verteilt am: 15.12.2026",
						"Oklabi-Version: " + Umgebung.GibOKLABIReleaseVersionURL() }, texte);
				}
			}
			finally { if (kopiert) File.Delete(info); }
		}
	}
}
