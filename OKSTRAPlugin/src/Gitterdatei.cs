/*
 * Lets the user assign an ordered list of .gsb grid files to each pair of source and target
 * coordinate reference systems, and keeps these lists in the GridFiles setting. The setting holds
 * entries of the form "sourcecode@targetcode@file" joined by "&". InitExisting parses it into
 * mapGrid, whose keys are display texts "Quelle : Ziel" and whose values are comma-joined file
 * lists; Speichere writes mapGrid back in the same format. The three combo boxes and the list view
 * update each other through handlers that share the inEvent flag, so a selection set in code does
 * not start further updates. FuehreAus reads the host parameters and opens the dialog for the
 * "Gitterdatei..." operation; with Ctrl+Shift held it writes a table comparing point coordinates
 * transformed with and without the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Text;

using OKSTRAW = OKSTRAWerkzeug;

namespace OKSTRAPlugin
{
	public class Gitterdatei : OKSTRAW::NavigatorForm, IPlugin
	{

		// Zugriff auf OKSTRAWerkzeug-Funktionalität
		OKSTRAW::OKSTRAWerkzeug tool = null;

		Panel panelOben;
		Panel panelUnten;

		// Allgemeine Buttons
		Button buttonDown;
		Button buttonUp;
		Button buttonSchließen;
		Button buttonWahl;

		Panel panelLinks;
		Label labelZiel;
		Label labelQuelle;
		Button buttonCancel;
		Label labelExisting;
		ComboBox comboBoxZiel;
		ComboBox comboBoxQuelle;
		ComboBox comboBoxExisting;

		Button buttonEntfernen;
		ListView listViewGrid;
		ColumnHeader columnHeader1;

		bool anzeige = false;
		bool sichtbarkeit = true;
		object[] parameter = null;
		object[] ergebnis = null;

		/// <summary>
		/// Maps the display text of each supported reference system to its enum value;
		/// InitSrsAuswahl fills it once, and Speichere uses it to turn key texts back into integer
		/// codes.
		/// </summary>
		SortedDictionary<string, Oklabi_NET.eKoordRefSys> mapSrs = new SortedDictionary<string, Oklabi_NET.eKoordRefSys>();
		/// <summary>
		/// Key is source text + pattern + target text; the value is comma-separated file paths in
		/// list-view order.
		/// </summary>
		SortedDictionary<string, string> mapGrid = new SortedDictionary<string, string>();

		string pattern = " : ";

		/// <summary>
		/// Set while a selection is changed in code, so the SelectedIndexChanged handlers skip
		/// their updates of the other combo boxes.
		/// </summary>
		bool inEvent = false;

		public Gitterdatei()
		{
			InitializeComponent();

			InitSrsAuswahl();
		}

		/// <summary>
		/// Initialisiert alle Koordinatenreferenzsysteme, für die es eine Transformation gibt
		/// </summary>
		private void InitSrsAuswahl()
		{
			Array srs = Enum.GetValues(typeof(Oklabi_NET.eKoordRefSys));
			Oklabi_NET.Transformierer transformierer = Oklabi_NET.Umgebung.GibTransformierer();
			int i = 0;
			// Index 0 of both combos is a blank entry; the handlers treat SelectedIndex 0 as
			// "nothing chosen".
			comboBoxQuelle.Items.Add(" ");
			comboBoxZiel.Items.Add(" ");
			while (i < srs.Length)
			{
				Oklabi_NET.eKoordRefSys t = (Oklabi_NET.eKoordRefSys) srs.GetValue(i);
				bool unterstützt = false;
				if (transformierer.IstUnterstuetzt(t))
				{
					string n = Oklabi_NET.Umgebung.GibTextZuWert(Oklabi_NET.eAufzaehlungen.Koord_Ref_Sys, (int) t);
					// Several enum values can share one text; only the first is added, so
					// mapSrs.Add never receives a duplicate key.
					foreach(Object o in comboBoxQuelle.Items)
					{
						if (Object.Equals(n, o))
						{
							unterstützt = true;
							break;
						}
					}
					if (!unterstützt)
					{
						comboBoxQuelle.Items.Add(n);
						comboBoxZiel.Items.Add(n);
						mapSrs.Add(n, t);
					}
				}
				++i;
			}
		}

		/// <summary>
		/// Initialisiert die Auswahl der bereits verwendeten Transformationen durch das Lesen
		/// der aus der ini-Datei bekannten Transformationen
		/// </summary>
		private void InitExisting()
		{
			string gitter = Oklabi_NET.Umgebung.GibEinstellung<string>(Oklabi_NET.eEinstellung.GridFiles);
			mapGrid.Clear();
			comboBoxExisting.Items.Clear();
			comboBoxExisting.Items.Add(" ");
			string[] grids = gitter.Split("&".ToCharArray());
			foreach (string g in grids)
			{
				string[] teile = g.Split("@".ToCharArray());
				// Entries that do not split into exactly three parts are skipped, and an entry
				// whose code fails to parse is dropped by the empty catch.
				if (teile.Length == 3)
				{
					try
					{
						string sQuelle = Oklabi_NET.Umgebung.GibTextZuWert(Oklabi_NET.eAufzaehlungen.Koord_Ref_Sys, int.Parse(teile[0]));
						string sZiel = Oklabi_NET.Umgebung.GibTextZuWert(Oklabi_NET.eAufzaehlungen.Koord_Ref_Sys, int.Parse(teile[1]));
						if (mapGrid.ContainsKey(sQuelle + pattern + sZiel))
							mapGrid[sQuelle + pattern + sZiel] += "," + teile[2];
						else
						{
							comboBoxExisting.Items.Add(sQuelle + pattern + sZiel);
							mapGrid.Add(sQuelle + pattern + sZiel, teile[2]);
						}
					}
					catch(Exception ex)
					{
						string sEx = ex.Message;
					}
				}
			}
			// Items were just cleared, so selecting index 0 fires the existing-selection handler
			// with inEvent false; this empties the list and resets both system combos to blank.
			comboBoxExisting.SelectedIndex = 0;
		}

		/// <summary>
		/// Wählt die als Kombination von Quelle und Ziel angegebenen Gitterdateien aus
		/// </summary>
		private void buttonWahl_Click(object sender, EventArgs e)
		{
			// Both systems must be chosen; the new file is appended to the end of the pair's
			// existing list.
			if ((comboBoxQuelle.SelectedItem as string).Trim().Length > 0 && (comboBoxZiel.SelectedItem as string).Trim().Length > 0)
			{
				if (tool != null)
				{
					string filter = "Gitterdateien (*.gsb)|*.gsb";
					string datei = tool.WähleDateiAus(" (Gitterdatei)", filter, "", false);
					// A null or blank result means no file was chosen, and then nothing changes.
					if (datei != null && datei.Trim().Length > 0)
					{
						string sSchlüssel = (comboBoxQuelle.SelectedItem as string) + pattern + (comboBoxZiel.SelectedItem as string);
						if (mapGrid.ContainsKey(sSchlüssel))
						{
							mapGrid[sSchlüssel] += "," + datei;
						}
						else
							mapGrid.Add(sSchlüssel, datei);
						try
						{
							// With inEvent set, selecting the key in comboBoxExisting reloads the
							// list view from mapGrid but leaves the two system combos as they are.
							inEvent = true;
							if (!comboBoxExisting.Items.Contains(sSchlüssel))
							{
								comboBoxExisting.Items.Add(sSchlüssel);
								comboBoxExisting.SelectedItem = sSchlüssel;
							}
							else
							{
								// Selecting an item that is already selected raises no event, so
								// the handler is called directly to rebuild the list from the
								// updated mapGrid.
								comboBoxExisting_SelectedIndexChanged(sender, e);
							}
						}
						finally
						{
							inEvent = false;
						}
						// Rewrites mapGrid from the list-view texts, so paths under the install
						// directory are stored in the shortened form shown there.
						updateGrid();
						base.Geändert = true;
					}
				}
			}
		}

		/// <summary>
		/// Entfernt die in den Kombinationsfeldern Quelle und Ziel angegebene Kombination
		/// und bereits definierte Gitterdateien aus der Vorschlagsliste
		/// </summary>
		private void buttonEntfernen_Click(object sender, EventArgs e)
		{
			if ((comboBoxQuelle.SelectedItem as string).Trim().Length > 0 && (comboBoxZiel.SelectedItem as string).Trim().Length > 0)
			{
				// Each pass deselects and removes the first selected item, until none is left;
				// updateGrid then drops the key if the list is empty.
				while (listViewGrid.SelectedItems.Count > 0)
				{
					ListViewItem li = listViewGrid.SelectedItems[0];
					li.Selected = false;
					listViewGrid.Items.Remove(li);
					base.Geändert = true;
				}
				updateGrid();
			}
		}

		/// <summary>
		/// Verschiebt die selektierte Datei in der Liste um eine Stelle nach oben
		/// </summary>
		private void buttonUp_Click(object sender, EventArgs e)
		{
			if (listViewGrid.SelectedItems.Count == 1)
			{
				ListViewItem li = listViewGrid.SelectedItems[0];
				int i = li.Index;
				if (i > 0)
				{
					// MultiSelect is off, so this moves a single item; it is reinserted one slot
					// higher, reselected, and the new order is written back by updateGrid.
					li.Remove();
					listViewGrid.Items.Insert(i - 1, li);
					listViewGrid.Items[i - 1].Selected = true;
					updateGrid();
					base.Geändert = true;
				}
			}
		}

		/// <summary>
		/// Verschiebt die selektierte Datei in der Liste um eine Stelle nach unten
		/// </summary>
		private void buttonDown_Click(object sender, EventArgs e)
		{
			if (listViewGrid.SelectedItems.Count == 1)
			{
				ListViewItem li = listViewGrid.SelectedItems[0];
				int i = li.Index;
				// Counts are taken before removal. Example: with 4 items and i=1, the item is
				// removed and reinserted at 2. With i=2 (Count-2) it is appended by the branch
				// below, and the last item does not move.
				if (i < listViewGrid.Items.Count - 2)
				{
					li.Remove();
					listViewGrid.Items.Insert(i + 1, li);
					listViewGrid.Items[i + 1].Selected = true;
					updateGrid();
					base.Geändert = true;
				}
				else if (i == listViewGrid.Items.Count - 2)
				{
					li.Remove();
					listViewGrid.Items.Add(li);
					listViewGrid.Items[listViewGrid.Items.Count - 1].Selected = true;
					updateGrid();
					base.Geändert = true;
				}
			}
		}

		/// <summary>
		/// Aktualisiert die Reihenfolge der Gitterdateien
		/// </summary>
		private void updateGrid()
		{
			// Copies the list-view order into mapGrid for the current pair. An empty list removes
			// the pair from mapGrid and from comboBoxExisting, and selects the blank entry.
			if ((comboBoxQuelle.SelectedItem as string).Trim().Length > 0 && (comboBoxZiel.SelectedItem as string).Trim().Length > 0)
			{
				string sSchlüssel = (comboBoxQuelle.SelectedItem as string) + pattern + (comboBoxZiel.SelectedItem as string);
				if (listViewGrid.Items.Count > 0)
				{
					string grids = "";
					string trenner = "";
					foreach (ListViewItem li in listViewGrid.Items)
					{
						grids = grids + trenner + li.SubItems[0].Text;
						trenner = ",";
					}
					if (mapGrid.ContainsKey(sSchlüssel))
						mapGrid[sSchlüssel] = grids;
					else
						mapGrid.Add(sSchlüssel, grids);
				}
				else
				{
					if (mapGrid.ContainsKey(sSchlüssel))
						mapGrid.Remove(sSchlüssel);
					if (comboBoxExisting.Items.Contains(sSchlüssel))
						comboBoxExisting.Items.Remove(sSchlüssel);

					try
					{
						inEvent = true;
						// inEvent keeps the existing-selection handler from clearing the source
						// and target combos the user just set.
						comboBoxExisting.SelectedIndex = 0;
					}
					finally
					{
						inEvent = false;
					}
				}
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// BrichAb and Schließe come from the base form and run only while it is not yet
			// closed.
			if (!base.Geschlossen)
				BrichAb(sender, e);
		}

		private void buttonSchließen_Click(object sender, EventArgs e)
		{
			if (!base.Geschlossen)
				Schließe(sender, e);
		}

		private void comboBoxQuelle_SelectedIndexChanged(object sender, EventArgs e)
		{
			// On a user change the known-pair selection is blanked first; if the new pair has
			// files, it is selected again so that the list view shows them.
			if (!inEvent)
			{
				try
				{
					inEvent = true;
					comboBoxExisting.SelectedIndex = 0;
				}
				finally
				{
					inEvent = false;
				}

				string sSchlüssel = (comboBoxQuelle.SelectedItem as string) + pattern + (comboBoxZiel.SelectedItem as string);
				if (mapGrid.ContainsKey(sSchlüssel))
				{
					try
					{
						inEvent = true;
						comboBoxExisting.SelectedItem = sSchlüssel;
					}
					finally
					{
						inEvent = false;
					}
				}
			}
			// Enabled only when both combos are past the blank entry at index 0.
			buttonWahl.Enabled = comboBoxQuelle.SelectedIndex > 0 && comboBoxZiel.SelectedIndex > 0;
		}

		private void comboBoxZiel_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same steps as the source handler, started from the target combo.
			if (!inEvent)
			{
				try
				{
					inEvent = true;
					comboBoxExisting.SelectedIndex = 0;
				}
				finally
				{
					inEvent = false;
				}

				string sSchlüssel = (comboBoxQuelle.SelectedItem as string) + pattern + (comboBoxZiel.SelectedItem as string);
				if (mapGrid.ContainsKey(sSchlüssel))
				{
					try
					{
						inEvent = true;
						comboBoxExisting.SelectedItem = sSchlüssel;
					}
					finally
					{
						inEvent = false;
					}
				}
			}
			buttonWahl.Enabled = comboBoxQuelle.SelectedIndex > 0 && comboBoxZiel.SelectedIndex > 0;
		}

		private void comboBoxExisting_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The list is always cleared first; Up and Down stay off until
			// listViewGrid_SelectedIndexChanged enables them.
			listViewGrid.Items.Clear();
			buttonUp.Enabled = false;
			buttonDown.Enabled = false;

			// A choice made by the user blanks both system combos (their handlers skip this under
			// inEvent); they are set from the key further down.
			if (!inEvent)
			{
				try
				{
					inEvent = true;
					comboBoxQuelle.SelectedIndex = 0;
					comboBoxZiel.SelectedIndex = 0;
				}
				finally
				{
					inEvent = false;
				}
			}

			string item = comboBoxExisting.SelectedItem as string;
			if (mapGrid.ContainsKey(item))
			{
				// A trailing backslash is ensured so the prefix test matches whole folders.
				// Example: install directory D\ and file D\grid\a.gsb are shown as grid\a.gsb.
				string sInstall = Oklabi_NET.Umgebung.GibEinstellung<string>(Oklabi_NET.eEinstellung.InstallDirOKSTRA);
				if (! sInstall.EndsWith("\\"))
					sInstall += "\\";
				string grids = mapGrid[item];
				string[] asString = grids.Split(",".ToCharArray());
				foreach (string g in asString)
				{
					string li;
					if (g.StartsWith(sInstall))
						li = g.Substring(sInstall.Length);
					else
						li = g;
					ListViewItem lvi = new ListViewItem(new string[] { li });
					listViewGrid.Items.Add(lvi);
				}
				if (! inEvent)
				{
					// The key is split at the first pattern; trenner > 0 requires a non-empty
					// source text.
					int trenner = item.IndexOf(pattern);
					if (trenner > 0)
					{
						try
						{
							inEvent = true;
							comboBoxQuelle.SelectedItem = item.Substring(0, trenner);
							comboBoxZiel.SelectedItem = item.Substring(trenner + pattern.Length);
						}
						finally
						{
							inEvent = false;
						}
					}
				}
			}
		}

		private void listViewGrid_SelectedIndexChanged(object sender, EventArgs e)
		{
			buttonEntfernen.Enabled = listViewGrid.SelectedItems.Count > 0;
			buttonUp.Enabled = listViewGrid.SelectedItems.Count == 1 && listViewGrid.SelectedItems[0].Index > 0;
			// Down is allowed up to index Count-2, matching the two moving cases in
			// buttonDown_Click.
			buttonDown.Enabled = listViewGrid.SelectedItems.Count == 1 && listViewGrid.SelectedItems[0].Index <= listViewGrid.Items.Count - 2;
		}

		/// <summary>
		/// Speichert die aktuell definierten Gitterdateien
		/// </summary>
		protected override void Speichere(object o, EventArgs a)
		{
			// Only writes when something changed; the setting is cleared and then rebuilt from
			// mapGrid.
			if (base.Geändert)
			{
				Oklabi_NET.Umgebung.SetzeEinstellung<string>(Oklabi_NET.eEinstellung.GridFiles, "");
				SortedDictionary<string, string>.Enumerator i = mapGrid.GetEnumerator();
				string speicherung = "";
				string trenner = "";
				while (i.MoveNext())
				{
					string t = i.Current.Key;
					string grids = i.Current.Value;
					int iTrenner = t.IndexOf(pattern);
					if (iTrenner > 0)
					{
						string t1 = t.Substring(0, iTrenner);
						string t2 = t.Substring(iTrenner + pattern.Length);
						// Pairs whose texts are not in mapSrs are left out of the saved setting.
						if (mapSrs.ContainsKey(t1) && mapSrs.ContainsKey(t2))
						{
							string[] asGrids = grids.Split(",".ToCharArray());
							foreach (string s in asGrids)
							{
								// Each file gets its own entry. Example: key "A : B" with "f1,f2",
								// where A maps to 1 and B to 2, gives "1@2@f1&1@2@f2".
								speicherung = speicherung + trenner + ((int)mapSrs[t1]).ToString() + "@" + ((int)mapSrs[t2]).ToString() + "@" + s;
								trenner = "&";
							}
						}
					}
				}
				Oklabi_NET.Umgebung.SetzeEinstellung<string>(Oklabi_NET.eEinstellung.GridFiles, speicherung);
			}
			// The base save runs in every case, whether or not the grid setting was written.
			base.Speichere(o, a);
		}

		#region IPlugin member

		public ArrayList FuehreAus(Oklabi_NET.Datenbestand bestand, 
									string[] parms, 
									Oklabi_NET.Fortschrittswaechter progress, 
									Oklabi_NET.Abbruchsignal cancel)
		{
			ArrayList meldungen = new ArrayList();

			// The first parameter names the operation; without parameters it is empty and no
			// dialog opens.
			string operation = (parms != null && parms.Length > 0 ? parms[0] : "");

			// Parameter slot 1 replaces the passed data set; slot 2 is used only if none is set
			// yet. The type must match exactly.
			if (Parameter != null && Parameter.Length > 1 && Parameter[1] != null && 
				Parameter[1].GetType() == typeof(Oklabi_NET.Datenbestand))
				bestand = (Oklabi_NET.Datenbestand) Parameter[1];
			if (bestand == null && Parameter != null && Parameter.Length > 2 && Parameter[2] != null && 
				Parameter[2].GetType() == typeof(Oklabi_NET.Datenbestand))
				bestand = (Oklabi_NET.Datenbestand) Parameter[2];

			Oklabi_NET.Profil profil = null;
			if (Parameter != null && Parameter.Length > 3 && Parameter[3] != null &&
				Parameter[3].GetType() == typeof(Oklabi_NET.Profil))
				profil = (Oklabi_NET.Profil)Parameter[3];

			// Optionalen Übergabeparameter für OKSTRAWerkzeug beachten
			tool = null;
			if (Parameter != null && Parameter.Length > 4 && Parameter[4] != null &&
				Parameter[4].GetType() == typeof(OKSTRAW::OKSTRAWerkzeug))
				tool = (OKSTRAW::OKSTRAWerkzeug) Parameter[4];

			// Flags are reset and the known pairs reloaded before the modal dialog is shown.
			if (operation.Equals("Gitterdatei..."))
			{
				base.Abgebrochen = false;
				base.Geschlossen = false;
				InitExisting();
				ShowDialog();
			}
			Keys ctrl_shift = Keys.Shift | Keys.Control;
			// Checked after any dialog closes; only the exact Ctrl+Shift combination starts the
			// test output.
			if (Control.ModifierKeys == ctrl_shift)
			{
				if (bestand != null)
				{
					// Ausgabedatei für den Vergleich der Koordinaten mit und ohne Gitterdatei
					StreamWriter sw = new StreamWriter("koord.list", false, Encoding.Default);
					string satz = string.Format("{0,12} {1,12} {2,12} {3,12} {4,12} {5,12} {6,12} {7,12} {8,12}", 
						"X", "Y", "X (Grid)", "Y (Grid)", "X (ohne)", "Y (ohne)", "DX", "DY", "Abstand");
					sw.Write(satz);
					sw.WriteLine();
					try
					{
						Oklabi_NET.ProjTransformierer pt = new Oklabi_NET.ProjTransformierer();
						Oklabi_NET.Enumerator enu = bestand.GibEnumerator();
						while (! enu.IstBeendet())
						{
							Oklabi_NET.Fachobjekt fo = enu.GibObjekt<Oklabi_NET.Fachobjekt>();
							// Only point objects whose Punktgeometrie is set are written out.
							if (fo.GibObjektartname() == "allgemeines_Punktobjekt")
							{
								Oklabi_NET.AnyType at = fo.Gib("Punktgeometrie");
								if (! at.IstUnbelegt())
								{
									Oklabi_NET.Geometrie geo = at.Gib<Oklabi_NET.Geometrie>();
									Oklabi_NET.GeoPunkt gp = (Oklabi_NET.GeoPunkt) geo;
									// Two separate copies of the point go through the same two
									// transformations; only the last flag of the second step
									// differs, which the header labels "Grid" and "ohne".
									Oklabi_NET.Koordinate koord_mit = Oklabi_NET.Koordinate.Erzeuge(gp.X(), gp.Y(), gp.Z(), gp.GibKoordRefSys(), gp.GibHoehensystem());
									pt.Transformiere(koord_mit, Oklabi_NET.eKoordRefSys.UTM32N, false);
									pt.Transformiere(koord_mit, Oklabi_NET.eKoordRefSys.ETRS89_UTM32, true);
									Oklabi_NET.Koordinate koord_ohne = Oklabi_NET.Koordinate.Erzeuge(gp.X(), gp.Y(), gp.Z(), gp.GibKoordRefSys(), gp.GibHoehensystem());
									pt.Transformiere(koord_ohne, Oklabi_NET.eKoordRefSys.UTM32N, false);
									pt.Transformiere(koord_ohne, Oklabi_NET.eKoordRefSys.ETRS89_UTM32, false);
									double dx = koord_mit.X() - koord_ohne.X();
									double dy = koord_mit.Y() - koord_ohne.Y();
									// Planar distance between the two results; for example dx 0.3
									// and dy 0.4 give 0.5.
									double dist = Math.Sqrt(dx * dx + dy * dy);
									satz = string.Format("{0,12:F3} {1,12:F3} {2,12:F3} {3,12:F3} {4,12:F3} {5,12:F3} {6,12:F6} {7,12:F6} {8,12:F6}",
										gp.X(), gp.Y(), koord_mit.X(), koord_mit.Y(), koord_ohne.X(), koord_ohne.Y(), dx, dy, dist);
									sw.Write(satz);
									sw.WriteLine();
								}
							}
							enu.Weiter();
						}
					}
					catch (Exception ex)
					{
						// A library exception gives its own message text; any error ends the loop,
						// and finally closes the file with the rows written so far.
						string meldung = OKSTRAW::NavigatorObjekt.PrüfeTyp(ex, typeof(Oklabi_NET.Ausnahme)) ? (ex as Oklabi_NET.Ausnahme).GibMeldungstext() : ex.Message;
						OKSTRAW::OKSTRAWerkzeug.MessageBoxShow( "Fehler beim Test einer Gitterdatei, Meldung lautet:\n" + meldung,
											"Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
					}
					finally
					{
						sw.Close();
					}
				}
			}
			// The list is returned empty; this method adds no messages to it.
			return meldungen;
		}

		public string Kategorie
		{
			get
			{
				return "Gitterdatei";
			}
		}

		public string Beschreibung
		{
			get
			{
				return "Gitterdatei...";
			}
		}

		public string Gruppe
		{
			get
			{
				return "Koordinatentransformation";
			}
		}

		public System.String[] Untergruppen
		{
			get
			{
				return new String[] { "festlegen", "transformieren" };
			}
		}

		public bool Multibestand
		{
			get
			{
				return false;
			}
		}

		[DefaultValue(false)]
		public bool Anzeige
		{
			get
			{
				return anzeige;
			}
			set
			{
				anzeige = value;
			}
		}

		[DefaultValue(false)]
		public bool Sichtbarkeit
		{
			get
			{
				return sichtbarkeit;
			}
			set
			{
				sichtbarkeit = value;
			}
		}

		[DefaultValue(null)]
		public Object[] Parameter
		{
			get
			{
				return parameter;
			}
			set
			{
				parameter = value;
			}
		}
		[DefaultValue(null)]
		public Object[] Ergebnis
		{
			get
			{
				return ergebnis;
			}
			set
			{
				ergebnis = value;
			}
		}

		#endregion

		#region Vom Windows-Designer generierter Code

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
		{
            this.panelOben = new System.Windows.Forms.Panel();
            this.listViewGrid = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.panelLinks = new System.Windows.Forms.Panel();
            this.comboBoxExisting = new System.Windows.Forms.ComboBox();
            this.comboBoxZiel = new System.Windows.Forms.ComboBox();
            this.comboBoxQuelle = new System.Windows.Forms.ComboBox();
            this.labelExisting = new System.Windows.Forms.Label();
            this.labelZiel = new System.Windows.Forms.Label();
            this.labelQuelle = new System.Windows.Forms.Label();
            this.panelUnten = new System.Windows.Forms.Panel();
            this.buttonEntfernen = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonSchließen = new System.Windows.Forms.Button();
            this.buttonWahl = new System.Windows.Forms.Button();
            this.panelOben.SuspendLayout();
            this.panelLinks.SuspendLayout();
            this.panelUnten.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelOben
            // 
            this.panelOben.Controls.Add(this.listViewGrid);
            this.panelOben.Controls.Add(this.panelLinks);
            this.panelOben.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOben.Location = new System.Drawing.Point(0, 0);
            this.panelOben.Name = "panelOben";
            this.panelOben.Size = new System.Drawing.Size(584, 182);
            this.panelOben.TabIndex = 0;
            // 
            // listViewGrid
            // 
            this.listViewGrid.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listViewGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewGrid.FullRowSelect = true;
            this.listViewGrid.GridLines = true;
            this.listViewGrid.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewGrid.Location = new System.Drawing.Point(184, 0);
            this.listViewGrid.MultiSelect = false;
            this.listViewGrid.Name = "listViewGrid";
            this.listViewGrid.Size = new System.Drawing.Size(400, 182);
            this.listViewGrid.TabIndex = 3;
            this.listViewGrid.UseCompatibleStateImageBehavior = false;
            this.listViewGrid.View = System.Windows.Forms.View.Details;
            this.listViewGrid.SelectedIndexChanged += new System.EventHandler(this.listViewGrid_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Gitterdatei";
            this.columnHeader1.Width = 380;
            // 
            // panelLinks
            // 
            this.panelLinks.Controls.Add(this.comboBoxExisting);
            this.panelLinks.Controls.Add(this.comboBoxZiel);
            this.panelLinks.Controls.Add(this.comboBoxQuelle);
            this.panelLinks.Controls.Add(this.labelExisting);
            this.panelLinks.Controls.Add(this.labelZiel);
            this.panelLinks.Controls.Add(this.labelQuelle);
            this.panelLinks.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLinks.Location = new System.Drawing.Point(0, 0);
            this.panelLinks.Name = "panelLinks";
            this.panelLinks.Size = new System.Drawing.Size(184, 182);
            this.panelLinks.TabIndex = 2;
            // 
            // comboBoxExisting
            // 
            this.comboBoxExisting.DropDownWidth = 400;
            this.comboBoxExisting.FormattingEnabled = true;
            this.comboBoxExisting.Location = new System.Drawing.Point(12, 99);
            this.comboBoxExisting.Name = "comboBoxExisting";
            this.comboBoxExisting.Size = new System.Drawing.Size(163, 21);
            this.comboBoxExisting.TabIndex = 9;
            this.comboBoxExisting.SelectedIndexChanged += new System.EventHandler(this.comboBoxExisting_SelectedIndexChanged);
            // 
            // comboBoxZiel
            // 
            this.comboBoxZiel.DropDownWidth = 250;
            this.comboBoxZiel.FormattingEnabled = true;
            this.comboBoxZiel.Location = new System.Drawing.Point(12, 59);
            this.comboBoxZiel.Name = "comboBoxZiel";
            this.comboBoxZiel.Size = new System.Drawing.Size(163, 21);
            this.comboBoxZiel.TabIndex = 8;
            this.comboBoxZiel.SelectedIndexChanged += new System.EventHandler(this.comboBoxZiel_SelectedIndexChanged);
            // 
            // comboBoxQuelle
            // 
            this.comboBoxQuelle.DropDownWidth = 250;
            this.comboBoxQuelle.FormattingEnabled = true;
            this.comboBoxQuelle.Location = new System.Drawing.Point(12, 21);
            this.comboBoxQuelle.Name = "comboBoxQuelle";
            this.comboBoxQuelle.Size = new System.Drawing.Size(163, 21);
            this.comboBoxQuelle.TabIndex = 7;
            this.comboBoxQuelle.SelectedIndexChanged += new System.EventHandler(this.comboBoxQuelle_SelectedIndexChanged);
            // 
            // labelExisting
            // 
            this.labelExisting.AutoSize = true;
            this.labelExisting.Location = new System.Drawing.Point(12, 83);
            this.labelExisting.Name = "labelExisting";
            this.labelExisting.Size = new System.Drawing.Size(140, 13);
            this.labelExisting.TabIndex = 5;
            this.labelExisting.Text = "Bekannte Festlegungen";
            // 
            // labelZiel
            // 
            this.labelZiel.AutoSize = true;
            this.labelZiel.Location = new System.Drawing.Point(11, 43);
            this.labelZiel.Name = "labelZiel";
            this.labelZiel.Size = new System.Drawing.Size(142, 13);
            this.labelZiel.TabIndex = 2;
            this.labelZiel.Text = "Koordinatensystem Ziel";
            // 
            // labelQuelle
            // 
            this.labelQuelle.AutoSize = true;
            this.labelQuelle.Location = new System.Drawing.Point(11, 5);
            this.labelQuelle.Name = "labelQuelle";
            this.labelQuelle.Size = new System.Drawing.Size(157, 13);
            this.labelQuelle.TabIndex = 1;
            this.labelQuelle.Text = "Koordinatensystem Quelle";
            // 
            // panelUnten
            // 
            this.panelUnten.Controls.Add(this.buttonEntfernen);
            this.panelUnten.Controls.Add(this.buttonCancel);
            this.panelUnten.Controls.Add(this.buttonDown);
            this.panelUnten.Controls.Add(this.buttonUp);
            this.panelUnten.Controls.Add(this.buttonSchließen);
            this.panelUnten.Controls.Add(this.buttonWahl);
            this.panelUnten.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelUnten.Location = new System.Drawing.Point(0, 135);
            this.panelUnten.Name = "panelUnten";
            this.panelUnten.Size = new System.Drawing.Size(584, 47);
            this.panelUnten.TabIndex = 1;
            // 
            // buttonEntfernen
            // 
            this.buttonEntfernen.Enabled = false;
            this.buttonEntfernen.Location = new System.Drawing.Point(180, 12);
            this.buttonEntfernen.Name = "buttonEntfernen";
            this.buttonEntfernen.Size = new System.Drawing.Size(110, 21);
            this.buttonEntfernen.TabIndex = 5;
            this.buttonEntfernen.Text = "Datei entfernen";
            this.buttonEntfernen.UseVisualStyleBackColor = true;
            this.buttonEntfernen.Click += new System.EventHandler(this.buttonEntfernen_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(370, 12);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 21);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonDown
            // 
            this.buttonDown.Enabled = false;
            this.buttonDown.Font = new System.Drawing.Font("Wingdings", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonDown.Location = new System.Drawing.Point(149, 12);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(31, 21);
            this.buttonDown.TabIndex = 3;
            this.buttonDown.Text = "â";
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // buttonUp
            // 
            this.buttonUp.Enabled = false;
            this.buttonUp.Font = new System.Drawing.Font("Wingdings", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonUp.Location = new System.Drawing.Point(118, 12);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(31, 21);
            this.buttonUp.TabIndex = 2;
            this.buttonUp.Text = "á";
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonSchließen
            // 
            this.buttonSchließen.Location = new System.Drawing.Point(290, 12);
            this.buttonSchließen.Name = "buttonSchließen";
            this.buttonSchließen.Size = new System.Drawing.Size(80, 21);
            this.buttonSchließen.TabIndex = 1;
            this.buttonSchließen.Text = "Schließen";
            this.buttonSchließen.UseVisualStyleBackColor = true;
            this.buttonSchließen.Click += new System.EventHandler(this.buttonSchließen_Click);
            // 
            // buttonWahl
            // 
            this.buttonWahl.Enabled = false;
            this.buttonWahl.Location = new System.Drawing.Point(8, 12);
            this.buttonWahl.Name = "buttonWahl";
            this.buttonWahl.Size = new System.Drawing.Size(110, 21);
            this.buttonWahl.TabIndex = 0;
            this.buttonWahl.Text = "Datei wählen...";
            this.buttonWahl.UseVisualStyleBackColor = true;
            this.buttonWahl.Click += new System.EventHandler(this.buttonWahl_Click);
            // 
            // Gitterdatei
            // 
            this.AcceptButton = this.buttonSchließen;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(584, 182);
            this.Controls.Add(this.panelUnten);
            this.Controls.Add(this.panelOben);
            this.MinimumSize = new System.Drawing.Size(600, 220);
            this.Name = "Gitterdatei";
            this.Text = "Gitterdatei auswählen";
            this.panelOben.ResumeLayout(false);
            this.panelLinks.ResumeLayout(false);
            this.panelLinks.PerformLayout();
            this.panelUnten.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
