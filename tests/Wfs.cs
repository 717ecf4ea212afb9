/*
 * Starts a local Python WFS server on a free port that serves a copy of the example data plus one
 * extra Pruefung, then loads from it through the main window's WFS dialog. LadeVomWfs answers
 * dialogs as they open: the connection dialog is filled in and its buttons pressed, and the object
 * kind list is recorded on its first showing and checked to the chosen kinds on the next. The
 * field einstellen lets a test change the dialog once more before the buttons are pressed and is
 * cleared after one use. Each instance owns server, folder and window and ends all three in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Oklabi_NET;
using Xunit;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Datei > Daten laden > WFS...: der WFS-Stand-in (stubs/wfs/wfs-server.py) liefert die Objekte
	/// der Beispieldatei; der Dialog fragt die Objektarten ab und lädt die gewählten ins Hauptfenster.
	/// </summary>
	public class Wfs : IDisposable
	{
		readonly string ordner = Path.Combine(Path.GetTempPath(), "wfs-" + Guid.NewGuid().ToString("N"));
		readonly Process server;
		readonly string url;
		readonly OKSTRAWerkzeug tool;
		Action<Form> einstellen; // stellt den Dialog beim nächsten Laden nach den Vorgaben noch weiter ein

		public Wfs()
		{
			Directory.CreateDirectory(ordner);
			// A second Pruefung, PR2, is put before the closing root tag, so a limit of one object
			// can be told apart from loading everything.
			File.WriteAllText(Path.Combine(ordner, "netz.xml"), Dateien.Xml.Replace("</okstra:OKSTRA_Daten>",
				"<okstra:Pruefung gml:id=\"PR2\"><okstra:Art_Pruefung>H</okstra:Art_Pruefung></okstra:Pruefung>\n</okstra:OKSTRA_Daten>"));
			int port = FreierPort();
			string skript = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "wfs", "wfs-server.py");
			server = Process.Start(new ProcessStartInfo("python3", "\"" + skript + "\" " + port + " \"" + Path.Combine(ordner, "netz.xml") + "\"")
				{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			// Blocks until the server prints its first line, so no request goes out before it
			// listens.
			server.StandardOutput.ReadLine(); // meldet sich, sobald er lauscht
			url = "http://127.0.0.1:" + port + "/wfs";
			using (new Dialoge(null, null))
				tool = new OKSTRAWerkzeug(false);
		}

		static int FreierPort()
		{
			// Port 0 lets the system pick a free port, which is released again at once; the
			// server, or nothing in the wrong URL test, then uses it.
			TcpListener frei = new TcpListener(IPAddress.Loopback, 0);
			frei.Start();
			int port = ((IPEndPoint)frei.LocalEndpoint).Port;
			frei.Stop();
			return port;
		}

		public void Dispose()
		{
			// A window that is still open is shown and closed through Schließe before it is
			// disposed.
			if (!tool.IsDisposed)
			{
				tool.Show();
				tool.Schließe();
			}
			tool.Dispose();
			server.Kill();
			server.WaitForExit();
			Directory.Delete(ordner, true);
		}

		/// <summary>
		/// Datei > Daten laden > WFS...: stellt den Dialog ein, klickt "Eigenschaften..." (die
		/// angebotenen Objektarten landen in typen) und "Daten lesen..." mit den Objektarten wahl.
		/// </summary>
		List<string> LadeVomWfs(string adresse, bool post, int höchstzahl, List<string> typen, params string[] wahl)
		{
			// Counts showings of the object kind list: the first comes from the capabilities
			// button and records the offered kinds, later ones come from reading and check only
			// the kinds in wahl.
			int listen = 0;
			using (Dialoge d = new Dialoge(null, f =>
			{
				if (f.GetType().Name == "WFSAnbindung")
				{
					Element<TextBox>(f, "textBoxURL").Text = adresse;
					Element<RadioButton>(f, post ? "radioButtonPOST" : "radioButtonGet").Checked = true;
					Element<NumericUpDown>(f, "numericUpDown1").Value = höchstzahl;
					Element<ComboBox>(f, "comboBoxVersion").SelectedItem = "OKSTRA-2.021";
					einstellen?.Invoke(f);
					einstellen = null;
					Element<Button>(f, "buttonCapabilities").PerformClick();
					Element<Button>(f, "buttonLesen").PerformClick();
					// If the dialog is still open after reading, it is closed so the menu click
					// can return.
					if (f.Visible) Element<Button>(f, "buttonClose").PerformClick();
				}
				else if (f.GetType().Name == "Objektartliste")
				{
					ListView liste = Element<ListView>(f, "listViewObjektarten");
					if (listen++ == 0) typen.AddRange(liste.Items.Cast<ListViewItem>().Select(i => i.Text));
					else foreach (ListViewItem i in liste.Items) i.Checked = wahl.Contains(i.Text);
					Element<Button>(f, "buttonWeiter").PerformClick();
				}
			}))
			{
				Menü(tool.MainMenuStrip.Items, "Datei", "Daten laden", "WFS...").PerformClick();
				return d.Meldungen;
			}
		}

		static string[] Ids(Datenbestand b)
		{
			var ids = new List<string>();
			Enumerator en = b.GibEnumerator();
			while (en.MoveNext()) ids.Add(((Fachobjekt)en.Current).Gib("InternId").GibText());
			// Sorted ordinally so the comparison ignores the order the data set returns.
			ids.Sort(StringComparer.Ordinal);
			return ids.ToArray();
		}

		[Fact]
		public void ObjektartenListenUndZweiLaden()
		{
			var typen = new List<string>();
			// POST without a limit: the four offered kinds are recorded, and choosing two of them
			// loads A1, P1 and P2.
			Assert.Empty(LadeVomWfs(url, true, 0, typen, "Abschnitt", "Strassenpunkt"));
			Assert.Equal(new[] { "Abschnitt", "Pruefung", "Strasse", "Strassenpunkt" }, typen);
			Assert.Equal(new[] { "A1", "P1", "P2" }, Ids(tool.Bestand));
		}

		[Fact]
		public void HöchstzahlPerGet()
		{
			// With a limit of 1 over GET only PR1 arrives.
			Assert.Empty(LadeVomWfs(url, false, 1, new List<string>(), "Pruefung"));
			Assert.Equal(new[] { "PR1" }, Ids(tool.Bestand));
			// ohne die Höchstzahl in den Parametern noch einmal mit denselben Objektarten: neu geholt
			einstellen = f => { TextBox t = Element<TextBox>(f, "textBoxParameter"); t.Text = t.Text.Replace("COUNT=1&", ""); };
			Assert.Empty(LadeVomWfs(url, false, 1, new List<string>(), "Pruefung"));
			Assert.Equal(new[] { "PR1", "PR2" }, Ids(tool.Bestand));
		}

		/// <summary>Tut tu mit dem Dialog, sobald sein Schließen-Knopf während des Downloads "Abbrechen" heißt.</summary>
		void WährendDesDownloads(Action<Form, Button> tu)
		{
			// Hooks TextChanged of the close button through einstellen; the handler unhooks itself
			// at the first Abbrechen, so tu runs only once per load.
			einstellen = f =>
			{
				Button schließen = Element<Button>(f, "buttonClose");
				EventHandler h = null;
				h = (s, e) => { if (schließen.Text == "Abbrechen") { schließen.TextChanged -= h; tu(f, schließen); } };
				schließen.TextChanged += h;
			};
		}

		[Fact]
		public void AbbruchDesDownloadsLädtNichts()
		{
			bool prüfeThreads = Control.CheckForIllegalCrossThreadCalls;
			// Turned on so any control access from the download thread throws, and put back
			// afterwards for other tests.
			Control.CheckForIllegalCrossThreadCalls = true; // der Download-Thread darf kein Steuerelement anfassen
			try
			{
				WährendDesDownloads((f, schließen) => schließen.PerformClick());
				// Pressing the button during the download gives the GET error with the abort text,
				// then a no-data message, and nothing is loaded.
				Assert.Equal(new[] { "Beim Zugriff auf den Dienst per HTTP GET ist folgende Meldung aufgetreten:\nAbbruch der Aktion. ",
					"Es wurden keine Daten zum Einlesen gefunden." }, LadeVomWfs(url, false, 0, new List<string>(), "Pruefung"));
				Assert.Null(tool.Bestand);
				// das Schließfeld des Fensters während des Downloads
				WährendDesDownloads((f, schließen) => f.Close());
				Assert.Empty(LadeVomWfs(url, false, 0, new List<string>(), "Pruefung"));
				Assert.Null(tool.Bestand);
			}
			finally { Control.CheckForIllegalCrossThreadCalls = prüfeThreads; }
		}

		[Fact]
		public void FalscheUrlMeldetDenFehler()
		{
			// Nothing listens on a port that was just freed; with no kinds chosen, the GET error
			// comes first and the capabilities message is among those that follow.
			List<string> meldungen = LadeVomWfs("http://127.0.0.1:" + FreierPort() + "/wfs", false, 0, new List<string>());
			Assert.StartsWith("Beim Zugriff auf den Dienst per HTTP GET ist folgende Meldung aufgetreten:\n", meldungen[0]);
			Assert.Contains("Die Capabilities konnten nicht ermittelt werden.", meldungen);
			Assert.Null(tool.Bestand);
		}
	}
}
