/*
 * Drives the main window and its profile navigator through their menus to check profile choice,
 * profile editing and saving, lists of meanings, environment settings, help and info. Each test
 * builds a fresh window, clicks entries found by Menü or the local Eintrag overloads, and ends the
 * window with Beende. Modal dialogs opened by a click are answered by timers from Beantworte or
 * WähleDatei, which must exist before the click and are disposed after it. The constructor's timer
 * answers message boxes for the whole test, and settings, environment variables and PATH changed
 * by a test are put back in finally blocks.
 */
using System;
using System.Collections;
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
	/// Profile, Fachbedeutungslisten, Umgebung, Hilfe und Info (Einstellungen, ?, Navigator im Profilmodus).
	/// </summary>
	public class Profile : IDisposable
	{
		/// <summary>
		/// One fixed folder under the temp path for every test of this class; Datei writes into it
		/// and reuses it across runs.
		/// </summary>
		static readonly string ordner = Path.Combine(Path.GetTempPath(), "okstra-profile-tests");
		readonly List<string> meldungen = new List<string>();
		/// <summary>
		/// Lives as long as the test instance; Dispose stops it, so it does not go on answering
		/// boxes once the test has ended.
		/// </summary>
		readonly Timer uhr;

		/// <summary>Meldungsboxen der Fenster, wie die Programme sie anlegen, werden mit OK beantwortet.</summary>
		public Profile() { uhr = Meldungen(meldungen); }
		public void Dispose() { uhr.Dispose(); }

		/// <summary>Öffnet das Menü (wie ein Klick darauf) und liefert den Eintrag auf dem Pfad darin.</summary>
		static ToolStripMenuItem Eintrag(ToolStripMenuItem menü, params string[] pfad) { menü.ShowDropDown(); return Menü(menü.DropDownItems, pfad); }

		/// <summary>Wählt im nächsten Dateidialog die Datei.</summary>
		static Timer WähleDatei(string pfad) { return Beantworte(f => f.GetType().Name == "DialogForm", f => Hilfen.WähleDatei(f, pfad)); }
		/// <summary>
		/// Creates the folder first, so it also works on a first run; with null content the file is
		/// left alone and only its path is returned, for files the program itself will write.
		/// </summary>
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
			// A profile file with one profile, version 1.014, limited to one package, used to show
			// that binding a file adds its profiles to the Profiles submenu.
			string d = Datei("zusatz.xml", "<profile><profil name=\"Zusatzprofil\" modellversion=\"1.014\" modell=\"OKSTRA\"><paket name=\"Strassennetz\"/></profil></profile>");
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				ToolStripMenuItem einstellungen = Menü(tool.MainMenuStrip.Items, "Einstellungen");
				TextBox anzeige = Feld<TextBox>(tool, "textBoxProfil");
				// Starting from the example profile lets the later null check show that binding a
				// file clears the current choice.
				WähleBeispielprofil(tool);
				Assert.Equal("Profil: Beispielprofil", anzeige.Text);
				Assert.False(tool.GewähltesProfil.IstZugelassen(Objektart.Gib("Verwaltungsbezirk", tool.GewähltesProfil.GibVersion())));
				// The timer has to exist before the click because the file dialog blocks inside
				// PerformClick; disposing it afterwards keeps it from answering a later dialog.
				using (WähleDatei(d)) Eintrag(einstellungen, "Profildatei einbinden...").PerformClick();
				Assert.Null(tool.GewähltesProfil);
				// The submenu entry is labelled after the bound file's name, and the profile sits
				// one level below it.
				Eintrag(einstellungen, "Profile...", "Profildatei zusatz.xml ...", "Zusatzprofil").PerformClick();
				Assert.Equal("Profil: Zusatzprofil", anzeige.Text);
				Assert.Equal("1.014", tool.GewähltesProfil.GibVersion().GibText());
				Eintrag(einstellungen, "Profile...", "Profilauswahl aufheben").PerformClick();
				Assert.Null(tool.GewähltesProfil);
				Beende(tool);
			}
		}

		[Fact]
		public void StandardprofilErlaubtAlles()
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				// Standard profiles are listed per model version; choosing one allows every object
				// kind, which is the opposite of what the example profile does with
				// Verwaltungsbezirk.
				Eintrag(Menü(tool.MainMenuStrip.Items, "Einstellungen", "Profile..."), "Standardprofil", "OKSTRA-2.021").PerformClick();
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
			// With null content Datei only yields the path; deleting the file makes sure the later
			// load reads what this test saved and not a leftover from an earlier run.
			string d = Datei("gespeichert.xml", null);
			File.Delete(d);
			// der Profileditor, wie OKSTRA-Profileditor.exe ihn anlegt: Bearbeiten > Profil editieren... mit dem gewählten Profil
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(true))
			{
				WähleBeispielprofil(tool);
				Eintrag(Menü(tool.MainMenuStrip.Items, "Bearbeiten"), "Profil editieren...").PerformClick();
				// The menu click opens the navigator without returning it, so it is taken from the
				// static accessor.
				Navigator nav = Navigator.GibNavigator;
				TreeView baum = Feld<TreeView>(nav, "explorerDialogBaum");
				ContextMenuStrip kontext = Feld<ContextMenuStrip>(nav, "explorerDialogKontextMenü");
				// Kontextmenü "Ändere Verfügbarkeit": Objektart Nullpunkt und Schlüsseltabelle Art_Pruefung abwählen
				TreeNode nullpunkt = Eintrag(baum, "Schema Strassennetz", "Nullpunkt");
				TreeNode art = Eintrag(baum, "Schema Allgemeine_Objekte", "Art_Pruefung");
				// Selecting the node and focusing the tree before showing the context menu makes
				// the entry act on that node; each of the two nodes is switched once.
				foreach (TreeNode n in new[] { nullpunkt, art })
				{
					baum.SelectedNode = n;
					baum.Focus();
					kontext.Show(baum, System.Drawing.Point.Empty);
					Menü(kontext.Items, "Ändere Verfügbarkeit Objektart").PerformClick();
				}
				// A Wert of 0 marks the key table as not available; after completing key tables
				// the same entry reads 1.
				Assert.Equal(0, ((ProfilEintrag)art.Tag).Wert);
				// dasselbe in der Liste des Schemas: Block wieder verfügbar machen
				baum.SelectedNode = nullpunkt.Parent;
				// The tree selection was moved to the schema node, so the list shows that schema's
				// entries and Block can be picked there; the same entry switches it back to
				// available.
				ListView liste = Feld<ListView>(nav, "explorerDialogRegister");
				liste.Items.Cast<ListViewItem>().First(i => i.Text == "Block").Selected = true;
				liste.Focus();
				kontext.Show(liste, System.Drawing.Point.Empty);
				Menü(kontext.Items, "Ändere Verfügbarkeit Objektart").PerformClick();
				// Bearbeiten > Prüfe Profil: Pruefung verlangt Art_Pruefung
				ToolStripItemCollection menü = nav.MainMenuStrip.Items;
				// The check fills prüfKnoten with findings, here because Pruefung needs the
				// Art_Pruefung table that was switched off.
				Menü(menü, "Bearbeiten", "Prüfe Profil").PerformClick();
				Assert.NotEmpty(Feld<IList>(nav, "prüfKnoten"));
				// Completing key tables turns Art_Pruefung back on, which is why the saved profile
				// allows it.
				Menü(menü, "Bearbeiten", "Schlüsseltabellen ergänzen").PerformClick();
				Assert.Equal(1, ((ProfilEintrag)art.Tag).Wert);
				// Saving clears ProfilGeändert, so Abbrechen can close without asking.
				using (WähleDatei(d)) Menü(menü, "Datei", "Profil speichern").PerformClick();
				Assert.False(nav.ProfilGeändert);
				// Datei > Abbrechen: schließt ohne Rückfrage
				Menü(menü, "Datei", "Abbrechen").PerformClick();
				Beende(tool);
			}
			// After the window has ended, the saved file is registered and its profile is looked
			// up by file name among all profiles known to the library.
			Profil.SetzeProfildatei(d);
			Enumerator en = Profil.GibProfile();
			Profil p = null;
			while (en.MoveNext()) if (en.GibObjekt<Profil>().GibDateiname() == d) p = en.GibObjekt<Profil>();
			Assert.Equal("Beispielprofil", p.GibName());
			Oklabi_NET.Version v = p.GibVersion();
			// Nullpunkt stays off, Verwaltungsbezirk stays off as in the example profile, and
			// Art_Pruefung and Block are on again, so each edit above survived saving and loading.
			Assert.False(p.IstZugelassen(Objektart.Gib("Nullpunkt", v)));
			Assert.False(p.IstZugelassen(Objektart.Gib("Verwaltungsbezirk", v)));
			Assert.True(p.IstZugelassen(Objektart.Gib("Art_Pruefung", v)));
			Assert.True(p.IstZugelassen(Objektart.Gib("Strasse", v)));
			Assert.True(p.IstZugelassen(Objektart.Gib("Block", v)));
		}

		/// <summary>
		/// Looks only at top-level schema nodes and their direct children; First throws if either
		/// text is missing.
		/// </summary>
		static TreeNode Eintrag(TreeView baum, string schema, string text)
		{
			return baum.Nodes.Cast<TreeNode>().First(n => n.Text == schema).Nodes.Cast<TreeNode>().First(n => n.Text == text);
		}

		[Fact]
		public void FachbedeutungslisteWählen()
		{
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				// The path goes from the federal state to its version; Version 1.6 gives
				// subversion 6.
				ToolStripMenuItem nw = Eintrag(Menü(tool.MainMenuStrip.Items, "Einstellungen"), "Fachbedeutungen", "NW", "Version 1.6");
				nw.PerformClick();
				FblVersion v = tool.GewählteFBListe.GibFblVersion();
				Assert.Equal("NW", v.GibBundesland());
				Assert.Equal(6, v.GibUnterversion());
				Assert.True(nw.Checked);
				Beende(tool);
			}
		}

		/// <summary>Einstellungen > Umgebung...; tu bedient den Dialog.</summary>
		static void Umgebungsdialog(OKSTRAWerkzeug tool, Action<Form> tu)
		{
			// The dialog is modal, so the answering timer is set up before the click; tu works on
			// the open dialog, and both callers close it with buttonSchliessen.
			using (Beantworte(f => f is EinstellungenDialog, tu)) Menü(tool.MainMenuStrip.Items, "Einstellungen", "Umgebung...").PerformClick();
		}

		/// <summary>Die Einstellung in der Liste des Dialogs.</summary>
		static Einstellung Zeile(Form dialog, eEinstellung setzung)
		{
			// Every row carries its Einstellung in Tag; rows without one are skipped, and First
			// throws when the setting is not listed.
			return Element<ListView>(dialog, "listViewEinstellungen").Items.Cast<ListViewItem>().Select(i => i.Tag as Einstellung).First(x => x != null && x.Setzung == setzung);
		}

		[Fact]
		public void UmgebungÜbernimmtGeänderteEinstellung()
		{
			// Saved so finally can restore the height; the info box setting is set back to true
			// rather than to a saved value.
			float höhe = Umgebung.GibEinstellung<float>(eEinstellung.geometriehoeheVorgabeExport);
			// Starts true, so the assertion only holds if the dialog really hid the panel.
			bool infoSichtbar = true;
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				// A control's Visible stays false while its form is hidden, so the window has to
				// be shown for the info box check to mean anything.
				tool.Show();
				try
				{
					// Doppelklick auf den Wert: Ja/Nein in der Klappbox, Zahl im Textfeld; "Übernehmen" bei offenem Editierfeld,
					// dann Buchstaben in der Zahl und "Speichern & Schließen"
					float übernommen = 0;
					Umgebungsdialog(tool, dialog =>
					{
						Editiere(dialog, eEinstellung.infoboxAnzeigen, "Nein");
						// Entered with a decimal comma; the expected 12.5f shows it is read that
						// way.
						Editiere(dialog, eEinstellung.geometriehoeheVorgabeExport, "12,5");
						// Übernehmen is pressed while the editor is still open and must commit its
						// value; both values are read inside the callback while the dialog is
						// still up.
						Element<Button>(dialog, "buttonÜbernehmen").PerformClick();
						infoSichtbar = Feld<Panel>(tool, "panelInfoBoxOben").Visible;
						übernommen = Umgebung.GibEinstellung<float>(eEinstellung.geometriehoeheVorgabeExport);
						// After letters are typed, closing still leaves 12.5 stored, so the text
						// that is not a number is not taken over.
						Editiere(dialog, eEinstellung.geometriehoeheVorgabeExport, "abc");
						Element<Button>(dialog, "buttonSchliessen").PerformClick();
					});
					Assert.False(infoSichtbar);
					Assert.Equal(12.5f, übernommen);
					Assert.Equal(12.5f, Umgebung.GibEinstellung<float>(eEinstellung.geometriehoeheVorgabeExport));
					Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is EditierFeld && f.Visible);
				}
				finally
				{
					// Put back even when an assertion failed, so later tests see the usual
					// settings.
					Umgebung.SetzeEinstellung<bool>(eEinstellung.infoboxAnzeigen, true);
					Umgebung.SetzeEinstellung<float>(eEinstellung.geometriehoeheVorgabeExport, höhe);
				}
				Beende(tool);
			}
		}

		/// <summary>Doppelklick auf den Wert der Einstellung, Eingabe in das geöffnete Editierfeld; es bleibt offen.</summary>
		static void Editiere(Form dialog, eEinstellung e, string wert)
		{
			ListView liste = Element<ListView>(dialog, "listViewEinstellungen");
			// Clearing first leaves exactly one selected row for EditiereWert.
			liste.SelectedItems.Clear();
			liste.Items.Cast<ListViewItem>().First(z => (z.Tag as Einstellung)?.Setzung == e).Selected = true;
			liste.Focus();
			// eine Meldung „Wert kann nicht editiert werden.“ wird bestätigt
			using (Beantworte(f => f.Text == "Information", f => f.DialogResult = DialogResult.OK))
				Rufe(dialog, "EditiereWert", liste, EventArgs.Empty);
			// editBox holds the editor just opened: a Klappbox gets the text as the chosen combo
			// item, any other editor gets it in its text box, and with no editor nothing is
			// entered.
			EditierFeld feld = Feld<EditierFeld>(dialog, "editBox");
			if (feld is Klappbox) Feld<ComboBox>(feld, "comboBox1").SelectedItem = wert;
			else if (feld != null) Feld<TextBox>(feld, "textBox1").Text = wert;
		}

		[Fact]
		public void HilfeÖffnetDieHilfeseite()
		{
			// The log starts empty, and its path goes to the launched opener through XDG_OPEN_LOG;
			// every opened target is expected as one line there.
			string log = Datei("xdg-open.log", "");
			Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				try
				{
					Menü(tool.MainMenuStrip.Items, "?", "Hilfe anzeigen...").PerformClick();
					// Opening happens outside the click, so the log is polled up to 50 times at
					// 100 ms, about five seconds, until something arrives.
					for (int i = 0; i < 50 && File.ReadAllText(log).Length == 0; i++) System.Threading.Thread.Sleep(100);
					// ? > OKSTRA® im Web...: die Adresse ohne Schema geht als Web-Adresse an den Browser
					Menü(tool.MainMenuStrip.Items, "?", "OKSTRA® im Web...").PerformClick();
					// The same wait, now for the second line from the web entry.
					for (int i = 0; i < 50 && File.ReadAllLines(log).Length < 2; i++) System.Threading.Thread.Sleep(100);
				}
				finally { Environment.SetEnvironmentVariable("XDG_OPEN_LOG", null); }
				Beende(tool);
			}
			string[] geöffnet = File.ReadAllLines(log);
			// The help target must be an existing local .htm file, and the web entry's address,
			// given without scheme, arrives with the http scheme added.
			Assert.EndsWith("OKSTRAWerkzeug.htm", geöffnet[0]);
			Assert.True(File.Exists(geöffnet[0]));
			Assert.Equal("http://www.okstra.de", geöffnet[1]);
		}

		[Fact]
		public void EinstellungGiltNachNeustart()
		{
			// Remembered so finally can write the original value back.
			bool vorher = Umgebung.GibEinstellung<bool>(eEinstellung.fachbedeutungslistenPruefen);
			Einstellung e = null;
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				AppDomain neustart = null;
				try
				{
					// Wert geändert, "Speichern & Schließen"
					Umgebungsdialog(tool, dialog =>
					{
						// The row's Einstellung is changed directly, and the close button stores
						// it.
						e = Zeile(dialog, eEinstellung.fachbedeutungslistenPruefen);
						e.Setting = !vorher;
						Element<Button>(dialog, "buttonSchliessen").PerformClick();
					});
					// Neustart: die Bibliothek wird neu geladen und liest beim Start ihre Einstellungsdatei
					neustart = AppDomain.CreateDomain("Neustart", null, AppDomain.CurrentDomain.SetupInformation);
					// The value comes back through SetData and GetData, since the callback returns
					// nothing across domains.
					neustart.DoCallBack(LiesEinstellungNachStart);
					Assert.Equal(!vorher, (bool)neustart.GetData("wert"));
				}
				finally
				{
					// The second domain is unloaded first; then the old value is set in the row
					// and written with Setze, so later runs start from the same setting.
					if (neustart != null) AppDomain.Unload(neustart);
					e.Setting = vorher;
					e.Setze();
				}
				Beende(tool);
			}
		}
		/// <summary>
		/// Static, so DoCallBack has no instance to carry into the other domain.
		/// </summary>
		static void LiesEinstellungNachStart()
		{
			AppDomain.CurrentDomain.SetData("wert", Umgebung.GibEinstellung<bool>(eEinstellung.fachbedeutungslistenPruefen));
		}

		[Fact]
		public void ProfileditorUndWerkzeugStartenSichGegenseitig()
		{
			// "mono" im PATH zeichnet seine Argumente auf, je eines in einer Zeile
			string aufruf = Datei("mono.log", ""), mono = Datei("mono", "#!/bin/sh\nprintf '%s\\n' \"$@\" >> '" + aufruf + "'\n");
			// A script on PATH needs the execute bit to be run.
			System.Diagnostics.Process.Start("chmod", "+x " + mono).WaitForExit();
			string pfad = Environment.GetEnvironmentVariable("PATH"), bin = Path.GetDirectoryName(typeof(OKSTRAWerkzeug).Assembly.Location);
			Environment.SetEnvironmentVariable("PATH", ordner + ":" + pfad);
			try
			{
				// Waits up to five seconds for a first line, then 200 ms more so the rest of the
				// call's arguments are written, reads them and empties the log for the next call.
				Func<string[]> gestartet = () =>
				{
					for (int i = 0; i < 50 && File.ReadAllText(aufruf).Length == 0; i++) System.Threading.Thread.Sleep(100);
					System.Threading.Thread.Sleep(200);
					string[] z = File.ReadAllLines(aufruf);
					File.WriteAllText(aufruf, "");
					return z;
				};
				string datei;
				using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
				{
					Menü(tool.MainMenuStrip.Items, "Bearbeiten", "Profileditor...").PerformClick();
					// Starting the editor passes only the path of its executable.
					Assert.Equal(new[] { Path.Combine(bin, "OKSTRA-Profileditor.exe") }, gestartet());
					Beende(tool);
				}
				using (OKSTRAWerkzeug editor = new OKSTRAWerkzeug(true))
				{
					// im Profileditor mit dem Beispielprofil: Bearbeiten > Profil editieren..., dort Bearbeiten > OKSTRA-Werkzeug...
					WähleBeispielprofil(editor);
					datei = editor.GewähltesProfil.GibDateiname();
					Eintrag(Menü(editor.MainMenuStrip.Items, "Bearbeiten"), "Profil editieren...").PerformClick();
					Menü(Navigator.GibNavigator.MainMenuStrip.Items, "Bearbeiten", "OKSTRA-Werkzeug...").PerformClick();
					Navigator.SchließeNavigator(true);
					Beende(editor);
				}
				string[] a = gestartet();
				// The navigator's entry hands on the depending flag, the profile file and the
				// profile name as option and value pairs after a dash.
				Assert.Equal(new[] { Path.Combine(bin, "OKSTRA-Werkzeug.exe"), "-", "depending", "-profildatei", datei, "-profilname", "Beispielprofil" }, a);
				// wie Tools.Main die Argumente liest (Element 0 ist das Programm) und das Fenster zeigt
				using (OKSTRAWerkzeug werkzeug = new OKSTRAWerkzeug(false) { IsDepending = a[2] == "depending", Profildatei = a[4], Profilname = a[6] })
				{
					werkzeug.Show();
					Assert.Equal("Beispielprofil", werkzeug.GewähltesProfil.GibName());
					Beende(werkzeug);
				}
			}
			finally { Environment.SetEnvironmentVariable("PATH", pfad); }
		}

		[Fact]
		public void InfoZeigtDieVersionsangaben()
		{
			// ? > Info... zeigt die Angaben aus VersionInfo.txt neben dem Programm (Zeilen "schlüssel = wert")
			string bin = Path.GetDirectoryName(typeof(OKSTRAWerkzeug).Assembly.Location);
			// Keeps lines that are not comments and contain '=', keyed by the trimmed text before
			// the first '=' with the text up to the second '=' as value; a line "releasetyp =
			// beta" gives key releasetyp and value beta, and a repeated key makes ToDictionary
			// throw.
			Dictionary<string, string> w = File.ReadAllLines(Path.Combine(bin, "VersionInfo.txt")).Where(z => !z.StartsWith("#") && z.Contains("="))
				.ToDictionary(z => z.Split('=')[0].Trim(), z => z.Split('=')[1].Trim());
			string[] texte = null;
			using (OKSTRAWerkzeug tool = new OKSTRAWerkzeug(false))
			{
				// The info form is read and closed in the timer callback; texte stays null if it
				// never opens.
				using (Beantworte(f => f is NavigatorInfo, f => { texte = new[] { "textBoxWerkzeug", "textBoxReleasedatum", "textBoxOpenSource" }.Select(n => Element<TextBox>(f, n).Text).ToArray(); f.Close(); }))
					Menü(tool.MainMenuStrip.Items, "?", "Info...").PerformClick();
				Beende(tool);
			}
			// Only the first two boxes are compared exactly; the open source box is only checked
			// for one package line following another, with CRLF between them.
			Assert.Equal(new[] { "Werkzeug-Version: " + w["releaseversion"] + " " + w["releasetyp"], "Verteilt am: " + w["releasedatum"] }, texte.Take(2));
			// Open Source Versionen: je Paket eine Zeile
			Assert.Contains("(SQLite-Zugriff)\r\nNpgsql:", texte[2]);
		}
	}
}
