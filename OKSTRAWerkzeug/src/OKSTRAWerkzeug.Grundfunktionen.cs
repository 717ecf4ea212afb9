using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Meldungen, Dateiauswahl und -anzeige, Batch-Zugang und Infobox des OKSTRA-Werkzeugs.
	/// </summary>
	public partial class OKSTRAWerkzeug : NavigatorForm
	{
		// Datenbestand, für den die Objektartliste zuletzt gefüllt wurde
		Datenbestand oalisteBestand = null;

		#region Meldungen

		/// <summary>
		/// Zeigt eine Meldung; im Batch geht sie an den Meldekanal.
		/// </summary>
		public static void MessageBoxShow(string text)
		{
			MessageBoxShow(text, "Meldung", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK);
		}

		/// <summary>
		/// Zeigt eine Meldungsbox; im Batch wird nicht gefragt, sondern batchAntwort geliefert.
		/// </summary>
		public static DialogResult MessageBoxShow(string text, string titel, MessageBoxButtons knöpfe, MessageBoxIcon icon, DialogResult batchAntwort)
		{
			return MessageBoxShow(text, titel, knöpfe, icon, MessageBoxDefaultButton.Button1, batchAntwort);
		}

		/// <summary>
		/// Zeigt eine Meldungsbox; im Batch wird nicht gefragt, sondern batchAntwort geliefert.
		/// </summary>
		public static DialogResult MessageBoxShow(string text, string titel, MessageBoxButtons knöpfe, MessageBoxIcon icon, MessageBoxDefaultButton vorgabe, DialogResult batchAntwort)
		{
			if (istBatch)
			{
				if (kanal != null)
					kanal(titel + " " + text);
				else
					Umgebung.Melde(-1, titel + ": " + text, eMeldTyp.Hinweis, eProtokollTyp.UMGEBUNG);
				return batchAntwort;
			}
			return MessageBox.Show(text, titel, knöpfe, icon, vorgabe);
		}

		/// <summary>
		/// Meldekanal für Meldungsboxen im Batch.
		/// </summary>
		public Melder Meldekanal
		{
			get { return kanal; }
			set { kanal = value; }
		}

		#endregion Meldungen

		#region Dateien

		/// <summary>
		/// Dateiauswahl zum Öffnen oder Speichern.
		/// </summary>
		/// <param name="titel">Zusatz zum Titel des Dialogs</param>
		/// <param name="filter">Dateifilter</param>
		/// <param name="vorgabe">vorgeschlagener Dateiname (ohne Endung)</param>
		/// <param name="speichern">Speichern- statt Öffnen-Dialog</param>
		/// <returns>gewählte Datei oder null bei Abbruch</returns>
		public string WähleDateiAus(string titel, string filter, string vorgabe, bool speichern)
		{
			FileDialog dlg = speichern ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
			try
			{
				dlg.Title = (speichern ? "Speichern" : "Öffnen") + titel;
				dlg.Filter = filter;
				// Ohne Ordner des Aufrufers im aktuellen Ordner beginnen (Mono beginnt sonst in $HOME/Desktop, auch wenn es ihn nicht gibt)
				dlg.InitialDirectory = Directory.GetCurrentDirectory();
				if (vorgabe != null && vorgabe.Length > 0 && !vorgabe.StartsWith("."))
				{
					dlg.FileName = Path.GetFileName(vorgabe);
					string dir = Path.GetDirectoryName(vorgabe);
					if (dir != null && dir.Length > 0 && Directory.Exists(dir)) dlg.InitialDirectory = dir;
				}
				return dlg.ShowDialog(this) == DialogResult.OK ? dlg.FileName : null;
			}
			finally
			{
				dlg.Dispose();
			}
		}

		/// <summary>
		/// Zeigt eine Datei oder URL mit dem zugeordneten Programm an oder startet ein Programm.
		/// </summary>
		/// <param name="pfad">Datei, URL oder Programm</param>
		/// <param name="art">"URL", "URL-IE", "Datei", "Werkzeug" oder "Profileditor"</param>
		public void ZeigeDateiAn(string pfad, string art)
		{
			try
			{
				bool mono = Type.GetType("Mono.Runtime") != null;
				// Unter Mono mit "/" im Pfad: Programme finden so ihre Bibliotheken, Dateien ihr Anzeigeprogramm
				if (mono) pfad = pfad.Replace('\\', '/');
				// Eine Adresse ohne Schema, die keine Datei nennt (z. B. "www.okstra.de"), ist eine Web-Adresse
				if (art.StartsWith("URL") && !pfad.Contains(":") && !Path.IsPathRooted(pfad) && !File.Exists(pfad)) pfad = "http://" + pfad;
				if (art == "Werkzeug" || art == "Profileditor")
				{
					string args = "";
					Profil p = GewähltesProfil;
					if (art == "Werkzeug" && p != null && p.GibDateiname() != null)
						args = "- depending -profildatei \"" + p.GibDateiname() + "\" -profilname \"" + p.GibName() + "\"";
					// Unter Mono werden Programme über die Laufzeitumgebung gestartet
					if (mono)
						Process.Start("mono", "\"" + pfad + "\" " + args);
					else
						Process.Start(pfad, args);
				}
				// Mono öffnet Dateien und URLs nicht selbst mit dem zugeordneten Programm
				else if (mono)
					Process.Start("xdg-open", "\"" + pfad + "\"");
				else
					Process.Start(pfad);
			}
			catch (Exception ex)
			{
				Fehlermeldung.Warnung("Beim Anzeigen von " + pfad + " ist ein Fehler aufgetreten. " +
					"Die Meldung lautet:\n" + ex.Message);
			}
		}

		#endregion Dateien

		#region Datenbestand

		/// <summary>
		/// Liefert den aktuellen Datenbestand.
		/// </summary>
		/// <param name="bObjektarten">Objektartliste für den Datenbestand füllen</param>
		/// <param name="bNeu">Objektartliste neu füllen, auch wenn sie schon zum Datenbestand gehört</param>
		/// <param name="bAuswahl">bei mehreren Datenbeständen den Datenbestand wählen lassen</param>
		public Datenbestand GibDatenbestand(bool bObjektarten, bool bNeu, bool bAuswahl)
		{
			if (bAuswahl && !IstBatch && MultiBestand && bestandListe != null && bestandListe.Count > 1)
				bestandAuswählenToolStripMenuItem_Click(this, new EventArgs(), false, false, false);
			Datenbestand bestand = bestand1;
			if (bObjektarten && bestand != null && !IstBatch)
			{
				if (oaliste == null)
					oaliste = new Objektartliste(bestand);
				else if (bNeu || !object.Equals(oalisteBestand, bestand))
					oaliste.Fülle(bestand);
				oalisteBestand = bestand;
			}
			return bestand;
		}

		/// <summary>
		/// Liefert das Profil des aktuellen Datenbestands.
		/// </summary>
		public Profil GibBestandProfil()
		{
			Datenbestand bestand = GibDatenbestand(false, false, false);
			return bestand != null ? bestand.GibProfil() : null;
		}

		/// <summary>
		/// Fortschrittsbalken der Oberfläche.
		/// </summary>
		public System.Windows.Forms.ProgressBar Fortschritt
		{
			get { return progressBar1; }
		}

		#endregion Datenbestand

		#region Batch

		/// <summary>
		/// Im Batch: Steuerparameter für die Datenbank-Plugins.
		/// </summary>
		public string BatchParameter
		{
			get { return batchParameters; }
		}

		/// <summary>
		/// Im Batch: Profil der laufenden Operation.
		/// </summary>
		public Profil BatchProfil
		{
			get { return batchProfil; }
		}

		/// <summary>
		/// Im Batch: Fortschrittswächter der laufenden Operation.
		/// </summary>
		public Fortschrittswaechter BatchFortschritt
		{
			get { return batchProgress; }
		}

		/// <summary>
		/// Im Batch: Daten aus der Datenbank laden (Plugin "laden").
		/// </summary>
		public void BatchDbImport(string parameter, Profil profil, Fortschrittswaechter fortschr)
		{
			FühreBatchPluginAus(dbimport, "Datenbank-Import", parameter, profil, fortschr);
		}

		/// <summary>
		/// Im Batch: Datenbestand in die Datenbank schreiben (Plugin "entladen", Steuerdatei).
		/// </summary>
		public void BatchDbExport(string parameter, Profil profil, Fortschrittswaechter fortschr)
		{
			FühreBatchPluginAus(dbexport, "Datenbank-Export", parameter, profil, fortschr);
		}

		/// <summary>
		/// Im Batch: Stationierung korrigieren, "m" (m -> km) oder "km" (km -> m).
		/// </summary>
		public void BatchStatKorrektur(string korrektur, Fortschrittswaechter fortschr)
		{
			FühreBatchPluginAus(korrektur == "m" ? statKorrekturM : statKorrekturKM,
				"Stationierungskorrektur", null, null, fortschr);
		}

		private void FühreBatchPluginAus(ToolStripMenuItem item, string name, string parameter, Profil profil, Fortschrittswaechter fortschr)
		{
			if (item == null)
			{
				Umgebung.Melde(-1, "Das Plugin für " + name + " ist nicht vorhanden.", eMeldTyp.Fehler, eProtokollTyp.UMGEBUNG);
				return;
			}
			try
			{
				batchParameters = parameter;
				batchProfil = profil;
				batchProgress = fortschr;
				WählePlugin(item, new EventArgs());
			}
			finally
			{
				batchParameters = null;
				batchProfil = null;
				batchProgress = null;
			}
		}

		#endregion Batch

		#region Ereignisse

		private void OKSTRAWerkzeug_Load(object sender, EventArgs e)
		{
			AktiviereProfil(sender, e);
		}

		/// <summary>
		/// Klappt die Infobox mit den Angaben zum aktuellen Datenbestand auf oder zu.
		/// </summary>
		private void buttonInfoDropOut_Click(object sender, EventArgs e)
		{
			listViewInfoBox.Visible = !listViewInfoBox.Visible;
			if (listViewInfoBox.Visible)
			{
				listViewInfoBox.Items.Clear();
				if (datei != null && datei.Length > 0) FügeInfoHinzu("Datei", datei, true);
				Datenbestand bestand = bestand1;
				if (bestand != null)
				{
					FügeInfoHinzu("Version", bestand.GibVersion().GibText(true), false);
					FügeInfoHinzu("Objekte", bestand.GibAnzahl().ToString(), false);
					FügeInfoHinzu("Koordinatensystem", Umgebung.GibTextZuWert(eAufzaehlungen.OKSTRA_KoordRefSys, (int)bestand.GibKoordRefSys()), false);
					FblVersion fbl = bestand.GibFblVersion();
					if (fbl != null) FügeInfoHinzu("Fachbedeutungen", fbl.GibText(), false);
				}
				Profil p = GewähltesProfil;
				if (p != null) FügeInfoHinzu("Profil", p.GibName(), true);
			}
			panelInfoBox_Resize(sender, e);
		}

		private void FügeInfoHinzu(string eigenschaft, string wert, bool metadaten)
		{
			ListViewItem item = new ListViewItem(new string[] { eigenschaft, wert });
			// Metadaten werden kursiv dargestellt
			if (metadaten) item.Font = new Font(listViewInfoBox.Font, FontStyle.Italic);
			listViewInfoBox.Items.Add(item);
		}

		/// <summary>
		/// Die Infobox steht rechts oben; aufgeklappt reicht sie bis zum unteren Rand des Kopfbereichs.
		/// </summary>
		private void panelInfoBox_Resize(object sender, EventArgs e)
		{
			panelInfoBox.Height = listViewInfoBox.Visible ? Math.Max(panelOben.Height - 10, panelInfoBoxOben.Height) : panelInfoBoxOben.Height;
			panelInfoBox.Location = new Point(Math.Max(panelOben.Width - panelInfoBox.Width - 6, 0), 5);
			if (listViewInfoBox.Visible) panelInfoBox.BringToFront();
		}

		#endregion Ereignisse
	}
}
