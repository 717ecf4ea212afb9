using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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

		public Wfs()
		{
			Directory.CreateDirectory(ordner);
			File.WriteAllText(Path.Combine(ordner, "netz.xml"), Dateien.Xml.Replace("</okstra:OKSTRA_Daten>",
				"<okstra:Pruefung gml:id=\"PR2\"><okstra:Art_Pruefung>H</okstra:Art_Pruefung></okstra:Pruefung>\n</okstra:OKSTRA_Daten>"));
			int port = FreierPort();
			string skript = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "wfs", "wfs-server.py");
			server = Process.Start(new ProcessStartInfo("python3", "\"" + skript + "\" " + port + " \"" + Path.Combine(ordner, "netz.xml") + "\"")
				{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			server.StandardOutput.ReadLine(); // meldet sich, sobald er lauscht
			url = "http://127.0.0.1:" + port + "/wfs";
			using (new Antworten())
				tool = new OKSTRAWerkzeug(false);
		}

		static int FreierPort()
		{
			TcpListener frei = new TcpListener(IPAddress.Loopback, 0);
			frei.Start();
			int port = ((IPEndPoint)frei.LocalEndpoint).Port;
			frei.Stop();
			return port;
		}

		public void Dispose()
		{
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
		/// Beantwortet modale Fenster: Meldungsboxen mit ihrem ersten Knopf (der Text wird gesammelt),
		/// jedes andere Fenster bei jedem Erscheinen mit der nächsten Aktion für seinen Typ.
		/// </summary>
		sealed class Antworten : IDisposable
		{
			public readonly List<string> Meldungen = new List<string>();
			public readonly Dictionary<string, Queue<Action<Form>>> Aktionen = new Dictionary<string, Queue<Action<Form>>>();
			readonly HashSet<Form> offen = new HashSet<Form>();
			readonly System.Threading.Timer uhr;

			public Antworten() { uhr = new System.Threading.Timer(Takt, null, 100, 100); }

			void Takt(object zustand)
			{
				Form[] fenster;
				try { fenster = Application.OpenForms.Cast<Form>().ToArray(); }
				catch (InvalidOperationException) { return; }
				lock (offen)
				{
					foreach (Form f in fenster)
						if (f.IsHandleCreated && !f.IsDisposed && f.Visible && f.Modal && offen.Add(f))
							try { f.BeginInvoke((Action)(() => Beantworte(f))); }
							catch (Exception) { }
				}
			}

			void Beantworte(Form f)
			{
				// Ein Fenster, das wieder aufgeht, wird von neuem beantwortet.
				f.VisibleChanged += (s, e) => { if (!f.Visible) lock (offen) offen.Remove(f); };
				if (f.GetType().Name == "MessageBoxForm")
				{
					Meldungen.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
					Knopf<Button>(f, null).PerformClick();
				}
				else if (Aktionen.ContainsKey(f.GetType().Name) && Aktionen[f.GetType().Name].Count > 0)
					Aktionen[f.GetType().Name].Dequeue()(f);
			}

			public void Dispose() { uhr.Dispose(); }
		}

		static T Knopf<T>(Form f, string name) where T : Control { return Alle(f).OfType<T>().First(k => name == null || k.Name == name); }

		/// <summary>
		/// Datei > Daten laden > WFS...: stellt den Dialog ein, klickt "Eigenschaften..." (die
		/// angebotenen Objektarten landen in typen) und "Daten lesen..." mit den Objektarten wahl.
		/// </summary>
		List<string> LadeVomWfs(string adresse, bool post, int höchstzahl, List<string> typen, params string[] wahl)
		{
			using (Antworten a = new Antworten())
			{
				a.Aktionen["WFSAnbindung"] = new Queue<Action<Form>>(new Action<Form>[] { f =>
				{
					Knopf<TextBox>(f, "textBoxURL").Text = adresse;
					Knopf<RadioButton>(f, post ? "radioButtonPOST" : "radioButtonGet").Checked = true;
					Knopf<NumericUpDown>(f, "numericUpDown1").Value = höchstzahl;
					Knopf<ComboBox>(f, "comboBoxVersion").SelectedItem = "OKSTRA-2.021";
					Knopf<Button>(f, "buttonCapabilities").PerformClick();
					Knopf<Button>(f, "buttonLesen").PerformClick();
					if (f.Visible) Knopf<Button>(f, "buttonClose").PerformClick();
				} });
				ListView liste = null;
				a.Aktionen["Objektartliste"] = new Queue<Action<Form>>(new Action<Form>[] {
					f => { liste = Knopf<ListView>(f, "listViewObjektarten"); typen.AddRange(liste.Items.Cast<ListViewItem>().Select(i => i.Text)); Knopf<Button>(f, "buttonWeiter").PerformClick(); },
					f => { foreach (ListViewItem i in liste.Items) i.Checked = wahl.Contains(i.Text); Knopf<Button>(f, "buttonWeiter").PerformClick(); } });
				MethodInfo klick = typeof(OKSTRAWerkzeug).GetMethod("wFSToolStripMenuItem_Click", BindingFlags.Instance | BindingFlags.NonPublic);
				klick.Invoke(tool, new object[] { typeof(OKSTRAWerkzeug).GetField("wFSToolStripMenuItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool), EventArgs.Empty });
				return a.Meldungen;
			}
		}

		static string[] Ids(Datenbestand b)
		{
			var ids = new List<string>();
			Enumerator en = b.GibEnumerator();
			while (en.MoveNext()) ids.Add(((Fachobjekt)en.Current).Gib("InternId").GibText());
			ids.Sort(StringComparer.Ordinal);
			return ids.ToArray();
		}

		[Fact]
		public void ObjektartenListenUndZweiLaden()
		{
			var typen = new List<string>();
			Assert.Empty(LadeVomWfs(url, true, 0, typen, "Abschnitt", "Strassenpunkt"));
			Assert.Equal(new[] { "Abschnitt", "Pruefung", "Strasse", "Strassenpunkt" }, typen);
			Assert.Equal(new[] { "A1", "P1", "P2" }, Ids(tool.Bestand));
		}

		[Fact]
		public void HöchstzahlPerGet()
		{
			Assert.Empty(LadeVomWfs(url, false, 1, new List<string>(), "Pruefung"));
			Assert.Equal(new[] { "PR1" }, Ids(tool.Bestand));
		}

		[Fact]
		public void FalscheUrlMeldetDenFehler()
		{
			List<string> meldungen = LadeVomWfs("http://127.0.0.1:" + FreierPort() + "/wfs", false, 0, new List<string>());
			Assert.StartsWith("Beim Zugriff auf den Dienst per HTTP GET ist folgende Meldung aufgetreten:\n", meldungen[0]);
			Assert.Contains("Die Capabilities konnten nicht ermittelt werden.", meldungen);
			Assert.Null(tool.Bestand);
		}
	}
}
