/*
 * Manages the form's loaded data sets: the active one in bestand1 and the list bestandListe of
 * Datenquelle entries shown in comboBoxBestände. Menu handlers pick data sets through a selection
 * dialog, fill the navigator with a bouncing progress bar, and check the active data set against a
 * profile while writing a log file. The Bestand, BestandListe and Fremdbestand setters destroy the
 * data set they replace, and Bestand and BestandListe then call PflegeBestandliste, which rebuilds
 * the combo box and can reorder the list. Further properties read menu check marks, the Zeige*
 * setters rebuild an open navigator on change, and three handlers parse the block size.
 */
#region Using Directives

using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ComponentModel;
using System.Security.Policy;


using Oklabi_NET;

#endregion

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Anwendung für OKSTRA-Datenbestände
	/// </summary>
	public partial class OKSTRAWerkzeug : NavigatorForm
	{
		#region Behandle Bestandsliste

		/// <summary>
		/// liefert die liste von Datenbeständen aus
		/// </summary>
		/// <param name="sender">Control</param>
		/// <param name="e">EventArg</param>
		/// <param name="bCompare">für Vergleich</param>
		/// <param name="bShow">für Anzeige</param>
		/// <param name="bMerge">für Verschmelzung</param>
		/// <returns>Liste von ausgewählten Bestände nach ihrer Aktion</returns>
		private ArrayList bestandAuswählenToolStripMenuItem_Click(object sender, EventArgs e, bool bCompare, bool bShow, bool bMerge)
		{
			// The dialog is built once and only refilled on later calls, so it keeps its state
			// between uses.
			if (bsliste == null)
				bsliste = new Bestandauswahl(bestandListe, bCompare, bShow, bMerge);
			else
				bsliste.Fülle(bestandListe, bCompare, bShow, bMerge);

			// Zeige die Auswahl-Box bei jedem Aufruf. Cancel oder OK
			bsliste.ZeigeAn(); // Blockierendes Fenster
			// The modes are tested in a fixed order: display, then activation, then compare or
			// merge. Only the display branch and the two-entry compare/merge branch return a list;
			// activation changes Bestand and then falls through to null.
			if (!bsliste.Abgebrochen)
			{
				if (bsliste.Anzeigen)
				{ // ausgewählten Bestaende auf screen anzeigen
					ArrayList auswahl = bsliste.Auswahl;
					if (auswahl != null && auswahl.Count > 0)
					{
						// The selection is returned for display whatever the flags are.
						return auswahl;
					}
					else if (!bCompare)
					{
						// With bCompare set, an empty display selection returns null without a
						// warning.
						Fehlermeldung.Warnung("Wählen Sie bitte mindestens einen Datenbestand zur Anzeige aus.");
					}
				}
				else if (bsliste.Wählen)
				{ // ausgewählten Bestaende Aktivieren für Bestandoperation
					ArrayList auswahl = bsliste.Auswahl;
					if (auswahl != null && auswahl.Count == 1)
					{
						// The cast assumes that Auswahl holds Datenquelle objects.
						Datenbestand bestand2 = ((Datenquelle) auswahl[0]).Bestand; // der evt. neu aktivierte Bestand
						if (!object.Equals(bestand2, bestand1)) // wenn ein anderer Datenbestand gewählt wird
						{
							// bestand1 is cleared first so that the Bestand setter's guard
							// (bestand1 != null) skips its cleanup. The old active data set is
							// then neither removed from bestandListe nor destroyed, and stays
							// selectable.
							bestand1=null; // die Bestand1 als null setzen
							Bestand = bestand2; // die Bestand1 kommt später in der Property behandelt
						}
					}
					else if (!bCompare)
					{
						Fehlermeldung.Warnung("Wählen Sie bitte genau einen Datenbestand zur Aktivierung aus.");
					}
				}
				else if (bsliste.Vergleichen || bsliste.Verschmelzen)
				{ // zwei Bestände zum Vergleichen oder Verschmelzen
					ArrayList auswahl = bsliste.Auswahl;
					if (auswahl != null && auswahl.Count == 2)
					{
						// With two entries but neither bCompare nor bMerge set, nothing is
						// returned and no warning is shown.
						if (bCompare | bMerge)
						{
							return auswahl;
						}
					}
					else if (bCompare)
					{
						// The warning text depends on which flag the caller passed; with neither
						// flag a wrong count stays silent.
						Fehlermeldung.Warnung("Wählen Sie bitte zwei Datenbestände mit derselben Version für den Vergleich aus.");
					}
					else if (bMerge)
					{
						Fehlermeldung.Warnung("Wählen Sie bitte zwei Datenbestände mit derselben Version für die Verschmelzung aus.");
					}
				}
				else
				{
					Fehlermeldung.Warnung("Die gewünschte Bestand-Operation kann nicht ausgeführt werden.");
				}
			}
			// Null covers a cancelled dialog, a warning, an activation, or a mode that does not
			// match the flags.
			return null;
		}

		public bool FehlerGemeldet
		{ 
			// Combines flags that textBoxMeldungen_TextChanged sets from message texts;
			// transFehlerGemeldet is not part of the result.
			get { return schemaFehlerGemeldet || profilFehlerGemeldet || ladeFehlerGemeldet; }
		}

		public bool IstProfilEditor
		{
			get { return istProfilEditor; }
		}

		public static bool IstBatch
		{
			get { return istBatch; }
		}

		private void datenbestandLeerenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (migrierend)
			{
				MessageBoxShow("Es läuft gerade eine Migration. Bitte warten Sie auf die Fertigstellung.", "Meldung", 
					MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
				return;
			}
			if (bestand1 != null) 
			{
				// The navigator is closed before the data is released. Bestand = null runs the
				// setter, which removes bestand1 from bestandListe and may destroy it. Example:
				// with list [A, B] and A active, A is removed, B becomes bestandListe[0] and is
				// activated next.
				if (Navigator.IstGeöffnet) Navigator.SchließeNavigator(true);
				Bestand = null;
				if (bestandListe != null && bestandListe.Count > 0 && NavigatorObjekt.PrüfeTyp(bestandListe[0], typeof(Datenquelle)))
					Bestand = ((Datenquelle) bestandListe[0]).Bestand;
			}
		}

		#endregion Behandle Bestandsliste

		#region GewählteVersion

		/// <summary>
		/// liefert den Versionsstring aus dem Datenbestand
		/// </summary>
		private String BestandVersion
		{
			get
			{
				// The version object is read for its text and then destroyed with Vernichte; an
				// empty string is returned when there is no data set or no version.
				Oklabi_NET.Version version = bestand1 == null ? null : bestand1.GibVersion();
				String text = "";
				if(version != null) 
				{
					text = version.GibText(true);
					version.Vernichte();
				}
				return text;
			}
		}

		/// <summary>
		/// setzt die Textbox mit dem Versionsstring den ausgewählten Menu-Eintrag
		/// </summary>
		[DefaultValue(null)]
		public Oklabi_NET.Version GewählteVersion
		{
			get
			{
				Oklabi_NET.Version version =  null;
				// Returns the Tag of the first checked drop-down item as a Version, or null if
				// none is checked. As a side effect the text box is set to match.
				foreach (ToolStripMenuItem m in migrierenToolStripMenuItem.DropDownItems)
					if (m.Checked) 
					{
						version = (Oklabi_NET.Version) m.Tag;
						break;
					}

				versionToolStripTextBox.Text = version == null ? "" : version.GibText(true);
				return version;
			}
			set
			{
				// Null becomes "?", which unchecks every item not labelled "?". The item whose
				// text equals the loaded data set's version is drawn bold. Example: value "2.017"
				// with loaded data "2.016" checks the "2.017" item and makes the "2.016" item
				// bold.
				String s = value == null ? "?" : value.GibText(true);
				String v = BestandVersion;
				foreach (ToolStripMenuItem m in migrierenToolStripMenuItem.DropDownItems)
				{
					m.Checked = m.Text == s;
					m.Font = new Font(m.Font, Object.Equals(v, m.Text) ? FontStyle.Bold : FontStyle.Regular) ;
				}
				versionToolStripTextBox.Text = s;
			}
		}

		#endregion GewählteVersion

		private void navigierenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Datenbestand bestand = GibDatenbestand(true, false, true);
			if (oaliste != null) 
			{
				// The object type dialog comes first; cancelling it stops before the navigator is
				// touched.
				oaliste.ZeigeAn();
				if (oaliste.Abgebrochen) return;
			}
			Enumerator enumerator = null;
			if (bestand != null)
			{
				Objektartfilter f = oaliste==null ? null : oaliste.Filter;
				// With a filter from the object type dialog, only matching objects are enumerated.
				enumerator = f == null ? bestand.GibEnumerator() : bestand.GibEnumerator(f);
			}
			// With no data set the count is 0 and the enumerator null, so befülleNavigator opens
			// an empty navigator.
			befülleNavigator(sender, e, bestand == null ? 0 : bestand.GibAnzahl(), enumerator);
		}

		private void profilZeigenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The navigator opens the selected profile read-only. Setting the Zeige* properties
			// below may already rebuild an open navigator if rebuilding is not suppressed.
			Navigator n = Navigator.GibNavigator;
			n.Tool = this;
			n.ProfilEditieren = false;

			Oklabi_NET.Profil p = GewähltesProfil;
			ZeigeImplizit = false;
			ZeigeLeereRelationenBaum = true;
			n.Öffne(p);
		}

		/// <summary>
		/// Same as the show handler, but in editing mode and with empty list entries also shown.
		/// </summary>
		private void profilEditierenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Navigator n = Navigator.GibNavigator;
			n.Tool = this;
			n.ProfilEditieren = true;

			Oklabi_NET.Profil p = GewähltesProfil;
			ZeigeImplizit = false;
			ZeigeLeereEinträgeListe = true;
			ZeigeLeereRelationenBaum = true;
			n.Öffne(p);
		}

		private void befülleNavigator(object sender, EventArgs e, int anzahlObjekte, System.Collections.IEnumerator bestand_enumer)
		{
			// Pending window messages are handled first, so the UI is redrawn before the wait
			// cursor and the long loop start.
			System.Windows.Forms.Application.DoEvents();
			ZeigeWarteCursor(this, true);

			try{
				// die Vorbereitung des Fortschrittbalken
				try {

					// Behandle Buttonpress
					abbruch = false;
					// abbruch is reset and a cancel signal is registered with Umgebung for
					// buttonStop; the loop below stops as soon as abbruch is set.
					buttonStop.Enabled = true;
					progressBar1.Value = 0;
					cancel = new CancelButton(buttonStop);
					Umgebung.Registriere(cancel);

					// Behandle Fortschritt
					fortschritt = new Oklabi_NET.ProgressBar(progressBar1, labelProgress);
					Umgebung.Registriere(fortschritt);
					// Eine allgemeine Regel: die Anzahl der FTS-Dateien (O = GWL, SO= G-VB,...,) und die Anzahl der Objektarten ist viel kleiner ist als die Anzahl der Features
					// d.h. diese lässt sich hier zuverlässig(?) feststellen und zur Berechnung der Anzahl der Schritte verwenden.

					int Inkrement = -1;

					int anzahlObjekte1 = anzahlObjekte;
					int anzahlTypen = oaliste==null ? 0 : oaliste.AnzahlObjektarten;
					if (anzahlTypen <= 0) anzahlTypen = 1;
					// Average objects per type, rounded, with a minimum of 10. Example: 1000
					// objects and 4 types give (int)(0.5 + 250) = 250 blocks.
					int N_blocks	= (int)(0.5 + anzahlObjekte1/( (double)anzahlTypen ));
					if (N_blocks<10)
						N_blocks = 10;
					int schrittweite = N_blocks>100 ? 50 : 10;
					Navigator n = Navigator.GibNavigator;
					n.Tool = this;
					// The maximum never exceeds the object count. Example: 5 objects give min(10,
					// 5) = 5.
					n.Fortschrittmaximum = System.Math.Min(N_blocks,anzahlObjekte);
					n.Fortschrittinkrement = 1;
					n.FortschrittReset(true);
					progressBar1.Maximum = n.Fortschrittmaximum;

					if (bestand_enumer != null)
					{
						bool neuerOrdner = false;
						while (!abbruch && bestand_enumer.MoveNext())
						{
							if (NavigatorObjekt.PrüfeTyp(bestand_enumer.Current, typeof(Fachobjekt)))
							{
								Fachobjekt f = (Fachobjekt) bestand_enumer.Current;
								n.StelleObjektDar(f, true, neuerOrdner);
								neuerOrdner = false;
							}
							// The bar bounces instead of showing real progress. Inkrement starts
							// at -1 and flips at 0 and at the maximum. With maximum 3 the values
							// run 1, 2, 3, 2, 1, 0, 1 and so on.
							if (progressBar1.Value>=System.Math.Min(N_blocks,anzahlObjekte) || progressBar1.Value==0)
								Inkrement = -Inkrement;

							progressBar1.Value+=Inkrement; // Approximative Fortschritt
							n.Fortschritt(Inkrement);
						}
						// This point is also reached after an abort. The navigator then opens with
						// the objects placed so far and is rebuilt afterwards.
						n.FortschrittReset(true);
						n.Version = GewählteVersion;
						n.SetzeNamen(filepart);
						n.Öffne();
						Navigator.ErzeugeNeu();
					}
					else
					{
						n.Version = GewählteVersion;
						n.SetzeNamen(filepart);
						// Without an enumerator the navigator opens empty, but with version and
						// name set.
						n.Öffne(new Fachobjekt[0]);
					}
				}
				catch (Ausnahme oex)
				{
					// The library exception is caught here and its text read, but it is not shown.
					// The finally block still restores the UI.
					String s = oex.GibMeldungstext();
				}
			}
			finally
			{
				// Every path unregisters the cancel signal and the progress watcher and resets the
				// bar and status box. In batch mode only the batch progress gets a closing block
				// report.
				ZeigeWarteCursor(this, false);

				buttonStop.Enabled = false;
				// vom Fortschrittbalken abkoppeln
				progressBar1.Value = 0;
				cancel = null;
				textBoxStatus.BackColor = SystemColors.Control;
				textBoxStatus.Text = "";
				Umgebung.Registriere((Abbruchsignal) null);

				if (!IstBatch)
				{
					if (fortschritt != null)
					{
						fortschritt.Melde(0, Oklabi_NET.eFortTyp.FTS_BLOCK);
						fortschritt = null;
						Umgebung.Registriere((Fortschrittswaechter) null);
					}
				}
				else
				{
					if (BatchFortschritt != null)
						BatchFortschritt.Melde(0, Oklabi_NET.eFortTyp.FTS_BLOCK);
				}
			}
		}

		private void statistikToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Both statistics menu items share this handler, and sender tells them apart.
			if (sender.Equals(fürDatenbestandToolStripMenuItem))
			{
				Datenbestand bestand = GibDatenbestand(true, false, false);
				if (bestand == null || bestand.GibAnzahl()==0)
				{
					// When there is nothing to count, the user may load a file, and the data set
					// is then fetched again.
					DialogResult res = MessageBoxShow("Es gibt keine Daten, für die eine Statistik gezeigt werden kann. Wollen Sie eine Datei laden?", "Bitte bestätigen", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, DialogResult.No);
					if (res == DialogResult.Yes)
					{
						ÖffneDatei_Click(sender, e);
						bestand = GibDatenbestand(true, true, false);
					}
				}
				// The statistics are shown through the object list dialog, so it needs loaded,
				// non-empty data and an existing dialog.
				if (bestand != null && bestand.GibAnzahl()!=0 && oaliste != null) oaliste.ZeigeAn() ; // diese Statistik hängt an der Objektliste-Dialog
			}
			else if (sender.Equals(fürDateiToolStripMenuItem))
				ÖffneDatei_Click(sender, e);
		}

		#region Prüfung

		/// <summary>
		/// Runs the interactive check for batch use. The profile goes into the menu item's Tag,
		/// where prüfenToolStripMenuItem_Click reads it, and the FB list is swapped only when one
		/// is given. The finally block restores both and clears batchProgress.
		/// </summary>
		public void prüfeBatch(Oklabi_NET.Profil prof, Oklabi_NET.Fachbedeutungsliste fbl, Oklabi_NET.Fortschrittswaechter fortschr)
		{
			object pTag = prüfenToolStripMenuItem.Tag;
			Oklabi_NET.Fachbedeutungsliste fbl_sav = GewählteFBListe;

			try
			{
				batchProgress = fortschr;
				prüfenToolStripMenuItem.Tag = prof;
				if (fbl!=null)
					GewählteFBListe = fbl;
				prüfenToolStripMenuItem_Click(prüfenToolStripMenuItem, new EventArgs());
			}
			finally
			{ 
				prüfenToolStripMenuItem.Tag = pTag;
				if (fbl != null) GewählteFBListe = fbl_sav;
				batchProgress = null;
			}
		}

		private void prüfenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Application.DoEvents();
			// True only when Shift and Ctrl and no other modifiers are held; this enables the
			// coordinate point file below.
			bool halt = System.Windows.Forms.Control.ModifierKeys == (Keys.Shift | Keys.Control);
			// The sender must be a ToolStripMenuItem whose Tag is a Profil or null.
			Oklabi_NET.Profil profil = (Oklabi_NET.Profil) (sender as ToolStripMenuItem).Tag;
			Datenbestand data_bestand = GibDatenbestand(false, false, false);
			if (data_bestand == null || data_bestand.GibAnzahl()==0)
			{
				Fehlermeldung.Warnung("Es gibt keine Daten, die geprüft werden können.");
				return;
			}

			// Versions are compared by their text; with no profile the comparison is skipped.
			if (profil != null 
				&& data_bestand.GibVersion().GibText(true) != profil.GibVersion().GibText(true))
			{
				Fehlermeldung.Warnung("Profil-Version ist verschieden von Datenbestand-Version. Es wird keine Prüfung durchgeführt.");
				return;
			}

			// The data set's own profile is swapped for the chosen one and put back in the finally
			// block.
			Profil prof_orig = data_bestand.GibProfil();
			data_bestand.SetzeProfil(profil);
			bool ohne  = ohneToolStripMenuItem.Checked;
			bool bekannteFehlerUnterdrücken = bekannteFehlerUnterdrückenToolStripMenuItem.Checked;
			KopierProtokollant dateiProto = null;
			string pr = null;
			string hp = null;
			
			// Log path example: basename "C:\d\netz" gives "C:\d\netz-pruefen.log". Without a
			// basename but with an existing file in log's description, "datei-pruefen.log" goes
			// into that file's folder; otherwise it is a relative "datei-pruefen.log".
			if (basename != null && basename.Length > 0)
			{
				pr = basename;
			}
			else
			{
				if (log != null) // Fall: der Dateiname ists im Protokollant gespeichert.
				{
					String s = log.GibBeschreibung();
					FileInfo fi = new FileInfo(s);
					if (fi.Exists) 
					{
						pr = fi.Directory.FullName;
						if (!pr.EndsWith("\\")) pr += "\\";
						pr += "datei";
					}
				}
				if (pr == null)
					pr = "datei";
			}
			// The point CSV is written only with Shift+Ctrl and the TESTE_KOORDINATEN setting, and
			// its name uses the stem before "-pruefen.log" is added.
			if (halt && Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.TESTE_KOORDINATEN))
				hp = pr + "-points.csv";
			pr += "-pruefen.log";

			try
			{
				try
				{
					ZeigeWarteCursor(this, true);

					// Vorbereitung Protokollant nur wenn nicht im Batch
					if (!IstBatch)
						dateiProto = new KopierProtokollant(pr);
					
					// Behandle Fortschritt
					if (!IstBatch)
					{
						// The interactive run gets its own progress bar, which is unregistered in
						// the finally block.
						fortschritt = new Oklabi_NET.ProgressBar(progressBar1, labelProgress);
						Oklabi_NET.Umgebung.Registriere(fortschritt);
					}
					else
					{
						if (BatchFortschritt != null)
							Oklabi_NET.Umgebung.Registriere(BatchFortschritt);
					}

					// Prüfe Protokoll
					Umgebung.Melde(-1, "Prüfe Datenbestand "+basename+"...", eMeldTyp.PROZEDUR, Oklabi_NET.eProtokollTyp.TEE); // Nachricht an Datei
					Umgebung.Melde(-1, "Prüfe Datenbestand "+basename+"...", eMeldTyp.PROZEDUR, Oklabi_NET.eProtokollTyp.AUS); // Nachricht auf Schirm

					// Batch runs use BatchFortschritt and no file logger.
					OklabiPruefNET.OklabiPruef.Pruefe(data_bestand, GewählteFBListe, proto, IstBatch ? BatchFortschritt : fortschritt, bekannteFehlerUnterdrücken, ohne, hp);

					if (!IstBatch)
					{
						// Only interactive runs offer to open the log.
						if (MessageBoxShow("Die Prüfung ist abgeschlossen. Wollen Sie das Protokoll ansehen?", "Meldung", 
							MessageBoxButtons.YesNo, MessageBoxIcon.Information, 
							MessageBoxDefaultButton.Button1, DialogResult.No) == DialogResult.Yes)
							ZeigeDateiAn(pr, "Datei");
					}
				}
				catch (Ausnahme ex)
				{
					// After a library error the log is opened without asking, so the messages
					// written so far can be read.
					MessageBoxShow("Prüfung wurde mit Fehler beendet:\n"+ex.GibMeldungstext(), "Warnung", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
					ZeigeDateiAn(pr, "Datei");
				}
			}
			finally
			{ // Aufräumen
				// The original profile is restored first, whether the check succeeded or threw.
				data_bestand.SetzeProfil(prof_orig);
				ZeigeWarteCursor(this, false);

				// vom Fortschrittbalken abkoppeln
				if (!IstBatch)
				{
					if (fortschritt != null)
					{
						fortschritt.Melde(0, Oklabi_NET.eFortTyp.FTS_BLOCK);
						fortschritt = null;
						Umgebung.Registriere((Fortschrittswaechter) null);
					}
				}
				else
				{
					if (BatchFortschritt != null)
						BatchFortschritt.Melde(0, Oklabi_NET.eFortTyp.FTS_BLOCK);
				}

				// Datei-Protokollant vernichten
				Umgebung.Melde(-1, "", eMeldTyp.PROZEDUR, Oklabi_NET.eProtokollTyp.AUS); // Löschen auf Schirm
				// The file logger exists only outside batch mode and is destroyed after the screen
				// message is cleared.
				if (dateiProto != null)
					dateiProto.Vernichte();
			}
		}

		#endregion

		#region Menu Bearbeiten

		private void umgebungToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The settings dialog is created once and reused.
			if (settings == null) settings = new EinstellungenDialog(this);
			settings.ZeigeAn();
		}

		#endregion Menu Bearbeiten

		private void anwendenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Bestand != null) Bestand.WendeVorgabeHoehenwertAn();
		}

		#region Blockgröße Einstellen
		
		private void ZeigeKnoten(int size)
		{
			// The text is the number followed by knotenCaption, which the parsers below strip
			// again.
			toolStripBlockTextBox.Text = size.ToString() + " " + knotenCaption;
		}

		private void PrüfeBlockgröße(object sender, EventArgs e)
		{
			try
			{
				// Negative input is stored as -1, e.g. "-5" gives -1. If parsing fails, blockung
				// keeps its old value and the box shows it again.
				int size = int.Parse( toolStripBlockTextBox.Text.Replace(knotenCaption,"").Trim() );
				if (size<0) size = -1;
				blockung = size;
			}
			catch(Exception ex)
			{
				String s = ex.Message;
			}
			ZeigeKnoten(blockung);
		}


		private void SetzeBlockgröße(object sender, EventArgs e)
		{
			try
			{
				// Unlike PrüfeBlockgröße, a parse failure resets blockung to 25 and negative
				// values are kept as typed.
				blockung  = int.Parse( toolStripBlockTextBox.Text.Replace(knotenCaption,"").Trim() );
			}
			catch(Exception ex)
			{
				String s = ex.Message;
				blockung = 25;
			}
			ZeigeKnoten(blockung);
		}

		private void ÜbernimmBlockgröße(object sender, EventArgs e)
		{
			try
			{
				// Same parsing as SetzeBlockgröße, with 25 after a parse failure.
				blockung  = int.Parse( toolStripBlockTextBox.Text.Replace(knotenCaption,"").Trim() );
			}
			catch(Exception ex)
			{
				String s = ex.Message;
				blockung = 25;
			}
			ZeigeKnoten(blockung);
		}

		#endregion Blockgröße Einstellen

		// Länge des Meldungstexts, den textBoxMeldungen_TextChanged schon durchsucht hat
		int meldungenGelesen = 0;

		private void textBoxMeldungen_TextChanged(object sender, EventArgs e)
		{
			// Errors are detected by the exact message texts. Only the text added since the last
			// change is scanned, so a load reports its own errors, not those of an earlier one.
			string neu = textBoxMeldungen.Text.Substring(Math.Min(meldungenGelesen, textBoxMeldungen.TextLength));
			// If the text has become shorter, Math.Min moves the start to the end, so the slice is
			// empty and the counter drops to the new length.
			meldungenGelesen = textBoxMeldungen.TextLength;
			// Each flag is only switched on in this handler.
			if (!transFehlerGemeldet && neu.Contains("Es gab Fehler bei der Transformation"))
			{
				transFehlerGemeldet = true;
			}
			if (!schemaFehlerGemeldet && neu.Contains("Es gab Fehler bei der Validierung"))
			{
				schemaFehlerGemeldet = true;
			}
			if (!profilFehlerGemeldet && 
				(    neu.Contains("Es gab Fehler beim Lesen des Profils")
				  || neu.Contains("Es gab Fehler bei der Prüfung gegen das Profil")
				)
			   )
			{
				profilFehlerGemeldet  = true;
			}
			if (!ladeFehlerGemeldet && 
				(    neu.Contains("Es gab Fehler beim Laden der Daten")
				  || neu.Contains("Es gab Fehler beim Zählen der Fachobjekte")
				)
			   )
			{
				ladeFehlerGemeldet = true;
			}
		}

		public void ZeigeInfoBox()
		{
			// Einstellung "Infobox anzeigen"
			panelInfoBoxOben.Visible = Umgebung.GibEinstellung<bool>(eEinstellung.infoboxAnzeigen);
		}


		#region Properties für EintragGewählt-Delegaten

		[DefaultValue(null)]
		public NavigatorForm.EintragGewählt ProfilCallback
		{
			// Holds the delegate for a chosen profile entry, stored as given.
			get { return profil_choice; }
			set { profil_choice = value; }
		}

		public bool Komprimiere
		{
			// Checking either compression item is enough.
			get { return komprimierenXMLToolStripMenuItem.Checked || komprimierenCTEToolStripMenuItem.Checked; }
		}

		public bool Normiere
		{
			get { return normiertToolStripMenuItem.Checked; }
		}

		public bool Chronologisch
		{
			get { return chronologischToolStripMenuItem.Checked; }
		}

		public bool OhneSortierung
		{
			get { return ohneSortierungToolStripMenuItem.Checked; }
		}

		public bool GmlIdSortierung
		{
			get { return gMLIDToolStripMenuItem.Checked; }
		}

		[DefaultValue(false)]
		public bool ZeigeHerkunft
		{
			get { return herkunftAnzeigenToolStripMenuItem.Checked; }
			set 
			{
				// geändert is true only when the value actually changes. The navigator is rebuilt
				// only then, and only while rebuilding is not suppressed. The sibling properties
				// follow the same rule.
				bool geändert = ! (herkunftAnzeigenToolStripMenuItem.Checked == value);
				herkunftAnzeigenToolStripMenuItem.Checked = value;
				if (bRefreshNavigator && geändert)
					if (Navigator.IstGeöffnet) Navigator.ErzeugeNeu();
			}
		}

		[DefaultValue(false)]
		public bool ZeigeImplizit
		{
			get { return impliziteAttributeToolStripMenuItem.Checked; }
			set 
			{
				bool geändert = ! (impliziteAttributeToolStripMenuItem.Checked == value);
				impliziteAttributeToolStripMenuItem.Checked = value;
				if (bRefreshNavigator && geändert)
					if (Navigator.IstGeöffnet) Navigator.ErzeugeNeu();
			}
		}

		[DefaultValue(false)]
		public bool ZeigeInverse
		{
			get { return inverseRelationenAnzeigenToolStripMenuItem.Checked; }
			set 
			{
				bool geändert = ! (inverseRelationenAnzeigenToolStripMenuItem.Checked == value);
				inverseRelationenAnzeigenToolStripMenuItem.Checked = value;
				if (bRefreshNavigator && geändert)
					if (Navigator.IstGeöffnet) Navigator.ErzeugeNeu();
			}
		}

		public bool ZeigeRekursive
		{
			get { return relationenRekursivVerfolgenToolStripMenuItem.Checked; }
		}

		[DefaultValue(false)]
		public bool ZeigeLeereRelationenBaum
		{
			get { return leereRelationenImBaumZeigenToolStripMenuItem.Checked; }
			set 
			{
				bool geändert = ! (leereRelationenImBaumZeigenToolStripMenuItem.Checked == value);
				leereRelationenImBaumZeigenToolStripMenuItem.Checked = value;
				if (bRefreshNavigator && geändert)
					if (Navigator.IstGeöffnet) Navigator.ErzeugeNeu();
			}
		}

		[DefaultValue(false)]
		public bool ZeigeLeereEinträgeListe
		{
			get { return leereRelationenInListeZeigenToolStripMenuItem.Checked; }
			set 
			{
				bool geändert = ! (leereRelationenInListeZeigenToolStripMenuItem.Checked == value);
				leereRelationenInListeZeigenToolStripMenuItem.Checked = value;
				if (bRefreshNavigator && geändert)
					if (Navigator.IstGeöffnet) Navigator.ErzeugeNeu();
			}
		}

		[DefaultValue(false)]
		public bool UnterdrückeNeuaufbau
		{
			set
			{
				// Write-only: true stops the Zeige* setters from rebuilding the navigator, and
				// false allows it again.
				bRefreshNavigator = !value;
			}
		}

		public bool ZeigeFehler
		{
			get { return fehlerMarkierenToolStripMenuItem.Checked; }

		}

		public bool UnterdrückeBekannteFehler
		{
			get { return bekannteFehlerUnterdrückenToolStripMenuItem.Checked; }
		}

		public bool FBVersionAusDatei
		{
			get { return fBAusDateiToolStripMenuItem.Checked; }
		}

		public bool SchlüsseltabellenPrüfen
		{
			get { return schlüsseltabellenPrüfenToolStripMenuItem.Checked; }
		}

		#endregion Properties für EintragGewählt-Delegaten


		#region Properties mit Setzen-Aktion

		[DefaultValue(null)]
		public Oklabi_NET.Fremddatenbestand Fremdbestand
		{
			get { return fremdbestand; }
			set 
			{
				// Only a different object replaces the old one, which is then destroyed; assigning
				// the same object does nothing. Errors while destroying are caught and the field
				// is still replaced.
				if (fremdbestand != null && !object.Equals(fremdbestand, value)) 
				{
					try
					{
						Umgebung.Melde(-1, "Bereinige Fremddatenbestand mit "+fremdbestand.GibAnzahl()+" Objekten...", eMeldTyp.PROZEDUR, Oklabi_NET.eProtokollTyp.AUS); // Nachricht auf Schirm
                        fremdbestand.Vernichte();
						Umgebung.Melde(-1, "", eMeldTyp.PROZEDUR, Oklabi_NET.eProtokollTyp.AUS); // Nachricht auf Schirm
					}
					catch(Exception e)
					{
						String s = e.Message;
					}
				}
				fremdbestand = value;
			}
		}

		[DefaultValue(null)]
		public Oklabi_NET.Datenbestand Bestand
		{
			get { return bestand1; }
			set 
			{
				// A different value (including null) removes the old active data set from
				// bestandListe and destroys it. A temporary progress bar is made only if none is
				// registered, and only that one is unregistered in finally.
				if (bestand1 != null && !object.Equals(bestand1, value)) 
				{
					bool neueFortschritt = false;
					try
					{
						Umgebung.Melde(-1, "Bereinige Datenbestand mit "+bestand1.GibAnzahl()+" Objekten...", eMeldTyp.PROZEDUR, Oklabi_NET.eProtokollTyp.AUS); // Nachricht auf Schirm
						if (!IstBatch)
						{
							if (fortschritt == null)
							{
								neueFortschritt = true;
								fortschritt = new Oklabi_NET.ProgressBar(progressBar1, labelProgress);
								Oklabi_NET.Umgebung.Registriere(fortschritt);
							}
						}
						Datenquelle.Remove(bestandListe, bestand1);
						// While Geschlossen is true outside batch mode, the old data set is only
						// removed from the list, not destroyed.
						if (!Geschlossen || IstBatch)
							bestand1.Vernichte();
					}
					catch(Exception e)
					{
						String s = e.Message;
					}
					finally
					{
						if (!IstBatch)
						{
							if (fortschritt != null)
							{
								fortschritt.Melde(0, Oklabi_NET.eFortTyp.FTS_BLOCK);
								if (neueFortschritt)
								{
									fortschritt = null;
									Umgebung.Registriere((Fortschrittswaechter) null);
								}
							}
						}
						else
						{
							if (BatchFortschritt != null)
								BatchFortschritt.Melde(0, Oklabi_NET.eFortTyp.FTS_BLOCK);
						}
						Umgebung.Melde(-1, "", eMeldTyp.PROZEDUR, Oklabi_NET.eProtokollTyp.AUS); // Nachricht auf Schirm
					}
				}
				bestand1 = value;
				if (bestand1 != null) 
				{
					textBoxBestand.Text = "Version: "+BestandVersion+", "+bestand1.GibAnzahl()+" Objekte";
					comboBoxBestände.Items.Add(textBoxBestand.Text);
				}
				else 
				{
					textBoxBestand.Text = "keine Daten geladen";
				}
				// Rebuilds the combo box and, in bestandFirst mode, moves the new active data set
				// to the front of the list.
				PflegeBestandliste();
			}
		}

		[DefaultValue(null)]
		public ArrayList BestandListe
		{
			get { return bestandListe; }
			set 
			{ 
				// zuerst die alten Bestände vernichten
				if (bestandListe != null && !object.Equals(bestandListe, value)) 
				{
					try
					{
						// Iterates over a copy, because Bestand = null below removes an entry from
						// bestandListe during the loop.
						IEnumerator iter = new ArrayList(bestandListe).GetEnumerator();
						while (iter.MoveNext())
						{
							Datenbestand bestand = null;
							if (NavigatorObjekt.PrüfeTyp(iter.Current, typeof(Datenquelle)))
							{
								Datenquelle d = (Datenquelle) iter.Current;
								bestand = d.Bestand;
							}
							else if (NavigatorObjekt.PrüfeTyp(iter.Current, typeof(Oklabi_NET.Datenbestand)))
							{
								bestand = (Oklabi_NET.Datenbestand) iter.Current;
							}
							if (bestand != null)
							{
								// The active data set goes through the property, so its text box
								// and list entry are updated as well.
								if (bestand1 == bestand) Bestand = null; // wird über die Property vernichtet
								else
								{
									Umgebung.Melde(-1, "Bereinige Datenbestand mit "+bestand.GibAnzahl()+" Objekten...", eMeldTyp.PROZEDUR, Oklabi_NET.eProtokollTyp.AUS); // Nachricht auf Schirm
									bestand.Vernichte();
									Umgebung.Melde(-1, "", eMeldTyp.PROZEDUR, Oklabi_NET.eProtokollTyp.AUS); // Nachricht auf Schirm
								}
							}
						}
					}
					catch(Exception e)
					{
						String s = e.Message;
					}
				}

				// jetzt ändern wie man will....
				bestandListe = null;
				// Datenquelle entries are kept and bare Datenbestand objects are wrapped with
				// filepart and basename; other entries are dropped. The first kept entry becomes
				// active. The list that PflegeBestandliste builds during that assignment, while
				// bestandListe is null, is replaced by ali.
				if (value != null) 
				{
					ArrayList ali = new ArrayList();
					IEnumerator iter = value.GetEnumerator();
					while (iter.MoveNext())
					{
						if (NavigatorObjekt.PrüfeTyp(iter.Current, typeof(Datenquelle)))
						{
							ali.Add(iter.Current);
							if (ali.Count == 1)
								Bestand = ((Datenquelle) iter.Current).Bestand; // wird eigentlich gebraucht...
						}
						else if (NavigatorObjekt.PrüfeTyp(iter.Current, typeof(Oklabi_NET.Datenbestand)))
						{
							ali.Add(new Datenquelle((Oklabi_NET.Datenbestand) iter.Current, filepart, basename));
							if (ali.Count == 1)
								Bestand = (Oklabi_NET.Datenbestand) iter.Current; // wird eigentlich gebraucht...
						}
					}
					bestandListe = ali;
				}

				PflegeBestandliste();
			}
		}
		#endregion Properties mit Setzen-Aktion

		#region Lokale Funktionalität für Datenbestände

		private void PflegeBestandliste()
		{
			// This prefix marks the active data set in the combo box.
			string umbruch = "--> ";
			comboBoxBestände.Items.Clear();
			if (bestand1 != null)
			{
				int i = Datenquelle.IndexOf(bestandListe, bestand1);
				// The label comes from the list entry, or from version and object count when
				// bestand1 is not in the list.
				String s = i >= 0 ? ((Datenquelle) bestandListe[i]).Beschriftung : 
					"Version: "+bestand1.GibVersion().GibText(true)+", "+bestand1.GibAnzahl()+" Objekte";
				// In bestandFirst mode the marked active entry goes first and is skipped in the
				// loop. Otherwise it is added up front only when it is missing from the list, and
				// list members are marked where they stand.
				if (bestandFirst || bestandListe == null || !Datenquelle.Contains(bestandListe, bestand1))
					comboBoxBestände.Items.Add(umbruch+s);
			}
			if (bestandListe != null) 
			{
				IEnumerator iter = bestandListe.GetEnumerator();
				while (iter.MoveNext())
				{
					if (NavigatorObjekt.PrüfeTyp(iter.Current, typeof(Datenquelle)))
					{
						Datenbestand db = ((Datenquelle) iter.Current).Bestand;
						bool xb = Object.Equals(db, bestand1);
						if (!bestandFirst || !xb)
						{
							String t = (xb ? umbruch : "")+ ((Datenquelle) iter.Current).Beschriftung;
							comboBoxBestände.Items.Add(t);
						}
					} // sonst nichts tun
				}
				// Keeps the active data set at index 0. Example: [A, B, C] with C active becomes
				// [C, A, B]; if it is missing, a new Datenquelle is inserted at the front.
				if (bestandFirst && bestand1 != null )
				{
					if (Datenquelle.Contains(bestandListe, bestand1))
					{
						int i = Datenquelle.IndexOf(bestandListe, bestand1);
						if (i != 0)
						{
							Datenquelle dq = (Datenquelle) bestandListe[i];
							bestandListe.Remove(dq);
							bestandListe.Insert(0, dq);
						}
					}
					else 
						bestandListe.Insert(0, new Datenquelle(bestand1, filepart, basename));
				}
			}
			else if (bestand1 != null)
			{
				// A one-entry list is created; its combo item was already added above because
				// bestandListe was null.
				bestandListe = new ArrayList();
				bestandListe.Add(new Datenquelle(bestand1, filepart, basename));
			}
		}

		#endregion Lokale Funktionalität für Datenbestände

		#region Properties (kannst du während des Ausführens auch ändern, der Wert bleibt erhalten)

		public string XMLReferenzenMelden
		{
			get 
			{
				// Anything other than "immer" or "nicht" falls back to "mandatorisch".
				return immerMeldenToolStripMenuItem.Checked ? "immer" : 
					   nichtMeldenToolStripMenuItem.Checked ? "nicht" : "mandatorisch"; // also ist NIEMALS null!
			}
		}

		public int Blockungsfaktor
		{
			get 
			{
				return blockung;
			}
		}

		public SortedList Versionen
		{
			get 
			{
				return listeVersionen;
			}
		}

		public void SetzeInfo(string name, String suffix)
		{
			try 
			{
				// Example: name "C:\d\Netz.xml" with suffix ".xml" gives filepart "Netz.xml",
				// basename "C:\d\Netz" and datei "C:\d\Netz.xml". The comparison lowercases only
				// the name, so the suffix must be lowercase to match. If the path is invalid,
				// FileInfo throws and the fallback keeps datei = name.
				FileInfo f = new FileInfo(name);
				filepart  = f.Name;
				basename = name.ToLower().EndsWith(suffix) ? name.Substring(0, name.Length - suffix.Length) : name;
				datei    = basename + ".xml";
			}
			catch(Exception x)
			{
				String s = x.Message;
				filepart  = "";
				basename  = "";
				datei = name;
			}
		}

		#endregion Properties

		#region Öffne-Action

		private string WähleDateiAus(string filter)
		{
			// Passes the filter on with an empty string, null and false for the other parameters.
			return WähleDateiAus("", filter, null, false);
		}
		#endregion Öffne-Action
	}
}
