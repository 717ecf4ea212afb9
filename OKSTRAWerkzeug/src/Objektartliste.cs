/*
 * Shows a modal checklist of object types, each with an instance count, and returns the types the
 * user left checked. One of the Fülle overloads fills the ListView from a data set, an input
 * converter or an XML file of FeatureType names, and stores the matching Objektart in each row's
 * Tag. ZeigeAn then shows the dialog, and Filter, Liste and Typen read the checked rows back. The
 * inherited Abgebrochen flag links these steps: Abbruch sets it, Weiter clears it, and while it is
 * set the result properties return null or empty values.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Summary description for Objektartliste.
	/// </summary>
	public class Objektartliste : NavigatorForm
	{
		private System.Windows.Forms.Panel panelObjektartliste;
		private System.Windows.Forms.Panel panelOben;
		private System.Windows.Forms.Panel panelKnöpfe;
		private System.Windows.Forms.Button buttonAlle;
		private System.Windows.Forms.Button buttonWeiter;
		private System.Windows.Forms.Button buttonNichts;
		private System.Windows.Forms.ListView listViewObjektarten;
		private System.Windows.Forms.ColumnHeader oaName;
		private System.Windows.Forms.ColumnHeader oaAnzahl;
		private System.Windows.Forms.Button buttonAbbrechen;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		///  Der Konstruktor erzeugt das Formular.
		/// </summary>
		public Objektartliste(Oklabi_NET.Datenbestand bestand)
			 : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Passing false means no model-based filtering, so the check state follows the schema
			// and name rules in Fülle.
			Fülle(bestand, false);
		}

		/// <summary>
		///  Der Konstruktor erzeugt das Formular.
		/// </summary>
		public Objektartliste(Oklabi_NET.Datenbestand bestand, bool bFachID)
			 : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Fülle(bestand,bFachID);
		}


		/// <summary>
		/// Fügt alle im Datenbestand vorhandenen Objektarten in die 
		/// ListView ein und zählt die Objektzahl aus
		/// </summary>
		public void Fülle(Oklabi_NET.Datenbestand bestand)
		{
			Fülle(bestand, false);
		}

		/// <summary>
		/// Fügt alle im Datenbestand vorhandenen Objektarten in die 
		/// ListView ein und zählt die Objektzahl aus
		/// </summary>
		public void Fülle(Oklabi_NET.Datenbestand bestand, bool bFachID)
		{
			// Clearing first makes each call replace the rows rather than add to them.
			listViewObjektarten.Items.Clear();
			if (bestand != null)
			{
				Oklabi_NET.Version vsn = bestand.GibVersion();
				ArrayList liste = bestand.GibObjektarten();
				Oklabi_NET.eModellierung modell = vsn.GibModellierung();
				foreach (string s in liste)
				{
					Oklabi_NET.Objektart oa = Oklabi_NET.Objektart.Gib(s, vsn);

					// Objektart ausfiltern, die im Objektartenmodell nicht erscheinen.
					if (bFachID)
					{
						// In an EA_Modell version only object types with a Fachkennung are listed.
						// For any modelling other than EA_Modell or DKM, nothing is filtered out.
						if (modell == Oklabi_NET.eModellierung.EA_Modell)
						{
							if (!oa.HatFachkennung())
								continue;
						}
						else if (modell == Oklabi_NET.eModellierung.DKM)
						{
							// In a DKM version a type without a Fachkennung is still listed if it
							// is a symbol or one of the named base types such as Achse or DGM.
							if (   !oa.HatFachkennung()
								&& !oa.IstSymbol()
								&& s != "Achse"
								&& s != "Trasse"
								&& s != "DGM"
								&& s != "Querprofil"
								&& s != "allgemeines_Punktobjekt"
								&& s != "allgemeines_Linienobjekt"
								&& s != "allgemeines_Flaechenobjekt")
								continue;
						}
					}
					int count = (int)bestand.GibAnzahlObjekte(s);
					ListViewItem item = listViewObjektarten.Items.Add(new ListViewItem(new string[]{s, count.ToString()}));

					String schema = oa.GibSchemaname();
					// With bFachID every listed row is checked. Otherwise a row starts unchecked
					// if it is a key table or conceptual, if its schema name contains either
					// geometry schema fragment, or if its own name contains direct_position.
					bool bHaken = bFachID ||  
					!oa.IstSchluesseltabelle() && //Schlüsseltabellen nicht anzeigen
					!oa.IstKonzeptionell() && //Konzeptionelle Objektarten nicht anzeigen
					schema.IndexOf("Allgemeine_Geometrieobjekte") < 0 && // Geometrieschemata nicht anzeigen
					schema.IndexOf("Geometrieschema") < 0 && // weitere Geometrieschemata nicht anzeigen
					s.IndexOf("direct_position") < 0; // direct_Positionen nicht anzeigen

					item.Checked = bHaken;
					// Filter and Liste read the Objektart back from Tag, so every row needs one.
					item.Tag = oa;

				}
			}
			// The flag stays set until ZeigeAn or Weiter clears it, so Filter returns null if read
			// before the dialog is shown.
			Abgebrochen = true;
		}
		
		/// <summary>
		/// Überträgt alle Objektartklassen des Konvertierers in die Objektartenliste und zählt die
		/// Anzahl der Objektartinstanzen.
		/// </summary>
		/// <param name="konverter">Der Konvertierer mit den Objektarten.</param>
		public void Fülle(Oklabi_NET.EingabeKonverter konverter)
		{
			listViewObjektarten.Items.Clear();
			if (konverter != null)
			{
				Oklabi_NET.Version vsn = konverter.GibVersion();
				ArrayList liste = konverter.GibObjektarten();
				foreach (string s in liste)
				{
					Oklabi_NET.Objektart oa = Oklabi_NET.Objektart.Gib(s, vsn);
					int count = (int)konverter.GibAnzahlObjekte(s);
					ListViewItem item = listViewObjektarten.Items.Add(new ListViewItem(new string[]{s, count.ToString()}));
					// Converter types are neither filtered nor left unchecked: every row starts
					// checked.
					item.Checked = true;
					item.Tag = oa;
				}
			}
			Abgebrochen = true;
		}

		
		/// <summary>
		/// Überträgt alle Objektarttypen einer XML-Datei in die Objektarttypenliste.
		/// </summary>
		/// <param name="file">Die XML-Datei mit den Objektartdefinitionen.</param>
		/// <param name="vsn">Die OKSTRA-Version, in der die Objektartdefinitionen geladen werden sollen.</param>
		public void Fülle(string file, Oklabi_NET.Version vsn)
		{
			listViewObjektarten.Items.Clear();
			System.IO.FileInfo fi = new System.IO.FileInfo(file);
			// A missing file leaves the list empty and raises no error.
			if (fi.Exists)
			{
				using (System.IO.Stream streamReader = new System.IO.FileStream(file, System.IO.FileMode.Open,System.IO.FileAccess.Read))
				using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(streamReader))
				{
					// A Name element is taken only after a FeatureType start tag, and the flag is
					// cleared once it is read, so only the first Name after each FeatureType
					// counts.
					bool isname = false;
					Hashtable oaListe = new Hashtable();
					while (xmlReader.Read())
					{
						switch (xmlReader.NodeType)
						{
							case System.Xml.XmlNodeType.Element:

								switch (xmlReader.LocalName)
								{
									case "FeatureType":
										isname = true;
										break;
									case "Name":
										if (isname)
										{
											xmlReader.MoveToContent();
											string text = xmlReader.ReadString();
											// Drops a namespace prefix, for example "ns:Achse"
											// becomes "Achse". Only the second part is kept, so
											// "a:b:c" yields "b".
											if (text.Contains(":"))
											{
												string[] s = text.Split(':');
												text = s[1];
											}

											isname = false;
											// Prüfen, ob Objektart doppelt in XSD referenziert wird
											if (!oaListe.ContainsKey(text))
											{
												Oklabi_NET.Objektart oa = Oklabi_NET.Objektart.Gib(text, vsn);
												// The file gives no instance counts, so the count
												// column holds a blank.
												ListViewItem item = listViewObjektarten.Items.Add(new ListViewItem(new string[]{text," "}));
												item.Checked = true;
												item.Tag = oa;
												// Recording the name makes a FeatureType that
												// appears twice produce only one row.
												oaListe[text] = oa;
											}
										}
										break;
								}
								break;
							case System.Xml.XmlNodeType.EndElement:
								break;
						}
					}
				}
			}
			// Unlike the other overloads, this one leaves the flag cleared, so results can be read
			// without showing the dialog.
			Abgebrochen = false;
		}

		/// <summary>
		/// Stellt die Anzahl der Objektarten dar.
		/// </summary>
		public int AnzahlObjektarten
		{
			get
			{
				// Counts all rows, checked or not.
				return listViewObjektarten.Items.Count;
			}
		}
		
		
		/// <summary>
		/// Stellt einen Filter mit den gewählten Objektarten bereit.
		/// </summary>
		public Oklabi_NET.Objektartfilter Filter
		{
			get
			{
				// Returns null when cancelled or when there are no rows. If rows exist but none is
				// checked, it returns an empty filter.
				if (Abgebrochen || (listViewObjektarten.Items.Count == 0))
					return null;

				Oklabi_NET.Objektartfilter filter = new Oklabi_NET.Objektartfilter();
				foreach (ListViewItem oaitem in listViewObjektarten.Items)
				{
					if (oaitem.Checked)
						filter.FuegeHinzu((Oklabi_NET.Objektart)oaitem.Tag);
				}
				return filter;
			}
		}
		
		
		/// <summary>
		/// Stellt die gewählten Objektarten als ArrayListe bereit.
		/// </summary>
		public ArrayList Liste
		{
			get
			{
				ArrayList al = new ArrayList();
				// Returns an empty list rather than null when cancelled or when there are no rows.
				if (!Abgebrochen && (listViewObjektarten.Items.Count > 0))
				{
					foreach (ListViewItem oaitem in listViewObjektarten.Items)
					{
						if (oaitem.Checked)
							al.Add((Oklabi_NET.Objektart)oaitem.Tag);
					}
				}
				return al;
			}
		}

		/// <summary>
		/// Stellt die gewählten Objektarten als Stringliste  bereit.
		/// </summary>
		public string Typen
		{
			get
			{
				string typenliste = "";
				if (!Abgebrochen && (listViewObjektarten.Items.Count > 0))
				{
					foreach (ListViewItem oaitem in listViewObjektarten.Items)
					{
						if (oaitem.Checked)
							typenliste = typenliste + "," + oaitem.Text;
					}
				}
				// The loop builds ",A,B" and the leading comma is cut off, giving "A,B". With
				// nothing checked the result is "".
				return typenliste.Length>0?typenliste.Substring(1):typenliste;
			}
		}
		
		/// <summary>
		/// Öffnet die Objektartenliste als modalen Dialog. Nach dem Aufruf
		/// stehen Eigenschaften zur Verfügung und enthalten die vom Bediener gewählten Objektarten.
		/// Die Methode setzt vor dem Anzeigen die Eigenschaften "Abgebrochen" und "Geschlossen" auf false.
		/// </summary>
		public void ZeigeAn ()
		{
			// Both flags are reset before the blocking ShowDialog, so Abgebrochen afterwards
			// reflects only which button closed the dialog.
			Abgebrochen = false;
			Geschlossen = false;
			this.ShowDialog (); //Das Formular dient als Dialog, daher muß es Modal aufgerufen werden.
		}
		
		private void buttonWeiter_Click(object sender, System.EventArgs e)
		{
			Abgebrochen = false;
			Schließe(sender, e);
		}

		private void buttonNichts_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem oaItem in listViewObjektarten.Items)
			{
				oaItem.Checked = false;				
			}
		}

		private void buttonAlle_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem oaItem in listViewObjektarten.Items)
			{
				oaItem.Checked = true;				
			}
		}

		private void buttonAbbrechen_Click(object sender, System.EventArgs e)
		{
			// Setting the flag before closing makes Filter return null and Liste and Typen return
			// empty values.
			Abgebrochen = true;
			Schließe(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.panelObjektartliste = new System.Windows.Forms.Panel();
			this.panelOben = new System.Windows.Forms.Panel();
			this.listViewObjektarten = new System.Windows.Forms.ListView();
			this.oaName = new System.Windows.Forms.ColumnHeader();
			this.oaAnzahl = new System.Windows.Forms.ColumnHeader();
			this.panelKnöpfe = new System.Windows.Forms.Panel();
			this.buttonAbbrechen = new System.Windows.Forms.Button();
			this.buttonWeiter = new System.Windows.Forms.Button();
			this.buttonNichts = new System.Windows.Forms.Button();
			this.buttonAlle = new System.Windows.Forms.Button();
			this.panelObjektartliste.SuspendLayout();
			this.panelOben.SuspendLayout();
			this.panelKnöpfe.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelObjektartliste
			// 
			this.panelObjektartliste.Controls.Add(this.panelOben);
			this.panelObjektartliste.Controls.Add(this.panelKnöpfe);
			this.panelObjektartliste.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelObjektartliste.Location = new System.Drawing.Point(0, 0);
			this.panelObjektartliste.Name = "panelObjektartliste";
			this.panelObjektartliste.Size = new System.Drawing.Size(292, 273);
			this.panelObjektartliste.TabIndex = 0;
			// 
			// panelOben
			// 
			this.panelOben.Controls.Add(this.listViewObjektarten);
			this.panelOben.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelOben.Location = new System.Drawing.Point(0, 0);
			this.panelOben.Name = "panelOben";
			this.panelOben.Size = new System.Drawing.Size(292, 230);
			this.panelOben.TabIndex = 1;
			// 
			// listViewObjektarten
			// 
			this.listViewObjektarten.CheckBoxes = true;
			this.listViewObjektarten.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								   this.oaName,
																								   this.oaAnzahl});
			this.listViewObjektarten.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewObjektarten.FullRowSelect = true;
			this.listViewObjektarten.GridLines = true;
			this.listViewObjektarten.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewObjektarten.Location = new System.Drawing.Point(0, 0);
			this.listViewObjektarten.Name = "listViewObjektarten";
			this.listViewObjektarten.Size = new System.Drawing.Size(292, 230);
			this.listViewObjektarten.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewObjektarten.TabIndex = 0;
			this.listViewObjektarten.UseCompatibleStateImageBehavior = false;
			this.listViewObjektarten.View = System.Windows.Forms.View.Details;
			// 
			// oaName
			// 
			this.oaName.Text = "Objektartname";
			this.oaName.Width = 221;
			// 
			// oaAnzahl
			// 
			this.oaAnzahl.Text = "Anzahl";
			// 
			// panelKnöpfe
			// 
			this.panelKnöpfe.Controls.Add(this.buttonAbbrechen);
			this.panelKnöpfe.Controls.Add(this.buttonWeiter);
			this.panelKnöpfe.Controls.Add(this.buttonNichts);
			this.panelKnöpfe.Controls.Add(this.buttonAlle);
			this.panelKnöpfe.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelKnöpfe.Location = new System.Drawing.Point(0, 230);
			this.panelKnöpfe.Name = "panelKnöpfe";
			this.panelKnöpfe.Size = new System.Drawing.Size(292, 43);
			this.panelKnöpfe.TabIndex = 0;
			// 
			// buttonAbbrechen
			// 
			this.buttonAbbrechen.Location = new System.Drawing.Point(220, 3);
			this.buttonAbbrechen.Name = "buttonAbbrechen";
			this.buttonAbbrechen.Size = new System.Drawing.Size(68, 36);
			this.buttonAbbrechen.TabIndex = 3;
			this.buttonAbbrechen.Text = "Abbruch";
			this.navigatorFormTip.SetToolTip(this.buttonAbbrechen, "Dialog ohne weitere Aktion beenden");
			this.buttonAbbrechen.UseVisualStyleBackColor = true;
			this.buttonAbbrechen.Click += new System.EventHandler(this.buttonAbbrechen_Click);
			// 
			// buttonWeiter
			// 
			this.buttonWeiter.Location = new System.Drawing.Point(148, 3);
			this.buttonWeiter.Name = "buttonWeiter";
			this.buttonWeiter.Size = new System.Drawing.Size(68, 36);
			this.buttonWeiter.TabIndex = 2;
			this.buttonWeiter.Text = "Weiter";
			this.navigatorFormTip.SetToolTip(this.buttonWeiter, "Dialog schließen, Aktion fortsetzen");
			this.buttonWeiter.UseVisualStyleBackColor = true;
			this.buttonWeiter.Click += new System.EventHandler(this.buttonWeiter_Click);
			// 
			// buttonNichts
			// 
			this.buttonNichts.Location = new System.Drawing.Point(76, 3);
			this.buttonNichts.Name = "buttonNichts";
			this.buttonNichts.Size = new System.Drawing.Size(68, 36);
			this.buttonNichts.TabIndex = 1;
			this.buttonNichts.Text = "Nichts wählen";
			this.navigatorFormTip.SetToolTip(this.buttonNichts, "Alle Markierungen entfernen");
			this.buttonNichts.UseVisualStyleBackColor = true;
			this.buttonNichts.Click += new System.EventHandler(this.buttonNichts_Click);
			// 
			// buttonAlle
			// 
			this.buttonAlle.Location = new System.Drawing.Point(4, 3);
			this.buttonAlle.Name = "buttonAlle";
			this.hilfeAnbieter.SetShowHelp(this.buttonAlle, false);
			this.buttonAlle.Size = new System.Drawing.Size(68, 36);
			this.buttonAlle.TabIndex = 0;
			this.buttonAlle.Text = "Alle wählen";
			this.navigatorFormTip.SetToolTip(this.buttonAlle, "Alle Objektarten markieren");
			this.buttonAlle.UseVisualStyleBackColor = true;
			this.buttonAlle.Click += new System.EventHandler(this.buttonAlle_Click);
			// 
			// Objektartliste
			// 
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this.panelObjektartliste);
			this.MinimumSize = new System.Drawing.Size(300, 307);
			this.Name = "Objektartliste";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Objektartliste";
			this.panelObjektartliste.ResumeLayout(false);
			this.panelOben.ResumeLayout(false);
			this.panelKnöpfe.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
