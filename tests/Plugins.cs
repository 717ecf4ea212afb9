/*
 * Runs each plugin by clicking its entry under Bearbeiten > Plugins... in a main window built by
 * Werkzeug. The fields are shared per test: meldungen receives message box texts, uhren holds
 * every answering timer, and ordner is a fresh temporary folder. tool is the window closed in
 * Dispose. Dialog handlers must be registered through Beantworte or WähleDatei before the click
 * that opens the dialog. antwort must be set before Werkzeug, because its value is passed on at
 * that call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
	/// Die Plugins aus OKSTRAPlugin (Korrekturen, Vergleiche, Verschmelzung, Suche, Nachbarstandards, Ausgabe,
	/// Gitterdatei), jeweils mit Klick auf ihren Menüeintrag im Hauptfenster auf einem dafür gebauten Datenbestand.
	/// Dialoge werden, sobald sie stehen, über ihre eigenen Elemente bedient.
	/// </summary>
	public class Plugins : IDisposable
	{
		/// <summary>
		/// Filled by the timer that Werkzeug registers; several tests compare it exactly, so
		/// unexpected messages make them fail.
		/// </summary>
		readonly List<string> meldungen = new List<string>();
		/// <summary>
		/// Every timer started by this test, disposed together in Dispose.
		/// </summary>
		readonly List<Timer> uhren = new List<Timer>();
		/// <summary>
		/// Read only when Werkzeug runs; changing it later has no effect on the already started
		/// timer.
		/// </summary>
		DialogResult antwort = DialogResult.OK;
		readonly string ordner = Path.Combine(Path.GetTempPath(), "plugins-" + Guid.NewGuid().ToString("N"));
		OKSTRAWerkzeug tool;

		/// <summary>
		/// xUnit creates one instance per test, so each test gets its own folder.
		/// </summary>
		public Plugins() { Directory.CreateDirectory(ordner); }

		/// <summary>
		/// Timers go first so that no dialog is answered while the window closes. The folder is
		/// deleted recursively at the end.
		/// </summary>
		public void Dispose()
		{
			uhren.ForEach(u => u.Dispose());
			Navigator.SchließeNavigator(true);
			if (tool != null) { Beende(tool); tool.Dispose(); }
			Directory.Delete(ordner, true);
		}

		/// <summary>Hauptfenster wie im GUI-Programm mit dem Datenbestand; Meldungsboxen beantwortet antwort.</summary>
		OKSTRAWerkzeug Werkzeug(Datenbestand b)
		{
			uhren.Add(Meldungen(meldungen, antwort));
			tool = new OKSTRAWerkzeug(false);
			if (b != null) tool.Bestand = b;
			return tool;
		}

		/// <summary>
		/// Defaults to version 2.21.
		/// </summary>
		static Datenbestand Bestand(Version v = null) { return Datenbestand.Erzeuge(v ?? Version.Erzeuge(2, 21, 0)); }

		/// <summary>
		/// Keeps enumeration order; the cast throws if the data set contains anything but
		/// Fachobjekte.
		/// </summary>
		static List<Fachobjekt> Objekte(Datenbestand b, string art)
		{
			var l = new List<Fachobjekt>();
			Enumerator e = b.GibEnumerator();
			while (e.MoveNext()) if (((Fachobjekt)e.Current).GibObjektartname() == art) l.Add((Fachobjekt)e.Current);
			return l;
		}


		/// <summary>Klickt Bearbeiten > Plugins... > pfad.</summary>
		void Klicke(params string[] pfad) { Menü(tool.MainMenuStrip.Items, new[] { "Bearbeiten", "Plugins..." }.Concat(pfad).ToArray()).PerformClick(); }

		/// <summary>Das Suchfeld in der Menüleiste.</summary>
		string Suchtext { set { tool.MainMenuStrip.Items.OfType<ToolStripTextBox>().Single().Text = value; } }

		/// <summary>Bedient den nächsten sichtbaren Dialog, auf den passt zutrifft (eigener Zeitgeber je Dialog).</summary>
		void Beantworte(Func<Form, bool> passt, Action<Form> tu) { uhren.Add(Hilfen.Beantworte(passt, tu)); }

		/// <summary>
		/// Matches the runtime type name only, without namespace.
		/// </summary>
		void Beantworte(string typ, Action<Form> tu) { Beantworte(f => f.GetType().Name == typ, tu); }

		/// <summary>Wählt im nächsten Datei-Dialog (Öffnen oder Speichern) die Datei, wie mit Klick auf Öffnen/Speichern.</summary>
		void WähleDatei(string pfad)
		{
			Beantworte("DialogForm", f => Hilfen.WähleDatei(f, pfad));
		}

		/// <summary>Setzt eine Einstellung für die Dauer von aktion (Plugins lesen sie beim Start des Fensters).</summary>
		static void MitEinstellung<T>(eEinstellung e, T wert, Action aktion)
		{
			// The old value is restored in finally even if aktion throws.
			T alt = Umgebung.GibEinstellung<T>(e);
			Umgebung.SetzeEinstellung(e, wert);
			try { aktion(); }
			finally { Umgebung.SetzeEinstellung(e, alt); }
		}

		[Fact]
		public void StationierungWirdUmgerechnet()
		{
			Datenbestand b = Bestand();
			// Worked trace: m -> km gives 1250 → 1.25 and 500 → 0.5. Factor 2,5 from the search
			// field gives 3.125 and 1.25. km -> m gives 3125 and 1250. Factor 0,5 gives 1562.5 and
			// 625.
			Fachobjekt p = Neu(b, "Strassenpunkt", "Station", 1250.0), ep = Neu(b, "Strassenelementpunkt", "Station", 500.0);
			Werkzeug(b);
			Klicke("Korrekturen", "Stationierung korrigieren", "m -> km");
			Assert.Equal(new[] { 1.25, 0.5 }, new[] { p.Gib("Station").Gib<double>(), ep.Gib("Station").Gib<double>() });
			Suchtext = "2,5";
			Klicke("Korrekturen", "Stationierung korrigieren", "Faktor");
			Assert.Equal(new[] { 3.125, 1.25 }, new[] { p.Gib("Station").Gib<double>(), ep.Gib("Station").Gib<double>() });
			Klicke("Korrekturen", "Stationierung korrigieren", "km -> m");
			Assert.Equal(new[] { 3125.0, 1250.0 }, new[] { p.Gib("Station").Gib<double>(), ep.Gib("Station").Gib<double>() });
			// auf einem deutsch eingestellten Rechner (Punkt als Tausendertrenner)
			System.Globalization.CultureInfo kultur = System.Threading.Thread.CurrentThread.CurrentCulture;
			// Under de-DE the result 1562.5 shows "0,5" was read as one half and not as 5 or 05.
			// The old culture is restored in finally.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			Suchtext = "0,5";
			try { Klicke("Korrekturen", "Stationierung korrigieren", "Faktor"); }
			finally { System.Threading.Thread.CurrentThread.CurrentCulture = kultur; }
			Assert.Equal(new[] { 1562.5, 625.0 }, new[] { p.Gib("Station").Gib<double>(), ep.Gib("Station").Gib<double>() });
		}

		[Fact]
		public void BlockWirdDefaultiert()
		{
			Datenbestand b = Bestand();
			Fachobjekt strasse = Neu(b, "Strasse", "Strassenbezeichnung", "B 1");
			Fachobjekt abschnitt = Neu(b, "Abschnitt", "Kennung", "A1", "zu_Strasse", strasse);
			Fachobjekt punkt = Neu(b, "Strassenpunkt", "Station", 10.0, "auf_Abschnitt_oder_Ast", abschnitt);
			// alt already belongs to the Strasse. The two Betriebskilometer in ohne have no block,
			// and mit points to alt.
			Fachobjekt alt = Neu(b, "Block", "Blocknummer", "12345678", "auf_Strasse", strasse);
			Fachobjekt[] ohne = { Neu(b, "Betriebskilometer", "Wert", 1.0, "bei_Strassenpunkt", punkt), Neu(b, "Betriebskilometer", "Wert", 2.0, "bei_Strassenpunkt", punkt) };
			Fachobjekt mit = Neu(b, "Betriebskilometer", "Wert", 3.0, "bei_Strassenpunkt", punkt, "in_Block", alt);
			Werkzeug(b);
			Klicke("Korrekturen", "Betriebskilometer korrigieren", "Block defaultieren");
			// Exactly one new Block is expected: number "00000000", on the same Strasse, assigned
			// to both objects without a block, while mit keeps alt. Hence 2 of 3 in the message.
			Fachobjekt block = Objekte(b, "Block").Single(x => x != alt);
			Assert.Equal("00000000", block.Gib("Blocknummer").GibText());
			Assert.Same(strasse, block.Gib("auf_Strasse").Gib<Fachobjekt>());
			Assert.All(ohne, x => Assert.Same(block, x.Gib("in_Block").Gib<Fachobjekt>()));
			Assert.Same(alt, mit.Gib("in_Block").Gib<Fachobjekt>());
			Assert.Contains("Information Korrektur der Blockzuordnung  für 2 (von 3) ausgeführt", meldungen);
		}

		[Fact]
		public void IDWirdAusInternIdErzeugt()
		{
			// IDMVU model data; the menu entry is only Available while zeigeTestmenue is true.
			Datenbestand b = Bestand(Version.Erzeuge(1, 0, 0, Fachmodell.Gib("IDMVU")));
			Fachobjekt leer = Neu(b, "GleisStrecke", "StationVon", 0.0), gesetzt = Neu(b, "GleisStrecke", "ID", "G7");
			MitEinstellung(eEinstellung.zeigeTestmenue, true, () =>
			{
				Werkzeug(b);
				Assert.True(Menü(tool.MainMenuStrip.Items, "Bearbeiten", "Plugins...", "Korrekturen", "Kennung korrigieren").Available);
				Klicke("Korrekturen", "Kennung korrigieren", "ID erzeugen (nur für IDMVU-Daten)");
			});
			// The object without ID gets its InternId as ID; the one with "G7" keeps it, hence 1
			// of 2.
			Assert.Equal(leer.Gib("InternId").GibText(), leer.Gib("ID").GibText());
			Assert.Equal("G7", gesetzt.Gib("ID").GibText());
			Assert.Contains("Information Korrektur der ID für 1 (von 2) ausgeführt", meldungen);
		}

		[Fact]
		public void OKSTRA_IDWirdGesetztUndGelöscht()
		{
			Datenbestand b = Bestand();
			Fachobjekt k = Neu(b, "Netzknoten", "Kennung", "K1"), s = Neu(b, "Strasse", "Strassenbezeichnung", "B 1", "OKSTRA_ID", "fest");
			Werkzeug(b);
			// setzen fills only the object without OKSTRA_ID, with a GUID text; löschen clears
			// both, including "fest". meldungen must hold exactly these two messages.
			Klicke("Korrekturen", "OKSTRA_ID", "setzen");
			Assert.True(Guid.TryParse(k.Gib("OKSTRA_ID").GibText(), out Guid g));
			Assert.Equal("fest", s.Gib("OKSTRA_ID").GibText());
			Klicke("Korrekturen", "OKSTRA_ID", "löschen");
			Assert.True(k.Gib("OKSTRA_ID").IstUnbelegt() && s.Gib("OKSTRA_ID").IstUnbelegt());
			Assert.Equal(new[] { "Information OKSTRA_ID für 1 Fachobjekte (von 2) gesetzt", "Information OKSTRA_ID für 2 Fachobjekte (von 2) gelöscht" }, meldungen);
		}

		[Fact]
		public void ProfilReduziertDenBestand()
		{
			Datenbestand b = Bestand();
			Fachobjekt k = Neu(b, "Netzknoten", "Kennung", "K1");
			Neu(b, "Verwaltungsbezirk", "Bezeichnung", "Kreis Süd");
			Neu(b, "Block", "Blocknummer", "1");
			MitEinstellung(eEinstellung.MenuPluginsNutzen, true, () =>
			{
				Werkzeug(b);
				WähleBeispielprofil(tool);
				// Of three objects only the Netzknoten remains, the same instance as before.
				Klicke("Korrekturen", "Datenbestand", "mit Profil reduzieren");
			});
			Assert.Equal(1, b.GibAnzahl());
			Assert.Same(k, Objekte(b, "Netzknoten").Single());
		}

		/// <summary>Zwei Datenbestände derselben Version in der Bestandsliste, der erste aktiv.</summary>
		void ZweiBestände(Datenbestand b1, Datenbestand b2)
		{
			// MultiBestand is set before the list, and b1 becomes the active data set. The handler
			// selects all data sets and continues when the selection dialog appears.
			Werkzeug(null);
			tool.MultiBestand = true;
			tool.BestandListe = new ArrayList { new Datenquelle(b1, "neu.xml"), new Datenquelle(b2, "alt.xml") };
			tool.Bestand = b1;
			// Bestandauswahl: beide Bestände ankreuzen, Weiter
			Beantworte("Bestandauswahl", f => { Element<Button>(f, "buttonAlle").PerformClick(); Element<Button>(f, "buttonWeiter").PerformClick(); });
		}

		[Fact]
		public void VergleichZeigtUnterschiedFürUnterschied()
		{
			// K1 has equal IDs in both, K2 differs, and K3 exists only in neu.
			Datenbestand neu = Bestand(), alt = Bestand();
			foreach (var w in new[] { Tuple.Create(neu, "K1", "1"), Tuple.Create(neu, "K2", "2"), Tuple.Create(neu, "K3", "3"), Tuple.Create(alt, "K1", "1"), Tuple.Create(alt, "K2", "9") })
				Neu(w.Item1, "Netzknoten", "Kennung", w.Item2, "ID", w.Item3);
			antwort = DialogResult.Yes; // "Wollen Sie das Resultat anschauen?" -> Ja
			ZweiBestände(neu, alt);
			Beantworte("Objektartliste", f =>
			{
				foreach (ListViewItem i in Element<ListView>(f, "listViewObjektarten").Items) i.Checked = true;
				Element<Button>(f, "buttonWeiter").PerformClick();
			});
			var protokoll = new List<string>();
			// Registered for the comparison only; Vernichte in finally ends the collection even if
			// the click throws.
			Protokollant sammler = new Sammler(protokoll);
			Umgebung.Registriere(sammler);
			try { Klicke("Vergleiche", "Datenbestände vergleichen"); }
			finally { sammler.Vernichte(); }
			// Expected protocol line: a space plus key padded right to 64 characters, a space,
			// count in neu padded left to 10, three spaces, count in alt padded left to 10, then
			// the result. For K3 the result is empty with counts 1 and 0.
			Func<string, int, int, string, string> zeile = (k, n1, n2, ergebnis) => (" " + k).PadRight(64) + " " + n1.ToString().PadLeft(10) + "   " + n2.ToString().PadLeft(10) + ergebnis;
			Assert.Contains(zeile("K1", 1, 1, " (gleich)"), protokoll);
			Assert.Contains(zeile("K2", 1, 1, " (verschieden)"), protokoll);
			Assert.Contains(zeile("K3", 1, 0, ""), protokoll);
			// The result window stays open after the click and is closed in finally. Its list
			// starts with a header row; the selection starts at K2, not at the equal K1, and
			// Weiter moves it to K3.
			Form resultat = Application.OpenForms.Cast<Form>().Single(f => f.Name == "Vergleichsresultat");
			try
			{
				ListView liste = Element<ListView>(resultat, "listViewVergleich");
				Func<string> gewählt = () => liste.SelectedItems.Cast<ListViewItem>().Single().Text;
				Assert.Equal(new[] { "Objektart Netzknoten", "K1", "K2", "K3" }, liste.Items.Cast<ListViewItem>().Select(i => i.Text));
				Assert.Equal("K2", gewählt());
				Element<Button>(resultat, "buttonWeiter").PerformClick();
				Assert.Equal("K3", gewählt());
			}
			finally { resultat.Close(); }
		}

		/// <summary>
		/// Keeps only the text of each message; number and type are dropped.
		/// </summary>
		sealed class Sammler : Protokollant
		{
			readonly List<string> zeilen;
			public Sammler(List<string> zeilen) { this.zeilen = zeilen; }
			public override void Melde(int nummer, string text, eMeldTyp typ) { zeilen.Add(text); }
		}

		[Fact]
		public void VerschmelzungVereinigtZweiBestände()
		{
			Datenbestand b1 = Bestand(), b2 = Bestand();
			Fachobjekt k1 = Neu(b1, "Netzknoten", "Kennung", "K1"), k2 = Neu(b2, "Netzknoten", "Kennung", "K2"), s = Neu(b2, "Strasse", "Strassenbezeichnung", "B 1");
			ZweiBestände(b1, b2);
			Klicke("Verschmelzung", "Datenbestände verschmelzen");
			// b1 must hold k1 and then the objects of b2 as the same instances, and it stays the
			// active data set.
			Assert.Equal(new[] { k1, k2, s }, Objekte(b1, "Netzknoten").Concat(Objekte(b1, "Strasse")));
			Assert.Same(b1, tool.Bestand);
		}

		/// <summary>Sucht mit dem Muster im Suchfeld; liefert die im Navigator gezeigten Objekte.</summary>
		List<object> Suche(string muster, string art)
		{
			Suchtext = muster;
			Klicke("Suche", "Objekt per Kennung finden", art);
			if (!Navigator.IstGeöffnet) return null;
			TreeView baum = Feld<TreeView>(Navigator.GibNavigator, "explorerDialogBaum");
			return baum.Nodes.Cast<TreeNode>().Select(n => n.Tag).ToList();
		}

		[Fact]
		public void SucheZeigtTrefferImNavigator()
		{
			Datenbestand b = Bestand();
			Fachobjekt a12 = Neu(b, "allgemeines_Punktobjekt", "Signatur", "A12"), b7 = Neu(b, "allgemeines_Punktobjekt", "Signatur", "B7"), a3 = Neu(b, "allgemeines_Punktobjekt", "Signatur", "A3");
			Neu(b, "Netzknoten", "Kennung", "A1");
			// Shown so that the width of the search field is laid out.
			Werkzeug(b).Show();
			// Das Suchfeld in der Menüleiste ist so breit, wie der Designer es anlegt
			Assert.Equal(116, tool.MainMenuStrip.Items.OfType<ToolStripTextBox>().Single().Width);
			// Positive search finds A12 and A3 but not the Netzknoten with Kennung A1. The
			// navigator is closed before the negative search, which yields B7 only.
			Assert.Equal(new object[] { a12, a3 }, Suche(@"^A\d+$", "positiv"));
			Navigator.SchließeNavigator(true);
			Assert.Equal(new object[] { b7 }, Suche(@"^A\d+$", "negativ"));
		}

		[Fact]
		public void UngültigesSuchmusterWirdGemeldet()
		{
			Datenbestand b = Bestand();
			Neu(b, "allgemeines_Punktobjekt", "Signatur", "A12");
			Werkzeug(b);
			// "A[1" is not a valid pattern; Suche may return null, so null counts as empty. The
			// message is checked by prefix because the exception text follows the line break.
			Assert.Empty(Suche("A[1", "positiv") ?? new List<object>());
			Assert.Contains(meldungen, m => m.StartsWith("Fehler Fehler bei Suche mit Muster A[1 Meldung lautet:\n"));
		}

		[Fact]
		public void IsybauObjekteWerdenVerknüpft()
		{
			// The first object names the file in different case and is expected to link to S_1.
			// The second names another file and links to nothing.
			string datei = Path.Combine(ordner, "Kanal.xml");
			File.WriteAllText(datei, "<Identifikation><Datenkollektive><Stammdatenkollektiv>" +
				"<AbwassertechnischeAnlage><Objektbezeichnung>S_1</Objektbezeichnung><Objektart>1</Objektart></AbwassertechnischeAnlage>" +
				"<AbwassertechnischeAnlage><Objektbezeichnung>H2</Objektbezeichnung><Objektart>2</Objektart></AbwassertechnischeAnlage>" +
				"</Stammdatenkollektiv></Datenkollektive></Identifikation>");
			Datenbestand b = Bestand();
			Fachobjekt p1 = Neu(b, "allgemeines_Punktobjekt", "Informationstext", "*KANAL.xml*S*1"), p2 = Neu(b, "allgemeines_Punktobjekt", "Informationstext", "*anderes.xml*H2");
			Werkzeug(b);
			WähleDatei(datei);
			Klicke("Nachbarstandards", "ISYBAU", "laden");
			// Both entries of the file are loaded into Fremdbestand.
			Assert.Equal(2, tool.Fremdbestand.GibAnzahl());
			// Datei > Daten ausgeben... > XML-Format... mit "Fremddaten verpacken": S_1 steht beim verknüpften Objekt, H2 (andere Datei) nirgends
			string aus = Path.Combine(ordner, "aus.xml");
			// The save dialog handler is registered before the menu click, and the packing setting
			// is restored afterwards.
			MitEinstellung(eEinstellung.fremdDatenVerpacken, true, () => { WähleDatei(aus); Menü(tool.MainMenuStrip.Items, "Datei", "Daten ausgeben...", "XML-Format...").PerformClick(); });
			string xml = File.ReadAllText(aus);
			Assert.Contains("*KANAL.xml*S*1</okstra:Informationstext>\n    <Fremdobjekt Art=\"AbwassertechnischeAnlage\">\n      <Objektbezeichnung>S_1</Objektbezeichnung>\n      <Objektart>1</Objektart>", xml);
			// Exactly one Fremdobjekt may appear in the whole output.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(xml, "<Fremdobjekt"));
			Assert.Empty(meldungen);
		}

		[Fact]
		public void ProfilWirdAlsTextAusgegeben()
		{
			string datei = Path.Combine(ordner, "profil.txt");
			Werkzeug(null);
			WähleBeispielprofil(tool);
			WähleDatei(datei);
			Klicke("Ausgabe", "Profil ausgeben", "Text (Text)");
			// Read with the system default encoding; the first line names profile and version.
			string[] text = File.ReadAllLines(datei, System.Text.Encoding.Default);
			Assert.Equal("Profil: Beispielprofil Version: OKSTRA-2.021", text[0]);
			Assert.Contains(text, z => z.Contains("Netzknoten"));
			Assert.DoesNotContain(text, z => z.Contains("Verwaltungsbezirk"));
		}

		[Fact]
		public void GitterdateiWirdInDerEinstellungGehalten()
		{
			// An empty .gsb file is enough for selection, and GridFiles starts empty so only the
			// two new pairs are stored.
			string gsb = Path.Combine(ordner, "BETA2007.gsb");
			File.WriteAllText(gsb, "");
			string quelle = null, ziel = null;
			MitEinstellung(eEinstellung.GridFiles, "", () =>
			{
				Werkzeug(null);
				Beantworte("Gitterdatei", f =>
				{
					ComboBox q = Element<ComboBox>(f, "comboBoxQuelle"), z = Element<ComboBox>(f, "comboBoxZiel");
					// First pair: source index 1, target index 2; the second pair below swaps
					// them.
					q.SelectedIndex = 1; z.SelectedIndex = 2;
					quelle = (string)q.SelectedItem; ziel = (string)z.SelectedItem;
					WähleDatei(gsb);
					Element<Button>(f, "buttonWahl").PerformClick();
					// ein zweites Paar: beide werden gespeichert, durch "&" getrennt
					q.SelectedIndex = 2; z.SelectedIndex = 1;
					WähleDatei(gsb);
					Element<Button>(f, "buttonWahl").PerformClick();
					Element<Button>(f, "buttonSchließen").PerformClick();
				});
				Menü(tool.MainMenuStrip.Items, "Einstellungen", "Koordinatensystem", "Gitterdatei...").PerformClick();
				// Expected shape "source@target@path&source@target@path": two pairs, three parts
				// each. The pair whose source text equals quelle must have target ziel and the
				// .gsb path.
				string[] paare = Umgebung.GibEinstellung<string>(eEinstellung.GridFiles).Split('&');
				Assert.Equal(2, paare.Length);
				Assert.All(paare, paar => Assert.Equal(3, paar.Split('@').Length));
				string[] teile = paare.Select(paar => paar.Split('@')).Single(t => Umgebung.GibTextZuWert(eAufzaehlungen.Koord_Ref_Sys, int.Parse(t[0])) == quelle);
				Assert.Equal(ziel, Umgebung.GibTextZuWert(eAufzaehlungen.Koord_Ref_Sys, int.Parse(teile[1])));
				Assert.Equal(gsb, teile[2]);
			});
		}
	}
}
