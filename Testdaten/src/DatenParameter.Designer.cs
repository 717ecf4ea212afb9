 namespace Testdaten
{
    partial class DatenParameter
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatenParameter));
            this.comboBoxSchema = new System.Windows.Forms.ComboBox();
            this.labelSchema = new System.Windows.Forms.Label();
            this.comboBoxObjektart = new System.Windows.Forms.ComboBox();
            this.labelObjektart = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonCreate = new System.Windows.Forms.Button();
            this.comboBoxEigenschaft = new System.Windows.Forms.ComboBox();
            this.labelEigenschaft = new System.Windows.Forms.Label();
            this.groupBoxProperty = new System.Windows.Forms.GroupBox();
            this.textBoxMax = new System.Windows.Forms.TextBox();
            this.textBoxMin = new System.Windows.Forms.TextBox();
            this.textBoxTyp = new System.Windows.Forms.TextBox();
            this.groupBoxSchema = new System.Windows.Forms.GroupBox();
            this.buttonWahl = new System.Windows.Forms.Button();
            this.comboBoxSize = new System.Windows.Forms.ComboBox();
            this.groupBoxSize = new System.Windows.Forms.GroupBox();
            this.groupBoxProperty.SuspendLayout();
            this.groupBoxSchema.SuspendLayout();
            this.groupBoxSize.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxSchema
            // 
            this.comboBoxSchema.FormattingEnabled = true;
            this.comboBoxSchema.Location = new System.Drawing.Point(11, 23);
            this.comboBoxSchema.Name = "comboBoxSchema";
            this.comboBoxSchema.Size = new System.Drawing.Size(241, 21);
            this.comboBoxSchema.TabIndex = 0;
            this.navigatorFormTip.SetToolTip(this.comboBoxSchema, "Auswahl der Schemanamen");
            this.comboBoxSchema.SelectedIndexChanged += new System.EventHandler(this.comboBoxSchema_SelectedIndexChanged);
            // 
            // labelSchema
            // 
            this.labelSchema.AutoSize = true;
            this.labelSchema.Location = new System.Drawing.Point(258, 26);
            this.labelSchema.Name = "labelSchema";
            this.labelSchema.Size = new System.Drawing.Size(53, 13);
            this.labelSchema.TabIndex = 1;
            this.labelSchema.Text = "Schema";
            // 
            // comboBoxObjektart
            // 
            this.comboBoxObjektart.FormattingEnabled = true;
            this.comboBoxObjektart.Location = new System.Drawing.Point(11, 50);
            this.comboBoxObjektart.Name = "comboBoxObjektart";
            this.comboBoxObjektart.Size = new System.Drawing.Size(241, 21);
            this.comboBoxObjektart.TabIndex = 2;
            this.navigatorFormTip.SetToolTip(this.comboBoxObjektart, "Auswahl der Objektart");
            this.comboBoxObjektart.SelectedIndexChanged += new System.EventHandler(this.comboBoxObjektart_SelectedIndexChanged);
            // 
            // labelObjektart
            // 
            this.labelObjektart.AutoSize = true;
            this.labelObjektart.Location = new System.Drawing.Point(258, 54);
            this.labelObjektart.Name = "labelObjektart";
            this.labelObjektart.Size = new System.Drawing.Size(61, 13);
            this.labelObjektart.TabIndex = 3;
            this.labelObjektart.Text = "Objektart";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(142, 190);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(125, 30);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Abbrechen";
            this.navigatorFormTip.SetToolTip(this.buttonCancel, "Abbruch, keine Daten erzeugen");
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonCreate
            // 
            this.buttonCreate.Location = new System.Drawing.Point(275, 190);
            this.buttonCreate.Name = "buttonCreate";
            this.buttonCreate.Size = new System.Drawing.Size(125, 30);
            this.buttonCreate.TabIndex = 5;
            this.buttonCreate.Text = "Erzeugen";
            this.navigatorFormTip.SetToolTip(this.buttonCreate, "Testdaten erzeugen");
            this.buttonCreate.UseVisualStyleBackColor = true;
            this.buttonCreate.Click += new System.EventHandler(this.buttonCreate_Click);
            // 
            // comboBoxEigenschaft
            // 
            this.comboBoxEigenschaft.FormattingEnabled = true;
            this.comboBoxEigenschaft.Location = new System.Drawing.Point(11, 23);
            this.comboBoxEigenschaft.Name = "comboBoxEigenschaft";
            this.comboBoxEigenschaft.Size = new System.Drawing.Size(240, 21);
            this.comboBoxEigenschaft.TabIndex = 6;
            this.navigatorFormTip.SetToolTip(this.comboBoxEigenschaft, "Auswahl der Eigenschaft");
            this.comboBoxEigenschaft.SelectedIndexChanged += new System.EventHandler(this.comboBoxEigenschaft_SelectedIndexChanged);
            // 
            // labelEigenschaft
            // 
            this.labelEigenschaft.AutoSize = true;
            this.labelEigenschaft.Location = new System.Drawing.Point(258, 30);
            this.labelEigenschaft.Name = "labelEigenschaft";
            this.labelEigenschaft.Size = new System.Drawing.Size(72, 13);
            this.labelEigenschaft.TabIndex = 7;
            this.labelEigenschaft.Text = "Eigenschaft";
            // 
            // groupBoxProperty
            // 
            this.groupBoxProperty.Controls.Add(this.textBoxMax);
            this.groupBoxProperty.Controls.Add(this.labelEigenschaft);
            this.groupBoxProperty.Controls.Add(this.comboBoxEigenschaft);
            this.groupBoxProperty.Controls.Add(this.textBoxMin);
            this.groupBoxProperty.Controls.Add(this.textBoxTyp);
            this.groupBoxProperty.Location = new System.Drawing.Point(16, 98);
            this.groupBoxProperty.Name = "groupBoxProperty";
            this.groupBoxProperty.Size = new System.Drawing.Size(462, 79);
            this.groupBoxProperty.TabIndex = 8;
            this.groupBoxProperty.TabStop = false;
            this.groupBoxProperty.Text = "Anzahlintervall  Werte für Eigenschaft festlegen";
            // 
            // textBoxMax
            // 
            this.textBoxMax.Location = new System.Drawing.Point(359, 50);
            this.textBoxMax.MaxLength = 25;
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.Size = new System.Drawing.Size(93, 21);
            this.textBoxMax.TabIndex = 2;
            this.navigatorFormTip.SetToolTip(this.textBoxMax, "Obergrenze Anzahl");
            this.textBoxMax.Leave += new System.EventHandler(this.textBoxMax_Leave);
            // 
            // textBoxMin
            // 
            this.textBoxMin.Location = new System.Drawing.Point(259, 50);
            this.textBoxMin.MaxLength = 25;
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.Size = new System.Drawing.Size(93, 21);
            this.textBoxMin.TabIndex = 1;
            this.navigatorFormTip.SetToolTip(this.textBoxMin, "Untergrenze Anzahl");
            this.textBoxMin.Leave += new System.EventHandler(this.textBoxMin_Leave);
            // 
            // textBoxTyp
            // 
            this.textBoxTyp.Location = new System.Drawing.Point(13, 50);
            this.textBoxTyp.Name = "textBoxTyp";
            this.textBoxTyp.ReadOnly = true;
            this.textBoxTyp.Size = new System.Drawing.Size(238, 21);
            this.textBoxTyp.TabIndex = 0;
            this.navigatorFormTip.SetToolTip(this.textBoxTyp, "Datentyp der Eigenschaft");
            // 
            // groupBoxSchema
            // 
            this.groupBoxSchema.Controls.Add(this.buttonWahl);
            this.groupBoxSchema.Controls.Add(this.labelObjektart);
            this.groupBoxSchema.Controls.Add(this.comboBoxObjektart);
            this.groupBoxSchema.Controls.Add(this.labelSchema);
            this.groupBoxSchema.Controls.Add(this.comboBoxSchema);
            this.groupBoxSchema.Location = new System.Drawing.Point(16, 13);
            this.groupBoxSchema.Name = "groupBoxSchema";
            this.groupBoxSchema.Size = new System.Drawing.Size(462, 79);
            this.groupBoxSchema.TabIndex = 9;
            this.groupBoxSchema.TabStop = false;
            this.groupBoxSchema.Text = "Auswahl Start-Objektart";
            // 
            // buttonWahl
            // 
            this.buttonWahl.Location = new System.Drawing.Point(359, 50);
            this.buttonWahl.Name = "buttonWahl";
            this.buttonWahl.Size = new System.Drawing.Size(92, 20);
            this.buttonWahl.TabIndex = 8;
            this.buttonWahl.Text = "Wählen";
            this.buttonWahl.UseVisualStyleBackColor = true;
            this.buttonWahl.Click += new System.EventHandler(this.buttonWahl_Click);
            // 
            // comboBoxSize
            // 
            this.comboBoxSize.FormattingEnabled = true;
            this.comboBoxSize.Items.AddRange(new object[] {
            "klein",
            "mittel",
            "groß"});
            this.comboBoxSize.Location = new System.Drawing.Point(11, 13);
            this.comboBoxSize.Name = "comboBoxSize";
            this.comboBoxSize.Size = new System.Drawing.Size(93, 21);
            this.comboBoxSize.TabIndex = 9;
            this.navigatorFormTip.SetToolTip(this.comboBoxSize, "Datenumfang festlegen");
            // 
            // groupBoxSize
            // 
            this.groupBoxSize.Controls.Add(this.comboBoxSize);
            this.groupBoxSize.Location = new System.Drawing.Point(16, 183);
            this.groupBoxSize.Name = "groupBoxSize";
            this.groupBoxSize.Size = new System.Drawing.Size(112, 40);
            this.groupBoxSize.TabIndex = 10;
            this.groupBoxSize.TabStop = false;
            this.groupBoxSize.Text = "Datenumfang";
            // 
            // DatenParameter
            // 
            this.AcceptButton = this.buttonCreate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(491, 229);
            this.Controls.Add(this.groupBoxSize);
            this.Controls.Add(this.groupBoxSchema);
            this.Controls.Add(this.groupBoxProperty);
            this.Controls.Add(this.buttonCreate);
            this.Controls.Add(this.buttonCancel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DatenParameter";
            this.Text = "Parameterauswahl";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DatenParameter_FormClosing);
            this.Load += new System.EventHandler(this.DatenParameter_Load);
            this.groupBoxProperty.ResumeLayout(false);
            this.groupBoxProperty.PerformLayout();
            this.groupBoxSchema.ResumeLayout(false);
            this.groupBoxSchema.PerformLayout();
            this.groupBoxSize.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxSchema;
        private System.Windows.Forms.Label labelSchema;
        private System.Windows.Forms.ComboBox comboBoxObjektart;
        private System.Windows.Forms.Label labelObjektart;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonCreate;
        private System.Windows.Forms.ComboBox comboBoxEigenschaft;
        private System.Windows.Forms.Label labelEigenschaft;
        private System.Windows.Forms.GroupBox groupBoxProperty;
        private System.Windows.Forms.TextBox textBoxMax;
        private System.Windows.Forms.TextBox textBoxMin;
        private System.Windows.Forms.TextBox textBoxTyp;
        private System.Windows.Forms.GroupBox groupBoxSchema;
        private System.Windows.Forms.Button buttonWahl;
        private System.Windows.Forms.ComboBox comboBoxSize;
        private System.Windows.Forms.GroupBox groupBoxSize;
    }
}
