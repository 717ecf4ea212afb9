/*
 * Menu handlers and properties of the main form for choosing a Fachbedeutungsliste, switching
 * among several loaded Datenbestände, running plugins, setting report, sorting and browser
 * options, drawing Datenbestände as SVG and migrating a Datenbestand to another version. The
 * chosen Fachbedeutungsliste lives in the Checked state and Tag of submenu items: a Tag holds an
 * FblVersion until that list is loaded, and the loaded Fachbedeutungsliste after that. Plugin runs
 * and migrations share the fields bestand1, bestand2 and bestandListe, and register a progress
 * display and a cancel button with Umgebung for the length of the run. Most options are plain
 * checked menu items whose mutual exclusion is done by hand in the click handlers.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;
using Oklabi_NET;
using OklabiPruefNET;
using OKSTRAPlugin;
using OKSTRAWerkzeug;

namespace OKSTRAWerkzeug
{
	public partial class OKSTRAWerkzeug : NavigatorForm
	{
		#region Fachbedeutungslisten

		/// <summary>
		/// Checks exactly those submenu items under the Fachbedeutungen menu that match fbv, and
		/// sets a parent item bold when at least one of its children matched. The items are
		/// compared by their FblVersion, whether the Tag holds one directly or holds a loaded
		/// Fachbedeutungsliste.
		/// </summary>
		private void WähleFBListe(FblVersion fbv)
		{
			string name = fbv.GibText();
			string bld = fbv.GibBundesland();
			foreach(ToolStripMenuItem item in fachbedeutungenToolStripMenuItem.DropDownItems)
			{
				bool subStandard = false;
				// subStandard records whether any child of this parent matched, which decides the
				// parent's font below.
				foreach(ToolStripMenuItem subitem in item.DropDownItems)
				{
					FblVersion fblv = null;
					bool bDispose = false;
					if(NavigatorObjekt.PrüfeTyp(subitem.Tag, typeof(FblVersion)))
						fblv = (FblVersion)subitem.Tag;
					else if(NavigatorObjekt.PrüfeTyp(subitem.Tag, typeof(Fachbedeutungsliste)))
					{
						// Only a Tag holding a loaded list yields a new FblVersion here. bDispose
						// marks it so it is released once compared, while a version held directly
						// in the Tag stays owned by the menu item.
						fblv = ((Fachbedeutungsliste)subitem.Tag).GibFblVersion();
						bDispose = true;
					}
					// A match needs the same text and then either a main version above 1, where
					// the Bundesland is not compared, or the same Bundesland. Example: a version
					// with main version 1 matches only if its Bundesland equals bld.
					if(fblv != null && fblv.GibText().Equals(name) &&
						(fblv.GibHauptversion() > 1 || fblv.GibBundesland() == bld))
					{
						subitem.Checked = true;
						subStandard = true;
					}
					else
						subitem.Checked = false;
					// The child font is always reset to regular; only the parent font shows the
					// selection.
					subitem.Font = new Font(item.Font, FontStyle.Regular);
					if(bDispose && fblv != null)
						fblv.Vernichte();
				}
				item.Font = new Font(item.Font,
					subStandard ? FontStyle.Bold : FontStyle.Regular);
			}
		}

		[DefaultValue(null)]
		public Fachbedeutungsliste GewählteFBListe
		{
			// Returns the first checked submenu item's list, or null when none is checked. A
			// checked item whose Tag still holds an FblVersion is loaded on this read, and the
			// loaded list is stored back into the Tag, so later reads return the same object.
			get
			{
				foreach(ToolStripMenuItem item in fachbedeutungenToolStripMenuItem.DropDownItems)
				{
					foreach(ToolStripMenuItem subitem in item.DropDownItems)
					{
						if((subitem.Tag != null) &&
							(subitem.Tag is FblVersion ||
							subitem.Tag is Fachbedeutungsliste))
						{
							if(subitem.Checked)
							{
								if(subitem.Tag is FblVersion)
									subitem.Tag = 
										Fachbedeutungsliste.Erzeuge(
										(FblVersion)subitem.Tag);
                                return (Fachbedeutungsliste)subitem.Tag;
							}
						}
					}
				}
				return null;
			}
			set
			{
				// The text and Bundesland are copied from a temporary FblVersion, which is
				// released at once. The loop below then uses the same matching rule as
				// WähleFBListe. value must not be null, because GibFblVersion is called on it
				// directly.
				FblVersion fblv = value.GibFblVersion();
				string name = fblv.GibText();
				string bld = fblv.GibBundesland();
				fblv.Vernichte();
				foreach(ToolStripMenuItem item in fachbedeutungenToolStripMenuItem.DropDownItems)
				{
					bool subStandard = false;
					foreach(ToolStripMenuItem subitem in item.DropDownItems)
					{
						FblVersion iterfblv = null;
						bool iterDispose = false;
						// A Tag holding a loaded list gives a temporary version that is released
						// after the comparison. A Tag holding an FblVersion is used as it is and
						// not released.
						if(subitem.Tag is Fachbedeutungsliste)
						{
							iterfblv =
								((Fachbedeutungsliste)
								subitem.Tag).GibFblVersion();
							iterDispose = true;
						}
						else if(subitem.Tag is FblVersion)
							iterfblv = subitem.Tag as FblVersion;
						if(iterfblv != null &&
							iterfblv.GibText().Equals(name) &&
							(iterfblv.GibHauptversion() > 1 ||
							iterfblv.GibBundesland() == bld))
						{
							subitem.Checked = true;
							subStandard = true;
						}
						else
							subitem.Checked = false;
						subitem.Font = new Font(item.Font, FontStyle.Regular);
						if(iterDispose && iterfblv != null)
							iterfblv.Vernichte();
					}
					item.Font = new Font(item.Font,
						subStandard ? FontStyle.Bold : FontStyle.Regular);
				}
			}
		}
		/// <summary>
		/// Builds the caption "Version main.sub", followed by the Bundesland when there is one.
		/// Example: main version 2, sub version 1 and Bundesland "alle" give "Version 2.1 alle
		/// Bundesländer"; an empty Bundesland gives "Version 2.1". A null list gives the
		/// no-selection text.
		/// </summary>
		private string GibFBListeCaption(Fachbedeutungsliste fbl)
		{
			if(fbl == null)
				return "keine Auswahl getroffen";
			FblVersion fblv = fbl.GibFblVersion();
			string result = "Version " +
				fblv.GibHauptversion().ToString() + "." +
				fblv.GibUnterversion().ToString();
			string bld = fblv.GibBundesland();
			// The Bundesland string is read before the temporary FblVersion is released.
			fblv.Vernichte();
			if(bld.Length > 0)
			{
				result += " " + bld;
				if(bld == "alle")
					result += " Bundesländer";
			}
			return result;
		}
		/// <summary>
		/// Click handler of a Fachbedeutungsliste menu item. On the first click the FblVersion in
		/// the Tag is loaded and replaced by the loaded list. After that the list is made the
		/// current choice through the GewählteFBListe setter.
		/// </summary>
		private void WähleFBL(object sender, System.EventArgs e)
		{
			ToolStripMenuItem tss = null;
			if(sender is ToolStripMenuItem)
			{
				tss = sender as ToolStripMenuItem;
				if(tss.Tag != null && tss.Tag is FblVersion)
				{
					FblVersion fblv = tss.Tag as FblVersion;
					try
					{
						// Shows a loading message in the status area; the finally block clears it
						// whether loading succeeds or fails.
						Umgebung.Melde(-1, "Lade Fachbedeutungsliste... " + fblv.GibText(),
							eMeldTyp.Text, eProtokollTyp.Protokoll);
						tss.Tag = Fachbedeutungsliste.Erzeuge(fblv);
					}
					catch(Exception ex)
					{
						// Library exceptions of type Ausnahme carry their own message text, so
						// that text is preferred over Exception.Message.
						string szMeld = NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ?
							((Ausnahme)ex).GibMeldungstext() :
							ex.Message;
						Fehlermeldung.Warnung("Fehler beim Lesen der Fachbedeutungsliste " + fblv.GibText()
							+ ", Meldung: " + szMeld);
					}
					finally
					{
						Umgebung.Melde(-1, "", eMeldTyp.Text, eProtokollTyp.Protokoll);
					}
				}
				// If loading failed, the Tag still holds the FblVersion, so this test fails and
				// the current selection stays as it was.
				if (tss.Tag is Fachbedeutungsliste)
					GewählteFBListe =
						(tss != null && tss.Tag != null) ?
						tss.Tag as Fachbedeutungsliste :
						null;
			}
		}
		private void OhneFBListe_Click(object sender, System.EventArgs e)
		{
			(sender as
				ToolStripMenuItem).Checked = !(sender as
				ToolStripMenuItem).Checked;
		}
		private void FbFehlerUnterdrücken_Click(object sender, System.EventArgs e)
		{
			bekannteFehlerUnterdrückenToolStripMenuItem.Checked =
				!bekannteFehlerUnterdrückenToolStripMenuItem.Checked;
		}

		#endregion

		#region Datenbestand auslagern

		private void FBVersionAusDatei_Click(object sender, System.EventArgs e)
		{
			fBAusDateiToolStripMenuItem.Checked = !fBAusDateiToolStripMenuItem.Checked;
		}

		[DefaultValue(false)]
		public bool MultiBestand
		{
			get
			{
				return this.mehrereDatenbeständeToolStripMenuItem.Checked;
			}
			set
			{
				this.mehrereDatenbeständeToolStripMenuItem.Checked = value;
			}
		}

		/// <summary>
		/// Toggling Checked here raises CheckedChanged, which shows or hides the Bestand combo box.
		/// </summary>
		private void mehrereDatenbeständeToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			mehrereDatenbeständeToolStripMenuItem.Checked = !mehrereDatenbeständeToolStripMenuItem.Checked;
		}

		/// <summary>
		/// Runs for every change of Checked, including changes made through the MultiBestand
		/// setter, so the combo box always follows the option.
		/// </summary>
		private void mehrereDatenbeständeToolStripMenuItem_CheckedChanged(object sender, System.EventArgs e)
		{
			this.comboBoxBestände.Visible = mehrereDatenbeständeToolStripMenuItem.Checked;
		}

		private void comboBoxBestände_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// bWechsleBestand keeps a nested SelectedIndexChanged from running the switch again.
			// Such an event can be raised while the switch runs, including from messages handled
			// by DoEvents below, which runs while the flag is still set.
			if(!this.bWechsleBestand)
			{
				this.bWechsleBestand = true;
				int i = this.comboBoxBestände.SelectedIndex;
				// The index must lie inside bestandListe; otherwise the switch is skipped and only
				// the flag handling below runs.
				if(this.bestandListe != null && this.bestandListe.Count > i)
				{
					Datenquelle dq = (Datenquelle)this.bestandListe[i];
					Datenbestand neuerBestand = dq.Bestand;
					if(neuerBestand != this.bestand1)
					{
						// When bestandFirst is set, the chosen data source is moved to the front
						// of bestandListe, so the list is ordered most recently chosen first.
						if(this.bestandFirst)
						{
							this.bestandListe.RemoveAt(i);
							this.bestandListe.Insert(0, dq);
						}
						// bestand1 is cleared before the Bestand setter runs, so the setter starts
						// with no current Bestand.
						this.bestand1 = null;
						this.Bestand = neuerBestand;
					}
				}
				System.Windows.Forms.Application.DoEvents();
				this.bWechsleBestand = false;
			}
		}

		#endregion

		#region Plugin - Navigator befüllen

		/// <summary>
		/// Runs the plugin stored in the clicked item's Tag on the current Bestand, takes over a
		/// Datenbestand the plugin returns, and fills the navigator when the plugin asks for it.
		/// Progress display and cancel button are registered for the run and released in the
		/// finally block, even when the plugin throws.
		/// </summary>
		private void WählePlugin(object sender, System.EventArgs e)
		{
			ToolStripMenuItem tss;
			tss = sender as ToolStripMenuItem;
			if (tss == null) return;
			OKSTRAPlugin.PluginDescription plg =
				(OKSTRAPlugin.PluginDescription)tss.Tag;
			if (plg == null) return;
			Datenbestand b1 = bestand1;
			Profil p = this.GewähltesProfil;
			// The plugin parameters are, in order: the pattern text, bestand1, bestand2, the
			// chosen profile, this form and the basename, or "" when there is none. Slot 1 is
			// replaced below when a standard Bestand is used.
			plg.Objekt.Parameter =
				new object[] { patternToolStripTextBox.Text,
                bestand1,
                bestand2,
                p,
                this,
                basename != null && basename.Length > 0 ? basename : ""
			};
			// A progress bar on the form is made only for interactive runs; batch runs pass
			// BatchFortschritt to the plugin instead.
			if (!IstBatch)
			{
				fortschritt = new Oklabi_NET.ProgressBar(progressBar1, labelProgress);
				fortschritt.m_Progress.Minimum = 0;
				fortschritt.m_Progress.Maximum = 100;
				Umgebung.Registriere(fortschritt);
			}
			buttonStop.Enabled = true;
            cancel = new Oklabi_NET.CancelButton(buttonStop);
			Umgebung.Registriere(cancel);
			try
			{
				// With no Bestand loaded but a profile chosen, the standard Bestand of the
				// profile's version is used and also handed to the plugin in slot 1.
				if (b1 == null && p != null)
				{
					b1 = Datenbestand.GibStandardbestand(p.GibVersion());
					plg.Objekt.Parameter[1] = b1;
				}
				ArrayList ergebnis = plg.Objekt.FuehreAus(b1, new string[] { tss.Text },
					IstBatch ? BatchFortschritt : fortschritt, cancel);
				if ((plg.Objekt.Ergebnis != null) &&
					(plg.Objekt.Ergebnis.Length > 0) &&
					(plg.Objekt.Ergebnis[0] != null))
				{
					// OUT-Parameter ist ein Datenbestand --> ersetzen bzw. neu anlegen und anzeigen
					Datenbestand dbResult = null;
					Datenquelle dqResult = null;
					// Types are compared exactly with GetType, so only a Datenbestand or a
					// Datenquelle itself is taken over, not a type derived from them. The slot is
					// set to null after it is read.
					if (plg.Objekt.Ergebnis[0].GetType() ==
						typeof(Datenbestand))
					{
						dbResult = (Datenbestand)plg.Objekt.Ergebnis[0];
						plg.Objekt.Ergebnis[0] = null;
					}
					else if (plg.Objekt.Ergebnis[0].GetType() ==
						typeof(Datenquelle))
					{
						dbResult = ((Datenquelle)plg.Objekt.Ergebnis[0]).Bestand;
						dqResult = (Datenquelle)plg.Objekt.Ergebnis[0];
						plg.Objekt.Ergebnis[0] = null;
					}
					if (dbResult != null)
					{
						// Single-Bestand mode replaces the current Bestand. A list of data sources
						// is only created when none exists yet, holding the returned Datenquelle
						// or bestand1 wrapped with an empty name.
						if (!this.MultiBestand)
						{
							this.Bestand = dbResult;
							if (this.bestandListe == null)
							{
								this.bestandListe = new ArrayList();
								this.bestandListe.Add(dqResult != null ?
									dqResult :
									new Datenquelle(this.bestand1, ""));
							}
						}
						else
						{
							// Multi-Bestand mode keeps the previous Bestand: it is parked in
							// bestand2 and added to bestandListe unless already there, and
							// bestand2 is cleared again afterwards.
							this.bestand2 = this.bestand1;
							this.bestand1 = null;
							this.Bestand = dbResult;
							if (this.bestandListe != null)
							{
								if (this.bestand2 != null)
								{
									if (!Datenquelle.Contains(this.bestandListe, this.bestand2))
										this.bestandListe.Add(new Datenquelle(this.bestand2, ""));
									this.bestand2 = null;
								}
							}
							else if (this.bestand2 != null)
							{
								this.bestandListe = new ArrayList();
								this.bestandListe.Add(new Datenquelle(this.bestand2, ""));
								this.bestand2 = null;
							}
							// A Datenquelle returned by the plugin gives its name to the entry
							// that already holds the new Bestand; if there is no such entry, the
							// Datenquelle itself is added.
							if (dqResult != null)
							{
								int index = Datenquelle.IndexOf(this.bestandListe, dbResult);
								if (index >= 0 && index < this.bestandListe.Count)
								{
									Datenquelle dq = (Datenquelle)this.bestandListe[index];
									dq.Name = dqResult.Name;
								}
								else
									this.bestandListe.Add(dqResult);
							}
						}
						this.PflegeBestandliste();
					}
				}
				// The navigator is filled only when the plugin asks for it. A null result list
				// counts as empty.
				if (plg.Objekt.Anzeige)
					befülleNavigator(sender, e, (ergebnis == null ? 0 : ergebnis.Count),
						(ergebnis == null ? new ArrayList() : ergebnis).GetEnumerator());
			}
			finally
			{
				// Resets the stop button and status box and unregisters cancel and progress, so no
				// later run sees objects from this one.
				buttonStop.Enabled = false;
				cancel = null;
				textBoxStatus.BackColor = SystemColors.Control;
				textBoxStatus.Text = "";
				Oklabi_NET.Umgebung.Registriere((Oklabi_NET.CancelButton)null);
				if (!IstBatch && fortschritt != null)
				{
					fortschritt.Melde(0, eFortTyp.Ende);
					fortschritt = null;
					Umgebung.Registriere((Oklabi_NET.ProgressBar)null);
				}
			}
		}

		#endregion

		#region Menü Optionen

		private void schlüsseltabellenPrüfenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			schlüsseltabellenPrüfenToolStripMenuItem.Checked = !schlüsseltabellenPrüfenToolStripMenuItem.Checked;
		}

		/// <summary>
		/// The three report options act as a radio group that never stays empty. Checking one
		/// clears the other two. If a click leaves none checked, "melden wenn Pflichtangabe" is
		/// checked again. Example: clicking a checked "immer melden" unchecks it, none is left, and
		/// "melden wenn Pflichtangabe" becomes checked.
		/// </summary>
		private void immerMeldenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.immerMeldenToolStripMenuItem.Checked = !this.immerMeldenToolStripMenuItem.Checked;
			if (this.immerMeldenToolStripMenuItem.Checked)
			{
				this.meldenWennPflichtangabeToolStripMenuItem.Checked = false;
				this.nichtMeldenToolStripMenuItem.Checked = false;
			}
			if (!this.immerMeldenToolStripMenuItem.Checked &&
				!this.meldenWennPflichtangabeToolStripMenuItem.Checked &&
				!this.nichtMeldenToolStripMenuItem.Checked)
				this.meldenWennPflichtangabeToolStripMenuItem.Checked = true;
		}

		private void meldenWennPflichtangabeToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.meldenWennPflichtangabeToolStripMenuItem.Checked = !this.meldenWennPflichtangabeToolStripMenuItem.Checked;
			if (this.meldenWennPflichtangabeToolStripMenuItem.Checked)
			{
				this.immerMeldenToolStripMenuItem.Checked = false;
				this.nichtMeldenToolStripMenuItem.Checked = false;
			}
			if (!this.immerMeldenToolStripMenuItem.Checked &&
				!this.meldenWennPflichtangabeToolStripMenuItem.Checked &&
				!this.nichtMeldenToolStripMenuItem.Checked)
				this.meldenWennPflichtangabeToolStripMenuItem.Checked = true;
		}

		private void nichtMeldenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.nichtMeldenToolStripMenuItem.Checked = !this.nichtMeldenToolStripMenuItem.Checked;
			if (this.nichtMeldenToolStripMenuItem.Checked)
			{
				this.immerMeldenToolStripMenuItem.Checked = false;
				this.meldenWennPflichtangabeToolStripMenuItem.Checked = false;
			}
			if (!this.immerMeldenToolStripMenuItem.Checked &&
				!this.meldenWennPflichtangabeToolStripMenuItem.Checked &&
				!this.nichtMeldenToolStripMenuItem.Checked)
				this.meldenWennPflichtangabeToolStripMenuItem.Checked = true;
		}

		/// <summary>
		/// The four sorting options exclude each other when one is checked, but unlike the report
		/// options all four may end up unchecked.
		/// </summary>
		private void normiertToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.normiertToolStripMenuItem.Checked = !this.normiertToolStripMenuItem.Checked;
			if (this.normiertToolStripMenuItem.Checked)
			{
				this.chronologischToolStripMenuItem.Checked = false;
				this.ohneSortierungToolStripMenuItem.Checked = false;
				this.gMLIDToolStripMenuItem.Checked = false;
			}
		}

		private void chronologischToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.chronologischToolStripMenuItem.Checked = !this.chronologischToolStripMenuItem.Checked;
			if (this.chronologischToolStripMenuItem.Checked)
			{
				this.normiertToolStripMenuItem.Checked = false;
				this.ohneSortierungToolStripMenuItem.Checked = false;
				this.gMLIDToolStripMenuItem.Checked = false;
			}
		}

		private void ohneSortierungToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.ohneSortierungToolStripMenuItem.Checked = !this.ohneSortierungToolStripMenuItem.Checked;
			if (this.ohneSortierungToolStripMenuItem.Checked)
			{
				this.normiertToolStripMenuItem.Checked = false;
				this.chronologischToolStripMenuItem.Checked = false;
				this.gMLIDToolStripMenuItem.Checked = false;
			}
		}

		private void gmlidSortierungToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.gMLIDToolStripMenuItem.Checked = !this.gMLIDToolStripMenuItem.Checked;
			if (this.gMLIDToolStripMenuItem.Checked)
			{
				this.normiertToolStripMenuItem.Checked = false;
				this.chronologischToolStripMenuItem.Checked = false;
				this.ohneSortierungToolStripMenuItem.Checked = false;
			}
		}

		/// <summary>
		/// Each click toggles this browser option and always clears the other two, so at most one
		/// is checked and none is also possible. When neither Internet Explorer nor standard
		/// browser is checked, the display handlers below show the file inside the tool.
		/// </summary>
		private void standardBrowserToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.standardBrowserToolStripMenuItem.Checked = !this.standardBrowserToolStripMenuItem.Checked;
			this.internetExplorerToolStripMenuItem.Checked = false;
			this.imWerkzeugToolStripMenuItem.Checked = false;
		}

		private void internetExplorerToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.internetExplorerToolStripMenuItem.Checked = !this.internetExplorerToolStripMenuItem.Checked;
			this.imWerkzeugToolStripMenuItem.Checked = false;
			this.standardBrowserToolStripMenuItem.Checked = false;
		}

		private void imWerkzeugToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.imWerkzeugToolStripMenuItem.Checked = !this.imWerkzeugToolStripMenuItem.Checked;
			this.internetExplorerToolStripMenuItem.Checked = false;
			this.standardBrowserToolStripMenuItem.Checked = false;
		}

		/// <summary>
		/// Writes the current Bestand, or in multi-Bestand mode a set of chosen Bestände, to an SVG
		/// file with the chosen Fachbedeutungsliste and then shows that file. Holding Shift and
		/// Ctrl together while clicking also writes the drawn points to basename plus
		/// "-points.csv".
		/// </summary>
		private void datenbestandToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			bool bInternetExplorer = this.internetExplorerToolStripMenuItem.Checked;
			bool bImWerkzeug = this.imWerkzeugToolStripMenuItem.Checked;
			bool bStandardBrowser = this.standardBrowserToolStripMenuItem.Checked;
			bool bSimpleZeigen = false;
			bool bPunkteOut = Control.ModifierKeys ==
				(Keys.Shift | Keys.Control);
			Datenbestand db = null;
			string szDatei = datei;
			string szBasename = basename;
			int maxobjs = 0;
			ArrayList xdatenbestaende = null;
			if (this.MultiBestand && this.bestandListe != null && this.bestandListe.Count > 0)
			{
				// The output names are joined from the chosen data sources with underscores, .xml
				// or .cte being removed and spaces turned into underscores. Example: "A.xml" then
				// "B Teil.cte" give szDatei "A_B_Teil" and the first source's basename plus
				// "_B_Teil". A name without those endings stays lower case, as "B Teil" gives
				// "b_teil".
				ArrayList bestände = this.WähleBestände(false, true, false);
				if (bestände != null && bestände.Count > 0)
				{
					xdatenbestaende = new ArrayList();
					szDatei = "";
					foreach (Datenquelle dq in bestände)
					{
						if (db == null)
							db = dq.Bestand;
						// maxobjs adds the object counts of all chosen Bestände; a total of zero
						// stops the action below.
						maxobjs += dq.Bestand.GibAnzahl();
						xdatenbestaende.Add(dq.Bestand);
						string tname = dq.Name.ToLower();
						if (tname.EndsWith(".xml") || tname.EndsWith(".cte"))
							tname = (dq.Name).Substring(0, tname.Length - 4);
						tname = tname.Replace(" ", "_");
						if (szDatei.Length == 0)
						{
							szBasename = dq.Basename;
							szDatei = tname;
						}
						else
						{
							szBasename += ("_" + tname);
							szDatei += ("_" + tname);
						}
					}
				}
			}
			else
			{
				db = GibDatenbestand(false, false, false);
				if (db != null)
				{
					maxobjs = db.GibAnzahl();
					// The file name and basename come from the data source entry that holds this
					// Bestand, when one is found.
					int i = Datenquelle.IndexOf(this.bestandListe, db);
					if (i >= 0)
					{
						Datenquelle dq = (Datenquelle)this.bestandListe[i];
						szDatei = dq.Name;
						szBasename = dq.Basename;
					}
				}
			}
			if (maxobjs == 0)
			{
				Fehlermeldung.Warnung("Es gibt keine Daten, die angezeigt werden können.");
				return;//Abbruch
			}
			// With no name from a data source, the user picks the SVG file, proposing datei
			// without its .xml or .cte ending. basename is cleared so that it is derived from the
			// picked file below.
			if (szDatei == null || szDatei.Length == 0)
			{
				szDatei = datei.ToLower();
				if (szDatei.EndsWith(".xml") || szDatei.EndsWith(".cte"))
					szDatei =
						datei.Substring(0, datei.Length - 4);
				szDatei = WähleDateiAus(" (SVG-Format)",
					"SVG-Dateien (*.svg)|*.svg",
					szDatei, true);
				szBasename = null;
			}
			if (szDatei == null || szDatei.Length == 0)
			{
				Fehlermeldung.Warnung("Es wurde kein Speicherort für die SVG-Ausgabe bestimmt, Abbruch der Aktion.");
				return;//Abbruch
			}
			FileInfo fi = new FileInfo(szDatei);
			// FileInfo.Extension includes the leading dot, so it never equals "svg" and this block
			// always runs. The text after the last dot is replaced by .svg, or .svg is appended
			// when no dot follows the first character. Example: "C:\d\karte.xml" becomes
			// "C:\d\karte.svg".
			if (fi.Extension.ToLower() != "svg")
			{
				int x = fi.Name.LastIndexOf(".");
				if (x > 0)
					szDatei = fi.DirectoryName + "\\" +
						fi.Name.Substring(0, x) + ".svg";
				else
					szDatei += ".svg";
				if (szBasename == null)
					szBasename = fi.DirectoryName + "\\" +
						(x > 0 ? fi.Name.Substring(0, x) : fi.Name);
			}
			KopierProtokollant kp = null;
			// Protocol file and points file are named from the basename. The protocol is only
			// copied to its file when the basename is not empty.
			string protokollDatei = (szBasename != null && szBasename.Length > 0) ?
				szBasename :
				"";
			string szPointsOut = bPunkteOut ?
				protokollDatei + "-points.csv" :
				null;
			protokollDatei += "-zeigen.log";
			bool error = false;
			try
			{
				if (szBasename != null && szBasename.Length > 0)
					kp = new KopierProtokollant(protokollDatei);
				fortschritt = new Oklabi_NET.ProgressBar(progressBar1, labelProgress);
				Umgebung.Registriere(fortschritt);
				Umgebung.Melde(-1, "Bereite Geometriedarstellung vor...", eMeldTyp.Text, eProtokollTyp.Protokoll);
				// Several chosen Bestände are drawn into one SVG file; otherwise the single
				// Bestand db is drawn.
				if (xdatenbestaende != null)
					OklabiPruef.ErzeugeSVG(
						xdatenbestaende, this.GewählteFBListe, szDatei, proto,
						fortschritt, bSimpleZeigen, szPointsOut);
                else
    				OklabiPruef.ErzeugeSVG(
                        db, this.GewählteFBListe, szDatei, proto,
                        fortschritt, bSimpleZeigen, szPointsOut);
				Umgebung.Melde(-1, "", eMeldTyp.Text, eProtokollTyp.Protokoll);
				Geometrieanzeige ge = new Geometrieanzeige(szDatei);
				// The browser options hold the file so it stays on disk and open its URL.
				// Otherwise the file is shown inside the tool.
				if (bInternetExplorer || bStandardBrowser)
				{
					ge.DateiHalten = true;
					this.ZeigeDateiAn(ge.URL, bStandardBrowser ? "URL" : "URL-IE");
				}
				else
					ge.Zeige();
			}
			catch (Ausnahme ex)
			{
				MessageBoxShow("Grafische Aufbereitung wurde mit Fehler beendet:\n" + ex.GibMeldungstext(),
					"Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
				error = true;
			}
			finally
			{
				if (!IstBatch && fortschritt != null)
				{
					fortschritt.Melde(0, eFortTyp.Ende);
					fortschritt = null;
					Umgebung.Registriere((Oklabi_NET.ProgressBar)null);
					Umgebung.Melde(-1, "", eMeldTyp.Text, eProtokollTyp.Protokoll);
				}
				if (kp != null) kp.Vernichte();
			}
			// After a failed drawing, the protocol file is shown so the messages can be read.
			if (error)
				ZeigeDateiAn(protokollDatei, "Datei");
		}

		/// <summary>
		/// Shows an existing SVG file, picked by the user, the same way
		/// datenbestandToolStripMenuItem_Click shows a newly drawn one. The proposed name is datei
		/// without its .xml or .cte ending.
		/// </summary>
		private void sVGDateiToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			bool bInternetExplorer = this.internetExplorerToolStripMenuItem.Checked;
			bool bImWerkzeug = this.imWerkzeugToolStripMenuItem.Checked;
			bool bStandardBrowser = this.standardBrowserToolStripMenuItem.Checked;
			string szDatei = datei;
			if (szDatei != null && szDatei.Length > 0)
			{
				szDatei = szDatei.ToLower();
				if (szDatei.EndsWith(".xml") || szDatei.EndsWith(".cte"))
					szDatei =
						datei.Substring(0, datei.Length - 4);
			}
			szDatei = WähleDateiAus(" (SVG-Format)", "SVG-Dateien (*.svg)|*.svg",
				szDatei, false);
			if (szDatei == null || szDatei.Length == 0)
			{
				Fehlermeldung.Warnung("Es wurde keine Datei ausgewählt, Abbruch der Aktion.");
				return;//Abbruch
			}
			Geometrieanzeige ge = new Geometrieanzeige(szDatei);
			if (bInternetExplorer || bStandardBrowser)
			{
				ge.DateiHalten = true;
				this.ZeigeDateiAn(ge.URL, bStandardBrowser ? "URL" : "URL-IE");
			}
			else
				ge.Zeige();
		}

		/// <summary>
		/// Shared by the PNG and protocol file menu items: the file filter depends on which item
		/// was clicked, and any other sender gets an empty filter.
		/// </summary>
		private void pNGDateiToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			string szFilter = object.Equals(sender, pNGDateiToolStripMenuItem) ? "PNG-Dateien (*.png)|*.png" :
				object.Equals(sender, protokolldateiWählenToolStripMenuItem) ? "Protokoll-Dateien (*.log)|*.log" :
				"";
			string szDatei = WähleDateiAus(szFilter);
			if (szDatei == null || szDatei.Length == 0)
			{
				Fehlermeldung.Warnung("Es wurde keine Datei ausgewählt, Abbruch der Aktion.");
				return;//Abbruch
			}
			ZeigeDateiAn(szDatei, "Datei");
		}

		/// <summary>
		/// Enables the items of this dropdown only when the loaded Bestand's data model is named
		/// "OKSTRA". With no Bestand loaded, that name is assumed, so the items are enabled.
		/// </summary>
		private void fb_DropDownOpening(object sender, System.EventArgs e)
		{
			string targetclass = "OKSTRA";
			string datenmodell = (bestand1 != null) ?
				bestand1.GibVersion().GibFachdatenmodell().GibName() :
				targetclass;
			ToolStripMenuItem tsi = sender as ToolStripMenuItem;
			foreach (ToolStripMenuItem ti in tsi.DropDownItems)
			{
				ti.Enabled = object.Equals(datenmodell, targetclass);
			}
		}

		/// <summary>
		/// Enables only those migration targets whose data model matches the loaded Bestand's data
		/// model. Items whose Tag is not a Version compare against "?", and with no Bestand loaded
		/// datenmodell is null.
		/// </summary>
		private void migrieren_DropDownOpening(object sender, EventArgs e)
		{
			string datenmodell = (bestand1 != null) ?
				bestand1.GibVersion().GibFachdatenmodell().GibName() :
				null;
			ToolStripMenuItem tsi = sender as ToolStripMenuItem;
			foreach (ToolStripMenuItem ti in tsi.DropDownItems)
			{
				string zielmodell = (ti.Tag is Oklabi_NET.Version) ?
					(ti.Tag as Oklabi_NET.Version).GibFachdatenmodell().GibName() :
					"?";
				ti.Enabled = object.Equals(datenmodell, zielmodell);
			}
		}
		/// <summary>
		/// Runs a migration without menu clicks: a menu item made only for this call carries the
		/// target version in its Tag, the only property migrieren_Click reads from it.
		/// batchProgress is set for the call and reset in the finally block even when the migration
		/// throws.
		/// </summary>
		public void migriereBatch(Oklabi_NET.Version ziel, Fortschrittswaechter fortschr)
		{
			ToolStripMenuItem tsi = new ToolStripMenuItem("juhu");
			tsi.Tag = ziel;
			batchProgress = fortschr;
			try
			{
				this.migrieren_Click(tsi, new System.EventArgs());
			}
			finally
			{
				this.batchProgress = null;
			}
		}
		/// <summary>
		/// Migrates bestand1 into a new, empty Bestand of the target version. migrierend guards
		/// against a second start while a migration runs, which matters because DoEvents below lets
		/// further clicks through. It also serves as the success flag: it is set just before
		/// Migriere, reset on failure, and only while it is still set is the result taken over.
		/// </summary>
		private void migrieren_Click(object sender, System.EventArgs e)
		{
			if (migrierend)
			{
				MessageBoxShow("Es läuft gerade eine Migration. Bitte warten Sie auf die Fertigstellung.",
					"Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
				return;
			}
			Oklabi_NET.Version zielVersion = (sender as ToolStripMenuItem).Tag as Oklabi_NET.Version;
			this.GewählteVersion = zielVersion;
			string szZiel = (zielVersion != null) ? zielVersion.GibText(true) : "?";
			if (bestand1 != null)
			{
				// Versions are compared by their GibText(true) text; an equal text ends the
				// action.
				if (bestand1.GibVersion().GibText(true) == szZiel)
				{
					MessageBoxShow("Die Versionen sind identisch.",
						"Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
					return;
				}
			}
			else
			{
				MessageBoxShow("Es ist kein Bestand geladen.",
					"Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
				return;
			}
			// Batch runs skip the confirmation question and leave the navigator open.
			if (!IstBatch &&
				MessageBoxShow("Die Migration eines Datenbestandes kann länger dauern. Wollen Sie die Migration durchführen?",
				"Migration bestätigen", MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, DialogResult.Yes) ==
				DialogResult.No)
				return;
			if (!IstBatch && Navigator.IstGeöffnet)
				Navigator.SchließeNavigator(true);
			// bestand2 receives the migration result; on failure it is released and set to null in
			// the catch block.
			bestand2 = Datenbestand.Erzeuge(zielVersion);
			if (!IstBatch)
			{
				fortschritt = new Oklabi_NET.ProgressBar(progressBar1, labelProgress);
				Umgebung.Registriere(fortschritt);
			}
			else if (BatchFortschritt != null)
			{
				Umgebung.Registriere(BatchFortschritt);
			}
			cancel = new Oklabi_NET.CancelButton(buttonStop);
			Umgebung.Registriere(cancel);
			buttonStop.Enabled = true;
			System.Windows.Forms.Application.DoEvents();
			NavigatorForm.ZeigeWarteCursor(this, true);
			//Logdatei bereit machen
			KopierProtokollant kp = null;
			string protokollDatei = (basename != null && basename.Length > 0 ?
				basename :
				"") + "-migrieren.log";
			try
			{
				// The protocol copy is only made in interactive runs with a basename; its file is
				// basename plus "-migrieren.log".
				if (!IstBatch && basename != null && basename.Length > 0)
					kp = new KopierProtokollant(protokollDatei);
				migrierend = true;
				bestand1.Migriere(bestand1, zielVersion, bestand2);
			}
			catch (Exception ex)
			{
				string szMeld = Ausnahme.GibAusnahmeText(ex);
				MessageBoxShow("Fehler bei Migration:\n" + szMeld,
					"Warnung", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
				// The nested finally clears bestand2 and migrierend even when releasing the
				// partial result throws, so the success branch below cannot take it over.
				try
				{
					Umgebung.Melde(-1, "Bereinige Datenbestand mit " + 
						bestand2.GibAnzahl().ToString() + " Objekten...",
						eMeldTyp.Text, eProtokollTyp.Protokoll);
					bestand2.Vernichte();
					Umgebung.Melde(-1, "", eMeldTyp.Text, eProtokollTyp.Protokoll);
				}
				finally
				{
					bestand2 = null;
					migrierend = false;
				}
			}
			finally
			{
				NavigatorForm.ZeigeWarteCursor(this, false);
				if (kp != null) kp.Vernichte();
			}
			cancel = null;
			textBoxStatus.BackColor = SystemColors.Control;
			textBoxStatus.Text = "";
			Umgebung.Registriere((Oklabi_NET.CancelButton)null);
			if (!IstBatch)
			{
				if (fortschritt != null)
				{
					fortschritt.Melde(0, eFortTyp.Ende);
					fortschritt = null;
					Umgebung.Registriere((Oklabi_NET.ProgressBar)null);
				}
			}
			else
			{
				if (BatchFortschritt != null)
					BatchFortschritt.Melde(0, eFortTyp.Ende);
			}
			// On success the migrated Bestand becomes current and is added to bestandListe with
			// filepart and basename.
			if (migrierend)
			{
				this.Bestand = bestand2;
				this.bestandListe.Add(
					new Datenquelle(this.Bestand, filepart, basename));
				bestand2 = null;
				migrierend = false;
			}
			// The selected version follows whatever bestand1 holds now, undoing the earlier switch
			// to the target version when the migration did not complete.
			if (bestand1 != null)
				this.GewählteVersion = bestand1.GibVersion();
		}
		/// <summary>
		/// Public entry to the Bestand selection that passes the flags through with the selection
		/// menu item as sender. datenbestandToolStripMenuItem_Click reads the returned list as
		/// Datenquelle entries.
		/// </summary>
		public ArrayList WähleBestände(bool bCompare, bool bShow, bool bMerge)
		{
			return bestandAuswählenToolStripMenuItem_Click(
				this.bestandAuswählenToolStripMenuItem, new System.EventArgs(),
				bCompare, bShow, bMerge);
		}
		/// <summary>
		/// Menu click of the Bestand selection: runs it with all flags false and drops the returned
		/// list.
		/// </summary>
		private void bestandAuswählenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.bestandAuswählenToolStripMenuItem_Click(sender, e,
				false, false, false);
		}
		#endregion
	}
}
