/*
 * UI tests for the Navigator window, run against a small OKSTRA 1.014 data set that Öffne builds
 * in code and hands to a hidden main window. Modal windows would block the test thread, so
 * WinForms timers answer them: every message box is answered and its text collected in meldungen,
 * and the object-type list and the file dialogs are answered by handlers registered just before
 * the click that opens them. The controls are reached through their private fields with Feld and
 * driven by their protected methods with Rufe. Every test calls Öffne first. Dispose stops the
 * timers, closes the Navigator and shuts down the main window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Oklabi_NET;
using Xunit;
using static OKSTRAWerkzeug.Tests.Hilfen;

namespace OKSTRAWerkzeug.Tests
{
	/// <summary>
	/// Navigator (Bearbeiten > Navigieren...): Anzeige, Editieren und Kontextmenü auf einem im Code
	/// aufgebauten Datenbestand (OKSTRA 1.014), wie ihn das Laden einer Datei liefern würde.
	/// </summary>
	public class NavigatorTests : IDisposable
	{
		/// <summary>
		/// Filled with "Title Text" for each message box answered by the timer that Öffne
		/// registers.
		/// </summary>
		readonly List<string> meldungen = new List<string>();
		/// <summary>
		/// Every timer a test starts; all are disposed at the end so none keeps firing into the
		/// next test.
		/// </summary>
		readonly List<Timer> uhren = new List<Timer>();
		OKSTRAWerkzeug tool;
		Navigator nav;
		TreeView baum;
		ListView liste;
		Datenbestand b;
		/// <summary>
		/// The fixture objects: knoten and nullpunkt are related, artH is the key-table entry with
		/// Kennung H that pruefung refers to.
		/// </summary>
		Fachobjekt knoten, nullpunkt, abschnitt, pruefung, artH;

		public void Dispose()
		{
			// Order matters: timers first, then the Navigator, then the main window, which is null
			// if Öffne never ran.
			uhren.ForEach(u => u.Dispose());
			Navigator.SchließeNavigator(true);
			if (tool != null) { Beende(tool); tool.Dispose(); }
		}

		/// <summary>Hauptfenster wie im GUI-Programm mit Datenbestand, dann Bearbeiten > Navigieren...;
		/// die Objektartliste bedient auswahl (sonst alle Objektarten gewählt).</summary>
		void Öffne(Action<Form> auswahl = null, Action<Datenbestand> zusatz = null)
		{
			// Registered before anything else, so message boxes raised while the window and data
			// are set up are answered too.
			uhren.Add(Meldungen(meldungen));
			tool = new OKSTRAWerkzeug(false);
			b = Datenbestand.Erzeuge(Oklabi_NET.Version.Erzeuge(1, 14, 0));
			knoten = Neu(b, "Netzknoten", "Kennung", "K1", "Informationstext", "Info");
			// Setting in_Netzknoten also makes the Nullpunkt show under knoten's hat_Nullpunkt, as
			// the first test checks.
			nullpunkt = Neu(b, "Nullpunkt", "Kennung", "N1", "in_Netzknoten", knoten);
			abschnitt = Neu(b, "Abschnitt", "Kennung", "A1", "Laenge", 100);
			artH = Neu(b, "Art_Pruefung", "Kennung", "H", "Langtext", "Hauptpruefung");
			Neu(b, "Art_Pruefung", "Kennung", "E", "Langtext", "Einfache Pruefung");
			pruefung = Neu(b, "Pruefung", "Pruefdatum", Datum.Erzeuge(2020, 1, 2), "Art_Pruefung", artH);
			// Extra objects are added before the data set is handed to the window, so they appear
			// in the tree.
			if (zusatz != null) zusatz(b);
			tool.Bestand = b;
			tool.GewählteVersion = b.GibVersion();
			// The object-type list opens modally from the menu click below, so its answer must be
			// registered first; by default it selects all and goes on.
			Beantworte("Objektartliste", auswahl ?? (f => { Klicke(f, "Alle wählen"); Klicke(f, "Weiter"); }));
			Menü(tool.MainMenuStrip.Items, "Bearbeiten", "Navigieren...").PerformClick();
			// The instance only exists after the menu click has opened it.
			nav = Navigator.GibNavigator;
			baum = Feld<TreeView>(nav, "explorerDialogBaum");
			liste = Feld<ListView>(nav, "explorerDialogRegister");
		}

		/// <summary>
		/// Top-level node whose Tag is the object itself; First throws when the object is not
		/// listed.
		/// </summary>
		TreeNode Knoten(Fachobjekt f) { return baum.Nodes.Cast<TreeNode>().First(n => n.Tag == f); }
		/// <summary>
		/// Matches by suffix, so an empty text returns the first child.
		/// </summary>
		static TreeNode Kind(TreeNode k, string text) { return k.Nodes.Cast<TreeNode>().First(n => n.Text.EndsWith(text)); }
		/// <summary>
		/// One "name=value" string per row of the property list.
		/// </summary>
		string[] Zeilen() { return liste.Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text).ToArray(); }

		/// <summary>Doppelklick auf die Zeile der Eigenschaft in der Liste des Objektknotens.</summary>
		EditierFeld Editiere(TreeNode k, string eigenschaft)
		{
			// Selecting the node fills the list with the object's properties.
			baum.SelectedNode = k;
			liste.SelectedItems.Clear();
			// Rows may carry a "Type:" prefix, so only the part after the last ':' is compared.
			liste.Items.Cast<ListViewItem>().First(i => i.Text.Split(':').Last() == eigenschaft).Selected = true;
			liste.Focus();
			// OnDoubleClick is protected, so it is called through Rufe; it opens the edit field
			// for the selected row.
			Rufe(liste, "OnDoubleClick", EventArgs.Empty);
			// Null when the property has no edit field, as WertFalscherArtWirdAbgelehnt shows.
			return Feld<EditierFeld>(nav, "editBox");
		}

		/// <summary>
		/// Schließe is what writes the typed text back to the object; setting Text alone changes
		/// nothing.
		/// </summary>
		void Tippe(EditierFeld feld, string text) { Feld<TextBox>(feld, "textBox1").Text = text; feld.Schließe(); }

		/// <summary>Öffnet das Kontextmenü über dem fokussierten Baum oder der Liste; liefert die angebotenen Einträge.</summary>
		ToolStripItem[] Kontextmenü(Control fokus)
		{
			// Showing the menu runs its opening logic, which sets which entries are Available for
			// the focused control.
			fokus.Focus();
			ContextMenuStrip menü = Feld<ContextMenuStrip>(nav, "explorerDialogKontextMenü");
			menü.Show(fokus, System.Drawing.Point.Empty);
			return menü.Items.Cast<ToolStripItem>().Where(i => i.Available).ToArray();
		}

		static ToolStripItem Eintrag(ToolStripItem[] menü, string text) { return menü.Single(i => i.Text == text); }

		/// <summary>Beantwortet den nächsten modalen Dialog, dessen Titel so beginnt.</summary>
		void Beantworte(string titel, Action<Form> tu) { uhren.Add(Hilfen.Beantworte(x => x.Text.StartsWith(titel), tu)); }

		static T[] Steuerelemente<T>(Control c) where T : Control
		{
			// Searches the whole control tree, with each level's direct children listed before
			// those nested below them.
			return c.Controls.OfType<T>().Concat(c.Controls.Cast<Control>().SelectMany(x => Steuerelemente<T>(x))).ToArray();
		}

		static void Klicke(Form f, string knopf) { Steuerelemente<Button>(f).First(x => x.Text == knopf).PerformClick(); }

		[Fact]
		public void NavigierenZeigtObjekteWerteUndRelationen()
		{
			Öffne();
			Assert.True(Navigator.IstGeöffnet);
			// Six objects, fewer than one block of 25, so every object gets its own top-level
			// node.
			Assert.Equal(b.GibAnzahl(), baum.Nodes.Count);
			baum.SelectedNode = Knoten(knoten);
			Assert.Contains("Netzknoten:Kennung=K1", Zeilen());
			// A relation row shows the number of targets and their object type.
			Assert.Contains("Netzknoten:hat_Nullpunkt=1 Fachobjekt: Nullpunkt", Zeilen());
			TreeNode relation = Kind(Knoten(knoten), "hat_Nullpunkt");
			Assert.Same(nullpunkt, relation.Nodes[0].Tag);
			baum.SelectedNode = relation;
			Assert.Same(nullpunkt, liste.Items[0].Tag);
			baum.SelectedNode = Knoten(pruefung);
			Assert.Contains("Pruefung:Pruefdatum=2020-01-02", Zeilen());
		}

		[Fact]
		public void NavigierenMitObjektartfilter()
		{
			// Der Dialog Objektartliste fragt die Objektarten ab (vorgewählt ohne Schlüsseltabellen): nur Netzknoten bleibt gewählt.
			string[] vorgewählt = null;
			Öffne(f =>
			{
				vorgewählt = Steuerelemente<ListView>(f)[0].Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Text).ToArray();
				foreach (ListViewItem i in Steuerelemente<ListView>(f)[0].Items) i.Checked = i.Text == "Netzknoten";
				Klicke(f, "Weiter");
			});
			// Art_Pruefung is the key table that is left out of the preselection; only four types
			// are checked, in alphabetical order.
			Assert.Equal(new[] { "Abschnitt", "Netzknoten", "Nullpunkt", "Pruefung" }, vorgewählt);
			// Only the knoten remains in the tree.
			Assert.Equal(new[] { knoten }, baum.Nodes.Cast<TreeNode>().Select(n => n.Tag));
		}

		[Fact]
		public void WeitereElementeInBlöcken()
		{
			// 30 extra objects give 36 in all.
			Öffne(zusatz: d => { for (int i = 0; i < 30; i++) Neu(d, "Verwaltungsbezirk", "Bezeichnung", "B" + i); });
			// 25 Objekte je Block, dahinter der Platzhalter; seine Auswahl zeigt den Rest.
			Assert.Equal(26, baum.Nodes.Count);
			TreeNode platzhalter = baum.Nodes[25];
			Assert.StartsWith("... weitere", platzhalter.Text);
			baum.SelectedNode = platzhalter;
			// Selecting the placeholder lists all 36 objects and removes the placeholder.
			Assert.Equal(b.GibAnzahl(), baum.Nodes.Count);
			Assert.True(baum.Nodes.Cast<TreeNode>().All(n => n.Tag is Fachobjekt));
		}

		[Fact]
		public void NavigatoroptionenBauenDieAnzeigeNeu()
		{
			Öffne();
			Menü(tool.MainMenuStrip.Items, "Einstellungen", "Navigator", "Herkunft anzeigen").PerformClick();
			Menü(tool.MainMenuStrip.Items, "Einstellungen", "Navigator", "Leere Einträge in Liste zeigen").PerformClick();
			baum.SelectedNode = Knoten(knoten);
			// Before these options are toggled the same row reads "Netzknoten:Kennung=K1"; the
			// expected texts here are exact list entries.
			Assert.Contains("Kennung=K1", Zeilen());
			// The ID row appears even though its value is empty.
			Assert.Contains("ID=", Zeilen());
			Assert.Contains(Knoten(knoten).Nodes.Cast<TreeNode>(), n => n.Text == "hat_Nullpunkt");
		}

		[Fact]
		public void EditierterText_ZahlUndDatumErreichenDasFachobjekt()
		{
			Öffne();
			EditierFeld feld = Editiere(Knoten(knoten), "Informationstext");
			// A text property gets a Textfeld; the date below gets a Datumfeld.
			Assert.IsType<Textfeld>(feld);
			Tippe(feld, "neu");
			Assert.Equal("neu", knoten.Gib("Informationstext").Gib<string>());
			Tippe(Editiere(Knoten(knoten), "Kennung"), "K2");
			Assert.Equal("K2", knoten.Gib("Kennung").Gib<string>());
			Tippe(Editiere(Knoten(abschnitt), "Laenge"), "250");
			// The text "250" reaches the object as the integer 250.
			Assert.Equal(250, abschnitt.Gib("Laenge").Gib<int>());
			feld = Editiere(Knoten(pruefung), "Pruefdatum");
			Assert.IsType<Datumfeld>(feld);
			Feld<DateTimePicker>(feld, "dateTimePicker1").Value = new DateTime(2021, 3, 4);
			feld.Schließe();
			Datum d = pruefung.Gib("Pruefdatum").Gib<Datum>();
			Assert.Equal(new[] { 2021, 3, 4 }, new[] { d.Jahr(), d.Monat(), d.Tag() });
			Assert.Contains("Pruefung:Pruefdatum=2021-03-04", Zeilen());
		}

		[Fact]
		public void WertFalscherArtWirdAbgelehnt()
		{
			Öffne(zusatz: d => Neu(d, "Netzbezug", "Station", 1.5));
			// A non-numeric value for the integer Laenge is refused.
			Tippe(Editiere(Knoten(abschnitt), "Laenge"), "zehn");
			Assert.Equal(100, abschnitt.Gib("Laenge").Gib<int>());
			// The unchanged value is listed under the prefix Abschnitt_oder_Ast.
			Assert.Contains("Abschnitt_oder_Ast:Laenge=100", Zeilen());
			// Reelle Zahlen haben kein Editierfeld.
			Assert.Null(Editiere(baum.Nodes.Cast<TreeNode>().Last(), "Station"));
			Assert.Contains("Information Wert kann nicht editiert werden.", meldungen);
		}

		[Fact]
		public void SchlüsseltabelleInKlappbox()
		{
			Öffne();
			Klappbox feld = Assert.IsType<Klappbox>(Editiere(Knoten(artH), "Kennung"));
			ComboBox box = Feld<ComboBox>(feld, "comboBox1");
			// S is offered even though only H and E exist in the data set.
			Assert.Equal(new[] { "H", "E", "S" }, box.Items.Cast<string>());
			// E gibt es schon als Eintrag: abgelehnt mit Meldung.
			box.SelectedItem = "E";
			// Choosing E would duplicate an existing key, so the value stays H and a message is
			// shown.
			feld.Schließe();
			Assert.Equal("H", artH.Gib("Kennung").Gib<string>());
			Assert.Contains(meldungen, m => m.Contains("Schlüsselwert ist bereits vorhanden"));
			feld = (Klappbox)Editiere(Knoten(artH), "Kennung");
			Feld<ComboBox>(feld, "comboBox1").SelectedItem = "S";
			feld.Schließe();
			Assert.Equal("S", artH.Gib("Kennung").Gib<string>());
		}

		/// <summary>Neu... > Punkt oder Linie > Objektart, mit Eingabe im Koordinatendialog.</summary>
		void NeuesObjekt(string menü, string art, Action<Form> eingabe)
		{
			// Clears the selection before the context menu is opened, so Neu... offers the Punkt
			// and Linie entries; NeueRelation opens it with a relation row selected.
			baum.SelectedNode = null;
			ToolStripMenuItem neu = (ToolStripMenuItem)Eintrag(Kontextmenü(baum), "Neu...");
			ToolStripMenuItem punktOderLinie = neu.DropDownItems.Cast<ToolStripMenuItem>().Single(i => i.Text == menü && i.Available);
			punktOderLinie.ShowDropDown();
			// The coordinate dialog opens modally on the click below, so its answer is registered
			// first, matched by a title starting with Punkt or Linie.
			Beantworte(menü, eingabe);
			punktOderLinie.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == art).PerformClick();
		}

		static Fachobjekt Ziel(Fachobjekt f, string relation) { return f.Gib(relation).Gib<Fachobjekt>(); }

		[Fact]
		public void NeuerPunkt()
		{
			Öffne();
			NeuesObjekt("Punkt", "allgemeines_Punktobjekt", f =>
			{
				TextBox[] xyz = Steuerelemente<TextBox>(f);
				// The comma is accepted as decimal separator: "367000,5" is stored as 367000.5; z
				// stays empty.
				xyz[0].Text = "367000,5"; xyz[1].Text = "5611000";
				Klicke(f, "OK");
			});
			// After creation the new object is the selected tree node.
			Fachobjekt p = (Fachobjekt)baum.SelectedNode.Tag;
			Assert.Equal("allgemeines_Punktobjekt", p.GibObjektartname());
			Assert.Same(b, p.GibDatenbestand());
			Fachobjekt lage = Ziel(Ziel(p, "dargestellt_von_Punkt"), "hat_Lage");
			Assert.Equal(new[] { 367000.5, 5611000 }, lage.Gib("Koordinate").Gib<double, System.Collections.ArrayList>().Cast<double>());
		}

		[Fact]
		public void NeueLinie()
		{
			Öffne();
			NeuesObjekt("Linie", "allgemeines_Linienobjekt", f =>
			{
				Steuerelemente<TextBox>(f)[0].Text = "0 0\n10 0\n10 5";
				Klicke(f, "OK");
			});
			Fachobjekt l = (Fachobjekt)baum.SelectedNode.Tag;
			Assert.Equal("allgemeines_Linienobjekt", l.GibObjektartname());
			// Three points give two line elements.
			Assert.Equal(2, Ziel(l, "dargestellt_von_Linie").Gib("besteht_aus_Linienelementen").GibAnzahl());
		}

		[Fact]
		public void NeueFlächeMitLoch()
		{
			Öffne();
			// Kontextmenü mit Strg+Umschalt geöffnet: Neu... > Fläche mit Loch
			Menü(Feld<ContextMenuStrip>(nav, "explorerDialogKontextMenü").Items, "Neu...", "Fläche mit Loch").PerformClick();
			Fachobjekt f = (Fachobjekt)baum.SelectedNode.Tag;
			Assert.Equal("allgemeines_Flaechenobjekt", f.GibObjektartname());
			// The surface object holds two entries in dargestellt_von_Flaeche.
			Assert.Equal(2, f.Gib("dargestellt_von_Flaeche").GibAnzahl());
			Assert.DoesNotContain(meldungen, m => m.StartsWith("Warnung"));
		}

		[Fact]
		public void NeueRelation()
		{
			Öffne();
			baum.SelectedNode = Knoten(knoten);
			liste.Items.Cast<ListViewItem>().First(i => i.Text.EndsWith("hat_Nullpunkt")).Selected = true;
			ToolStripMenuItem neu = (ToolStripMenuItem)Eintrag(Kontextmenü(liste), "Neu...");
			ToolStripMenuItem relation = neu.DropDownItems.Cast<ToolStripMenuItem>().Single(i => i.Text == "Relation" && i.Available);
			relation.ShowDropDown();
			relation.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Nullpunkt").PerformClick();
			// The new Nullpunkt is added next to the existing one, so the relation now holds 2.
			Assert.Equal(2, knoten.Gib("hat_Nullpunkt").GibAnzahl());
			Fachobjekt neuer = knoten.Gib("hat_Nullpunkt").Gib<Fachobjekt, System.Collections.ArrayList>().Cast<Fachobjekt>().Single(x => x != nullpunkt);
			// The new object's back relation also points to knoten.
			Assert.Same(knoten, Ziel(neuer, "in_Netzknoten"));
			Assert.Contains("Netzknoten:hat_Nullpunkt=2 Fachobjekte: Nullpunkt", Zeilen());
		}

		[Fact]
		public void LöscheRelation()
		{
			Öffne();
			TreeNode relation = Kind(Knoten(knoten), "hat_Nullpunkt");
			baum.SelectedNode = relation;
			liste.Items[0].Selected = true;
			Eintrag(Kontextmenü(liste), "Lösche Relation").PerformClick();
			// Deleting the relation clears both sides.
			Assert.True(knoten.Gib("hat_Nullpunkt").IstUnbelegt());
			Assert.True(nullpunkt.Gib("in_Netzknoten").IstUnbelegt());
			// The relation node in the tree loses its child as well.
			Assert.Empty(relation.Nodes);
		}

		[Fact]
		public void LöscheObjekt()
		{
			Öffne();
			baum.SelectedNode = Knoten(nullpunkt);
			Eintrag(Kontextmenü(baum), "Lösche Objekt").PerformClick();
			// After deletion the object can no longer be found by its InternId.
			Assert.Null(b.Suche(nullpunkt.Gib("InternId").Gib<string>()));
			Assert.True(knoten.Gib("hat_Nullpunkt").IstUnbelegt());
			Assert.DoesNotContain(baum.Nodes.Cast<TreeNode>(), n => n.Text.StartsWith("Nullpunkt"));
			Assert.Empty(Kind(Knoten(knoten), "hat_Nullpunkt").Nodes);
		}

		[Fact]
		public void LöscheObjektUnterEinerRelation()
		{
			// das Objekt steht auch als eigener Knoten oben im Baum
			Öffne();
			// Deletes through the child under the relation instead of the top-level node; both
			// must disappear.
			baum.SelectedNode = Kind(Knoten(knoten), "hat_Nullpunkt").Nodes[0];
			Eintrag(Kontextmenü(baum), "Lösche Objekt").PerformClick();
			Assert.Null(b.Suche(nullpunkt.Gib("InternId").Gib<string>()));
			Assert.DoesNotContain(baum.Nodes.Cast<TreeNode>(), n => n.Text.StartsWith("Nullpunkt"));
		}

		[Fact]
		public void LöscheAttributwert()
		{
			Öffne();
			baum.SelectedNode = Knoten(knoten);
			liste.Items.Cast<ListViewItem>().First(i => i.Text.EndsWith("Informationstext")).Selected = true;
			Eintrag(Kontextmenü(liste), "Lösche Attributwert").PerformClick();
			Assert.True(knoten.Gib("Informationstext").IstUnbelegt());
			Assert.DoesNotContain(Zeilen(), z => z.Contains("Informationstext"));
		}

		[Fact]
		public void GeheDorthin()
		{
			Öffne();
			// Netzknoten > hat_Nullpunkt > Nullpunkt > in_Netzknoten führt zurück: grauer Verweisknoten.
			TreeNode np = Kind(Kind(Knoten(knoten), "hat_Nullpunkt"), "");
			baum.SelectedNode = np;
			TreeNode zurück = Kind(Kind(np, "in_Netzknoten"), "");
			// A node that leads back to an object already shown has a string Tag instead of the
			// object.
			Assert.IsType<string>(zurück.Tag);
			baum.SelectedNode = zurück;
			Eintrag(Kontextmenü(baum), "Gehe dorthin").PerformClick();
			// Gehe dorthin selects the object's top-level node.
			Assert.Same(Knoten(knoten), baum.SelectedNode);
		}

		[Fact]
		public void MarkiereUndEntferneMarkierung()
		{
			Öffne();
			baum.SelectedNode = Knoten(knoten);
			Eintrag(Kontextmenü(baum), "Markiere").PerformClick();
			baum.SelectedNode = Knoten(abschnitt);
			Eintrag(Kontextmenü(baum), "Markiere").PerformClick();
			// The status label counts the marked objects.
			Assert.Equal("2 Fachobjekte markiert...", Feld<Label>(nav, "explorerDialogStatusTextRechts").Text);
			baum.SelectedNode = Knoten(knoten);
			Eintrag(Kontextmenü(baum), "Entferne Markierung").PerformClick();
			Assert.Equal("1 Fachobjekt markiert...", Feld<Label>(nav, "explorerDialogStatusTextRechts").Text);
			Menü(nav.MainMenuStrip.Items, "Datei", "Markierung aufheben").PerformClick();
			// After Markierung aufheben the node's background is back to the window color and
			// Markiere is offered again.
			Assert.Equal(System.Drawing.SystemColors.Window, Knoten(abschnitt).BackColor);
			baum.SelectedNode = Knoten(abschnitt);
			Assert.Contains(Kontextmenü(baum), i => i.Text == "Markiere");
		}

		[Fact]
		public void EntladenGibtMarkierteObjekteMitAbhängigenAus()
		{
			// Bis zur Dateiauswahl: dort liegen der markierte Nullpunkt und sein Netzknoten im
			// Ausgabebestand; ohne gewählte Datei werden sie zurückgebucht.
			Öffne();
			baum.SelectedNode = Knoten(nullpunkt);
			Eintrag(Kontextmenü(baum), "Markiere").PerformClick();
			string status = null;
			bool ausgelagert = false;
			// Inspects the state while the save dialog is open, then closes it without choosing a
			// file.
			Beantworte("Speichern", f =>
			{
				status = Feld<Label>(nav, "explorerDialogStatusTextRechts").Text;
				// At that moment nullpunkt and its dependent knoten sit together in a data set
				// other than b.
				ausgelagert = nullpunkt.GibDatenbestand() != b && knoten.GibDatenbestand() == nullpunkt.GibDatenbestand();
				f.Close();
			});
			Menü(nav.MainMenuStrip.Items, "Datei", "Entladen").PerformClick();
			Assert.Equal("Entlade 2 Fachobjekte...", status);
			Assert.True(ausgelagert);
			Assert.Contains(meldungen, m => m.Contains("Keine Datei ausgewählt"));
			// Without a file both objects return to b.
			Assert.Same(b, nullpunkt.GibDatenbestand());
			Assert.Same(b, knoten.GibDatenbestand());
		}

		[Fact]
		public void EntladenSchreibtMarkierteObjekteAlsXml()
		{
			// Fixed path, deleted first so that a file left by an earlier run cannot make the test
			// pass.
			string datei = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "navigator-entladen.xml");
			System.IO.File.Delete(datei);
			Öffne();
			baum.SelectedNode = Knoten(nullpunkt);
			Eintrag(Kontextmenü(baum), "Markiere").PerformClick();
			// Dateiauswahl wie mit Klick auf Speichern
			Beantworte("Speichern", f => WähleDatei(f, datei));
			Menü(nav.MainMenuStrip.Items, "Datei", "Entladen").PerformClick();
			string xml = System.IO.File.ReadAllText(datei);
			Assert.Contains(nullpunkt.Gib("InternId").GibText(), xml);
			Assert.Contains(knoten.Gib("InternId").GibText(), xml);
			// The unmarked Abschnitt is not written.
			Assert.DoesNotContain(abschnitt.Gib("InternId").GibText(), xml);
			// After writing the file, the objects are back in b.
			Assert.Same(b, nullpunkt.GibDatenbestand());
		}

		[Fact]
		public void SpeichernUndBeendenBehältÄnderungen()
		{
			Öffne();
			Tippe(Editiere(Knoten(knoten), "Informationstext"), "neu");
			Menü(nav.MainMenuStrip.Items, "Datei", "Speichern und Beenden").PerformClick();
			Assert.False(Navigator.IstGeöffnet);
			// The edit survives closing; it is checked through a fresh lookup by InternId.
			Assert.Equal("neu", b.Suche(knoten.Gib("InternId").Gib<string>()).Gib("Informationstext").Gib<string>());
		}

		[Fact]
		public void InfoboxZeigtDenDatenbestand()
		{
			Öffne();
			tool.Show();
			tool.SetzeInfo("/tmp/netz.xml", ".xml");
			Button knopf = Feld<Button>(tool, "buttonInfoDropOut");
			// The first click opens the info box and the second one hides it again.
			knopf.PerformClick();
			ListView info = Feld<ListView>(tool, "listViewInfoBox");
			string[] zeilen = info.Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text).ToArray();
			Assert.Contains("Datei=/tmp/netz.xml", zeilen);
			// Version 1.14.0 is shown as OKSTRA-1.014.
			Assert.Contains("Version=OKSTRA-1.014", zeilen);
			Assert.Contains("Objekte=" + b.GibAnzahl(), zeilen);
			knopf.PerformClick();
			Assert.False(info.Visible);
		}
	}
}
