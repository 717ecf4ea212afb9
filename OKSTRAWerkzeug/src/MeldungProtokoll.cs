/*
 * A message log window with a non-selectable list of messages, a description label and a close
 * button. FügeHinzu opens the window on first use, appends the message as one row and scrolls it
 * to about mid-view. The geöffnet flag records whether the window has been shown. Zeige and
 * Schließe act only while it is set, and closing clears it again.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;


namespace OKSTRAWerkzeug
{
	public class MeldungProtokoll : NavigatorForm
	{	private Panel meldungProtokollPanel1;
		private Panel meldungProtokollPanel2;
		private ListBox meldungProtokollListe;
		private Button meldungProtokollSchließen;
		private Label meldungProtokollLabel;
		/// <summary>
		/// Set by the first Show and cleared in Schließend, so the next message calls Show again.
		/// </summary>
		private bool geöffnet = false;
		private bool benutzer = false;
		private IContainer components = null;


		public MeldungProtokoll()
		{	InitializeComponent();
			meldungProtokollListe.Items.Clear();
			geöffnet = false;
		}


		public int Meldungen
		{	get { return meldungProtokollListe.Items.Count; }
		}


		[DefaultValue(false)]
		public bool Benutzeraktion
		{	get { return benutzer; }
			set { benutzer = value; }
		}


		[DefaultValue("")]
		public string Beschreibung
		{	set { meldungProtokollLabel.Text = value; meldungProtokollLabel.Refresh(); }
		}


		/// <summary>Fügt eine Meldung in das Meldungsprotokoll ein.</summary>
		/// <param name="meldung">Einzutragende Meldung</param>
		public void FügeHinzu(string meldung)
		{	ÖffneMeldungsprotokoll();
			// Line breaks become spaces so each message fills exactly one list row.
			int index = meldungProtokollListe.Items.Add(meldung.Replace(Protokoll.NeueZeile, " ").Replace("\n", " "));
			// Rounded count of visible rows, e.g. height 342 and ItemHeight 13 give 26.3 + 0.5,
			// truncated to 26; index 40 then gets TopIndex 27, and Max keeps early entries at 0.
			int sichtbar = (int)((meldungProtokollListe.Height / (float)meldungProtokollListe.ItemHeight) + 0.5f);
			meldungProtokollListe.TopIndex = Math.Max(index - (sichtbar / 2), 0);
		}  // FügeHinzu


		public void ÖffneMeldungsprotokoll()
		{	if (!geöffnet)
			{	Show();
				geöffnet = true;
			}
			else base.Zeige();
		}  // ÖffneMeldungsprotokoll


		/// <summary>
		/// Ignored until ÖffneMeldungsprotokoll has shown the window.
		/// </summary>
		public override void Zeige()
		{	if (geöffnet) base.Zeige();
		}  // Zeige


		protected override void Dispose(bool disposing)
		{	if (disposing)
			{	if (components != null)
				{	components.Dispose();
				}
			}
			base.Dispose(disposing);
		}  // Dispose


		private void InitializeComponent()
		{	// Da der Designer den Code verstümmelt wird stattdessen hier der Code für den Designer:
			meldungProtokollPanel1 = new Panel();
			meldungProtokollListe = new ListBox();
			meldungProtokollPanel2 = new Panel();
			meldungProtokollLabel = new Label();
			meldungProtokollSchließen = new Button();
			meldungProtokollPanel1.SuspendLayout();
			meldungProtokollPanel2.SuspendLayout();
			SuspendLayout();
			// 
			// meldungProtokollPanel1
			// 
			meldungProtokollPanel1.Controls.Add(meldungProtokollListe);
			meldungProtokollPanel1.Controls.Add(meldungProtokollPanel2);
			meldungProtokollPanel1.Dock = DockStyle.Fill;
			meldungProtokollPanel1.Location = new System.Drawing.Point(4, 0);
			meldungProtokollPanel1.Name = "meldungProtokollPanel1";
			meldungProtokollPanel1.Size = new System.Drawing.Size(680, 385);
			meldungProtokollPanel1.TabIndex = 0;
			// 
			// meldungProtokollListe
			// 
			meldungProtokollListe.Dock = DockStyle.Fill;
			meldungProtokollListe.HorizontalScrollbar = true;
			meldungProtokollListe.Location = new System.Drawing.Point(0, 0);
			meldungProtokollListe.Name = "meldungProtokollListe";
			meldungProtokollListe.ScrollAlwaysVisible = true;
			meldungProtokollListe.SelectionMode = SelectionMode.None;
			meldungProtokollListe.Size = new System.Drawing.Size(680, 342);
			meldungProtokollListe.TabIndex = 0;
			meldungProtokollListe.HelpRequested += KontextHilfe;
			// 
			// meldungProtokollPanel2
			// 
			meldungProtokollPanel2.Controls.Add(meldungProtokollLabel);
			meldungProtokollPanel2.Controls.Add(meldungProtokollSchließen);
			meldungProtokollPanel2.Dock = DockStyle.Bottom;
			meldungProtokollPanel2.Location = new System.Drawing.Point(0, 342);
			meldungProtokollPanel2.Name = "meldungProtokollPanel2";
			meldungProtokollPanel2.Size = new System.Drawing.Size(680, 43);
			meldungProtokollPanel2.TabIndex = 1;
			// 
			// meldungProtokollLabel
			// 
			meldungProtokollLabel.Location = new System.Drawing.Point(10, 9);
			meldungProtokollLabel.Name = "meldungProtokollLabel";
			meldungProtokollLabel.Size = new System.Drawing.Size(700, 24);
			meldungProtokollLabel.TabIndex = 1;
			meldungProtokollLabel.Text = "Text";
			meldungProtokollLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			meldungProtokollLabel.HelpRequested += KontextHilfe;
			// 
			// meldungProtokollSchließen
			// 
			meldungProtokollSchließen.Location = new System.Drawing.Point(725, 9);
			meldungProtokollSchließen.Name = "meldungProtokollSchließen";
			meldungProtokollSchließen.Size = new System.Drawing.Size(90, 24);
			meldungProtokollSchließen.TabIndex = 0;
			meldungProtokollSchließen.Text = "Schließen";
			meldungProtokollSchließen.HelpRequested += KontextHilfe;
			meldungProtokollSchließen.Click += Schließe;
			// 
			// MeldungProtokoll
			// 
			AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			ClientSize = new System.Drawing.Size(688, 389);
			Controls.Add(meldungProtokollPanel1);
			HelpButton = true;
			Name = "MeldungProtokoll";
			Padding = new Padding(4, 0, 4, 4);
			Text = "Protokoll";
			Closing += Schließend;
			meldungProtokollPanel1.ResumeLayout(false);
			meldungProtokollPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}  // InitializeComponent


		protected override void Schließe(object sender, EventArgs e)
		{	if (geöffnet) base.Schließe(sender, e);
		}  // Schließe


		/// <summary>
		/// If this window is the one Fehlermeldung logs to, ProtokolliereMeldungen(null) is called
		/// before the flag is reset.
		/// </summary>
		private void Schließend(object sender, CancelEventArgs e)
		{	if (Fehlermeldung.GibProtokoll == this) Fehlermeldung.ProtokolliereMeldungen(null);
			geöffnet = false;
		}  // Schließend


		protected override void KontextHilfe(object sender, HelpEventArgs e)
		{	base.KontextHilfe(sender, e);
		}
	}  // class MeldungProtokoll
}  // OKSTRAWerkzeug
