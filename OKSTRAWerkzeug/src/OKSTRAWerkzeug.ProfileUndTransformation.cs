/*
 * Drives the main form's profile menu and its coordinate-system transformation menu, plus two
 * helpers that render an Enumerator as text and collect distinct plugin type names. LiesProfile
 * releases the profiles held by the existing submenus through BefreieProfile, then builds one
 * submenu per profile file whose items carry the Profil in Tag. GewähltesProfil reads and writes
 * the selection only through the Checked state of those items (or the batch profile in batch mode)
 * and mirrors it into textBoxProfil. The transformation menu is built on its first opening, and
 * every one of its clicks, as well as transformBatch, funnels into transform, which checks,
 * confirms and applies the operation to bestand1. Flags such as profileLesen,
 * schemaFehlerGemeldet, profilFehlerGemeldet and transFehlerGemeldet pass state between these
 * handlers.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Oberfläche des OKSTRA-Werkzeugs.
	/// </summary>
	public partial class OKSTRAWerkzeug : NavigatorForm
    {

        /// <summary>
        /// lesende Schleife über <see cref="Enumerator" />.
        /// </summary>
        /// <param name="enumer">Der zu durchlaufende <see cref="Enumerator" />.</param>
        /// <param name="bReset">Soll der <see cref="Enumerator" /> zum Beginn in den Anfangszustand versetzt werden?</param>
        /// <param name="bMove">Soll das Fortschreiten mit <c>MoveNext()</c> oder mit <c>Weiter()</c> durchgeführt werden?</param>
        /// <param name="str">Textdarstellung der enumerierten Objekten.</param>
        /// <returns>Anzahl der durchgegangenen Elemente.</returns>
        private int loopEnumerator(Enumerator enumer, bool bReset, bool bMove, ref string str)
        {
            // The output text is reset here, so any value the caller passed in through ref is
            // discarded rather than appended to.
            str = "";
            // Counts every element visited, including those of types that add no text, so the
            // result can exceed the number of entries in str.
            int ret = 0;
            // Without the reset, iteration continues from wherever the enumerator currently
            // stands, and already consumed elements are neither counted nor printed.
            if (bReset) enumer.ZumAnfang();
            object obj;
            // The two branches differ only in how they step: MoveNext advances before reading
            // Current, while the IstBeendet/Weiter pair reads Current first and advances
            // afterwards.
            if (bMove)
            {
                while (enumer.MoveNext())
                {
                    ret++;
                    obj = enumer.Current;
                    // The type tests run in a fixed order and the first match wins. Each matching
                    // element appends its text followed by one space; for example, the strings "a"
                    // and "b" give "a b " and a count of 2.
                    if (obj is string)
                    {
                        str += (obj as string) + " ";
                    }
                    else
                    {
                        if (obj is Fachobjekt)
                        {
                            // A Fachobjekt is rendered as its object type name and identifier
                            // separated by a space, so each contributes two words to the output.
                            str += (obj as Fachobjekt).GibObjektartname() + " " + (obj as Fachobjekt).GibIdentifizierer().ToString() + " ";
                        }
                        else
                        {
                            if (obj is Geometrie)
                            {
                                str += (obj as Geometrie).GibText() + " ";
                            }
                            else
                            {
                                if (obj is Oklabi_NET.Version)
                                {
                                    str += (obj as Oklabi_NET.Version).GibText() + " ";
                                }
                                else
                                {
                                    if (obj is Objektart)
                                    {
                                        str += (obj as Objektart).GibName() + " ";
                                    }
                                    else
                                    {
                                        if (obj is Eigenschaft)
                                        {
                                            str += (obj as Eigenschaft).GibName() + " ";
                                        }
                                        else
                                        {
                                            if (obj is Profil)
                                            {
                                                str += (obj as Profil).GibName() + " ";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Here the end test comes before reading Current, so an enumerator that is already
                // finished yields 0 and an empty string.
                while (!enumer.IstBeendet())
                {
                    ret++;
                    obj = enumer.Current;
                    if (obj is string)
                    {
                        str += (obj as string) + " ";
                    }
                    else
                    {
                        if (obj is Fachobjekt)
                        {
                            str += (obj as Fachobjekt).GibObjektartname() + " " + (obj as Fachobjekt).GibIdentifizierer().ToString() + " ";
                        }
                        else
                        {
                            if (obj is Geometrie)
                            {
                                str += (obj as Geometrie).GibText() + " ";
                            }
                            else
                            {
                                if (obj is Oklabi_NET.Version)
                                {
                                    str += (obj as Oklabi_NET.Version).GibText() + " ";
                                }
                                else
                                {
                                    if (obj is Objektart)
                                    {
                                        str += (obj as Objektart).GibName() + " ";
                                    }
                                    else
                                    {
                                        if (obj is Eigenschaft)
                                        {
                                            str += (obj as Eigenschaft).GibName() + " ";
                                        }
                                        else
                                        {
                                            if (obj is Profil)
                                            {
                                                str += (obj as Profil).GibName() + " ";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Advancing happens only after the element has been rendered; if this call
                    // were moved to the top of the loop, the first element would be skipped.
                    enumer.Weiter();
                }
            }
            return (ret);
        }
        /// <summary>
        /// ermittelt die Typnamen aller Plugin-Objekte ohne Duplikate.
        /// </summary>
        /// <param name="pluginTable">Tabelle mit Listen von Plugin-Beschreibungen.</param>
        /// <returns>Liste der Typnamen oder <c>null</c>, wenn keine gefunden wurden.</returns>
        private ArrayList EntferneDuplikate(Hashtable pluginTable)
        {
            // This stays null until a usable plugin is found, so an empty table, or one that holds
            // only null descriptions or descriptions without Objekt, yields null rather than an
            // empty list.
            ArrayList namen = null;
            foreach (DictionaryEntry eintrag in pluginTable)
            {
                // Each value in the table must be an ArrayList of PluginDescription entries,
                // because the cast happens on every entry.
                foreach (OKSTRAPlugin.PluginDescription plugin in (ArrayList)eintrag.Value)
                {
                    if (plugin != null && plugin.Objekt != null)
                    {
                        // Names are collected by the runtime type of the plugin object, so two
                        // descriptions that share one implementing class produce a single entry.
                        string typname = plugin.Objekt.GetType().FullName;
                        if (namen == null) namen = new ArrayList();
                        // Contains keeps the list free of duplicates while preserving the order of
                        // first appearance; this is a linear search, so the cost grows
                        // quadratically with the number of plugins.
                        if (!namen.Contains(typname)) namen.Add(typname);
                    }
                }
            }
            // When both of these plugin types are present, only Profil2Db is kept. For example,
            // [Profil2Db, ErzeugeDbAusProfil, X] becomes [Profil2Db, X].
            if (namen != null && namen.Contains("OKSTRAPlugin.Profil2Db") && namen.Contains("OKSTRAPlugin.ErzeugeDbAusProfil"))
            {
                namen.Remove("OKSTRAPlugin.ErzeugeDbAusProfil");
            }
            return (namen);
        }
        /// <summary>
        /// liefert den Menüpunkt für die FBV.
        /// </summary>
        /// <returns>der Menüpunkt für die FBV.</returns>
        public System.Windows.Forms.ToolStripMenuItem GibFblVersionAuswahlmenü(object sender, EventArgs e)
		{
			return (fbvMenuItem);
		}
		/// <summary>
		/// die Profile werden von der Profilverwaltung gelesen und ins Profilmenü eingetragen.
		/// </summary>
		/// <seealso cref="BefreieProfile(bool)" />
        public ToolStripMenuItem LiesProfile()
		{
			// The wait cursor and progress message are undone in the finally block below, so they
			// are reset even when reading fails.
			ZeigeWarteCursor(this, true);
			Umgebung.Melde(-1, "Profile werden eingelesen...", eMeldTyp.Hinweis, eProtokollTyp.info);
			// Releases the profiles held by the current file submenus before the items that
			// reference them are dropped by the Clear that follows; standard profiles are left
			// alone because false is passed.
			BefreieProfile(false);
			// Clear also removes the fixed entries such as the standard-profile menu; they are
			// appended again after the loop, so they always end up below the file submenus.
			profileToolStripMenuItem.DropDownItems.Clear();
			ToolStripMenuItem menu = null;
			try
			{
				Enumerator profEnumer = Profil.GibProfile();
				Profil profil = null;
				int anzdatei = 0;
				string dateiname = "";
				// A failure while reading one profile is caught inside the loop and only warned
				// about, so the remaining profiles are still read; a failure from GibProfile or
				// MoveNext itself ends the whole read.
				while (profEnumer.MoveNext())
				{
					try
					{
						profil = profEnumer.GibObjekt<Profil>();
						if (profil != null)
						{
							string dn = profil.GibDateiname();
							FileInfo finf = new FileInfo(dn);
							anzdatei++;
						    // Grouping compares only against the previous profile's file name, so
						    // a new submenu opens whenever the name changes. For example, files A,
						    // A, B give two submenus, while A, B, A give three.
						    if (dn != dateiname)
							{ // für jede neue Profildatei wird ein eigenes Untermenü angelegt
								dateiname = dn;
								// The "Profildatei " prefix is what BefreieProfile later looks for
								// to find these submenus, so the two texts must stay in step.
								menu = new ToolStripMenuItem("Profildatei " + finf.Name + " ...");
							    profileToolStripMenuItem.DropDownItems.Add(menu); // in Profilliste aufnehmen
							}
							ToolStripMenuItem item = new ToolStripMenuItem(profil.GibName());
							menu.DropDownItems.Add(item);
							item.Click += (profil_Click);
							// The Tag holds the Profil itself; GewähltesProfil and BefreieProfile
							// both rely on this to find and release the selection.
							item.Tag = profil;
							item.ToolTipText = finf.FullName;
						}
					}
					catch (Ausnahme ex)
					{
						Fehlermeldung.Warnung("Probleme beim Lesen eines Profils. Meldung: " + ex.GibMeldungstext());
					}
				}
			}
			catch (Ausnahme ex)
			{
				Fehlermeldung.Warnung("Probleme beim Lesen der Profile, bitte beachten Sie das Protokoll. Meldung: " + ex.GibMeldungstext());
			}
			finally
			{
				ZeigeWarteCursor(this, false);
				Umgebung.Melde(-1, "", eMeldTyp.Hinweis, eProtokollTyp.info); // Protokollzähler Fortschritt zurück
			}
			// This re-adds the standard-profile submenu that Clear removed.
			profileToolStripMenuItem.DropDownItems.Add(standardprofilToolStripMenuItem);
			// A profile editor gets neither the I/O toggle nor the entry for clearing the
			// selection; every mode gets the re-read entry.
			if (!IstProfilEditor)
			{
				profileToolStripMenuItem.DropDownItems.Add(profilBeiEinUndAusgabeVerwendenToolStripMenuItem);
				menu = new ToolStripMenuItem("Profilauswahl aufheben");
				profileToolStripMenuItem.DropDownItems.Add(menu);
				menu.Click += new EventHandler(kein_profil_Click);
			}
			menu = new ToolStripMenuItem("Profile neu einlesen");
			profileToolStripMenuItem.DropDownItems.Add(menu);
			menu.Click += (reset_profil_Click);

			return (profileToolStripMenuItem);
		}
        /// <summary>
        /// die Profildateien werden zum Lesen freigegeben (werden evtl. neu gelesen).
        /// </summary>
        /// <param name="bStd">auch die Standardprofile zurückgeben?</param>
        /// <seealso cref="LiesProfile()" />
		private void BefreieProfile(bool bStd)
		{
			// bisher ausgewählte Profile vernichten.
			string err = "";
			// Only submenus whose text starts with "Profildatei " are processed, which excludes
			// the fixed entries that LiesProfile appends after the file submenus.
			foreach (ToolStripMenuItem menu1 in profileToolStripMenuItem.DropDownItems)
			{ // für alle (fest benannten) Benutzerprofile
				if (menu1.Text.StartsWith("Profildatei "))
				{
					foreach (ToolStripMenuItem menu in menu1.DropDownItems)
					{
						// Each profile is destroyed and its Tag cleared, so no menu item keeps a
						// reference to a released profile. A ProfilFehler is caught per item so
						// that the remaining profiles are still released.
						if (NavigatorObjekt.PrüfeTyp(menu.Tag, typeof(Profil)))
						{
							try
							{
								(menu.Tag as Profil).Vernichte();
								menu.Tag = (null);
							}
							catch (ProfilFehler exc) { err = exc.GibMeldungstext(); }
						}
					}
					// The items are cleared only after their profiles have been destroyed, because
					// clearing first would lose the Tags that hold the profiles.
					menu1.DropDownItems.Clear();
					if (NavigatorObjekt.PrüfeTyp(menu1.Tag, typeof(Profil)))
					{
						try
						{
							(menu1.Tag as Profil).Vernichte();
							menu1.Tag = (null);
						}
						catch (ProfilFehler exc) { err = exc.GibMeldungstext(); }
					}
				}
			}
			// Standard profiles are released only on request; LiesProfile passes false, so a
			// re-read keeps the standard-profile items and their Tags.
			if (bStd) // für alle Standardprofile
			{
				foreach (ToolStripMenuItem menu in standardprofilToolStripMenuItem.DropDownItems)
				{
					if (NavigatorObjekt.PrüfeTyp(menu.Tag, typeof(Profil)))
					{
						try
						{
							(menu.Tag as Profil).Vernichte();
							menu.Tag = (null);
						}
						catch (ProfilFehler exc) { err = exc.GibMeldungstext(); }
					}
				}
			}
			if (err == null) err = "";
		}
        /// <summary>
        /// Menü "Standardprofil" wird geöffnet, nur die zum Fachdatenmodell des Bestands passenden Einträge werden freigegeben.
        /// </summary>
		private void standardProfil_DropDownOpening(object sender, EventArgs e)
        {
			// With no data set loaded, fachdm is null, and an entry is then enabled only if its
			// own model name is also null.
			string fachdm = (bestand1 != null) ? bestand1.GibVersion().GibFachdatenmodell().GibName() : null;
			ToolStripMenuItem self = sender as ToolStripMenuItem;
			foreach (ToolStripMenuItem menu in self.DropDownItems)
			{
				// Entries whose Tag is not a Version compare against "?", so they are enabled only
				// if the data set's model name happens to be exactly "?".
				string fdm = (menu.Tag is Oklabi_NET.Version) ? (menu.Tag as Oklabi_NET.Version).GibFachdatenmodell().GibName() : "?";
				menu.Enabled = Object.Equals(fachdm, fdm);
			}
		}
		/// <summary>
		/// Menüauswahl <c>Standardprofil</c> wird getroffen.
        /// Aktion entspricht der von <c>profil_Click</c>.
		/// </summary>
		/// <seealso cref="profil_Click(object, EventArgs)" />
		private void standardProfil_Click(object sender, EventArgs e)
        {
			profil_Click(sender, e);
		}
		/// <summary>
		/// ein Profil wird gewählt.
		/// </summary>
		private void profil_Click(object sender, EventArgs e)
		{
			// These flags are cleared before the selection is applied, so only errors reported
			// while applying this selection trigger the dialogs below.
			schemaFehlerGemeldet = false; // evtl. zuvor passierte Profilfehler nicht weitermelden
			profilFehlerGemeldet = false; // evtl. zuvor passierte Profilfehler nicht weitermelden
			ToolStripMenuItem self = sender as ToolStripMenuItem;
            if (self.Tag != null)
			{
				// This is read before the setter runs. The setter checks the clicked item, so
				// profil_choice fires only when the item was not checked before; clicking an
				// already selected profile reselects it silently.
				bool bChecked = !self.Checked;
				// The `as` cast yields null when the Tag is not a Profil, and the setter then
				// unchecks every profile item.
				GewähltesProfil = self.Tag as Profil;
				if (bChecked)
				{
					if (profil_choice != null) profil_choice(sender, e);
				}
			}
			// Schema validation errors take precedence, so at most one of the two warnings is
			// shown per click.
			if (schemaFehlerGemeldet)
			{	// Profil kann nicht gelesen werden
				MessageBoxShow(
					"Bei der Validierung des Profils sind Fehler gemeldet worden. Bitte prüfen Sie das Protokoll.", "Warnung",
					MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No
				);
			}
			else if (profilFehlerGemeldet)
			{	// Profil fehlerhaft
					MessageBoxShow(
					"Beim Einlesen des Profils sind Fehler gemeldet worden. Bitte prüfen Sie das Protokoll.", "Warnung",
					MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No
				);
			}
			// The flags are cleared again so that errors from this selection are not reported by a
			// later handler.
			schemaFehlerGemeldet = false; // evtl. zuvor passierte Profilfehler nicht weitermelden
			profilFehlerGemeldet = false; // evtl. zuvor passierte Profilfehler nicht weitermelden
		}
		/// <summary>
		/// ein Profil wird neu aus einer Datei gelesen.
		/// </summary>
		private void profileOpenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string datei = WähleDateiAus(" Profildatei öffnen", "Profil-Dateien (*.xml)|*.xml", "", false);
			// A cancelled dialog, or an empty choice, leaves the profile file and the menu
			// unchanged.
			if (datei != null && datei.Length > 0)
			{
				Profil.SetzeProfildatei(datei);
				// Re-reading through reset_profil_Click also clears the current selection and
				// shows the collected errors or warnings.
				reset_profil_Click(sender, e);
			}
        }
		/// <summary>
		/// schaltet um, ob das Profil bei Ein- und Ausgabe verwendet wird.
		/// </summary>
		private void daten_profil_Click(object sender, EventArgs e)
		{
			// Only the check mark is toggled; the choice is stored in this menu item's Checked
			// state.
			profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Checked = (!profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Checked);
		}
		/// <summary>
		/// es wird kein Profil verwendet.
		/// </summary>
		private void kein_profil_Click(object sender, EventArgs e)
		{
			GewähltesProfil = null;
		}
		/// <summary>
		/// die Profile werden neu eingelesen.
		/// </summary>
		public void reset_profil_Click(object sender, EventArgs e)
		{
			// The selection is cleared before the menu is rebuilt, which unchecks every item and
			// empties the profile text box.
			GewähltesProfil = null;
			if (IstProfilEditor) Navigator.Leere();
			KopierProtokollant prot = null;
			try
			{
				// The protocol collector is created before LiesProfile so that it captures the
				// messages reported while reading; it is destroyed in the finally block whatever
				// the outcome.
				prot = new KopierProtokollant(null); // wobei Meldungen zwischengespeichert und Fehleranzahl bereitgehalten werden
				LiesProfile(); // Profile holen
				// Errors take precedence over warnings, so only one dialog appears. For example, 1
				// error and 3 warnings show only the error list.
				if (prot.GibFehlerzahl(eMeldTyp.Fehler) > 0)
				{
					string errlist = "";
					foreach (String err in prot.GibFehlerliste(eMeldTyp.Fehler))
					{
						errlist += err + "\n";
					}
					MessageBoxShow(
						errlist + "Beim Lesen der Profile sind Fehler gemeldet worden. Bitte prüfen Sie auch das Protokoll.", "Warnung",
						MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No
					);
				}
				else if (prot.GibFehlerzahl(eMeldTyp.Warnung) > 0)
				{
					string warnlist = "";
					foreach (String warn in prot.GibFehlerliste(eMeldTyp.Warnung))
					{
						warnlist += warn + "\n";
					}
					MessageBoxShow(
						warnlist + "Beim Lesen der Profile sind Warnungen ausgegeben worden. Bitte prüfen Sie auch das Protokoll.", "Warnung",
						MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No
					);
				}
			}
			finally
			{
				if (prot != null) prot.Vernichte();
			}
		}
		/// <summary>
		/// Profildatei neu einlesen.
		/// </summary>
		private void profile_DropDownOpening(object sender, EventArgs e)
		{
			// profileLesen is still set when this Opening event runs, because only the Opened
			// handler below clears it; as a result the menu is read once and not on every opening.
			if (profileLesen)
			{
				profileToolStripMenuItem.Text = "Profile lesen... (bitte warten)";
				profileToolStripMenuItem.Invalidate();
				// DoEvents lets the changed title repaint before LiesProfile blocks the UI thread.
				Application.DoEvents();
				LiesProfile(); // Profile holen
			}
		}
		/// <summary>
		/// Profildatei ist neu eingelesen worden, Menüeintrag wiederherstellen
		/// </summary>
		private void profile_DropDownOpened(object sender, EventArgs e)
		{
			if (profileLesen)
			{
				// Clearing the flag here means later openings show the cached menu without reading
				// again.
				profileLesen = false;
				profileToolStripMenuItem.Text = "Profile...";
				profileToolStripMenuItem.Invalidate();
				Application.DoEvents();
			}
		}
		/// <summary>
		/// das aktuell gewählte Profil.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public Profil GewähltesProfil
		{
			get
			{
				Profil profil = null;
				// In batch mode the selection lives outside the menu, so nothing is scanned and
				// the text box is not touched.
				if (IstBatch)
				{
					profil = BatchProfil;
				}
				else
				{
					// Two levels are scanned: every top-level entry, including the
					// standard-profile menu, and its direct children. The break ends only the
					// inner loop, so if several submenus hold a checked item, the last one found
					// wins.
					foreach (ToolStripMenuItem item1 in profileToolStripMenuItem.DropDownItems)
					{
						foreach (ToolStripMenuItem item2 in item1.DropDownItems)
						{
							if (item2.Checked)
							{
								profil = (Profil)item2.Tag;
								break;
							}
						}
					}
					if (profil != null)
					{
						// The getter also refreshes the text box as a side effect, keeping it in
						// step with whatever is checked.
						textBoxProfil.Text = "Profil: " + profil.GibName();
						// Only standard profiles get their version appended, in the form that
						// GibText(true) produces.
						if (profil.IstStandardprofil()) textBoxProfil.Text += " " + profil.GibVersion().GibText(true); // Version des Standardprofils anzeigen
					}
					else
					{
						textBoxProfil.Text = "";
					}
				}
				return (profil);
			}
			set
			{
				if (IstBatch)
				{
					batchProfil = value;
				}
				else
				{
					foreach (ToolStripMenuItem item1 in profileToolStripMenuItem.DropDownItems)
					{
						bool selected_item1 = false;
						foreach (ToolStripMenuItem item2 in item1.DropDownItems)
						{
							// Matching uses Object.Equals against the Tag, so only the very item
							// holding this profile (or one equal to it) is checked; a null value
							// unchecks every item.
							if (value != null && Object.Equals(value, item2.Tag))
							{
								item2.Checked = true;
								selected_item1 = true;
							}
							else
							{
								item2.Checked = false;
							}
							// Each entry gets a new Font derived from its parent's font: the
							// submenu holding the selection is shown in bold, and all others and
							// every leaf are shown regular.
							item2.Font = new Font(item1.Font, FontStyle.Regular);
						}
						item1.Font = new Font(item1.Font, selected_item1 ? FontStyle.Bold : FontStyle.Regular);
					}
					if (value != null)
					{
						textBoxProfil.Text = "Profil: " + value.GibName();
						if (value.IstStandardprofil()) textBoxProfil.Text += " " + value.GibVersion().GibText(true); // Version des Standardprofils anzeigen
					}
					else
					{
						textBoxProfil.Text = "";
					}
				}
			}
		}
		/// <summary>
		/// im Datenbestand soll das Koordinatenreferenzsystem ermittelt werden.
		/// </summary>
		private void getSRS_Click(object sender, EventArgs e)
        {
			if (bestand1 != null) 
			{
				// The result goes into the Tag of the first transformation entry, which is the
				// hidden "ermitteln" item built in
				// transformierenToolStripMenuItem_DropDownOpening; that menu must therefore
				// already have been opened once.
				eKoordRefSys srs = bestand1.GibKoordRefSys();
				transformierenToolStripMenuItem.DropDownItems[0].Tag = srs;
			}
			else 
			{
				transformierenToolStripMenuItem.DropDownItems[0].Text = "ermitteln (unbekannt)";
				transformierenToolStripMenuItem.DropDownItems[0].Tag = eKoordRefSys.Unbestimmt;
            }
		}
		/// <summary>
		/// Bestandskoordinaten sollen mit neuem Koordinatenreferenzsystem versehen werden.
		/// </summary>
		private void exchangeSRS_Click(object sender, EventArgs e)
		{ // da die Bestandskoordinaten mit dem Koordinatenreferenzsystem versehen sind, muss erst dieses entfernt werden.
			// The fourth argument is used only in batch mode; interactively, transform takes the
			// target from the clicked item's Tag. transform clears the existing system first and
			// then transforms.
			transform(sender, e, Transformationsart.austauschen, eKoordRefSys.ETRS89_UTM32);
		}
		/// <summary>
		/// Bestandskoordinaten sollen mit dem Koordinatenreferenzsystem initialisiert werden.
		/// </summary>
		private void initSRS_Click(object sender, EventArgs e)
		{
			transform(sender, e, Transformationsart.initialisieren, eKoordRefSys.ETRS89_UTM32);
		}
		/// <summary>
		/// das Koordinatenreferenzsystem im Bestand wird entfernt.
		/// </summary>
		private void removeSRS_Click(object sender, EventArgs e)
		{
			transform(sender, e, Transformationsart.entfernen, eKoordRefSys.ETRS89_UTM32);
		}
		/// <summary>
		/// Koordinaten im Bestand sollen transformiert werden.
		/// </summary>
		private void transform_Click(object sender, EventArgs e)
		{	// wobei der Transformierer überprüft werden muss
			transform(sender, e, Transformationsart.transformieren, eKoordRefSys.ETRS89_UTM32);
		}
		
		/// <summary>
		/// Koordinatentransformation in neues Referenzsystem wird für OKSTRA-Script bereitgestellt.
		/// </summary>
		/// <param name="eSrs">das Zielsystem im Bestand.</param>
		/// <param name="fortschr">Fortschrittsanzeige.</param>
		public void transformBatch(eKoordRefSys eSrs, Fortschrittswaechter fortschr)
		{
			// This entry point works only in batch mode, because transform would otherwise read
			// the target from a menu item's Tag.
			if (!IstBatch)
			{
				Fehlermeldung.Warnung("Die Schnittstelle \"transformBatch\" ist für OKSTRA-Skript reserviert.");
				return;
			}
			try
			{
				// The progress watcher is set only for the duration of the call and is cleared in
				// finally, even if transform throws.
				batchProgress = fortschr;
				transform(transformierenToolStripMenuItem, new EventArgs(), Transformationsart.transformieren, eSrs);
			}
			finally
			{
				batchProgress = null;
			}
		}
		/// <summary>
		/// Koordinaten im Bestand sollen transformiert werden.
		/// <para>Die Nutzung von <paramref name="eSrsNeu"/> ist dabei abhängig vom Aufruf dieser Schnittstelle aus dem OKSTRA_NET-Script <i>oder</i>
        /// aus dem Hauptprogramm.</para>
		/// </summary>
		/// <param name="sender">Auslöser.</param>
		/// <param name="e">Argumentstruktur.</param>
		/// <param name="oper">die Art der Transformation.</param>
		/// <param name="eSrsNeu">für transformBatch: das Zielsystem im Bestand.</param>
		private void transform(object sender, EventArgs e, OKSTRAWerkzeug.Transformationsart oper, eKoordRefSys eSrsNeu)
		{
			// With no data set loaded, nothing happens and no message is shown.
			if (bestand1 != null)
			{
				eKoordRefSys new_srs;
				DialogResult answer = DialogResult.Cancel;
				string msg1 = "", name = "";
				if (IstBatch)
				{
					// Batch mode skips the support and version checks and the confirmation dialog,
					// and goes straight to the operation.
					new_srs = eSrsNeu;
					answer = DialogResult.Yes;
					// The && binds tighter than ||, so Unbestimmt and every system other than
					// ETRS89_UTM32 that is not a height system count as a coordinate system.
					// ETRS89_UTM32 and height systems count as a height system; for example,
					// ETRS89_UTM32 gives "Höhensystem".
					name = (new_srs == eKoordRefSys.Unbestimmt || new_srs != eKoordRefSys.ETRS89_UTM32 && !OklabiObjekt.IstHoehensystem(new_srs)) ? "Koordinatensystem" : "Höhensystem";
				}
				else
				{
					// The target comes from the Tag set when the transformation menu was built.
					new_srs = (eKoordRefSys)(sender as ToolStripMenuItem).Tag;
					// Only transformieren needs a transformer that supports the target;
					// initialising, exchanging and removing skip this check.
					if (oper.Equals(Transformationsart.transformieren))
					{
						Transformierer trafo1 = Umgebung.GibTransformierer();
						if (trafo1 == null || !trafo1.IstUnterstuetzt(new_srs))
						{ // Initialisieren und Entfernen gehen immer, Transformieren nur in unterstützte Systeme
							string msg2 = "Die Transformation in das System: " + Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)new_srs) + " wird nicht unterstützt.";
							if (IstBatch)
							{
								Umgebung.Melde(-1, msg2, eMeldTyp.Warnung, eProtokollTyp.fein);
							}
							else
							{
								Fehlermeldung.Warnung(msg2);
							}
							return;
						}
					}
					// Height systems are refused for data sets whose main version is below 2.
					if (OklabiObjekt.IstHoehensystem(new_srs) && bestand1.GibVersion().GibHauptversion() < 2)
					{
						string msg2 = "Die Behandlung von Höhensystemen wird vor OKSTRA-Version 2 nicht unterstützt.";
						if (IstBatch)
						{
							Umgebung.Melde(-1, msg2, eMeldTyp.Warnung, eProtokollTyp.fein);
						}
						else
						{
							Fehlermeldung.Warnung(msg2);
                        }
						return;
                    }
					name = (new_srs == eKoordRefSys.Unbestimmt || new_srs != eKoordRefSys.ETRS89_UTM32 && !OklabiObjekt.IstHoehensystem(new_srs)) ? "Koordinatensystem" : "Höhensystem";
					string msg0 = "Wollen Sie das " + name + " in allen Fachobjekten im geladenen Datenbestand ";
					switch (oper)
					{
						case Transformationsart.austauschen:
							msg0 += "austauschen?\nBei allen Koordinaten wird das " + name + " ersetzt.";
							msg1 += "Ersetze ";
							break;
						case Transformationsart.entfernen:
							msg0 += "entfernen?\nBei allen Koordinaten wird das " + name + " entfernt.";
							msg1 += "Entferne ";
							break;
						case Transformationsart.initialisieren:
							msg0 += "initialisieren?\nEs werden alle nicht mit einem " + name + " belegten Koordinaten initialisiert";
							msg1 += "Initialisiere ";
							break;
						case Transformationsart.transformieren:
							msg0 += "transformieren?\nAlle nicht mit einem Koordinatensystem belegten Koordinaten werden initialisiert, der Rest wird transformiert.";
							msg1 += "Transformiere ";
							break;
						default:
							// An unknown operation leaves without a dialog or any change.
							return; // übergangen
					}
					msg0 += "\nDer Vorgang kann je nach Umfang der Daten länger dauern.";
					// The default button is No, so pressing Enter on the dialog cancels the
					// operation.
					answer = MessageBoxShow(msg0, "Bitte bestätigen", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button2, DialogResult.No);
				}
				if (answer == DialogResult.Yes)
				{
					transFehlerGemeldet = false;
					try
					{
						// In batch mode msg1 starts empty. For 120 objects this gives
						// "Koordinatensystem in Datenbestand mit 120 Objekten", whereas an
						// interactive transformieren gives "Transformiere Koordinatensystem in
						// Datenbestand mit 120 Objekten".
						msg1 = msg1 + name + " in Datenbestand mit " + bestand1.GibAnzahl().ToString() + " Objekten";
						Umgebung.Melde(-1, msg1 + "...", eMeldTyp.Hinweis, eProtokollTyp.info);
						Umgebung.Melde(-1, msg1 + " nach " + Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)new_srs), eMeldTyp.Hinweis, eProtokollTyp.fein);
						switch (oper)
						{
							case Transformationsart.entfernen:
								// Removal decides between height system and coordinate system by
								// the clicked item's text, not by its Tag.
								if (((sender as ToolStripMenuItem).Text == "Höhensystem"))
								{
									bestand1.InitialisiereHoehensystem(eKoordRefSys.Unbestimmt);
								}
								else
								{
									bestand1.InitialisiereKoordRefSys(eKoordRefSys.Unbestimmt);
								}
								break;
							case Transformationsart.initialisieren:
								// ETRS89_UTM32 is treated like a height system: it initialises the
								// height system with Unbestimmt, while a true height system is set
								// as given. Every other target initialises the coordinate
								// reference system.
								if ((new_srs == eKoordRefSys.ETRS89_UTM32 || OklabiObjekt.IstHoehensystem(new_srs)))
								{
									bestand1.InitialisiereHoehensystem((new_srs == eKoordRefSys.ETRS89_UTM32) ? eKoordRefSys.Unbestimmt : new_srs);
								}
								else
								{
									bestand1.InitialisiereKoordRefSys(new_srs);
								}
								break;
							case Transformationsart.transformieren:
								bestand1.Transformiere(new_srs);
								break;
							case Transformationsart.austauschen:
								// Exchanging first clears the system and then transforms, which,
								// as the confirmation text for transformieren states, turns the
								// transformation into a pure initialisation with the new system.
								bestand1.InitialisiereKoordRefSys(eKoordRefSys.Unbestimmt);
								bestand1.Transformiere(new_srs);
								break;
						}
						// The info list is hidden and rebuilt through its drop-out handler only
						// when it is visible at this point.
						if (listViewInfoBox.Visible)
						{
							listViewInfoBox.Visible = false;
							buttonInfoDropOut_Click(sender, e);
                        }
					}
					catch (Exception x)
					{
						// Any exception is caught, so a failed operation ends with a message
						// rather than propagating; the text comes from GibMeldungstext for an
						// Ausnahme and from Message otherwise.
						string xm = NavigatorObjekt.PrüfeTyp(x, typeof(Ausnahme)) ? (x as Ausnahme).GibMeldungstext() : x.Message;
						if (IstBatch)
						{
							Umgebung.Melde(-1, "Die Bearbeitung wurde mit folgender Fehlermeldung beendet: " + xm, eMeldTyp.Warnung, eProtokollTyp.fein);
                        }
                        else
						{
							Fehlermeldung.Warnung("Die Bearbeitung wurde mit folgender Fehlermeldung beendet: " + xm);
						}
					}
					finally
					{
						// The error flag is reported at most once per operation and then cleared,
						// whether the operation succeeded or threw.
						if (transFehlerGemeldet)
						{
							if (IstBatch)
							{
								Umgebung.Melde(-1, "Es gab Fehler bei der Ausführung der Operation.", eMeldTyp.Warnung, eProtokollTyp.fein);
							}
							else
							{
								Fehlermeldung.Warnung("Es gab Fehler bei der Ausführung der Operation. Bitte prüfen Sie das Protokoll.");
                            }
							transFehlerGemeldet = false;
						}
						Umgebung.Melde(-1, "", eMeldTyp.Hinweis, eProtokollTyp.info); // Protokollzähler Fortschritt zurück
					}
				}
			}
		}
		/// <summary>
		/// Transformationsmenü wird aufgegrmacht.
		/// </summary>
		private void transformierenToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
		{
			// The menu is built only on its first opening; later openings just keep the hidden
			// "ermitteln" item disabled while no data set is loaded.
			if (transformierenToolStripMenuItem.DropDownItems.Count > 0)
			{
				transformierenToolStripMenuItem.DropDownItems[0].Visible = false;
				transformierenToolStripMenuItem.DropDownItems[0].Enabled = (bestand1 != null);
			}
			else
			{
				ToolStripMenuItem menu = null;
				menu = new ToolStripMenuItem("ermitteln");
				if (bestand1 == null) menu.Enabled = false;
				menu.Visible = false;
				transformierenToolStripMenuItem.DropDownItems.Add(menu);
				menu.Click += (getSRS_Click);
				menu.Tag = eKoordRefSys.Unbestimmt;
				ToolStripMenuItem menu1 = new ToolStripMenuItem("transformieren...");
				transformierenToolStripMenuItem.DropDownItems.Add(menu1);
				ToolStripMenuItem menu2 = new ToolStripMenuItem("initialisieren...");
				transformierenToolStripMenuItem.DropDownItems.Add(menu2);
				ToolStripMenuItem menu3 = new ToolStripMenuItem("austauschen...");
				// The exchange and remove entries follow the height-system menu's visibility at
				// the moment the menu is built; later changes to that visibility are not
				// reflected, because the menu is never rebuilt.
				menu3.Visible = hoehenToolStripMenuItem.Visible;
				transformierenToolStripMenuItem.DropDownItems.Add(menu3);
				ToolStripMenuItem menu4 = new ToolStripMenuItem("entfernen...");
				menu4.Visible = hoehenToolStripMenuItem.Visible;
				transformierenToolStripMenuItem.DropDownItems.Add(menu4);
				Array transList = Enum.GetValues(typeof(eKoordRefSys));
				// When no transformer is available, no target systems are added, and the
				// transform, initialise and exchange submenus stay empty.
				Transformierer trafo2 = Umgebung.GibTransformierer();
				for (int i = 0; i < transList.Length; i++)
				{
					eKoordRefSys srs = (eKoordRefSys)transList.GetValue(i);
					bool bBereitsVorhanden = false;
					// Unbestimmt produces only the "Koordinatensystem" entry under removal; with
					// Unbestimmt as the target, the operation clears the system.
					if (srs == eKoordRefSys.Unbestimmt)
					{
						ToolStripMenuItem menu0 = new ToolStripMenuItem("Koordinatensystem");
						menu4.DropDownItems.Add(menu0);
						menu0.Click += (removeSRS_Click);
						menu0.Tag = srs;
					}
					else if (srs != eKoordRefSys.ETRS89_UTM32 && OklabiObjekt.IstKoordRefSys(srs) && trafo2 != null && trafo2.IstUnterstuetzt(srs))
					{
						string text = Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)srs);
						if (Umgebung.GibEinstellung<bool>(eEinstellung.amtlicher_EPSG_Bezeichner))
						{
							int cd = OklabiObjekt.GibEpsgCode(srs);
							// The EPSG code is appended only when the setting is on and the code
							// is positive.
							if (cd > 0) text += " (" + cd.ToString() + ")";
						}
						// The duplicate check compares display texts, so enum values that yield
						// the same text, such as aliases returned twice by Enum.GetValues, are
						// added only once.
						foreach (ToolStripMenuItem item in menu1.DropDownItems)
						{
							if (item.Text.Equals(text))
							{
								bBereitsVorhanden = true;
								break;
							}
						}
						if (!bBereitsVorhanden)
						{
							// The same target is added to all three submenus, each with its own
							// handler and with the eKoordRefSys value in Tag, which transform
							// reads back.
							ToolStripMenuItem menu0 = new ToolStripMenuItem(text);
							menu1.DropDownItems.Add(menu0);
							menu0.Click += (transform_Click);
							menu0.Tag = srs;
							menu0 = new ToolStripMenuItem(text);
							menu2.DropDownItems.Add(menu0);
							menu0.Click += (initSRS_Click);
							menu0.Tag = srs;
							menu0 = new ToolStripMenuItem(text);
							menu3.DropDownItems.Add(menu0);
							menu0.Click += (exchangeSRS_Click);
							menu0.Tag = srs;
						}
					}
				}
			}
		}
	}
}
