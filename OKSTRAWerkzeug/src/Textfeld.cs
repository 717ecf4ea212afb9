using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Editierfeld zum Bearbeiten von Texteinträgen.
	/// </summary>
	public class Textfeld : EditierFeld
	{
		private System.Windows.Forms.TextBox textBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Der Konstruktor erzeugt die Instanz der Klasse Textfeld, für die später die öffentlichen Member aufgerufen werden.
		/// </summary>
		public Textfeld() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Ansteuerung des Editierens (API)

		// Öffnet eine Instanz eines Textfeldes an der Position des zu öffnenden Feldes, 
		// im mit übergebenen Format und entweder editierbar oder nur lesbar
		public override void Öffne(bool ändern)
		{
			// A hidden column opens nothing, and base.Öffne is not called.
			if (SpalteSichtbar == false) return;
			base.Öffne(ändern);

			// Prüfe, ob das Textfeld editiert werden soll.
			textBox1.ReadOnly = nurLesen;
			textBox1.BackColor = hintergrundFarbe;

			// bestimme den zu verwendenden Datentyp
			Eigenschaft eigenschaft = null;
			Einstellung einstellung = null;
			eTyp typ = eTyp.kWertebereichTyp;
			// Precedence: an Eigenschaft in the Tag, then an Einstellung in the Tag, then the
			// entry itself. kWertebereichTyp means "not set", so eintragDatentyp only wins when it
			// differs from it.
			if (NavigatorObjekt.PrüfeTyp(editiertesFeld.Tag, typeof(Eigenschaft)))
			{
				eigenschaft = editiertesFeld.Tag as Eigenschaft;
				// Editierfeld vom Tag des Editierfeldes verwenden.
				if (eintragDatentyp != eTyp.kWertebereichTyp)
					typ = eintragDatentyp;
				else if (eigenschaft != null)
					typ = eigenschaft.GibTyp();
			}
			else if (NavigatorObjekt.PrüfeTyp(editiertesFeld.Tag, typeof(Einstellung)))
			{
				einstellung = editiertesFeld.Tag as Einstellung;
				if (einstellung != null)
					typ = einstellung.Typ;
			}
			else if (editierterEintrag != null)
			{
				// Profil is checked before the cardinality rows, so a Profil entry never becomes
				// Ganzzahl.
				if (NavigatorObjekt.PrüfeTyp(editierterEintrag.Eintrag, typeof(Profil)))
					typ = eTyp.Profil;
				else if (editierterTyp == EintragArt.KardMin
					|| editierterTyp == EintragArt.KardMax)
					typ = eTyp.Ganzzahl;
				else if (NavigatorObjekt.PrüfeTyp(editierterEintrag.Eintrag, typeof(Eigenschaft)))
				{
					eigenschaft = editierterEintrag.Eintrag as Eigenschaft;
					// Editierfeld vom Tag des Editierfeldes verwenden.
					if (eintragDatentyp != eTyp.kWertebereichTyp)
						typ = eintragDatentyp;
					else if (eigenschaft != null)
						typ = eigenschaft.GibTyp();
				}
			}

			// Prüfe, ob Texteditor geöffnet werden soll.
			// also kein anderer.
			switch (typ)
			{
				case eTyp.Zeichenkette:
				case eTyp.DatumUhrzeit:
				case eTyp.Ganzzahl:
				case eTyp.Profil:
				case eTyp.ObjektSymbolID:
					break;
				// Other types return after base.Öffne and the ReadOnly and colour setup have run.
				// The box is not shown and geöffnet stays unset.
				default:
					return;
			}

			// Assigning Text fires TextfeldTextChanged, which writes the same text back into the
			// cell.
			textBox1.Text = editiertesFeld.SubItems[editiertePosition].Text;
			Rectangle position = editierBox;
			Left = position.X;
			Top = position.Y;
			Height = position.Height;
			Width = position.Width;
			NavigatorFormTopMost.NachUnten();
// geöffnet auf True setzen, damit Editierung dann beim beenden der Eingabe
				//übernommen wird.
			geöffnet = true;
			textBox1.Select ();
			textBox1.Focus ();
			Show();
			Activate(); // wie unter Windows aktiv (Mono aktiviert es neben einem modalen Dialog nicht)
		}

		#endregion




		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Vom Designer generierter Code

		private void InitializeComponent()
		{
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(298, 14);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextChanged += new System.EventHandler(this.TextfeldTextChanged);
            // 
            // Textfeld
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(298, 11);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Textfeld";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.AcceptEF, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		//Änderung in das editierte Feld übernehmen
		private void TextfeldTextChanged(object sender, System.EventArgs e)
		{
			// Every keystroke goes straight into the cell. Read-only fields never write back.
			if (!nurLesen)
			{
				editiertesFeld.SubItems[editiertePosition].Text = textBox1.Text;
			}
		}
	}
}
