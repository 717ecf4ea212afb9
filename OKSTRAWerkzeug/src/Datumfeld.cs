/*
 * Edits date values inside a list view cell as an overlay form. Öffne gets the value type from the
 * edited item's Tag (an Eigenschaft or an Einstellung) or from the edited entry, and shows the
 * picker only for dates. It loads the cell text into the picker, fits the form over the cell and
 * shows it. Each picker change writes the value, formatted as dd.MM.yyyy, back into the cell
 * unless nurLesen is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Dateneditierfeld für Zeiten und Daten.
	/// </summary>
	public class Datumfeld : EditierFeld
	{
		private System.Windows.Forms.DateTimePicker dateTimePicker1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Datumfeld()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// öffnet Spalte für Date/Time
		/// </summary>
		/// <param name="ändern">hier nicht verwendet: immer änderbar</param>
		public override void Öffne(bool ändern)
		{
			#region Absicherung
			if (!SpalteSichtbar) return; // nix tun, wenn unsichtbar
			#endregion
			#region Überlagerung der Form
			base.Öffne (ändern);
			this.dateTimePicker1.BackColor = hintergrundFarbe;
			#endregion
			// Zeit is the fallback type, so when neither the Tag nor the entry gives a type, the
			// switch below returns without showing the picker.
			Oklabi_NET.eTyp typ=eTyp.Zeit; // Default
			Oklabi_NET.Eigenschaft eigenschaft = null;
			Einstellung einstellung=null;
			if (NavigatorObjekt.PrüfeTyp(this.editiertesFeld.Tag,typeof(Oklabi_NET.Eigenschaft)))
			{
				eigenschaft = this.editiertesFeld.Tag as Oklabi_NET.Eigenschaft;
				if (eigenschaft!=null)
					typ = eigenschaft.GibTyp();
			}
			else if (NavigatorObjekt.PrüfeTyp(this.editiertesFeld.Tag,typeof(Einstellung)))
			{
				einstellung = this.editiertesFeld.Tag as Einstellung; 
				if (einstellung!=null)
					typ = einstellung.Typ;
			}
			else if (this.editierterEintrag!=null) // Attribut in der Datenliste?
			{
				if (NavigatorObjekt.PrüfeTyp(this.editierterEintrag.Eintrag,typeof(Oklabi_NET.Eigenschaft)))
				{
					eigenschaft = this.editierterEintrag.Eintrag as Oklabi_NET.Eigenschaft;
					if (eigenschaft!=null)
						typ = eigenschaft.GibTyp();
				}
			}
			// Only Datum goes on; any other type returns after base.Öffne has already run.
			switch (typ)
			{
				case Oklabi_NET.eTyp.Datum:
					break;
				default:
					return;
			}
			string inhalt = editiertesFeld.SubItems[editiertePosition].Text;
			try 
			{
				// A parse failure, or a parsed date outside the picker's MinDate to MaxDate range
				// such as the year 1850, throws and is caught below.
				this.dateTimePicker1.Value = DateTime.Parse(inhalt);
			} 
			catch 
			{
				// Setting Value raises ValueChanged, so opening can already rewrite the cell text,
				// for example "1.2.2020" into "01.02.2020".
				this.dateTimePicker1.Value = DateTime.Now-new TimeSpan(0,0,3);
			}
			// Copies the cell's edit rectangle so the form covers the cell exactly.
			Rectangle edit = this.editierBox;
			this.Left = edit.X;
			this.Top = edit.Y;
			this.Height = edit.Height;
			this.Width = edit.Width;
			NavigatorFormTopMost.NachUnten();
			this.geöffnet=true;
			dateTimePicker1.Select();
			dateTimePicker1.Focus();
			base.Show();
		} // Öffne()

		/// <summary>
		/// übergibt den aktuellen Wert des Editierfeldes (Override)
		/// </summary>
		public override string Wert
		{
			get
			{
				return this.dateTimePicker1.Value.ToString(this.dateTimePicker1.CustomFormat);
			}
		} // Wert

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
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.button1 = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// AcceptEF
			// 
			this.AcceptEF.Size = new System.Drawing.Size(88, 23);
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.CustomFormat = "dd.MM.yyyy";
			this.dateTimePicker1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePicker1.Location = new System.Drawing.Point(0, 0);
			this.dateTimePicker1.MaxDate = new System.DateTime(2098, 12, 31, 0, 0, 0, 0);
			this.dateTimePicker1.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.ShowUpDown = true;
			this.dateTimePicker1.Size = new System.Drawing.Size(256, 21);
			this.dateTimePicker1.TabIndex = 2;
			this.dateTimePicker1.ValueChanged += new System.EventHandler(this.DatumValueChanged);
			// 
			// button1
			// 
			this.button1.Dock = System.Windows.Forms.DockStyle.Right;
			this.button1.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button1.Location = new System.Drawing.Point(256, 0);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(48, 18);
			this.button1.TabIndex = 3;
			this.button1.Text = "Heute";
			this.button1.Click += new System.EventHandler(this.SetzeDatum);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.dateTimePicker1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(256, 18);
			this.panel1.TabIndex = 4;
			// 
			// Datumfeld
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(304, 18);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.button1);
			this.Name = "Datumfeld";
			this.Controls.SetChildIndex(this.button1, 0);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.AcceptEF, 0);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Datenbehandlung
		private void DatumValueChanged(object sender, EventArgs e)
		 {
			// Read-only mode leaves the cell text untouched while the picker itself still changes.
			if (!nurLesen) this.editiertesFeld.SubItems[editiertePosition].Text = this.Wert;
			this.dateTimePicker1.Text = this.dateTimePicker1.Value.ToString(this.dateTimePicker1.CustomFormat);
		}

		private void SetzeDatum(object sender, EventArgs e)
		{
			this.dateTimePicker1.Value = System.DateTime.Now;
		}
		#endregion DATENBEHANDLUNG
	}
}
