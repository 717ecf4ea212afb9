/*
 * Collects PostgreSQL connection settings in a fixed-size modal form and exposes them as trimmed
 * string properties plus a parsed port. The caller sets Lesemodus to choose the title, shows the
 * form, then reads IstAbgebrochen and the fields. OnLoad marks every shown dialog as cancelled,
 * and only the connect button clears that flag. Closing the window by Escape, the close box or any
 * other way therefore counts as cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OKSTRAPlugin
{
	/// <summary>
	/// Anmeldedialog für die PostgreSQL-Datenbank: Server, Datenbank, Schema, Port, Benutzer, Passwort.
	/// </summary>
	public class DBParameter : Form
	{
		private TextBox textBoxServer;
		private TextBox textBoxDatenbank;
		private TextBox textBoxSchema;
		private TextBox textBoxPort;
		private TextBox textBoxBenutzer;
		private TextBox textBoxPasswort;
		private Button buttonOK;
		private Button buttonAbbrechen;
		private bool abgebrochen;
		private bool lesemodus = true;

		public DBParameter()
		{
			InitializeComponent();
			// The defaults can only be set after InitializeComponent has created the text boxes,
			// because the setters write straight into them. 5432 is the standard PostgreSQL port.
			Portnummer = 5432;
			Schema = "public";
		}

		public string Server { get { return textBoxServer.Text.Trim(); } set { textBoxServer.Text = value; } }
		public string Datenbank { get { return textBoxDatenbank.Text.Trim(); } set { textBoxDatenbank.Text = value; } }
		public string Schema { get { return textBoxSchema.Text.Trim(); } set { textBoxSchema.Text = value; } }
		public string Benutzername { get { return textBoxBenutzer.Text.Trim(); } set { textBoxBenutzer.Text = value; } }
		/// <summary>
		/// The password is the only value not trimmed, so leading or trailing spaces stay part of
		/// it.
		/// </summary>
		public string Passwort { get { return textBoxPasswort.Text; } set { textBoxPasswort.Text = value; } }

		/// <summary>Portnummer, -1 wenn keine gültige Zahl eingegeben ist.</summary>
		public int Portnummer
		{
			// Example: " 5433 " gives 5433, while "" or "abc" gives -1, so callers must check for
			// -1 before using the port.
			get { int port; return int.TryParse(textBoxPort.Text.Trim(), out port) ? port : -1; }
			set { textBoxPort.Text = value.ToString(); }
		}

		/// <summary>Wurde der Dialog abgebrochen?</summary>
		public bool IstAbgebrochen { get { return abgebrochen; } set { abgebrochen = value; } }

		/// <summary>Lesen aus der Datenbank (true) oder Schreiben in die Datenbank (false).</summary>
		public bool Lesemodus
		{
			get { return lesemodus; }
			set { lesemodus = value; Text = "Datenbankverbindung " + (value ? "(laden)" : "(entladen)"); }
		}

		protected override void OnLoad(EventArgs e)
		{
			abgebrochen = true;  // bis "Verbinden" gilt ein gezeigter Dialog als abgebrochen
			base.OnLoad(e);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			abgebrochen = false;
			Close();
		}

		private void buttonAbbrechen_Click(object sender, EventArgs e)
		{
			abgebrochen = true;
			Close();
		}

		/// <summary>
		/// Places one label and text box in row zeile, 28 pixels apart. For row 3 the label sits at
		/// y=99 and the box at y=96. The box starts 3 pixels higher so its text lines up with the
		/// label.
		/// </summary>
		private TextBox FügeFeldHinzu(string beschriftung, int zeile)
		{
			Label label = new Label();
			label.Text = beschriftung;
			label.Location = new Point(12, 15 + zeile * 28);
			label.Size = new Size(100, 20);
			TextBox box = new TextBox();
			box.Location = new Point(115, 12 + zeile * 28);
			box.Size = new Size(220, 20);
			Controls.Add(label);
			Controls.Add(box);
			return box;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.textBoxServer = FügeFeldHinzu("Server", 0);
			this.textBoxDatenbank = FügeFeldHinzu("Datenbank", 1);
			this.textBoxSchema = FügeFeldHinzu("Schema", 2);
			this.textBoxPort = FügeFeldHinzu("Port", 3);
			this.textBoxBenutzer = FügeFeldHinzu("Benutzer", 4);
			this.textBoxPasswort = FügeFeldHinzu("Passwort", 5);
			this.textBoxPasswort.UseSystemPasswordChar = true;
			this.buttonOK = new Button();
			this.buttonOK.Text = "Verbinden";
			this.buttonOK.Location = new Point(115, 185);
			this.buttonOK.Size = new Size(105, 25);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonAbbrechen = new Button();
			this.buttonAbbrechen.Text = "Abbrechen";
			this.buttonAbbrechen.Location = new Point(230, 185);
			this.buttonAbbrechen.Size = new Size(105, 25);
			this.buttonAbbrechen.Click += new EventHandler(this.buttonAbbrechen_Click);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonAbbrechen);
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonAbbrechen;
			this.ClientSize = new Size(350, 222);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DBParameter";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Datenbankverbindung";
			this.ResumeLayout(false);
		}
	}
}
