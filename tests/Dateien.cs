/*
 * Drives the main window of the OKSTRA tool through its menus, as a user would, to load, write,
 * checksum and count OKSTRA files, then checks the resulting data sets, message texts and log
 * files. A click that opens modal dialogs runs inside a Dialoge scope. Dialoge polls the open
 * forms on a timer and answers each dialog on its own UI thread: message boxes through an answer
 * function, file dialogs from a queue of paths, and any other form through a callback. xunit
 * creates a new Dateien instance for each test, so every test gets its own main window and
 * temporary folder, and Dispose closes both. Datei, Lade and Werte are the shared steps: write an
 * input file, load it through the menu, and reduce a data set to comparable text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Oklabi_NET;
using Xunit;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Beantwortet die Dialoge, die während einer Aktion aufgehen: Meldungsboxen nach antwort(text),
	/// Dateidialoge mit den gegebenen Dateinamen der Reihe nach (null: der vorgeschlagene), andere Fenster
	/// mit sonst(fenster), bei jedem Erscheinen.
	/// </summary>
	sealed class Dialoge : IDisposable
	{
		/// <summary>
		/// Texts of the message boxes in the order they appeared; each box is recorded once,
		/// although it is answered again on every tick until it closes.
		/// </summary>
		public readonly List<string> Meldungen = new List<string>();
		/// <summary>
		/// One path is taken for each file dialog seen for the first time; if more file dialogs
		/// open than paths were given, Dequeue throws on that dialog's thread.
		/// </summary>
		readonly Queue<string> dateien;
		readonly Func<string, DialogResult> antwort;
		readonly Action<Form> sonst;
		/// <summary>
		/// Holds the answer chosen for each form currently shown and marks the form as already
		/// seen; it is also the lock that serialises all calls to Beantworte.
		/// </summary>
		readonly Dictionary<Form, string> antworten = new Dictionary<Form, string>();
		/// <summary>
		/// Time each file dialog was first seen, used for the delay before it is answered.
		/// </summary>
		readonly Dictionary<Form, DateTime> geöffnet = new Dictionary<Form, DateTime>();
		/// <summary>
		/// Polling timer; it starts in the constructor and stops only in Dispose.
		/// </summary>
		readonly System.Threading.Timer uhr;

		public Dialoge(Func<string, DialogResult> antwort, Action<Form> sonst, params string[] dateien)
		{
			// Without an answer function every box gets "OK", so its OK button is clicked, or its
			// first button if it has none.
			this.antwort = antwort ?? (t => DialogResult.OK);
			this.sonst = sonst;
			this.dateien = new Queue<string>(dateien);
			// Wie für einen neuen Benutzer: Monos Dateidialog kennt keinen zuletzt benutzten Ordner
			typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", "" });
			// Ticks every 100 ms on thread-pool threads, starting after 100 ms; several queued
			// Beantworte calls can reach one form, and only the first one chooses its answer.
			uhr = new System.Threading.Timer(Takt, null, 100, 100);
		}


		/// <summary>Läuft im Takt auf einem eigenen Thread und gibt jeden offenen modalen Dialog an den Thread seines Fensters.</summary>
		void Takt(object zustand)
		{
			Form[] fenster;
			// Copying OpenForms can throw while forms open or close; that tick is skipped and the
			// next tick tries again.
			try { fenster = Application.OpenForms.Cast<Form>().ToArray(); }
			catch (InvalidOperationException) { return; }
			// BeginInvoke needs a created handle; a form disposed between the check and the call
			// throws, and the error is ignored so the timer keeps running.
			foreach (Form f in fenster)
				if (f.IsHandleCreated && !f.IsDisposed && f.Visible && f.Modal)
					try { f.BeginInvoke((Action)(() => Beantworte(f))); }
					catch (Exception) { }
		}

		void Beantworte(Form f)
		{
			lock (antworten)
			{
				// The form may have closed after the tick queued this call.
				if (f.IsDisposed || !f.Visible) return;
				string typ = f.GetType().Name;
				bool neu = !antworten.ContainsKey(f);
				// When the form is hidden its entry is dropped, so showing the same form instance
				// again counts as new and consumes the next answer or path.
				if (neu) f.VisibleChanged += (s, e) => { if (!f.Visible) lock (antworten) antworten.Remove(f); };
				// These are the class names of the WinForms message box and file dialog in Mono;
				// they are matched by name because the classes are not public.
				if (typ == "MessageBoxForm")
				{
					if (neu)
					{
						// The text is read from the form's private field msgbox_text.
						string text = Feld<string>(f, "msgbox_text");
						Meldungen.Add(text);
						// The DialogResult name, e.g. Yes → "Yes", is matched against button
						// captions on every later call.
						antworten[f] = antwort(text).ToString();
					}
					(Alle(f).OfType<Button>().FirstOrDefault(k => k.Text == antworten[f]) ?? Alle(f).OfType<Button>().First()).PerformClick();
				}
				else if (typ == "DialogForm")
				{
					// Der Dateidialog liest anfangs noch das Verzeichnis ein; erst danach wird er beantwortet.
					if (neu) { antworten[f] = dateien.Dequeue(); geöffnet[f] = DateTime.Now; }
					// For example, a dialog first seen at t is skipped by the ticks at t+100 …
					// t+600 ms; the first call at 700 ms or later fills in the name and clicks.
					if (DateTime.Now - geöffnet[f] < TimeSpan.FromMilliseconds(700)) return;
					// A null path keeps the suggested name; otherwise the second ComboBox of
					// exactly that type (subclasses are excluded) receives the path.
					if (antworten[f] != null) Alle(f).OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = antworten[f];
					// First throws if the dialog has neither an Open nor a Save button.
					Alle(f).OfType<Button>().First(k => k.Text == "Open" || k.Text == "Save").PerformClick();
				}
				else if (sonst != null && neu)
				{
					// The empty answer marks the form as handled, so sonst runs only once for each
					// time the form is shown.
					antworten[f] = "";
					sonst(f);
				}
			}
		}

		/// <summary>
		/// Only the timer is stopped; dialogs that open afterwards are not answered.
		/// </summary>
		public void Dispose() { uhr.Dispose(); }
	}

	/// <summary>
	/// Dateien laden, ausgeben, prüfen und zählen im Hauptfenster (Datei, Bearbeiten > Statistik,
	/// mehrere Datenbestände, Abbrechen, Beenden).
	/// </summary>
	public class Dateien : IDisposable
	{
		/// <summary>
		/// Five objects: a road, a section, two road points that both refer to the section, and a
		/// check whose Art_Pruefung is the key H; loading has to build the section's back
		/// references.
		/// </summary>
		public const string Xml = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<okstra:OKSTRA_Daten xmlns:okstra=""http://www.okstra.de/okstra/2.021"" xmlns:gml=""http://www.opengis.net/gml/3.2""
    xmlns:xlink=""http://www.w3.org/1999/xlink"" Fachbedeutungen=""Fachbedeutungen NW 1.6"">
  <okstra:Strasse gml:id=""S1"">
    <okstra:Strassenbezeichnung>B 51</okstra:Strassenbezeichnung>
    <okstra:hat_Abschnitt_oder_Ast xlink:href=""#A1""/>
  </okstra:Strasse>
  <okstra:Abschnitt gml:id=""A1"">
    <okstra:Kennung>5001001</okstra:Kennung>
    <okstra:Laenge>1250</okstra:Laenge>
    <okstra:Liniengeometrie><gml:LineString srsName=""urn:adv:crs:ETRS89_UTM32"">
      <gml:posList>360000 5610000 361250 5610000.5</gml:posList></gml:LineString></okstra:Liniengeometrie>
  </okstra:Abschnitt>
  <okstra:Strassenpunkt gml:id=""P1"">
    <okstra:Station>125.5</okstra:Station>
    <okstra:auf_Abschnitt_oder_Ast xlink:href=""#A1""/>
    <okstra:Punktgeometrie><gml:Point srsName=""urn:adv:crs:ETRS89_UTM32""><gml:pos>360125.5 5610000 51.25</gml:pos></gml:Point></okstra:Punktgeometrie>
  </okstra:Strassenpunkt>
  <okstra:Strassenpunkt gml:id=""P2"">
    <okstra:Station>900</okstra:Station>
    <okstra:auf_Abschnitt_oder_Ast xlink:href=""#A1""/>
  </okstra:Strassenpunkt>
  <okstra:Pruefung gml:id=""PR1"">
    <okstra:Art_Pruefung>H</okstra:Art_Pruefung>
    <okstra:Pruefdatum>2024-05-17</okstra:Pruefdatum>
  </okstra:Pruefung>
</okstra:OKSTRA_Daten>
";
		/// <summary>
		/// Three objects in CTE syntax: K2 has no geometry, and N1 references K1 with the "-&gt;"
		/// form.
		/// </summary>
		public const string Cte = @"OKSTRA-CTE OKSTRA 1.014
# zwei Netzknoten mit Nullpunkt
OBJEKT Netzknoten K1
  Kennung = 4711
  Punktgeometrie = urn:adv:crs:ETRS89_UTM32;POINT (360000 5610000)
OBJEKT Netzknoten K2
  Kennung = 4712
OBJEKT Nullpunkt N1
  Kennung = O
  in_Netzknoten -> K1
";

		/// <summary>
		/// A unique folder for each test instance, so log files and outputs of different tests
		/// never collide.
		/// </summary>
		readonly string ordner = Path.Combine(Path.GetTempPath(), "dateien-" + Guid.NewGuid().ToString("N"));
		readonly OKSTRAWerkzeug tool;

		public Dateien()
		{
			// Inputs, outputs and the load logs written next to them all go into this folder.
			Directory.CreateDirectory(ordner);
			// Hält ein anderes Hauptfenster das Programmprotokoll noch offen, meldet der Start ein Ersatzprotokoll.
			using (new Dialoge(null, null))
				tool = new OKSTRAWerkzeug(false);
		}

		/// <summary>
		/// The window is shown first because Schließe closes it the way a user would; tests that
		/// already ended the program leave it disposed, so only Dispose runs. The folder is then
		/// deleted recursively.
		/// </summary>
		public void Dispose()
		{
			// Beenden gibt das Programmprotokoll und die Datenbestände frei.
			if (!tool.IsDisposed)
			{
				tool.Show();
				tool.Schließe();
			}
			tool.Dispose();
			Directory.Delete(ordner, true);
		}

		/// <summary>
		/// With content, the file is written (gzip-compressed if gz); without content, only the
		/// path is returned, so a file written earlier can be reused, as in Datei("netz.xml"). The
		/// writer is disposed first, so it flushes into the GZipStream before that stream writes
		/// its trailer.
		/// </summary>
		string Datei(string name, string inhalt = null, bool gz = false)
		{
			string pfad = Path.Combine(ordner, name);
			if (inhalt != null)
				using (Stream s = File.Create(pfad))
				using (Stream z = gz ? new GZipStream(s, CompressionMode.Compress) : s)
				using (StreamWriter w = new StreamWriter(z))
					w.Write(inhalt);
			return pfad;
		}

		/// <summary>Klickt den Menüeintrag auf dem Pfad der Texte, wie der Benutzer.</summary>
		void Klicke(params string[] pfad) { Menü(tool.MainMenuStrip.Items, pfad).PerformClick(); }

		/// <summary>
		/// The chosen path is the only queued file name; message boxes get the default OK unless
		/// antwort is given. Returns every message text shown while loading.
		/// </summary>
		List<string> Lade(string datei, Func<string, DialogResult> antwort = null)
		{
			using (Dialoge d = new Dialoge(antwort, null, datei))
			{
				Klicke("Datei", "Daten laden", "Datei...");
				return d.Meldungen;
			}
		}

		/// <summary>
		/// Produces one line per property, "Objektart:Fachkennung.Eigenschaft=Wert", with
		/// references as a comma list of Objektart:Fachkennung and geometries as text. The lines
		/// are sorted ordinally, so two data sets compare equal regardless of enumeration order.
		/// </summary>
		static string Werte(Datenbestand b)
		{
			var zeilen = new List<string>();
			Enumerator en = b.GibEnumerator();
			while (en.MoveNext())
			{
				Fachobjekt f = (Fachobjekt)en.Current;
				foreach (string e in f.GibEigenschaftsnamen())
				{
					AnyType w = f.Gib(e);
					string text = w.GibTyp() == eTyp.Fachobjekt ? string.Join(",", w.Gib<Fachobjekt, ArrayList>().Cast<Fachobjekt>().Select(z => z.GibObjektartname() + ":" + z.Gib("Fachkennung").GibText()))
						: w.GibTyp() == eTyp.Geometrie ? w.Gib<Geometrie>().GibText() : w.GibText();
					zeilen.Add(f.GibObjektartname() + ":" + f.Gib("Fachkennung").GibText() + "." + e + "=" + text);
				}
			}
			zeilen.Sort(StringComparer.Ordinal);
			return string.Join("\n", zeilen);
		}

		[Fact]
		public void XmlDateiLaden()
		{
			string datei = Datei("netz.xml", Xml);
			Assert.Empty(Lade(datei));
			Datenbestand b = tool.Bestand;
			Assert.Equal(5, b.GibAnzahl());
			// Loading a file named netz.xml also writes netz-laden.log beside it, which the last
			// assertion checks.
			Assert.Equal("Version: OKSTRA-2.021, 5 Objekte", Element<TextBox>(tool, "textBoxBestand").Text);
			Assert.Equal("OKSTRA-2.021", tool.GewählteVersion.GibText(true));
			Assert.Equal("Fachbedeutungen NW 1.6", b.GibFblVersion().GibText());
			Fachobjekt abschnitt = b.Suche("A1");
			// hat_Strassenpunkt is never in the file; it is filled from the auf_Abschnitt_oder_Ast
			// references of P1 and P2.
			Assert.Equal(new[] { "P1", "P2" }, abschnitt.Gib("hat_Strassenpunkt").Gib<Fachobjekt, ArrayList>().Cast<Fachobjekt>().Select(p => p.Gib("InternId").GibText()));
			Assert.Equal("Hauptpruefung", b.Suche("PR1").Gib("Art_Pruefung").Gib<Fachobjekt>().Gib("Langtext").GibText());
			Assert.Equal(eKoordRefSys.ETRS89_UTM32, b.GibKoordRefSys());
			Assert.True(File.Exists(Path.Combine(ordner, "netz-laden.log")));
		}

		[Fact]
		public void CteGzLaden()
		{
			// The ".gz" file is decompressed while loading, and its log is named after the part
			// before ".cte.gz".
			Assert.Empty(Lade(Datei("knoten.cte.gz", Cte, true)));
			Datenbestand b = tool.Bestand;
			Assert.Equal("OKSTRA-1.014", b.GibVersion().GibText(true));
			Assert.Equal(3, b.GibAnzahl());
			Assert.True(File.Exists(Path.Combine(ordner, "knoten-laden.log")));
		}

		[Fact]
		public void MehrereBeständeInEinerDateiSchaltenMehrfachmodusEin()
		{
			// Wraps S1 in one Datenbestand element and the other four objects in a second, so the
			// reference from S1 to A1 crosses between data sets.
			string zwei = Xml.Replace("<okstra:Strasse gml:id=\"S1\">", "<okstra:Datenbestand><okstra:Strasse gml:id=\"S1\">")
				.Replace("<okstra:Abschnitt gml:id=\"A1\">", "</okstra:Datenbestand><okstra:Datenbestand><okstra:Abschnitt gml:id=\"A1\">")
				.Replace("</okstra:OKSTRA_Daten>", "</okstra:Datenbestand></okstra:OKSTRA_Daten>");
			Assert.False(tool.MultiBestand);
			// Every question asked during the load is answered No.
			List<string> meldungen = Lade(Datei("zwei.xml", zwei), t => DialogResult.No);
			Assert.True(tool.MultiBestand);
			Assert.Equal(2, tool.BestandListe.Count);
			// The current data set is the first one, holding only S1; the second holds the other 4
			// objects.
			Assert.Equal(1, tool.Bestand.GibAnzahl());
			Assert.Equal(4, ((Datenquelle)tool.BestandListe[1]).Bestand.GibAnzahl());
			// Die Relation der Straße zeigt in den anderen Datenbestand: das meldet das Laden.
			Assert.Contains(meldungen, m => m.Contains("Das Laden ist abgeschlossen, es gab Meldungen über Probleme."));
			Assert.Contains("A1", File.ReadAllText(Path.Combine(ordner, "zwei-laden.log")));
		}

		[Fact]
		public void AusgebenUndWiederLaden()
		{
			Lade(Datei("netz.xml", Xml));
			string vorher = Werte(tool.Bestand);
			// Runs three times: formats[i] is clicked and the output is saved under namen[i].
			// Before the third run, normalised output is switched on, which adds the concordance
			// question (answered Yes).
			string[] formate = { "XML Komprimiert...", "CTE-Format...", "XML-Format..." };
			string[] namen = { "aus.xml", "aus.cte", "normiert.xml" };
			for (int i = 0; i < 3; i++)
			{
				if (i == 2)
					Klicke("Einstellungen", "Ausgabe", "Normiert");
				using (Dialoge d = new Dialoge(t => DialogResult.Yes, null, Path.Combine(ordner, namen[i])))
				{
					Klicke("Datei", "Daten ausgeben...", formate[i]);
					Assert.Equal(i == 2 ? new[] { "Wollen Sie eine Konkordanz erstellen?" } : new string[0], d.Meldungen);
				}
			}
			// The compressed output gets ".gz" appended to the chosen name.
			Assert.True(File.Exists(Path.Combine(ordner, "aus.xml.gz")));
			string[] konkordanz = File.ReadAllLines(Path.Combine(ordner, "normiert.xml.konkordanz"));
			// The concordance maps section A1 to its normalised id, and the written file uses that
			// id.
			Assert.Contains("\"Abschnitt\";\"A1\";\"ID_00000001\"", konkordanz);
			Assert.Contains("gml:id=\"ID_00000001\"", File.ReadAllText(Path.Combine(ordner, "normiert.xml")));
			// Each written file is loaded back and must give the same Werte text as the original.
			foreach (string datei in new[] { "aus.xml.gz", "aus.cte", "normiert.xml" })
			{
				Assert.Empty(Lade(Path.Combine(ordner, datei)));
				Assert.Equal(vorher, Werte(tool.Bestand));
			}
		}

		[Fact]
		public void DatenAusgebenNimmtDasGewählteFormat()
		{
			Lade(Datei("netz.xml", Xml));
			// Two paths are queued: the first for the explicit CTE click, the second for the plain
			// "Daten ausgeben..." click, which must reuse the last chosen format.
			using (new Dialoge(null, null, Path.Combine(ordner, "erst.cte"), Path.Combine(ordner, "wieder.cte")))
			{
				Klicke("Datei", "Daten ausgeben...", "CTE-Format...");
				Klicke("Datei", "Daten ausgeben...");
			}
			Assert.StartsWith("OKSTRA-CTE OKSTRA 2.021", File.ReadAllText(Path.Combine(ordner, "wieder.cte")));
		}

		[Fact]
		public void PrüfsummeGutUndSchlecht()
		{
			Lade(Datei("netz.xml", Xml));
			string aus = Path.Combine(ordner, "aus.cte");
			using (new Dialoge(null, null, aus))
				Klicke("Datei", "Daten ausgeben...", "CTE-Format...");
			using (Dialoge d = new Dialoge(null, null, aus))
			{
				Klicke("Datei", "Prüfsumme...", "Datei...");
				Assert.StartsWith("Der Prüfsummenvergleich war erfolgreich.", d.Meldungen.Single());
			}
			// Changing content after it was written must make the checksum comparison fail.
			File.WriteAllText(aus, File.ReadAllText(aus).Replace("B 51", "B 52"));
			using (Dialoge d = new Dialoge(null, null, aus))
			{
				Klicke("Datei", "Prüfsumme...", "Datei...");
				Assert.StartsWith("Der Vergleich der Prüfsumme ist fehlgeschlagen.", d.Meldungen.Single());
			}
			// Without content, Datei returns the original netz.xml, which carries no checksum.
			using (Dialoge d = new Dialoge(null, null, Datei("netz.xml")))
			{
				Klicke("Datei", "Prüfsumme...", "Datei...");
				Assert.Contains("<keine Prüfsumme erkannt>", d.Meldungen.Single());
			}
		}

		/// <summary>Liest die Objektartliste, wenn sie aufgeht, und schließt sie mit Weiter.</summary>
		static Action<Form> Statistik(List<string> zeilen)
		{
			// Used as the Dialoge callback: it reads the name and count columns of every row, then
			// continues with Weiter.
			return f =>
			{
				foreach (ListViewItem i in f.Controls.Find("listViewObjektarten", true).OfType<ListView>().Single().Items)
					zeilen.Add(i.SubItems[0].Text + " " + i.SubItems[1].Text);
				f.Controls.Find("buttonWeiter", true).OfType<Button>().Single().PerformClick();
			};
		}

		[Fact]
		public void StatistikFürDateiUndDatenbestand()
		{
			var zeilen = new List<string>();
			using (new Dialoge(null, Statistik(zeilen), Datei("netz.xml", Xml)))
				Klicke("Bearbeiten", "Statistik...", "Datei...");
			// Counting from a file does not load that file into the window, so no data set is
			// current afterwards.
			Assert.Equal(new[] { "Abschnitt 1", "Pruefung 1", "Strasse 1", "Strassenpunkt 2" }, zeilen);
			Assert.Null(tool.Bestand);

			zeilen.Clear();
			// The data set variant loads the file first; its question is answered Yes before
			// counting.
			using (new Dialoge(t => DialogResult.Yes, Statistik(zeilen), Datei("knoten.cte", Cte)))
				Klicke("Bearbeiten", "Statistik...", "Datenbestand...");
			Assert.Equal(new[] { "Netzknoten 2", "Nullpunkt 1" }, zeilen);
		}

		[Fact]
		public void MehrereBeständeWechselnUndLeeren()
		{
			// Multi mode is switched on before loading, so the second load adds a data set instead
			// of replacing the first.
			Klicke("Einstellungen", "Mehrere Datenbestände");
			Lade(Datei("netz.xml", Xml));
			Lade(Datei("knoten.cte", Cte));
			ComboBox combo = Element<ComboBox>(tool, "comboBoxBestände");
			Assert.Equal(2, combo.Items.Count);
			Assert.Equal(3, tool.Bestand.GibAnzahl());
			// gewählt wie mit der Maus: Fenster sichtbar, Fokus in der Klappliste
			tool.Show();
			combo.Focus();
			// Picks the first entry without the "-->" prefix; the next assertion shows this is the
			// XML data set with 5 objects.
			combo.SelectedIndex = combo.Items.Cast<string>().ToList().FindIndex(s => !s.StartsWith("-->"));
			Assert.Equal(5, tool.Bestand.GibAnzahl());

			// Bestand auswählen: den anderen Datenbestand ankreuzen und Weiter
			using (new Dialoge(null, f =>
			{
				// Ticks every data set except the current one, so Weiter switches back to the CTE
				// data set with 3 objects.
				foreach (ListViewItem i in f.Controls.Find("listViewBestände", true).OfType<ListView>().Single().Items)
					i.Checked = ((Datenquelle)i.Tag).Bestand != tool.Bestand;
				f.Controls.Find("buttonWeiter", true).OfType<Button>().Single().PerformClick();
			}))
				Klicke("Bearbeiten", "Bestand auswählen...");
			Assert.Equal(3, tool.Bestand.GibAnzahl());

			Datenbestand weg = tool.Bestand;
			// Clearing empties the current data set, removes it from the list and makes the
			// remaining XML data set current.
			Klicke("Bearbeiten", "Datenbestand leeren");
			Assert.Equal(0, weg.GibAnzahl());
			Assert.Equal(5, tool.Bestand.GibAnzahl());
			Assert.Single(tool.BestandListe);

			// Datei > Beenden nach der Wahl in der Klappliste beendet das Programm
			Klicke("Datei", "Beenden");
			Assert.True(tool.IsDisposed);
		}

		/// <summary>Klickt auf Abbrechen, sobald das Hauptfenster den Ladevorgang meldet.</summary>
		class Abbrecher : Protokollant
		{
			/// <summary>
			/// Runs at most once: it is cleared before being invoked, so later matching messages of
			/// the same load do nothing.
			/// </summary>
			public Action Aktion;
			public override void Melde(int nummer, string text, eMeldTyp typ)
			{
				if (text.StartsWith("Lade Datenbestand aus Datei") && Aktion != null) { Action a = Aktion; Aktion = null; a(); }
			}
		}

		[Fact]
		public void AbbrechenBeendetDasLadenUndBeendenGibtFrei()
		{
			tool.Show();
			Lade(Datei("netz.xml", Xml));
			Datenbestand alt = tool.Bestand;
			// A CTE text with 500 nodes, so the load still has objects to read when its start
			// message triggers the stop.
			string groß = "OKSTRA-CTE OKSTRA 2.021\n" + string.Concat(Enumerable.Range(1, 500).Select(i => "OBJEKT Netzknoten K" + i + "\n  Kennung = " + i + "\n"));
			Abbrecher a = new Abbrecher { Aktion = () => Element<Button>(tool, "buttonStop").PerformClick() };
			// Registered for data messages, so Melde receives the load's start message.
			Umgebung.Registriere(a, eProtokollTyp.Daten);
			try
			{
				List<string> meldungen = Lade(Datei("gross.cte", groß), t => DialogResult.Yes);
				// The first box is the cancel question (answered Yes); the second reports the
				// cancellation.
				Assert.Equal("Wollen Sie den laufenden Vorgang abbrechen?", meldungen[0].Split('\n')[0]);
				Assert.Contains("abgebrochen", meldungen[1]);
			}
			finally { a.Vernichte(); }
			// A cancelled load leaves no current data set and empties the one that was loaded
			// before.
			Assert.Null(tool.Bestand);
			Assert.Equal(0, alt.GibAnzahl());

			// Reloads the netz.xml already in the folder, so that Beenden has data to free.
			Lade(Datei("netz.xml"));
			Klicke("Datei", "Beenden");
			// Beim Beenden werden Bestand und Bestandsliste freigegeben (die Daten selbst nur außerhalb des Schließens).
			Assert.True(tool.IsDisposed || !tool.Visible);
			Assert.Null(tool.Bestand);
			Assert.Empty(tool.BestandListe);
		}

		[Fact]
		public void KaputteDateienWarnen()
		{
			// Three inputs that load nothing: XML cut short by 20 characters, an unknown namespace
			// version, and a CTE text without its header line.
			Assert.Contains("nicht lesbar", Lade(Datei("kaputt.xml", Xml.Substring(0, Xml.Length - 20))).Single());
			Assert.Contains("konnte nicht interpretiert werden", Lade(Datei("fremd.xml", Xml.Replace("okstra/2.021", "okstra/9.999"))).Single());
			Assert.Contains("beginnt nicht mit", Lade(Datei("kaputt.cte", "OBJEKT Netzknoten K1\n")).Single());
			Assert.Null(tool.Bestand);

			// Inhalte, die nicht zum Modell passen: geladen wird der Rest, das Laden meldet die Probleme.
			// Art_Pruefung ist erweiterbar: der neue Wert X wird ein Eintrag des Datenbestands.
			string falsch = Xml.Replace("<okstra:Laenge>1250", "<okstra:Laenge>lang").Replace("okstra:Strassenpunkt", "okstra:Wegpunkt").Replace("<okstra:Art_Pruefung>H", "<okstra:Art_Pruefung>X");
			// The question after validation errors is answered No.
			List<string> meldungen = Lade(Datei("falsch.xml", falsch), t => DialogResult.No);
			Assert.Contains("Bei der Validierung des XML-Datenformats sind Fehler gemeldet worden.", meldungen.Single());
			// Of the 5 objects, P1 and P2 become unknown Wegpunkt elements and are dropped,
			// leaving 3; the new key entry X makes 4.
			Assert.Equal(4, tool.Bestand.GibAnzahl());
			string log = File.ReadAllText(Path.Combine(ordner, "falsch-laden.log"));
			Assert.Contains("Wegpunkt", log);
			Assert.Contains("Laenge", log);
			// X is an accepted extension, so it leaves nothing in the log.
			Assert.DoesNotContain("Art_Pruefung", log);
			// Das nächste, fehlerfreie Laden meldet nicht die Fehler des vorigen
			Assert.Empty(Lade(Datei("netz.xml", Xml)));
		}
	}
}
