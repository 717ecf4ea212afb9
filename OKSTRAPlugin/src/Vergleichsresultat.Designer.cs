namespace OKSTRAPlugin
{
	partial class Vergleichsresultat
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
            this.panelVergleichsresultat = new System.Windows.Forms.Panel();
            this.panelOben = new System.Windows.Forms.Panel();
            this.listViewVergleich = new System.Windows.Forms.ListView();
            this.objDescr = new System.Windows.Forms.ColumnHeader();
            this.srcLeft = new System.Windows.Forms.ColumnHeader();
            this.srcRight = new System.Windows.Forms.ColumnHeader();
            this.compared = new System.Windows.Forms.ColumnHeader();
            this.panelKnöpfe = new System.Windows.Forms.Panel();
            this.labelHinweis = new System.Windows.Forms.Label();
            this.buttonAbbrechen = new System.Windows.Forms.Button();
            this.buttonWeiter = new System.Windows.Forms.Button();
            this.panelVergleichsresultat.SuspendLayout();
            this.panelOben.SuspendLayout();
            this.panelKnöpfe.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelVergleichsresultat
            // 
            this.panelVergleichsresultat.Controls.Add(this.panelOben);
            this.panelVergleichsresultat.Controls.Add(this.panelKnöpfe);
            this.panelVergleichsresultat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelVergleichsresultat.Location = new System.Drawing.Point(0, 0);
            this.panelVergleichsresultat.Name = "panelVergleichsresultat";
            this.panelVergleichsresultat.Size = new System.Drawing.Size(616, 467);
            this.panelVergleichsresultat.TabIndex = 0;
            // 
            // panelOben
            // 
            this.panelOben.Controls.Add(this.listViewVergleich);
            this.panelOben.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOben.Location = new System.Drawing.Point(0, 0);
            this.panelOben.Name = "panelOben";
            this.panelOben.Size = new System.Drawing.Size(616, 402);
            this.panelOben.TabIndex = 1;
            // 
            // listViewVergleich
            // 
            this.listViewVergleich.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.objDescr,
            this.srcLeft,
            this.srcRight,
            this.compared});
            this.listViewVergleich.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewVergleich.FullRowSelect = true;
            this.listViewVergleich.GridLines = true;
            this.listViewVergleich.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewVergleich.Location = new System.Drawing.Point(0, 0);
            this.listViewVergleich.MultiSelect = false;
            this.listViewVergleich.Name = "listViewVergleich";
            this.listViewVergleich.Size = new System.Drawing.Size(616, 402);
            this.listViewVergleich.TabIndex = 0;
            this.navigatorFormTip.SetToolTip(this.listViewVergleich, "Liste der Datenbestände");
            this.listViewVergleich.UseCompatibleStateImageBehavior = false;
            this.listViewVergleich.View = System.Windows.Forms.View.Details;
            // 
            // objDescr
            // 
            this.objDescr.Text = "Fachobjekt";
            this.objDescr.Width = 144;
            // 
            // srcLeft
            // 
            this.srcLeft.Text = "1. Quelle";
            this.srcLeft.Width = 87;
            // 
            // srcRight
            // 
            this.srcRight.Text = "2. Quelle";
            this.srcRight.Width = 87;
            // 
            // compared
            // 
            this.compared.Text = "Vergleich";
            this.compared.Width = 154;
            // 
            // panelKnöpfe
            // 
            this.panelKnöpfe.Controls.Add(this.labelHinweis);
            this.panelKnöpfe.Controls.Add(this.buttonAbbrechen);
            this.panelKnöpfe.Controls.Add(this.buttonWeiter);
            this.panelKnöpfe.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelKnöpfe.Location = new System.Drawing.Point(0, 402);
            this.panelKnöpfe.Name = "panelKnöpfe";
            this.panelKnöpfe.Size = new System.Drawing.Size(616, 65);
            this.panelKnöpfe.TabIndex = 0;
            // 
            // labelHinweis
            // 
            this.labelHinweis.AutoSize = true;
            this.labelHinweis.Location = new System.Drawing.Point(6, 3);
            this.labelHinweis.Name = "labelHinweis";
            this.labelHinweis.Size = new System.Drawing.Size(271, 13);
            this.labelHinweis.TabIndex = 5;
            this.labelHinweis.Text = "Resultat des Vergleichs zweier Datenbestände";
            // 
            // buttonAbbrechen
            // 
            this.buttonAbbrechen.Location = new System.Drawing.Point(98, 22);
            this.buttonAbbrechen.Name = "buttonAbbrechen";
            this.buttonAbbrechen.Size = new System.Drawing.Size(73, 36);
            this.buttonAbbrechen.TabIndex = 3;
            this.buttonAbbrechen.Text = "Schließen";
            this.navigatorFormTip.SetToolTip(this.buttonAbbrechen, "Dialog beenden");
            this.buttonAbbrechen.UseVisualStyleBackColor = true;
            this.buttonAbbrechen.Click += new System.EventHandler(this.buttonAbbrechen_Click);
            // 
            // buttonWeiter
            // 
            this.buttonWeiter.Location = new System.Drawing.Point(9, 22);
            this.buttonWeiter.Name = "buttonWeiter";
            this.buttonWeiter.Size = new System.Drawing.Size(85, 36);
            this.buttonWeiter.TabIndex = 2;
            this.buttonWeiter.Text = "Nächster Unterschied";
            this.navigatorFormTip.SetToolTip(this.buttonWeiter, "Zum nächsten Unterschied");
            this.buttonWeiter.UseVisualStyleBackColor = true;
            this.buttonWeiter.Click += new System.EventHandler(this.buttonWeiter_Click);
            // 
            // Vergleichsresultat
            // 
            this.ClientSize = new System.Drawing.Size(616, 467);
            this.Controls.Add(this.panelVergleichsresultat);
            this.MinimumSize = new System.Drawing.Size(487, 321);
            this.Name = "Vergleichsresultat";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Vergleichsresultat";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Vergleichsresultat_FormClosing);
            this.panelVergleichsresultat.ResumeLayout(false);
            this.panelOben.ResumeLayout(false);
            this.panelKnöpfe.ResumeLayout(false);
            this.panelKnöpfe.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.Panel panelVergleichsresultat;
        private System.Windows.Forms.Panel panelOben;
        private System.Windows.Forms.Panel panelKnöpfe;
		private System.Windows.Forms.Button buttonWeiter;
		private System.Windows.Forms.ListView listViewVergleich;
		private System.Windows.Forms.ColumnHeader objDescr;
		private System.Windows.Forms.ColumnHeader srcLeft;
        private System.Windows.Forms.Button buttonAbbrechen;
		private System.Windows.Forms.Label labelHinweis;
		private System.Windows.Forms.ColumnHeader srcRight;
		private System.Windows.Forms.ColumnHeader compared;
	}
}
