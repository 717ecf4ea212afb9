/*
 * Shows a modal dialog that lists data sources with checkboxes and lets the caller read back which
 * ones the user ticked, together with the operation mode. The constructor calls Fülle, which fixes
 * the mode radio button from its flags, fills the list and sets Abgebrochen to true by default.
 * ZeigeAn resets the close flags and blocks in ShowDialog. Weiter sets bWeiter, so the FormClosing
 * handler keeps Abgebrochen false; Abbruch and the title bar X leave it true. Every checkbox
 * change updates the hint label to the rule of the current mode. The designer disables all radio
 * buttons, so the user cannot change the mode Fülle picks.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Summary description for Bestandauswahl.
	/// </summary>
	public class Bestandauswahl : NavigatorForm
	{
		private System.Windows.Forms.Panel panelBestandauswahl;
		private System.Windows.Forms.Panel panelOben;
		private System.Windows.Forms.Panel panelKnöpfe;
		private System.Windows.Forms.Button buttonAlle;
		private System.Windows.Forms.Button buttonWeiter;
		private System.Windows.Forms.Button buttonNichts;
		private System.Windows.Forms.ListView listViewBestände;
		private System.Windows.Forms.ColumnHeader bsName;
		private System.Windows.Forms.ColumnHeader bsDaten;
		private System.Windows.Forms.Button buttonAbbrechen;
		private System.Windows.Forms.GroupBox groupBoxOperation;
		private System.Windows.Forms.RadioButton radioButtonVergleich;
		private System.Windows.Forms.Label labelHinweis;
		private System.Windows.Forms.RadioButton radioButtonWahl;
		private System.Windows.Forms.RadioButton radioButtonShow;
		private System.Windows.Forms.RadioButton radioButtonMerge;
		/// <summary>
		/// Read by the Wahl radio handler, which switches the dialog back to compare mode while
		/// this is true.
		/// </summary>
		private bool vergleich = false; // modus: false=wählen;true=vergleichen
		/// <summary>
		/// Set only by the Weiter button; FormClosing reads it to decide whether the close counts
		/// as a cancel.
		/// </summary>
		private bool bWeiter = false;// Flag: Dialog mur geschlossen, wenn true ist
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Bestandauswahl(ArrayList liste,bool bCompare,bool bShow,bool bMerge)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Fülle(liste,bCompare,bShow,bMerge);
		}

		/// <summary>
		/// Liste füllen: Bestände vom Typ Datenquelle
		/// </summary>
		/// <param name="liste">Liste der Bestände</param>
		/// <param name="bCompare">Flag: vergleichen (true) oder wählen (false)</param>
		public void Fülle(ArrayList liste,bool bCompare,bool bShow,bool bMerge)
		{
			// Stored before any radio button is checked, because the Wahl CheckedChanged handler
			// already reads it.
			vergleich = bCompare;
			// Optionen vormerken
			if (bShow)
			{
				// The first true flag wins: show, then compare, then merge, else select. With
				// bCompare and bMerge both true, compare is chosen.
				this.radioButtonShow.Checked = true;
			} 
			else if (this.vergleich)
			{
				this.radioButtonVergleich.Checked = true;
			} 
			else if (bMerge) 
			{
				this.radioButtonMerge.Checked = true;
			} 
			else
			{
				this.radioButtonWahl.Checked = true;
			}
			// Liste aufbauen
			listViewBestände.Items.Clear();
			if (liste!=null)
			{
				// Only the first Datenquelle in the list starts checked. Other object types are
				// skipped without using up this flag, so for [text, A, B] item A is checked and B
				// is not.
				bool erstmal = true;
				foreach(object obj in liste)
				{
					if (NavigatorObjekt.PrüfeTyp(obj,typeof(Datenquelle)))
					{
						Datenquelle quelle = (Datenquelle)obj;
						listViewBestände.Items.Add(new ListViewItem(new string[]{quelle.Name,quelle.Version}));
						listViewBestände.Items[listViewBestände.Items.Count-1].Checked = erstmal;
						// The Tag keeps the Datenquelle itself; Liste, Auswahl and the ItemChecked
						// handler cast it back.
						listViewBestände.Items[listViewBestände.Items.Count-1].Tag = quelle;
						erstmal = false;
					} // if type
				} // Bestände
			} // Liste
			// With this default, reading Liste before ZeigeAn, or after a cancel, gives an empty
			// list.
			Abgebrochen = true; // default
		} // Fülle()

		/// <summary>
		/// Anzahl in der Liste
		/// </summary>
		public int AnzahlBestände
		{
			get {return listViewBestände.Items.Count;}
		}

		public ArrayList Liste 
		{
			get{
				ArrayList result = new ArrayList();
				// Returns an empty list when the dialog was cancelled or the list view is empty,
				// never null.
				if (!Abgebrochen && listViewBestände.Items.Count>0)
				{
					foreach(ListViewItem lvi in listViewBestände.Items)
					{
						if (lvi.Checked) result.Add((Datenquelle)lvi.Tag);
					}
				}
				return result;
			}
		}

		public bool Wählen
		{
			get{return radioButtonWahl.Checked;}
		}

		public bool Vergleichen
		{
			get{return radioButtonVergleich.Checked;}
		}

		public bool Anzeigen
		{
			get{return radioButtonShow.Checked;}
		}

		public bool Verschmelzen
		{
			get{return radioButtonMerge.Checked;}
		}

		public System.Collections.ArrayList Auswahl
		{
			get {
				ArrayList checkedItems = new ArrayList();
				// Unlike Liste, this ignores Abgebrochen and returns the Tags of the checked items
				// even after a cancel.
				foreach (ListViewItem item in this.listViewBestände.CheckedItems)
				{
					if (item.Checked) checkedItems.Add(item.Tag);
				}
				return checkedItems;
			}
		}

		/// <summary>
		/// definiert den Dialog
		/// </summary>
		public void ZeigeAn()
		{
			// Resets all three flags so the same dialog instance can be shown again; ShowDialog
			// returns only after the form closes.
			Abgebrochen = false; // diesmal noch nicht
			Geschlossen = false;
			bWeiter = false;
			ShowDialog();
		} // ZeigeAn()

		#region Dialog-Knöpfe
		private void buttonWeiter_Click(object sender, System.EventArgs e)
		{
			// Because bWeiter is set before Schließe, the later FormClosing handler leaves
			// Abgebrochen false.
			Abgebrochen = false;
			bWeiter = true;
			Schließe(sender,e);
		} // buttonWeiter_Click()

		private void buttonNichts_Click(object sender, System.EventArgs e)
		{
			// Each Checked change raises ItemChecked, so the hint label is refreshed for every
			// item.
			foreach(ListViewItem item in this.listViewBestände.Items)
			{
				item.Checked = false;
			}
		} // buttonNichts_Click()

		private void buttonAlle_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in this.listViewBestände.Items)
			{
				item.Checked = true;
			}
		} // buttonAlle_Click()

		private void buttonAbbrechen_Click(object sender, System.EventArgs e)
		{
			Abgebrochen = true;
			bWeiter = false;
			// .NET-Bug?: Schließe muss hier vorher aufgerufen werden!
			if (!Geschlossen)
			{
				Schließe(sender,e);
			}
		} // buttonAbbrechen_Click()
		#endregion
		#region Events des Dialogs
		/// <summary>
		/// Behandlung des Schließen bei Klick auf das X im Titelbalken
		/// </summary>
		private void Bestandauswahl_FormClosing(object sender, FormClosingEventArgs e)
		{
			// This also runs when a button handler closes the form, so it must not overwrite a
			// Weiter result. Schließe is called only while Geschlossen is still false.
			if (!bWeiter)
				Abgebrochen = true;
			if (!Geschlossen)
			{
				Schließe(sender,e);
			}
		}
		#endregion Events

		#region Ereignisse der Anzeige
		/// <summary>
		/// Optionen angepasst: Vergleich
		/// </summary>
		private void radioButtonVergleich_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonVergleich.Checked)
				labelHinweis.Text = "Zwei Datenbestände für Vergleich auswählen...";
		} // radioButtonVergleich_CheckedChanged()

		/// <summary>
		/// Optionen angepasst: Merge (Veschmelzen)
		/// </summary>
		private void radioButtonMerge_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonMerge.Checked)
				labelHinweis.Text = "Zwei Datenbestände für Verschmelzung auswählen...";
		}

		/// <summary>
		/// Optionen angepasst: Wählen
		/// </summary>
		private void radioButtonWahl_CheckedChanged(object sender, System.EventArgs e)
		{
			if (radioButtonWahl.Checked)
			{
				if (vergleich)
					radioButtonVergleich.Checked = true;
				else
					labelHinweis.Text = "Datenbestand auswählen...";
			}
		} // radioButtonWahl_CheckedChanged()

		/// <summary>
		/// Item der Liste neu angeklickt
		/// </summary>
		private void listViewBestände_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			// In select mode, ticking more than one item only changes the hint; it does not block
			// the selection.
			if (Wählen)
			{
				if (listViewBestände.CheckedItems.Count>1)
					labelHinweis.Text = "Einzelnen Datenbestand auswählen...";
				else
					labelHinweis.Text = "Datenbestand auswählen...";
			} // Wählen
			else if (Vergleichen || Verschmelzen)
			{
				Oklabi_NET.Version lastVersion=null;
				// Compare and merge need exactly two ticked items; 0 or 1 asks for more, and 3 or
				// more asks for at most two.
				switch (listViewBestände.CheckedItems.Count)
				{
					case 0:
					case 1:
						labelHinweis.Text = "Datenbestand auswählen...";
						break;
					case 2:
						// The first source sets lastVersion and the second is checked against it.
						// The data model names are compared first and the version texts only if
						// the names match. For example, the same model with different version
						// texts gives the "derselben Version" hint.
						foreach(Datenquelle quelle in this.Auswahl)
						{
							if (lastVersion==null)
								lastVersion = quelle.Bestand.GibVersion();
							else
							{
								Oklabi_NET.Version version = quelle.Bestand.GibVersion();
								if (lastVersion.GibFachdatenmodell().GibName() != version.GibFachdatenmodell().GibName())
									labelHinweis.Text = "Zwei Datenbestände mit gleichem Fachdatenmodell auswählen...";
								else if (lastVersion.GibText(true) != version.GibText(true)) // wird bereits durch Vergleich der Modelle ausgeschlossen
									labelHinweis.Text = "Zwei Datenbestände mit derselben Version auswählen...";
								else
									labelHinweis.Text = "Zwei Datenbestände auswählen...";
							};
						}
						break;
					default:
						labelHinweis.Text = "Maximal zwei Datenbestände auswählen...";
						break;
				}
			}; // else Vergleich
		} // listViewBestände_ItemChecked()
		#endregion Ereignisse

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelBestandauswahl = new System.Windows.Forms.Panel();
			this.panelOben = new System.Windows.Forms.Panel();
			this.listViewBestände = new System.Windows.Forms.ListView();
			this.bsName = new System.Windows.Forms.ColumnHeader();
			this.bsDaten = new System.Windows.Forms.ColumnHeader();
			this.panelKnöpfe = new System.Windows.Forms.Panel();
			this.labelHinweis = new System.Windows.Forms.Label();
			this.groupBoxOperation = new System.Windows.Forms.GroupBox();
			this.radioButtonMerge = new System.Windows.Forms.RadioButton();
			this.radioButtonShow = new System.Windows.Forms.RadioButton();
			this.radioButtonWahl = new System.Windows.Forms.RadioButton();
			this.radioButtonVergleich = new System.Windows.Forms.RadioButton();
			this.buttonAbbrechen = new System.Windows.Forms.Button();
			this.buttonWeiter = new System.Windows.Forms.Button();
			this.buttonNichts = new System.Windows.Forms.Button();
			this.buttonAlle = new System.Windows.Forms.Button();
			this.panelBestandauswahl.SuspendLayout();
			this.panelOben.SuspendLayout();
			this.panelKnöpfe.SuspendLayout();
			this.groupBoxOperation.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBestandauswahl
			// 
			this.panelBestandauswahl.Controls.Add(this.panelOben);
			this.panelBestandauswahl.Controls.Add(this.panelKnöpfe);
			this.panelBestandauswahl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBestandauswahl.Location = new System.Drawing.Point(0, 0);
			this.panelBestandauswahl.Name = "panelBestandauswahl";
			this.panelBestandauswahl.Size = new System.Drawing.Size(479, 287);
			this.panelBestandauswahl.TabIndex = 0;
			// 
			// panelOben
			// 
			this.panelOben.Controls.Add(this.listViewBestände);
			this.panelOben.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelOben.Location = new System.Drawing.Point(0, 0);
			this.panelOben.Name = "panelOben";
			this.panelOben.Size = new System.Drawing.Size(479, 222);
			this.panelOben.TabIndex = 1;
			// 
			// listViewBestände
			// 
			this.listViewBestände.CheckBoxes = true;
			this.listViewBestände.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.bsName,
            this.bsDaten});
			this.listViewBestände.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewBestände.FullRowSelect = true;
			this.listViewBestände.GridLines = true;
			this.listViewBestände.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewBestände.Location = new System.Drawing.Point(0, 0);
			this.listViewBestände.MultiSelect = false;
			this.listViewBestände.Name = "listViewBestände";
			this.listViewBestände.Size = new System.Drawing.Size(479, 222);
			this.listViewBestände.TabIndex = 0;
			this.navigatorFormTip.SetToolTip(this.listViewBestände, "Liste der Datenbestände");
			this.listViewBestände.UseCompatibleStateImageBehavior = false;
			this.listViewBestände.View = System.Windows.Forms.View.Details;
			this.listViewBestände.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewBestände_ItemChecked);
			// 
			// bsName
			// 
			this.bsName.Text = "Quelle";
			this.bsName.Width = 208;
			// 
			// bsDaten
			// 
			this.bsDaten.Text = "Daten";
			this.bsDaten.Width = 263;
			// 
			// panelKnöpfe
			// 
			this.panelKnöpfe.Controls.Add(this.labelHinweis);
			this.panelKnöpfe.Controls.Add(this.groupBoxOperation);
			this.panelKnöpfe.Controls.Add(this.buttonAbbrechen);
			this.panelKnöpfe.Controls.Add(this.buttonWeiter);
			this.panelKnöpfe.Controls.Add(this.buttonNichts);
			this.panelKnöpfe.Controls.Add(this.buttonAlle);
			this.panelKnöpfe.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelKnöpfe.Location = new System.Drawing.Point(0, 222);
			this.panelKnöpfe.Name = "panelKnöpfe";
			this.panelKnöpfe.Size = new System.Drawing.Size(479, 65);
			this.panelKnöpfe.TabIndex = 0;
			// 
			// labelHinweis
			// 
			this.labelHinweis.AutoSize = true;
			this.labelHinweis.Location = new System.Drawing.Point(6, 3);
			this.labelHinweis.Name = "labelHinweis";
			this.labelHinweis.Size = new System.Drawing.Size(162, 13);
			this.labelHinweis.TabIndex = 5;
			this.labelHinweis.Text = "Datenbestand auswählen...";
			// 
			// groupBoxOperation
			// 
			this.groupBoxOperation.Controls.Add(this.radioButtonMerge);
			this.groupBoxOperation.Controls.Add(this.radioButtonShow);
			this.groupBoxOperation.Controls.Add(this.radioButtonWahl);
			this.groupBoxOperation.Controls.Add(this.radioButtonVergleich);
			this.groupBoxOperation.Location = new System.Drawing.Point(261, 2);
			this.groupBoxOperation.Name = "groupBoxOperation";
			this.groupBoxOperation.Size = new System.Drawing.Size(214, 56);
			this.groupBoxOperation.TabIndex = 4;
			this.groupBoxOperation.TabStop = false;
			this.groupBoxOperation.Text = "Operation";
			// 
			// radioButtonMerge
			// 
			this.radioButtonMerge.AutoSize = true;
			this.radioButtonMerge.Enabled = false;
			this.radioButtonMerge.Location = new System.Drawing.Point(101, 36);
			this.radioButtonMerge.Name = "radioButtonMerge";
			this.radioButtonMerge.Size = new System.Drawing.Size(104, 17);
			this.radioButtonMerge.TabIndex = 3;
			this.radioButtonMerge.TabStop = true;
			this.radioButtonMerge.Text = "Verschmelzen";
			this.navigatorFormTip.SetToolTip(this.radioButtonMerge, "Verschmelzung von zwei Datenbeständen");
			this.radioButtonMerge.UseVisualStyleBackColor = true;
			this.radioButtonMerge.CheckedChanged += new System.EventHandler(this.radioButtonMerge_CheckedChanged);
			// 
			// radioButtonShow
			// 
			this.radioButtonShow.AutoSize = true;
			this.radioButtonShow.Enabled = false;
			this.radioButtonShow.Location = new System.Drawing.Point(101, 15);
			this.radioButtonShow.Name = "radioButtonShow";
			this.radioButtonShow.Size = new System.Drawing.Size(70, 17);
			this.radioButtonShow.TabIndex = 2;
			this.radioButtonShow.TabStop = true;
			this.radioButtonShow.Text = "Anzeige";
			this.radioButtonShow.UseVisualStyleBackColor = true;
			// 
			// radioButtonWahl
			// 
			this.radioButtonWahl.AutoSize = true;
			this.radioButtonWahl.Checked = true;
			this.radioButtonWahl.Enabled = false;
			this.radioButtonWahl.Location = new System.Drawing.Point(6, 36);
			this.radioButtonWahl.Name = "radioButtonWahl";
			this.radioButtonWahl.Size = new System.Drawing.Size(52, 17);
			this.radioButtonWahl.TabIndex = 1;
			this.radioButtonWahl.TabStop = true;
			this.radioButtonWahl.Text = "Wahl";
			this.navigatorFormTip.SetToolTip(this.radioButtonWahl, "Aktivierung eines Datenbestandes");
			this.radioButtonWahl.UseVisualStyleBackColor = true;
			this.radioButtonWahl.CheckedChanged += new System.EventHandler(this.radioButtonWahl_CheckedChanged);
			// 
			// radioButtonVergleich
			// 
			this.radioButtonVergleich.AutoSize = true;
			this.radioButtonVergleich.Enabled = false;
			this.radioButtonVergleich.Location = new System.Drawing.Point(6, 15);
			this.radioButtonVergleich.Name = "radioButtonVergleich";
			this.radioButtonVergleich.Size = new System.Drawing.Size(77, 17);
			this.radioButtonVergleich.TabIndex = 0;
			this.radioButtonVergleich.Text = "Vergleich";
			this.navigatorFormTip.SetToolTip(this.radioButtonVergleich, "Vergleich von zwei Datenbeständen");
			this.radioButtonVergleich.UseVisualStyleBackColor = true;
			this.radioButtonVergleich.CheckedChanged += new System.EventHandler(this.radioButtonVergleich_CheckedChanged);
			// 
			// buttonAbbrechen
			// 
			this.buttonAbbrechen.Location = new System.Drawing.Point(196, 24);
			this.buttonAbbrechen.Name = "buttonAbbrechen";
			this.buttonAbbrechen.Size = new System.Drawing.Size(62, 36);
			this.buttonAbbrechen.TabIndex = 3;
			this.buttonAbbrechen.Text = "Abbruch";
			this.navigatorFormTip.SetToolTip(this.buttonAbbrechen, "Dialog ohne weitere Aktion beenden");
			this.buttonAbbrechen.UseVisualStyleBackColor = true;
			this.buttonAbbrechen.Click += new System.EventHandler(this.buttonAbbrechen_Click);
			// 
			// buttonWeiter
			// 
			this.buttonWeiter.Location = new System.Drawing.Point(132, 24);
			this.buttonWeiter.Name = "buttonWeiter";
			this.buttonWeiter.Size = new System.Drawing.Size(60, 36);
			this.buttonWeiter.TabIndex = 2;
			this.buttonWeiter.Text = "Weiter";
			this.navigatorFormTip.SetToolTip(this.buttonWeiter, "Gewählte Operation ausführen");
			this.buttonWeiter.UseVisualStyleBackColor = true;
			this.buttonWeiter.Click += new System.EventHandler(this.buttonWeiter_Click);
			// 
			// buttonNichts
			// 
			this.buttonNichts.Location = new System.Drawing.Point(68, 24);
			this.buttonNichts.Name = "buttonNichts";
			this.buttonNichts.Size = new System.Drawing.Size(60, 36);
			this.buttonNichts.TabIndex = 1;
			this.buttonNichts.Text = "Nichts wählen";
			this.navigatorFormTip.SetToolTip(this.buttonNichts, "Alle Merkierungen entfernen");
			this.buttonNichts.UseVisualStyleBackColor = true;
			this.buttonNichts.Click += new System.EventHandler(this.buttonNichts_Click);
			// 
			// buttonAlle
			// 
			this.buttonAlle.Location = new System.Drawing.Point(4, 24);
			this.buttonAlle.Name = "buttonAlle";
			this.hilfeAnbieter.SetShowHelp(this.buttonAlle, false);
			this.buttonAlle.Size = new System.Drawing.Size(60, 36);
			this.buttonAlle.TabIndex = 0;
			this.buttonAlle.Text = "Alle wählen";
			this.navigatorFormTip.SetToolTip(this.buttonAlle, "Alle Datenbestände markieren");
			this.buttonAlle.UseVisualStyleBackColor = true;
			this.buttonAlle.Click += new System.EventHandler(this.buttonAlle_Click);
			// 
			// Bestandauswahl
			// 
			this.ClientSize = new System.Drawing.Size(479, 287);
			this.Controls.Add(this.panelBestandauswahl);
			this.MinimumSize = new System.Drawing.Size(487, 321);
			this.Name = "Bestandauswahl";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Bestandsliste";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Bestandauswahl_FormClosing);
			this.panelBestandauswahl.ResumeLayout(false);
			this.panelOben.ResumeLayout(false);
			this.panelKnöpfe.ResumeLayout(false);
			this.panelKnöpfe.PerformLayout();
			this.groupBoxOperation.ResumeLayout(false);
			this.groupBoxOperation.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
