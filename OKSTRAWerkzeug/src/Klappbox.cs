using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Editierfeld zur Auswahl eines Wertes aus einer Liste (Schlüsseltabellen, Einstellungen mit Wertevorrat, Ja/Nein).
	/// </summary>
	public class Klappbox : EditierFeld
	{
		private System.Windows.Forms.ComboBox comboBox1;

		/// <summary>
		/// Der Konstruktor erzeugt die Instanz der Klasse Klappbox, für die später die öffentlichen Member aufgerufen werden.
		/// </summary>
		public Klappbox() : base()
		{
			InitializeComponent();
		}

		#region Ansteuerung des Editierens (API)

		// Öffnet die Klappbox an der Position des zu öffnenden Feldes mit der Liste der wählbaren Werte
		public override void Öffne(bool ändern)
		{
			if (SpalteSichtbar == false) return;
			base.Öffne(ändern);

			comboBox1.Enabled = !nurLesen;
			comboBox1.BackColor = hintergrundFarbe;
			comboBox1.Items.Clear();
			foreach (string wert in GibWerte())
				comboBox1.Items.Add(wert);

			comboBox1.Text = editiertesFeld.SubItems[editiertePosition].Text;
			Rectangle position = editierBox;
			Left = position.X;
			Top = position.Y;
			Width = position.Width;
			NavigatorFormTopMost.NachUnten();
			geöffnet = true;
			comboBox1.Select();
			comboBox1.Focus();
			Show();
			Activate(); // wie unter Windows aktiv (Mono aktiviert es neben einem modalen Dialog nicht)
		}

		#endregion

		/// <summary>
		/// Wählbare Werte: die gesetzte Werteliste, der Wertevorrat der Einstellung, die Einträge
		/// der Schlüsseltabelle des bearbeiteten Objekts oder Ja/Nein.
		/// </summary>
		private ArrayList GibWerte()
		{
			ArrayList werte = new ArrayList();
			if (werteliste != null)
				werte.AddRange(werteliste);
			else if (editierteSetzung != null && editierteSetzung.Werte != null)
				werte.AddRange(editierteSetzung.Werte);
			else if (editiertesObjekt != null && editiertesAttribut != null && editiertesObjekt.GibObjektart().IstSchluesseltabelle())
			{
				AnyType eintraege = editiertesObjekt.GibObjektart().GibEintraege();
				for (int i = 0; eintraege != null && i < eintraege.GibAnzahl(); i++)
				{
					AnyType wert = eintraege.GibBei<Fachobjekt>(i).Gib(editiertesAttribut.GibName());
					if (wert != null && !wert.IstUnbelegt() && !werte.Contains(wert.GibText()))
						werte.Add(wert.GibText());
				}
			}
			else
				werte.AddRange(new string[] { "Ja", "Nein" });
			return werte;
		}

		private void InitializeComponent()
		{
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// comboBox1
			// 
			this.comboBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.TabIndex = 0;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.KlappboxWertGewählt);
			// 
			// Klappbox
			// 
			this.ClientSize = new System.Drawing.Size(298, 21);
			this.Controls.Add(this.comboBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Klappbox";
			this.Controls.SetChildIndex(this.comboBox1, 0);
			this.Controls.SetChildIndex(this.AcceptEF, 0);
			this.ResumeLayout(false);
		}

		//Auswahl in das editierte Feld übernehmen
		private void KlappboxWertGewählt(object sender, System.EventArgs e)
		{
			if (!nurLesen && comboBox1.SelectedItem != null)
				editiertesFeld.SubItems[editiertePosition].Text = comboBox1.SelectedItem.ToString();
		}
	}
}
