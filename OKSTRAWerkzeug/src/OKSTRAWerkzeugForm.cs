/*
 * Builds and maintains this form's menus and manages the start and end of its lifetime. The
 * height-system and coordinate-reference-system menus are built the first time they open, from the
 * eKoordRefSys values; their labels come from Umgebung, optionally followed by an EPSG code. Each
 * clicked entry carries its enum value in Tag, and GewähltesKoordinatensystem reads and marks the
 * selection through the Checked flags. Other drop-down handlers show or hide profile, check and
 * plugin entries according to the loaded Datenbestand and profiles. SetzeProtokoll opens a log
 * file through a chain of fallback paths and registers it with Umgebung, and form_Closing tears
 * all of this down once, in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Oklabi_NET;


namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Hauptanwendung OKSTRA-Werkzeug
    /// </summary>
	public partial class OKSTRAWerkzeug : NavigatorForm
	{
		private void hoehenToolStripMenuItem_DropDownOpening(object sender,
			System.EventArgs e)
		{
			// The submenu is built only once. Later openings just keep the hidden "ermitteln"
			// entry disabled unless bestand1 is loaded.
			if (hoehenToolStripMenuItem.DropDownItems.Count > 0) {
				hoehenToolStripMenuItem.DropDownItems[0].Visible = false;
				hoehenToolStripMenuItem.DropDownItems[0].Enabled =
						bestand1 != null;
				return;
			}

			ToolStripMenuItem getItem = new ToolStripMenuItem("ermitteln");
			if (bestand1 == null) getItem.Enabled = false;	// ausblenden
			getItem.Visible = false;
			hoehenToolStripMenuItem.DropDownItems.Add(getItem);
			// The Tag holds the base system euref89_dhhn92; getSRS_Click reads it from there.
			getItem.Click += new System.EventHandler(getSRS_Click);
			getItem.Tag = eKoordRefSys.euref89_dhhn92;

			ToolStripMenuItem transItem = new ToolStripMenuItem("transformieren...");
			hoehenToolStripMenuItem.DropDownItems.Add(transItem);

			ToolStripMenuItem initItem = new ToolStripMenuItem(
					"initialisieren...");
			hoehenToolStripMenuItem.DropDownItems.Add(initItem);

			ToolStripMenuItem delItem = new ToolStripMenuItem("entfernen...");
			hoehenToolStripMenuItem.DropDownItems.Add(delItem);

			// Walks every eKoordRefSys value. The base system only gets a "Höhensystem" entry
			// under "entfernen...", and values that are not height systems are skipped.
			Array items = Enum.GetValues(typeof(eKoordRefSys));
			Transformierer tr = Umgebung.GibTransformierer();
			for (int i = 0; i < items.Length; i++) {
				eKoordRefSys wert = (eKoordRefSys)items.GetValue(i);
				bool istVorhanden = false;
				if (wert == eKoordRefSys.euref89_dhhn92) {		// Stammsystem
					ToolStripMenuItem delSubItem = new ToolStripMenuItem(
																	"Höhensystem");
					delItem.DropDownItems.Add(delSubItem);
					delSubItem.Click += new System.EventHandler(removeSRS_Click);
					delSubItem.Tag = wert;
					continue; }
				if (wert == eKoordRefSys.undefiniert) continue;
				if (!OklabiObjekt.IstHoehensystem(wert)) continue;

				// Builds the label from the enumeration text. When the epsgAlsCode setting is on
				// and the code is positive, the code is appended, e.g. " (5783)" for a code of
				// 5783.
				String hoehenName = Umgebung.GibTextZuWert(
												eAufzaehlungen.OKSTRA_KoordRefSys,
												(int)wert);
				if (Umgebung.GibEinstellung<bool>(eEinstellung.epsgAlsCode)) {
					int epsg = OklabiObjekt.GibEpsgCode(wert);
					if (epsg > 0) hoehenName += " (" + epsg + ")";
				}
				// Several enum values can share one label. The "initialisieren..." submenu serves
				// as the list of labels already added, so each label appears only once in both
				// submenus.
				foreach (ToolStripMenuItem item in initItem.DropDownItems) {
					if (item.Text.Equals(hoehenName)) {
						istVorhanden = true; break; }}
				if (!istVorhanden) {
					ToolStripMenuItem transSubItem;
					// A "transformieren..." entry is added only when the Transformierer supports
					// the system. An "initialisieren..." entry is always added.
					if (tr.IstUnterstuetzt(wert)) {		// auf Einzelsystem transformieren
						transSubItem = new ToolStripMenuItem(hoehenName);
						transItem.DropDownItems.Add(transSubItem);
						transSubItem.Click += new System.EventHandler(transform_Click);
						transSubItem.Tag = wert; }
					ToolStripMenuItem initSubItem = new ToolStripMenuItem(hoehenName);
					initItem.DropDownItems.Add(initSubItem);
					initSubItem.Click += new System.EventHandler(initSRS_Click);
					initSubItem.Tag = wert; }}
		}

		/// <summary>
		/// Im Batch: Aktuelles Koordinaten-Bezugssystem ausgeben oder setzen.
		/// </summary>
		[DefaultValue(eKoordRefSys.undefiniert)]
		public eKoordRefSys GewähltesKoordinatensystem {
			get {
				// Looks two levels deep and returns the Tag of the first checked item, checking
				// the group item before its children. If nothing is checked, it returns
				// undefiniert.
				foreach (ToolStripMenuItem item in koordinatensystemToolStripMenuItem.DropDownItems) {
					if (item.Checked)
						return (eKoordRefSys)item.Tag;
					foreach (ToolStripMenuItem sub in item.DropDownItems) {
						if (sub.Checked)
							return (eKoordRefSys)sub.Tag; } }
				return eKoordRefSys.undefiniert; }
			set {
				foreach (ToolStripMenuItem item in koordinatensystemToolStripMenuItem.DropDownItems) {
					// The group item stays unchecked when one of its children matches; it is only
					// set in bold, so the active group still stands out.
					bool marked = false;	// Markiere Gruppenmenü statt der einzelnen Einträge
					// Equals compares the boxed Tag with the value, so items whose Tag is null or
					// holds another type never match.
					if (value.Equals(item.Tag)) {
						item.Checked = true;
						// A new Font is built on each call because a Font's style cannot be
						// changed in place.
						item.Font = new Font(item.Font, FontStyle.Bold); }
					else {
						item.Checked = false;
						item.Font = new Font(item.Font, FontStyle.Regular); }
					foreach (ToolStripMenuItem sub in item.DropDownItems) {
						if (value.Equals(sub.Tag)) {
							sub.Checked = true;
							sub.Font = new Font(sub.Font, FontStyle.Bold);
							marked = true; }
						else {
							sub.Checked = false;
							sub.Font = new Font(sub.Font, FontStyle.Regular); }}
					if (marked) { 
						item.Font = new Font(item.Font, FontStyle.Bold); }}}
		} 
		private void srs_Click(object sender, System.EventArgs e)
		{
			// Every system entry uses this handler. The Tag of the clicked item becomes the
			// selection and is marked through the property setter.
			GewähltesKoordinatensystem = (eKoordRefSys)((ToolStripMenuItem)sender).Tag;
		}
		private void koordinatensystemToolStripMenuItem_DropDownOpening(
									object sender, System.EventArgs e)
		{
			// Builds the menu on its first opening; see KoordRefSystemSelection.
			KoordRefSystemSelection(sender, e);
		}

        /// <summary>
        /// Im Batch: Menüzweig ermitteln im Windows-MenuItem-Format
        /// </summary>
		public ToolStripMenuItem GibKoordRefSystemAuswahlmenü(
									object sender, System.EventArgs e)
		{
			// Makes sure the menu has been built before the field is returned. The returned item
			// holds the second list of entries, whose Click handlers go to Navigator.srs_Add.
			KoordRefSystemSelection(sender, e);
			return srsMenuItem;
		}
		private void KoordRefSystemSelection(object sender, System.EventArgs e)
		{
			// The build runs only while the menu has exactly two items and the second one mentions
			// "Gitterdatei". MenuCt then becomes 3, and the count of 2 is below it. After
			// "Koordinatenreferenzsystem..." is added the count is 3, so the menu is not built
			// again.
			int MenuCt = koordinatensystemToolStripMenuItem.DropDownItems.Count;	// versichtbare Einträge
			if ((MenuCt == 2) &&
				koordinatensystemToolStripMenuItem.DropDownItems[1].Text.Contains("Gitterdatei"))
				MenuCt++;
			if (koordinatensystemToolStripMenuItem.DropDownItems.Count < MenuCt) {
				// The first existing entry gets Tag undefiniert, so clicking it clears the
				// selection.
				koordinatensystemToolStripMenuItem.DropDownItems[0].Tag = eKoordRefSys.undefiniert;
				koordinatensystemToolStripMenuItem.DropDownItems[0].Click += new System.EventHandler(srs_Click);
                // Statt der Dropdown-Auswahl jederzeit aufklappbare Sub-Items im Hauptmenü, s.u.
				srsMenuItem = new ToolStripMenuItem("Koordinatenreferenzsystem...");
				ToolStripMenuItem newItem = new ToolStripMenuItem("Koordinatenreferenzsystem...");
				koordinatensystemToolStripMenuItem.DropDownItems.Add(newItem);
				newItem.Tag = eKoordRefSys.undefiniert;
				newItem.Click += new System.EventHandler(srs_Click);
				Array items = Enum.GetValues(typeof(eKoordRefSys));
				for (int i = 0; i < items.Length; i++) {
					eKoordRefSys wert = (eKoordRefSys)items.GetValue(i);
					if (wert == eKoordRefSys.undefiniert) { continue; }
					if (wert == eKoordRefSys.euref89_dhhn92) { continue; }		// Stammsystem
					if (OklabiObjekt.IstHoehensystem(wert)) { continue; }      // Höhensystem-> GIS nicht in Menü anzeigen
					// Only values below 57344 become top-level entries. Larger values are grouped
					// under their gk entry by the sub-item handler.
					if ((int)wert < 57344) {
						string item = Umgebung.GibTextZuWert(
										eAufzaehlungen.OKSTRA_KoordRefSys,
										(int)wert);
						if (Umgebung.GibEinstellung<bool>(eEinstellung.epsgAlsCode)) {
							int epsg = OklabiObjekt.GibEpsgCode(wert);
							if (epsg > 0) item = item + " (" + epsg + ")"; }
						// Labels starting with "_" are skipped; the existing comment marks them as
						// test systems.
						if (item.StartsWith("_")) continue;	// Testsysteme
						// Prüfe, ob Eintrag schon vorhanden ist
						bool vorhanden = false;
						// This check is by label, so enum values with the same text produce a
						// single entry in both lists.
						foreach (ToolStripMenuItem zwischenItem in newItem.DropDownItems) {
							if (zwischenItem.Text.Equals(item)) {
								vorhanden = true;
								break; }}
						if (!vorhanden) {
							ToolStripMenuItem wertItem = new ToolStripMenuItem(item);
							newItem.DropDownItems.Add(wertItem);
							wertItem.Click += new System.EventHandler(srs_Click);
							wertItem.Tag = wert;
							// jetzt die zweite Liste der Sub-Items im Haupmenü
							ToolStripMenuItem subItem = new ToolStripMenuItem(item);
							srsMenuItem.DropDownItems.Add(subItem);
							subItem.Tag = wert;
							// The four gk*_dhdn entries get nested height-system submenus. In the
							// main menu the submenu is filled when it opens. In the srsMenuItem
							// copy it is filled at once, by calling the handler directly with the
							// copy as sender.
							switch (wert) {
							case eKoordRefSys.gk2_dhdn:
							case eKoordRefSys.gk3_dhdn:
							case eKoordRefSys.gk4_dhdn:
							case eKoordRefSys.gk5_dhdn:
								wertItem.DropDownOpening += new System.EventHandler(
													koordinatensystemToolStripMenuItem_SubItemDropDownOpening);
								koordinatensystemToolStripMenuItem_SubItemDropDownOpening(
													subItem, new System.EventArgs());
								break;
							}
							subItem.Click += new System.EventHandler(Navigator.srs_Add);
		} } } } }

		private void koordinatensystemToolStripMenuItem_SubItemDropDownOpening(
									object sender, System.EventArgs e)
		{
            eKoordRefSys orig = eKoordRefSys.undefiniert;
			// The sender may be any object. A null item keeps orig at undefiniert, and nothing is
			// built.
			ToolStripMenuItem item = sender is ToolStripMenuItem ? (ToolStripMenuItem)sender : null;
			if (item != null) orig = (eKoordRefSys)item.Tag;
			if (orig != eKoordRefSys.undefiniert && orig != eKoordRefSys.euref89_dhhn92) {
				// It stays at -1 for systems other than gk2 to gk5. Since (wert - 57344) / 100 is
				// never -1 for a value that passes the < 0 test, no entries are added in that
				// case.
				int hoehenBereichOffset = -1;
				switch (orig) {
				case eKoordRefSys.gk2_dhdn:		hoehenBereichOffset = 2; break;
				case eKoordRefSys.gk3_dhdn:		hoehenBereichOffset = 3; break;
				case eKoordRefSys.gk4_dhdn:		hoehenBereichOffset = 4; break;
				case eKoordRefSys.gk5_dhdn:		hoehenBereichOffset = 5; break;
				}
				// wenn Untermenü nicht vorhanden ist
				if (item != null && item.DropDownItems.Count < 1) {
					Array items = Enum.GetValues(typeof(eKoordRefSys));
					for (int i = 0; i < items.Length; i++) {
						eKoordRefSys wert = (eKoordRefSys)items.GetValue(i);
						if (wert == eKoordRefSys.undefiniert) continue;
						if (wert == eKoordRefSys.euref89_dhhn92) continue;		// Stammsystem
						if (OklabiObjekt.IstHoehensystem(wert)) continue;
						// Selects the values in the hundred-block that belongs to the gk zone. For
						// example, 57344 + 345 gives 345 / 100 = 3, which matches gk3_dhdn. 57344
						// + 99 gives 0, which matches no zone.
						int hoehenBereichTest = (int)wert - 57344;
						if (hoehenBereichTest < 0 || hoehenBereichTest / 100 != hoehenBereichOffset)
							continue;
						String hoehenItem = Umgebung.GibTextZuWert(
										eAufzaehlungen.OKSTRA_KoordRefSys,
										(int)wert);
						if (Umgebung.GibEinstellung<bool>(eEinstellung.epsgAlsCode)) {
							int epsg = OklabiObjekt.GibEpsgCode(wert);
							if (epsg > 0) hoehenItem = hoehenItem + " (" + epsg + ")"; }
						if (hoehenItem.StartsWith("_")) continue;	// Testsysteme
						if (item != null) {
							ToolStripMenuItem hoehenSubItem = new ToolStripMenuItem(hoehenItem);
							item.DropDownItems.Add(hoehenSubItem);
							hoehenSubItem.Click += new System.EventHandler(srs_Click);
							hoehenSubItem.Tag = wert; }}}}
		}

		private void kompatibilitätsmodusToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// In batch mode the change is refused with an alarm message and the setting stays as
			// it is.
			if (IstBatch) {
				Umgebung.Melde(-1,
					"Der Kompatibilitätsmodus kann im Batchbetrieb nicht verändert werden",
					eMeldTyp.ALARM, eProtokollTyp.UMGEBUNG);
				return; }
			// The mode may only change while no Datenbestand holds objects.
			if (Bestand != null && Bestand.GibAnzahl() > 0) {
				Fehlermeldung.Warnung(
					"Der Kompatibilitätsmodus darf nur verändert werden, wenn kein Datenbestand geladen ist.\n" +
					"Bitte leeren Sie alle Datenbestände oder starten Sie die Anwendung neu.");
				return; }
			// Toggling Checked also triggers the CheckedChanged handler below, which updates the
			// window title.
			kompatibilitätsmodusToolStripMenuItem.Checked = !kompatibilitätsmodusToolStripMenuItem.Checked;
			// Both settings always take the same value: turning compatibility mode on also makes
			// warnings count as errors.
			Umgebung.SetzeEinstellung<bool>(eEinstellung.kompatibilitätsmodus,
					kompatibilitätsmodusToolStripMenuItem.Checked);
            Umgebung.SetzeEinstellung<bool>(eEinstellung.warnungenAlsFehlerBehandeln, 
                    kompatibilitätsmodusToolStripMenuItem.Checked);
		}

		private void kompatibilitätsmodusToolStripMenuItem_CheckedChanged(object sender, System.EventArgs e)
		{
			// The title shows the compatibility mode as a suffix while it is on.
			this.Text = "OKSTRA-Werkzeug" + (kompatibilitätsmodusToolStripMenuItem.Checked ? 
						"     (Kompatibilitätsmodus)" : "");
		}

        /// <summary>
        /// Automatische Profilzuordnung und Profilstart bei Profilbearbeitung
        /// </summary>
        [DefaultValue(false)]
        public bool IsDepending
        {
            get {
                return bDepending;
            }
            // A dependent instance hides openProfilEditor.
            set {
                bDepending = value;
                openProfilEditor.Visible = !bDepending;
            }
        }
        /// <summary>
        /// Profildatei mit der zu startenden Profilbearbeitung
        /// </summary>
        [DefaultValue(null)]
        public string Profildatei
        {
            get
            {
                return strProfilDatei;
            }
            set
            {
                strProfilDatei = value;
            }
        }
        /// <summary>
        /// Name des Profils für die Profilbearbeitung
        /// </summary>
        [DefaultValue("")]
        public string Profilname
        {
            get
            {
                return strProfilName;
            }
            set
            {
                strProfilName = value;
            }
        }
        /// <summary>
        /// Aktiviere Profil falls gesetzt
        /// </summary>
        private void AktiviereProfil(object sender, System.EventArgs e)
        {
            // It runs only when both file and name are set and the file exists; otherwise it does
            // nothing.
            if (Profildatei != null && Profildatei.Length > 0 && 
                Profilname != null && Profilname.Length>0 && File.Exists(Profildatei))
            {
                Profil.SetzeProfildatei(Profildatei);
                // Rebuilds the profile menus from the new profile file before they are searched,
                // so the search sees its profiles.
                this.reset_profil_Click(this, new EventArgs()); // Profile aktualisieren
                Profil aktProfil = null;
                // Paths are compared in their FileInfo.FullName form, so relative and absolute
                // spellings of the same file match.
                FileInfo fi = new FileInfo(Profildatei);
                foreach (ToolStripMenuItem gruppe in profileToolStripMenuItem.DropDownItems)
                {
                    foreach (ToolStripMenuItem item in gruppe.DropDownItems)
                    {
                        // The profile menu is searched two levels deep. Each entry's Tag is cast
                        // to Profil; a null Tag is skipped.
                        Profil p = (Profil)item.Tag;
                        if (p != null)
                        {
                            string dateiName0 = p.GibDateiname();
                            if (dateiName0 != null)
                            {
                                if (!dateiName0.Trim().Length.Equals(0))
                                {
                                    string dateiName = "";
                                    try
                                    {
                                        FileInfo dt = new FileInfo(dateiName0);
                                        dateiName = dt.FullName;
                                    }
                                    catch (Exception ex)
                                    {
                                        string tmp = ex.Message;
                                        // If the stored file name cannot be turned into a path,
                                        // the ">>> " prefix keeps it from matching the full path
                                        // below.
                                        dateiName = ">>> " + dateiName0;
                                    }
                                    if (fi.FullName.Equals(dateiName))
                                    {
                                        if (Profilname.Equals(p.GibName()))
                                        {
                                            aktProfil = p;
                                            // The break leaves only the inner loop. A match in a
                                            // later group therefore replaces an earlier one.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // If nothing matches, the current profile selection stays as it is.
                if (aktProfil!=null) this.GewähltesProfil = aktProfil;
            }
        }

        private void bearbeiten_DropDownOpening(object sender, System.EventArgs e)
        {
            Profil vorgabe = this.GibBestandProfil();
            Profil zuordnung = this.GewähltesProfil;
            if (zuordnung != null)
            {
                // profilZeigen is hidden in both branches. Editing is offered only when a profile
                // is selected and editing is allowed by the field or by the bearbeiteProfile
                // setting.
                profilZeigenToolStripMenuItem.Enabled = false;
                profilZeigenToolStripMenuItem.Visible = false;
                if (this.bAllowProfileEdit || Umgebung.GibEinstellung<bool>(eEinstellung.bearbeiteProfile))
                {
                    profilEditierenToolStripMenuItem.Enabled = true;
                    profilEditierenToolStripMenuItem.Visible = true;
                }
                else
                {
                    profilEditierenToolStripMenuItem.Enabled = false;
                    profilEditierenToolStripMenuItem.Visible = false;
                }
            }
            else
            {
                profilZeigenToolStripMenuItem.Enabled = false;
                profilZeigenToolStripMenuItem.Visible = false;
                profilEditierenToolStripMenuItem.Enabled = false;
                profilEditierenToolStripMenuItem.Visible = false;
            }
            // With profiles in use, "Prüfen" becomes a submenu whose entries carry the profile in
            // Tag. Without them it is a single entry that runs the check directly.
            if (profilBeiEinUndAusgabeVerwendenToolStripMenuItem.Checked && (vorgabe != null || zuordnung != null ))
            {
                // On the first switch to submenu mode, the direct Click handler is detached so the
                // parent no longer starts a check itself. Otherwise the old entries are cleared
                // and built again. Removal works with a new delegate because delegates with the
                // same target and method compare equal.
                if (this.prüfenToolStripMenuItem.DropDownItems.Count.Equals(0))
                    this.prüfenToolStripMenuItem.Click -= new EventHandler(this.prüfenToolStripMenuItem_Click);	// = nur Prü. ohne Profil
                else this.prüfenToolStripMenuItem.DropDownItems.Clear();
                ToolStripMenuItem messageOrder;
                if (vorgabe != null)
                {
                    messageOrder = new ToolStripMenuItem("Prüfung mit Profil aus Datenbestand");
                    messageOrder.Tag = vorgabe;
                    this.prüfenToolStripMenuItem.DropDownItems.Add(messageOrder);
                    messageOrder.Click += new System.EventHandler(this.prüfenToolStripMenuItem_Click);
                }
                if (zuordnung != null)
                {
                    Datenbestand bestandBearbeiten = this.GibDatenbestand(false, false, false);
                    // The selected profile is offered only when its version text equals that of
                    // the current Datenbestand.
                    if (bestandBearbeiten != null && bestandBearbeiten.GibVersion().GibText(true).Equals(zuordnung.GibVersion().GibText(true)))
                    {
                        messageOrder = new ToolStripMenuItem("Prüfung mit gewähltem Profil");
                        messageOrder.Tag = zuordnung;
                        this.prüfenToolStripMenuItem.DropDownItems.Add(messageOrder);
                        messageOrder.Click += new System.EventHandler(this.prüfenToolStripMenuItem_Click);
                    }
                }
                // The entry without a profile is always added, with a null Tag.
                messageOrder = new ToolStripMenuItem("Prüfung ohne Profil");
                messageOrder.Tag = null;
                this.prüfenToolStripMenuItem.DropDownItems.Add(messageOrder);
                messageOrder.Click += new System.EventHandler(this.prüfenToolStripMenuItem_Click);
            }
            else
            {
                // Switches back from submenu mode just once. The Click handler is attached again
                // only when entries had to be cleared, so it is not attached twice.
                if (this.prüfenToolStripMenuItem.DropDownItems.Count > 0)
                {
                    this.prüfenToolStripMenuItem.DropDownItems.Clear();
                    this.prüfenToolStripMenuItem.Tag = null;
                    this.prüfenToolStripMenuItem.Click += new System.EventHandler(this.prüfenToolStripMenuItem_Click);	// = nur Prü. ohne Profil
            } }
            // Transform and height menus need a loaded primary Datenbestand.
            transformierenToolStripMenuItem.Enabled = bestand1 != null;
            hoehenToolStripMenuItem.Enabled = bestand1 != null;

            bool zeige = MultiBestand;
            bestandAuswählenToolStripMenuItem.Enabled = zeige;
            bestandAuswählenToolStripMenuItem.Visible = zeige;
        }

		private void plugin_DropDownOpening(
										object sender, System.EventArgs e)
		{
			ToolStripMenuItem mainItem = sender as ToolStripMenuItem;
			// Items with a PluginDescription follow its Sichtbarkeit. Group items without a Tag
			// are made visible as soon as any child is visible; this code never hides them again.
			foreach (ToolStripMenuItem item in mainItem.DropDownItems) {
				OKSTRAPlugin.PluginDescription pd = (OKSTRAPlugin.PluginDescription)item.Tag;
				if (pd == null) {
					foreach (ToolStripMenuItem subItem in item.DropDownItems) {
						pd = (OKSTRAPlugin.PluginDescription)subItem.Tag;
						if (pd != null) {
							if (pd.Objekt.Sichtbarkeit) { item.Visible = true; break; }
						}
					}
				} else item.Visible = pd.Objekt.Sichtbarkeit;
			}
		}

        /// <summary>
        /// Dateiname des Protokolls
        /// </summary>
		public string GibProtokollPfad() {
			// Returns "" in batch mode or while no log is open.
			if (!IstBatch && log != null) {
				return log.GibBeschreibung();
			}
			else return "";
		}
        /// <summary>
        /// Protokoll öffnen
        /// </summary>
		public void SetzeProtokoll(bool reset) {
			// Nothing happens in batch mode or when a log is already open and reset is false.
			if (!IstBatch && (log == null || reset)) {
				// The old log is kept in logHilf so it can be finished after the new one opens, or
				// reused if opening fails.
				DateiAusgabe logHilf = log;
				if (log != null) {
					log.Leere();
					log = null;
				}
                string logName = "";
                string logPfad = "";
                string logHomepfad = System.Windows.Forms.Application.StartupPath + "\\" + "test.log";
                string logTemppfad = System.Environment.GetEnvironmentVariable("TEMP") + "\\" + "test.log";
				// If the protokolldatei setting cannot be read, the program folder's test.log is
				// used.
				try {
					logPfad = Umgebung.GibEinstellung<string>(eEinstellung.protokolldatei);
				} catch(Exception ex) {
					string test = ex.Message;
					logPfad = logHomepfad;
				}
                try
                {
                    // The profile editor writes its own log: the file name gets a "pe_" prefix,
                    // e.g. C:\x\test.log becomes C:\x\pe_test.log.
                    if (istProfilEditor)
                    {
                        FileInfo fi = new FileInfo(logPfad);
                        string name = fi.Name;
                        int pos = logPfad.LastIndexOf(name);
                        if (pos >= 0)
                        {
                            string path = (pos>0?logPfad.Substring(0, pos):"") + "pe_" + name;
                            logPfad = path;
                        }
                    }
                    log = DateiAusgabe.Erzeuge(logPfad);
                    log.Oeffne();
                    log.SchreibeZeile("Beginn des Protokolls. " + OklabiVersionString());
                    logName = logPfad;
				} catch (Exception ex) {
                    string test = ex.Message;
                    int ct = 0;
                    // Up to 100 numbered alternatives are tried when bearbeiteProfile is set,
                    // otherwise 5.
                    int tries = Umgebung.GibEinstellung<bool>(eEinstellung.bearbeiteProfile) ? 
                            100 : 5;
                    FileInfo fi = new FileInfo(logPfad);
                    string name = fi.Name;
                    int pos = logPfad.LastIndexOf(name);
                    bool done = false;
					while (ct < tries) {
						String logPfadAlternative = null;
						if (pos >= 0) {
							// The counter is put in front of the file name: the attempts for
							// C:\x\test.log are C:\x\0_test.log, C:\x\1_test.log and so on, or
							// 0_pe_test.log in the profile editor.
							String pfad = (pos>0?logPfad.Substring(0, pos):"") + ct + "_" + name;
							logPfadAlternative = pfad; }
						try {
							log = DateiAusgabe.Erzeuge(logPfadAlternative);
							log.Oeffne();
                            log.SchreibeZeile("Beginn des Protokolls. " + OklabiVersionString());
                            Fehlermeldung.Warnung("Das Protokoll \"" + logPfad + "\" kann nicht geöffnet werden.\n" +
								"Benutzt wird \"" + logPfadAlternative + "\"");
							// The path that worked is stored in the setting, so it is used again
							// next time.
							Umgebung.SetzeEinstellung<string>(eEinstellung.protokolldatei, 
														logPfadAlternative);
							logName = logPfadAlternative;
                            done = true;
                            break;
						} catch (Exception ex2)
						{
                            test = ex2.Message;
						}
                        ct++;
					}
                    // After all numbered attempts fail, the program folder's test.log is tried,
                    // then TEMP\test.log. This last attempt has no catch, so an exception there
                    // leaves the method.
                    if (!done) {
                        try {
                            log = DateiAusgabe.Erzeuge(logHomepfad);
                            log.Oeffne();
                            log.SchreibeZeile("Beginn des Protokolls. " + OklabiVersionString());
                            Fehlermeldung.Warnung("Das Protokoll \"" + logPfad + "\" kann nicht geöffnet werden.\n" +
                                "Benutzt wird \"" + logHomepfad + "\"");
                            Umgebung.SetzeEinstellung<string>(eEinstellung.protokolldatei,
                                                        logHomepfad);
                            logName = logHomepfad;
                        }
                        catch (Exception ex2)
                        {
                            test = ex2.Message;
                            log = DateiAusgabe.Erzeuge(logTemppfad);
                            log.Oeffne();
                            log.SchreibeZeile("Beginn des Protokolls. " + OklabiVersionString());
                            Fehlermeldung.Warnung("Das Protokoll \"" + logPfad + "\" kann nicht geöffnet werden.\n" +
                                "Das Protokoll \"" + logHomepfad + "\" kann nicht geöffnet werden.\n" +
                                "Benutzt wird \"" + logTemppfad + "\"");
                            Umgebung.SetzeEinstellung<string>(eEinstellung.protokolldatei,
                                                        logTemppfad);
                            logName = logTemppfad;
                        }
                    }
				}
				// Only after the new log is open is the old one finished. It gets a closing line
				// that points to the new file. It is unregistered from Umgebung, and then its
				// Protokollant and the old file object are destroyed.
				if (log != null) {
					if (logHilf != null) {
						logHilf.SchreibeZeile("Ende des Protokolls, "
								+ "Anhängen neues Protokoll in " + logName);
						logHilf.Leere();
						Umgebung.Registriere(null, eProtokollTyp.UMGEBUNG);
						if (proto != null) proto.Vernichte();
						proto = null;
						logHilf.Vernichte(); logHilf = null;
					}
					log.Leere();
					// Umgebung log messages go through a new Protokollant on the new file. A fresh
					// StatusText is registered for status messages.
					proto = DateiProtokollant.Erzeuge(log);
					Umgebung.Registriere(proto, eProtokollTyp.UMGEBUNG);
					status = new StatusText(textBoxMeldungen, textBoxStatus);
					Umgebung.Registriere(status, eProtokollTyp.STATUS);
				}
				else {						// noch ein Versuch, altes Protokoll fortzusetzen
					// If no new log exists, the old one is reused and the paths that were tried
					// are written into it.
					log = logHilf;
					if (log != null) {
						log.SchreibeZeile("Fehler beim Anhängen eines neuen Protokolls an diesen Orten:"
							+ "\n" + logPfad + "\n" + logHomepfad + "\n" + logTemppfad);
						log.Leere();
		}		}	}	}

		public string OklabiVersionString() {
			// Puts together the text written as the first log line from three Umgebung settings:
			// revision date, version number and schema number.
			return "Version vom " 
					+ Umgebung.GibEinstellung<string>(eEinstellung.oklabiRevDatum)
					+ " (" + Umgebung.GibEinstellung<string>(eEinstellung.oklabiVersionNr)
					+ ") mit OKSTRA-Schemadatenbank " 
					+ Umgebung.GibEinstellung<string>(eEinstellung.oklabiSchemaNr);
		}

        private void panelOben_Resize(object sender, System.EventArgs e)
        {
            // The text boxes leave fixed margins of 166 and 108 px and end 6 px from the right
            // edge. With a panel width of 500, textBoxProfil is 334 wide at x = 160 and
            // textBoxBestand is 392 wide at x = 102. textBoxBestand sits 6 px above the bottom,
            // with textBoxProfil directly above it.
            textBoxProfil.Width = panelOben.Width - 166;
            textBoxBestand.Width = panelOben.Width - 108;
            textBoxProfil.Location = new System.Drawing.Point(panelOben.Width - textBoxProfil.Width - 6, 
                                                              panelOben.Height - textBoxBestand.Height - textBoxProfil.Height - 6);
            textBoxBestand.Location = new System.Drawing.Point(panelOben.Width - textBoxBestand.Width - 6, 
                                                              panelOben.Height - textBoxBestand.Height - 6);
            // The info box is laid out again on every resize of this panel.
            panelInfoBox_Resize(sender, e);
        }

        /// <summary>
        /// Profilbearbeitung automatisch starten, wenn möglich: Profileditor-Aufruf ohne Parameter
        /// </summary>
        private void StarteProfil(object sender, EventArgs e)
        {
            // Runs only in profile-editor mode. Because ShowInTaskbar is then set to false, a
            // second call does nothing.
            if (istProfilEditor && ShowInTaskbar)
            {
                // The main form is minimized and hidden from the taskbar, so the Navigator opened
                // in edit mode is the visible window.
                if (!WindowState.Equals(FormWindowState.Minimized)) WindowState = FormWindowState.Minimized;
                ShowInTaskbar = false;
                ZeigeInverse = true;
                ZeigeHerkunft = true;
                Navigator nav = Navigator.GibNavigator;
                nav.ProfilEditieren = true;
                nav.Öffne();
                nav.Zeige();
            }
        }

        /// <summary>
        /// Programm schließen
        /// </summary>
        public void Schließe()
        {
            // Closing from code uses the same path as the "Beenden" menu item, with that item as
            // sender.
            this.Schließe(this.beendenToolStripMenuItem, new System.EventArgs());
        }

        private void beendenToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Schließe(sender, new System.EventArgs());
        }

        private void form_Closing(
							object sender, System.Windows.Forms.FormClosingEventArgs e)
		{	// Form ist evtl. schon disposed; deshalb durchweg Fehlermeldung einrichten
            // bCleanup is cleared first, so the teardown runs at most once even if closing is
            // triggered again.
            if (bCleanup)
            {
                bCleanup = false;
                if (settings != null)
                {
                    settings.Beende();
                    settings = null;
                }

                // bestand2 is cleaned up only when it is a different object from bestand1. Any
                // exception is swallowed, and bestand2 is set to null in every case.
                if (bestand2 != null && !bestand2.Equals(bestand1)) {
                    try {
                        Umgebung.Melde(-1, "Bereinige Datenbestand mit " +
                                bestand2.GibAnzahl() + " Objekten...", eMeldTyp.STATUS, eProtokollTyp.STATUS);
                        if (bestandListe != null && Datenquelle.Contains(bestandListe, bestand2))
                            Datenquelle.Remove(bestandListe, bestand2);
                        // The object is destroyed only when the form is not yet marked closed, or
                        // in batch mode.
                        if (!Geschlossen || IstBatch) bestand2.Vernichte();
                        Umgebung.Melde(-1, "", eMeldTyp.STATUS, eProtokollTyp.STATUS);
                    } catch(Exception ex) {
                        string test = ex.Message;
                    } finally { bestand2 = null; }
                }
                // Each remaining entry is taken from the front of bestandListe, set as Bestand and
                // then reset to null, so the Bestand setter runs its change handling for every
                // Datenbestand.
                Bestand = null;
                int ct = bestandListe != null ? bestandListe.Count : 0;
                while (ct>0) {
                    ct--;
                    Datenbestand best = ((Datenquelle)(bestandListe[0])).Bestand;
                    bestandListe.RemoveAt(0);
                    Bestand = best;
                    Bestand = null;
                }
                try {
                    // Fachbedeutung menu items hold FblVersion or Fachbedeutungsliste objects in
                    // Tag. Each one is destroyed and its Tag cleared. The profiles are then freed,
                    // and errors in this block are swallowed.
                    foreach (ToolStripMenuItem item in fachbedeutungenToolStripMenuItem.DropDownItems)
                    {
                        foreach (ToolStripMenuItem subItem in item.DropDownItems)
                        {
                            if (NavigatorObjekt.PrüfeTyp(subItem.Tag, typeof(FblVersion)))
                            {
                                ((FblVersion)subItem.Tag).Vernichte();
                                subItem.Tag = null;
                            }
                            else if (NavigatorObjekt.PrüfeTyp(subItem.Tag, typeof(Fachbedeutungsliste)))
                            {
                                ((Fachbedeutungsliste)subItem.Tag).Vernichte();
                                subItem.Tag = null;
                            }
                        }
                    }
                    this.BefreieProfile(true);
                }
                catch (Exception ex) { string test = ex.Message; }
                // Only values that are Oklabi_NET.Version are destroyed; other entries are left as
                // they are.
                if (listeVersionen != null) {
                    IDictionaryEnumerator itEnum = listeVersionen.GetEnumerator();
                    while (itEnum.MoveNext())
                    {
                        if (NavigatorObjekt.PrüfeTyp(itEnum.Value, typeof(Oklabi_NET.Version)))
                        {
                            ((Oklabi_NET.Version)itEnum.Value).Vernichte();
                        }
                    }
                    listeVersionen = null;
                }
                // Status output is removed after the Datenbestand cleanup, which still sends
                // status messages. It is unregistered from Umgebung before being destroyed, so
                // Umgebung no longer refers to it.
                if (status != null) {
                    Umgebung.Registriere(null, eProtokollTyp.STATUS);
                    status.Vernichte();
                    status = null;
                }
                Fremdbestand = null;
                // The Umgebung Protokollant is unregistered and destroyed the same way. The log
                // file is closed last, so everything before can still write to it.
                if (proto != null) {
                    Umgebung.Registriere(null, eProtokollTyp.UMGEBUNG);
                    proto.Vernichte();
                    proto = null;
                }
                if (log != null) { log.Schliesse(); log.Vernichte(); log = null; }
            }
        }


    }
}
