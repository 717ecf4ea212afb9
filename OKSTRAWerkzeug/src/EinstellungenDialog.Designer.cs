namespace OKSTRAWerkzeug
{
    partial class EinstellungenDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelEinstellungenDialog = new System.Windows.Forms.Panel();
            this.panelOben = new System.Windows.Forms.Panel();
            this.listViewEinstellungen = new System.Windows.Forms.ListView();
            this.einstellungName = new System.Windows.Forms.ColumnHeader();
            this.einstellungWert = new System.Windows.Forms.ColumnHeader();
            this.einstellungVorgabe = new System.Windows.Forms.ColumnHeader();
            this.panelKnöpfe = new System.Windows.Forms.Panel();
            this.buttonAbbrechen = new System.Windows.Forms.Button();
            this.buttonÜbernehmen = new System.Windows.Forms.Button();
            this.labelWarnung = new System.Windows.Forms.Label();
            this.labelInfo = new System.Windows.Forms.Label();
            this.buttonVorgabe = new System.Windows.Forms.Button();
            this.buttonSchliessen = new System.Windows.Forms.Button();
            this.panelEinstellungenDialog.SuspendLayout();
            this.panelOben.SuspendLayout();
            this.panelKnöpfe.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEinstellungenDialog
            // 
            this.panelEinstellungenDialog.Controls.Add(this.panelOben);
            this.panelEinstellungenDialog.Controls.Add(this.panelKnöpfe);
            this.panelEinstellungenDialog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEinstellungenDialog.Location = new System.Drawing.Point(0, 0);
            this.panelEinstellungenDialog.Name = "panelEinstellungenDialog";
            this.panelEinstellungenDialog.Size = new System.Drawing.Size(763, 526);
            this.panelEinstellungenDialog.TabIndex = 0;
            // 
            // panelOben
            // 
            this.panelOben.Controls.Add(this.listViewEinstellungen);
            this.panelOben.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOben.Location = new System.Drawing.Point(0, 0);
            this.panelOben.Name = "panelOben";
            this.panelOben.Size = new System.Drawing.Size(763, 466);
            this.panelOben.TabIndex = 1;
            // 
            // listViewEinstellungen
            // 
            this.listViewEinstellungen.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.einstellungName,
            this.einstellungWert,
            this.einstellungVorgabe});
            this.listViewEinstellungen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewEinstellungen.FullRowSelect = true;
            this.listViewEinstellungen.GridLines = true;
            this.listViewEinstellungen.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewEinstellungen.Location = new System.Drawing.Point(0, 0);
            this.listViewEinstellungen.MultiSelect = false;
            this.listViewEinstellungen.Name = "listViewEinstellungen";
            this.listViewEinstellungen.ShowItemToolTips = true;
            this.listViewEinstellungen.Size = new System.Drawing.Size(763, 466);
            this.listViewEinstellungen.TabIndex = 0;
            this.listViewEinstellungen.UseCompatibleStateImageBehavior = false;
            this.listViewEinstellungen.View = System.Windows.Forms.View.Details;
            this.listViewEinstellungen.SelectedIndexChanged += new System.EventHandler(this.listViewEinstellungen_SelectedIndexChanged);
            this.listViewEinstellungen.DoubleClick += new System.EventHandler(this.EditiereWert);
            // 
            // einstellungName
            // 
            this.einstellungName.Text = "Name";
            this.einstellungName.Width = 216;
            // 
            // einstellungWert
            // 
            this.einstellungWert.Text = "aktueller Wert";
            this.einstellungWert.Width = 254;
            // 
            // einstellungVorgabe
            // 
            this.einstellungVorgabe.Text = "Standardwert (Default)";
            this.einstellungVorgabe.Width = 260;
            // 
            // panelKnöpfe
            // 
            this.panelKnöpfe.Controls.Add(this.buttonAbbrechen);
            this.panelKnöpfe.Controls.Add(this.buttonÜbernehmen);
            this.panelKnöpfe.Controls.Add(this.labelWarnung);
            this.panelKnöpfe.Controls.Add(this.labelInfo);
            this.panelKnöpfe.Controls.Add(this.buttonVorgabe);
            this.panelKnöpfe.Controls.Add(this.buttonSchliessen);
            this.panelKnöpfe.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelKnöpfe.Location = new System.Drawing.Point(0, 466);
            this.panelKnöpfe.Name = "panelKnöpfe";
            this.panelKnöpfe.Size = new System.Drawing.Size(763, 60);
            this.panelKnöpfe.TabIndex = 0;
            // 
            // buttonAbbrechen
            // 
            this.buttonAbbrechen.Location = new System.Drawing.Point(247, 22);
            this.buttonAbbrechen.Name = "buttonAbbrechen";
            this.buttonAbbrechen.Size = new System.Drawing.Size(120, 36);
            this.buttonAbbrechen.TabIndex = 8;
            this.buttonAbbrechen.Text = "Abbrechen";
            this.navigatorFormTip.SetToolTip(this.buttonAbbrechen, "Schliesst den Dialog ohne zu speichern");
            this.buttonAbbrechen.UseVisualStyleBackColor = true;
            this.buttonAbbrechen.Click += new System.EventHandler(this.buttonAbbrechen_Click);
            // 
            // buttonÜbernehmen
            // 
            this.buttonÜbernehmen.Location = new System.Drawing.Point(125, 22);
            this.buttonÜbernehmen.Name = "buttonÜbernehmen";
            this.buttonÜbernehmen.Size = new System.Drawing.Size(120, 36);
            this.buttonÜbernehmen.TabIndex = 7;
            this.buttonÜbernehmen.Text = "Übernehmen";
            this.navigatorFormTip.SetToolTip(this.buttonÜbernehmen, "Übernimmt die Änderungen");
            this.buttonÜbernehmen.UseVisualStyleBackColor = true;
            this.buttonÜbernehmen.Click += new System.EventHandler(this.buttonÜbernehmen_Click);
            // 
            // labelWarnung
            // 
            this.labelWarnung.AutoSize = true;
            this.labelWarnung.Location = new System.Drawing.Point(164, 21);
            this.labelWarnung.Name = "labelWarnung";
            this.labelWarnung.Size = new System.Drawing.Size(11, 13);
            this.labelWarnung.TabIndex = 6;
            this.labelWarnung.Text = " ";
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new System.Drawing.Point(3, 4);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(601, 13);
            this.labelInfo.TabIndex = 5;
            this.labelInfo.Text = "Grau hinterlegte Einträge sind zur Laufzeit nicht änderbar. Änderungen durch Doppe" +
    "lklick in Wertspalte.";
            // 
            // buttonVorgabe
            // 
            this.buttonVorgabe.Enabled = false;
            this.buttonVorgabe.Location = new System.Drawing.Point(369, 22);
            this.buttonVorgabe.Name = "buttonVorgabe";
            this.buttonVorgabe.Size = new System.Drawing.Size(120, 36);
            this.buttonVorgabe.TabIndex = 4;
            this.buttonVorgabe.Text = "Standardwert wiederherstellen";
            this.navigatorFormTip.SetToolTip(this.buttonVorgabe, "Setzt die Einstellung auf den Standardwert zurück");
            this.buttonVorgabe.UseVisualStyleBackColor = true;
            this.buttonVorgabe.Click += new System.EventHandler(this.buttonVorgabe_Click);
            // 
            // buttonSchliessen
            // 
            this.buttonSchliessen.Location = new System.Drawing.Point(3, 22);
            this.buttonSchliessen.Name = "buttonSchliessen";
            this.buttonSchliessen.Size = new System.Drawing.Size(120, 36);
            this.buttonSchliessen.TabIndex = 3;
            this.buttonSchliessen.Text = "Speichern && Schließen";
            this.navigatorFormTip.SetToolTip(this.buttonSchliessen, "Beendet den Dialog, speichert die Änderungen");
            this.buttonSchliessen.UseVisualStyleBackColor = true;
            this.buttonSchliessen.Click += new System.EventHandler(this.buttonSchliessen_Click);
            // 
            // EinstellungenDialog
            // 
            this.ClientSize = new System.Drawing.Size(763, 526);
            this.Controls.Add(this.panelEinstellungenDialog);
            this.MinimumSize = new System.Drawing.Size(771, 415);
            this.Name = "EinstellungenDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Umgebungseinstellungen";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EinstellungenDialog_FormClosing);
            this.panelEinstellungenDialog.ResumeLayout(false);
            this.panelOben.ResumeLayout(false);
            this.panelKnöpfe.ResumeLayout(false);
            this.panelKnöpfe.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelEinstellungenDialog;
        private System.Windows.Forms.Panel panelOben;
        private System.Windows.Forms.Panel panelKnöpfe;
        private System.Windows.Forms.ListView listViewEinstellungen;
        private System.Windows.Forms.ColumnHeader einstellungName;
        private System.Windows.Forms.ColumnHeader einstellungWert;
        private System.Windows.Forms.ColumnHeader einstellungVorgabe;
        private System.Windows.Forms.Button buttonSchliessen;
        private System.Windows.Forms.Button buttonVorgabe;
        private System.Windows.Forms.Label labelWarnung;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Button buttonAbbrechen;
        private System.Windows.Forms.Button buttonÜbernehmen;
    }
}
