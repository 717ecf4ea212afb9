/*
 * Adds the profile check to the navigator, plus the automatic completion of profiles and a few
 * menu actions. The check handler clears earlier marks, replaces the shared lists prüfKnoten,
 * datentypKnoten, schlüsselKnoten and pflichtDatentyp, and runs Prüfung recursively over the tree.
 * Prüfung flags nodes in italics with image index 1 and records data type and key table
 * definitions plus mandatory type names. The navigation handlers move nodeIndex through
 * prüfKnoten. The two completion handlers run the check first, so they always act on lists and
 * Benutzt flags from a fresh pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Oklabi_NET_Forms;

namespace OKSTRAWerkzeug
{
	/// <summary>Einfaches Navigationstool für die Bearbeitung von Profilen.</summary>
	public partial class Navigator : ExplorerDialog
	{
		#region Hilfsklassen für Events

		/// <summary>Rüstet EventArgs aus, als das sich ein Attribut geändert hat.</summary>
		public class AttributGeändertEventArgs : System.EventArgs
		{
			/// <summary>
			/// Both fields are set only by the constructor and exposed read-only, so a handler
			/// cannot alter the reported change.
			/// </summary>
			private Oklabi_NET.Eigenschaft geändertesAttribut;
			private Oklabi_NET.AnyType neuerWert;
			/// <summary>Legt fest, an welchem Attribut eine Änderung vorgegeben ist.</summary>
			/// <param name="att">Das Attribut mit geändertem Wert.</param>
			/// <param name="wert">Der neue Wert des Attributs.</param>
			public AttributGeändertEventArgs (Oklabi_NET.Eigenschaft att, Oklabi_NET.AnyType wert) : base ()
			{
				geändertesAttribut = att;
				neuerWert = wert;
			}
			/// <summary>Stellt das Attribut mit geändertem Wert zur Verfügung.</summary>
			public Oklabi_NET.Eigenschaft Attribut { get { return geändertesAttribut; } }
			/// <summary>Stellt den bearbeiteten neuen Wert für das Attribut zur Verfügung.</summary>
			public Oklabi_NET.AnyType Wert { get { return neuerWert; } }
		}

		/// <summary>Delegat für optionale Methoden bei einer Änderung eines Attributs.</summary>
		/// <param name="sender">Der auslösende Prozess.</param>
		/// <param name="e">EventArgs in der Hinsicht auf Attribut geändert.</param>
		public delegate void AttributGeändert (object sender, AttributGeändertEventArgs e);

		/// <summary>Rüstet EventArgs aus, als das sich ein Wert im Profil geändert hat.</summary>
		public class WertGeändertEventArgs : System.EventArgs
		{
			/// <summary>
			/// Each constructor fills only some of these fields; the rest keep these defaults. Typ
			/// stays Unbekannt unless the (EintragArt, object) overload is used, and AlterWert
			/// stays null unless the (object, object) overload is used. A first argument of static
			/// type EintragArt binds to the typed overload.
			/// </summary>
			private object alterWert = null;
			private object neuerWert = null;
			private EintragArt neuerTyp = EintragArt.Unbekannt;
			/// <summary>Legt fest, dass geänderte Datenobjekt vorgegeben ist.</summary>
			/// <param name="wert">Der neue Wert des Attributs.</param>
			public WertGeändertEventArgs (object wert) : base ()
			{
				neuerWert = wert;
			}
			/// <summary>Legt fest, dass geänderte Datenobjekt vorgegeben ist.</summary>
			/// <param name="typ">Der Typ des neuenWerts.</param>
			/// <param name="wert">Der neue Wert des Attributs.</param>
			public WertGeändertEventArgs (EintragArt typ, object wert) : base ()
			{
				neuerWert = wert;
				neuerTyp = typ;
			}
			/// <summary>Legt fest, dass geänderte Datenobjekt vorgegeben ist.</summary>
			/// <param name="alt">Der alte Wert des Attributs.</param>
			/// <param name="wert">Der neue Wert des Attributs.</param>
			public WertGeändertEventArgs (object alt, object wert) : base ()
			{
				alterWert = alt;
				neuerWert = wert;
			}
			/// <summary>Stellt den Typ des neuenWerts zur Verfügung.</summary>
			public EintragArt Typ { get { return neuerTyp; } }
			/// <summary>Stellt den alten Wert für den Knoten zur Verfügung.</summary>
			public object AlterWert { get { return alterWert; } }
			/// <summary>Stellt den bearbeiteten neuen Wert für den Knoten zur Verfügung.</summary>
			public object Wert { get { return neuerWert; } }
		}

		/// <summary>Delegat für optionale Methoden bei einer Änderung eines Profileintrags.</summary>
		/// <param name="sender">Der auslösende Prozess.</param>
		/// <param name="e">EventArgs in der Hinsicht auf Wert geändert.</param>
		public delegate void WertGeändert (object sender, WertGeändertEventArgs e);

		#endregion

		#region Menu-Events

		/// <summary>
		/// Only validates the chosen file: a missing file and an existing one both end with a
		/// message, and no profile is read. Without a tool the name stays empty and nothing
		/// happens.
		/// </summary>
		private void profildateiToolStripMenuItem_Click (object sender, System.EventArgs e)
		{
			string profil = "";
			if (tool != null)
				profil = tool.WähleDateiAus ("(Profildatei)", "Profil-Dateien (*.xml)|*.xml", "", false);
			if (profil != null && profil.Length > 0) {
				FileInfo fi = new FileInfo (profil);
				if ( fi.Exists == false) {
					OKSTRAWerkzeug.MessageBoxShow ("Profildatei wurde nicht gefunden, Abbruch.", "Kein Profil gefunden",
						MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);
					return;
				}
				OKSTRAWerkzeug.MessageBoxShow("Das Lesen einer Profildatei wird noch nicht unterstützt, Abbruch.", "Nicht unterstützt",
					MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);
			}
		}

		/// <summary>Ermittelt Name und Datei des aktuellen Profils.</summary>
		/// <returns>Profil-Identifikation</returns>
		private string identifiziereProfil ()
		{
			Oklabi_NET.Profil profil = Navigator.EditiertesProfil;
			if (profil == null)
				return "<unbekannt>";
			// The file name is shown relative to the profile folder when it starts with that
			// folder's text. Example: folder X\ and file X\a.xml give Name(a.xml); any other path
			// is shown in full.
			string dateiname = profil.GibDateiname(),
				profilordner = Oklabi_NET.Umgebung.GibEinstellung<string> (Oklabi_NET.eEinstellung.Profilordner);
			return profil.GibName () + "(" + (dateiname.StartsWith (profilordner) ? dateiname.Substring (profilordner.Length) : dateiname) + ")";
		}

		/// <summary>
		/// Repeated runs start from scratch: old marks are removed and all four result lists are
		/// replaced before the tree is walked.
		/// </summary>
		private void prüfeToolStripMenuItem_Click (object sender, System.EventArgs e)
		{
			NavigatorForm.ZeigeWarteCursor (this, true);
			try {
				// Unmarking must happen before prüfKnoten is replaced, or nodes flagged by the
				// previous run would keep their italic font and problem image.
				MarkiereKnoten (prüfKnoten, 0);
				prüfKnoten = new List<TreeNode> ();
				datentypKnoten = new List<TreeNode> ();
				schlüsselKnoten = new List<TreeNode> ();
				pflichtDatentyp = new List<string> ();
				ZeigeStatustext2 ("");
				ZeigeStatustext ("Prüfe Profil...");
				Oklabi_NET.Umgebung.Melde(-1, "Beginne Prüfung des Profils... " + identifiziereProfil(),
					Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
				// Progress counts only top-level nodes, so one step can cover a large subtree.
				Fortschrittmaximum = explorerDialogBaum.Nodes.Count;
				FortschrittReset (true);
				foreach (TreeNode node in explorerDialogBaum.Nodes) {
					Fortschritt(1);
					Prüfung (node, ref prüfKnoten, ref datentypKnoten, ref schlüsselKnoten, ref pflichtDatentyp);
				}
				// Clears the flag that records edits made after the last check.
				bGeändertNachPrüfung = false;
			} finally {
				// The finally block restores the cursor and progress display even if the check
				// throws.
				NavigatorForm.ZeigeWarteCursor (this, false);
				ZeigeStatustext2 ("");
				FortschrittReset (true);
			}
			int anz = prüfKnoten != null ? prüfKnoten.Count : 0;
			string txt = "Zu prüfen: " + anz.ToString () + " Position" + (anz != 1 ? "en" : "");
			ZeigeStatustext (txt);
			Oklabi_NET.Umgebung.Melde(-1, "Prüfung des Profils abgeschlossen...  " + txt,
				Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
			// After a run with findings, the first finding is selected, except when a completion
			// handler called the check: those pass their own menu item as sender and keep the
			// selection. Setting nodeIndex to -1 makes the next-position handler land on index 0.
			if (anz > 0 && !object.Equals (sender, datentypenErgänzenToolStripMenuItem)
				&& !object.Equals (sender, schlüsseltabellenErgänzenToolStripMenuItem)) {
				nodeIndex = -1;
				nächstePositionToolStripMenuItem_Click (sender, e);
			}
		}
	
		/// <summary>
		/// Steps backwards through the findings with wrap-around. An index at or below 0, or beyond
		/// the list, becomes the count, and the pre-decrement then picks the last entry. Example: 3
		/// findings, index 0 gives 3 and selects entry 2. An empty list selects nothing. Without a
		/// prior check, the check is run instead.
		/// </summary>
		private void vorherigePositionToolStripMenuItem_Click (object sender, System.EventArgs e)
		{
			if (prüfKnoten != null) {
				if (nodeIndex <= 0 || nodeIndex > prüfKnoten.Count) nodeIndex = prüfKnoten.Count;
				if (nodeIndex > 0) {
					explorerDialogBaum.Focus ();
					TreeNode node = prüfKnoten[--nodeIndex];
					node.EnsureVisible ();
					explorerDialogBaum.SelectedNode = node;
				}
			} else {
				prüfeToolStripMenuItem_Click (sender, e);
			}
		}

		/// <summary>
		/// Steps forwards with wrap-around. An index on or past the last entry is reset to -1, and
		/// the increment yields 0. Example: 3 findings, index 2 gives -1 and selects entry 0. For
		/// an empty list the bound is -1, the index becomes 0, and nothing is selected.
		/// </summary>
		private void nächstePositionToolStripMenuItem_Click (object sender, System.EventArgs e)
		{
			if (prüfKnoten != null) {
				if (nodeIndex >= prüfKnoten.Count - 1) nodeIndex = -1;
				if (++nodeIndex < prüfKnoten.Count) {
					explorerDialogBaum.Focus ();
					TreeNode node = prüfKnoten[nodeIndex];
					node.EnsureVisible ();
					explorerDialogBaum.SelectedNode = node;
				}
			} else {
				prüfeToolStripMenuItem_Click (sender, e);
			}
		}

		/// <summary>
		/// Restarts navigation at the first finding by using the same wrap-around as the
		/// next-position handler.
		/// </summary>
		private void zumAnfangToolStripMenuItem_Click (object sender, System.EventArgs e)
		{
			nodeIndex = -1;
			nächstePositionToolStripMenuItem_Click (sender, e);
		}

		///<summary>Markiert alle Knoten einer Knotenliste als zu prüfen.</summary>
		///<param name="knoten">Liste Knoten.</param>
		///<param name="index">Markierungstyp (0 löschen, 1 Problem, 2 Lokalisierung).</param>
		private void MarkiereKnoten (List<TreeNode> knoten, int index)
		{
			// Index 0 sets a regular font and clears ZuPrüfen; any other index sets italics and
			// sets the flag. The font is only replaced when the node has its own NodeFont; nodes
			// using the tree font keep it. Nodes whose Tag is not a ProfilEintrag are left
			// untouched.
			if (knoten == null)
				return;
			FontStyle fs = (index == 0) ? FontStyle.Regular : FontStyle.Italic;
			foreach (TreeNode t in knoten) {
				if (NavigatorObjekt.PrüfeTyp (t.Tag, typeof (ProfilEintrag))) {
					(t.Tag as ProfilEintrag).ZuPrüfen = (index != 0);
					if (t.NodeFont != null)
						t.NodeFont = new Font (t.NodeFont, fs);
					t.ImageIndex = index;
					t.SelectedImageIndex = index;
				}
			}
		}

		///<summary>Prüft Knoten des Profilknotenbaums.</summary>
		///<param name="node">Zu prüfender Knoten.</param>
		///<param name="liste">Liste mit auffälligen Knoten.</param>
		///<param name="datatypes">Liste mit eigefüllten Knoten.</param>
		///<param name="keytables">Liste mit Schlüsseltabellenknoten.</param>
		private void Prüfung (
			TreeNode node, ref List<TreeNode> liste, ref List<TreeNode> datatypes, ref List<TreeNode> keytables, ref List<string> mandatoryTypes)
		{
			// Called before node.Nodes is read, so the key table count and the recursion at the
			// end see whatever this call adds to the node.
			ErstelleNächsteEbene (1, node);
			// Nodes without a ProfilEintrag end the recursion here, so their subtrees are never
			// checked.
			if (NavigatorObjekt.PrüfeTyp (node.Tag, typeof (ProfilEintrag)) == false) {
				return;
			}

			ProfilEintrag dt = (ProfilEintrag)node.Tag;
			string diagnosis = "";
			// Clears the diagnosis from any earlier run before this node is judged again.
			dt.Diagnose = diagnosis;
			bool leave = object.Equals (dt.Wert, 0);

			// Konzepte ...
			if (dt.Typ == EintragArt.Objektart) {
				Oklabi_NET.Objektart ooa = dt.Eintrag as Oklabi_NET.Objektart;

				// dragging datatypes in use
				if (NavigatorObjekt.PrüfeTyp (node.Parent.Tag, typeof (ProfilEintrag))
					&& (node.Parent.Tag as ProfilEintrag).Typ == EintragArt.Eigenschaft) {
					ProfilEintrag pep = (ProfilEintrag)node.Parent.Tag;
					if (pep.KardMin > 0 && dt.ZuPrüfen == false && dt.Diagnose.Length == 0 && IstZugelassen (ooa)) {
						ArrayList definitionsKnoten = GibObjektartKnoten (ooa, true, false, null, false);
						if (definitionsKnoten != null && definitionsKnoten.Count > 0) {
							string par;
							foreach (TreeNode ptn in definitionsKnoten) {
								if (NavigatorObjekt.PrüfeTyp (ptn.Parent.Tag, typeof (ProfilEintrag)) == false
									|| (ptn.Parent.Tag as ProfilEintrag).Typ == EintragArt.Eigenschaft)
									continue;
								if (NavigatorObjekt.PrüfeTyp (ptn.Tag, typeof (ProfilEintrag)) == false)
									continue;
								ProfilEintrag ptde = (ProfilEintrag)ptn.Tag;
								if (ptde.KardMax == 0) {
									// Completes the message: a conceptual class gives
									// "Pflichteigenschaft, Datentyp", a key table
									// "Pflicht-Schlüsseltabelle", and anything else
									// "Pflichtrelation, Partner-Objektart".
									par = ooa.IstKonzeptionell () ? "eigenschaft, Datentyp" :
										(ooa.IstSchluesseltabelle () ? "-Schlüsseltabelle" : "relation, Partner-Objektart");
									diagnosis = "Pflicht" + par + " hat maximale Kardinalität 0";
									dt.ZuPrüfen = true;
									dt.Diagnose = diagnosis;
									// Falls back to the tree's font so the italic copy always has
									// a font to start from.
									Font f = node.NodeFont != null ? node.NodeFont : explorerDialogBaum.Font;
									node.NodeFont = new Font (f, FontStyle.Italic);
									node.ImageIndex = 1;
									node.SelectedImageIndex = 1;
									liste.Add (node);
									Oklabi_NET.Eigenschaft oeig = pep.Eintrag as Oklabi_NET.Eigenschaft;
									string s = "  Eigenschaft " + node.Parent.Text + " " + diagnosis;
									Oklabi_NET.Umgebung.Melde(-1, s,
										Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
								}
							}
						}
					}
				} else {
					ZeigeStatustext2 (node.Parent.Text + " : " + node.Text);
					// Schlüsseltabelle
					bool isKeyTable = ooa.IstSchluesseltabelle ();
					// Datentyp
					bool isDatatype = ooa.IstKonzeptionell ();
					// Key tables are recorded only when they sit directly under a schema entry, so
					// the completion handler toggles definitions and not usages.
					if (isKeyTable) {
						if ((node.Parent.Tag as ProfilEintrag).Typ == EintragArt.Schema) {
							keytables.Add (node);
						}
					}
					diagnosis = "";
					// erlaubtes Konzept
					if (IstZugelassen (ooa)) {
						if (isKeyTable) {
							// Counts the child value entries that are switched on, that is, whose
							// Wert is 1.
							int sum = 0;
							foreach (TreeNode enu in node.Nodes) {
								if (NavigatorObjekt.PrüfeTyp (enu.Tag, typeof (ProfilEintrag)) == false)
									continue;
								ProfilEintrag enut = (ProfilEintrag)enu.Tag;
								if (enut.Typ == EintragArt.Fachobjekt) {
									if (object.Equals (enut.Wert, 1))
										sum++;
								}
							}
							// Schlüsseltabelle ist im Profil deaktiviert worden
							if (dt.KardMax == 0) {
								diagnosis = "Schlüsseltabelle, maximale Kardinalität ist 0";
								dt.ZuPrüfen = true;
								dt.Diagnose = diagnosis;
								Font fa = node.NodeFont != null ? node.NodeFont : explorerDialogBaum.Font;
								node.NodeFont = new Font (fa, FontStyle.Italic);
								node.ImageIndex = 1;
								node.SelectedImageIndex = 1;
								liste.Add (node);
							}
							// A key table that cannot be extended needs at least one selected
							// value. The texts combine. Both conditions give "Schlüsseltabelle,
							// maximale Kardinalität ist 0, alle Werte sind abgewählt", and this
							// condition alone gives "Schlüsseltabelle, alle Werte sind abgewählt".
							if (sum == 0 && ooa.IstErweiterbar () == false) {
								if (diagnosis.Length == 0)
									diagnosis += "Schlüsseltabelle";
								diagnosis += ", alle Werte sind abgewählt";
								dt.Diagnose = diagnosis;
								// Prevents the node from being added to the findings twice when
								// both key table conditions hold.
								if (dt.ZuPrüfen == false) {
									dt.ZuPrüfen = true;
									Font fa = node.NodeFont != null ? node.NodeFont : explorerDialogBaum.Font;
									node.NodeFont = new Font (fa, FontStyle.Italic);
									node.ImageIndex = 1;
									node.SelectedImageIndex = 1;
									liste.Add (node);
								}
							}
							if (diagnosis.Length > 0)
								Oklabi_NET.Umgebung.Melde(-1, "  Objektart " + node.Text + " " + diagnosis,
									Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
						} else if (dt.KardMax == 0) {
							diagnosis = "Erlaubte Objektart, maximale Kardinalität ist 0";
							dt.ZuPrüfen = true;
							dt.Diagnose = diagnosis;
							Font fa = node.NodeFont != null ? node.NodeFont : explorerDialogBaum.Font;
							node.NodeFont = new Font (fa, FontStyle.Italic);
							node.ImageIndex = 1;
							node.SelectedImageIndex = 1;
							liste.Add (node);
							Oklabi_NET.Umgebung.Melde(-1, "  Objektart " + node.Text + " " + diagnosis,
								Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
						}
					// konzeptionell - Datentyp
					} else if (dt.KardMin > 0) {
						diagnosis = "Nicht " + (isDatatype ? "erlaubter Datentyp" : (isKeyTable ? "erlaubte Schlüsseltabelle" : "erlaubte Objektart")) 
							+ ", minimale Kardinalität ist " + dt.KardMin.ToString ();
						dt.ZuPrüfen = true;
						dt.Diagnose = diagnosis;
						Font fa = node.NodeFont != null ? node.NodeFont : explorerDialogBaum.Font;
						node.NodeFont = new Font (fa, FontStyle.Italic);
						node.ImageIndex = 1;
						node.SelectedImageIndex = 1;
						liste.Add (node);
						Oklabi_NET.Umgebung.Melde(-1, "  Objektart " + node.Text + " " + diagnosis,
							Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
					}
					// Datentyp
					if (isDatatype) {
						// Only data type definitions directly under a schema are collected for
						// datentypenErgänzen.
						if ((node.Parent.Tag as ProfilEintrag).Typ == EintragArt.Schema) {
							datatypes.Add (node);
						}
						ArrayList verwendungsKnoten = GibObjektartKnoten (ooa, false, false, null, true);
						bool inUse = false;
						string verwendungsListe = "";
						// Both name lists grow until they reach 100 characters. After that, a
						// single " ..." is appended and no more names are added.
						int limit = 100;
						foreach (TreeNode p in verwendungsKnoten) {
							if (NavigatorObjekt.PrüfeTyp (p.Tag, typeof (ProfilEintrag)) == false)
								continue;
							ProfilEintrag pe = (ProfilEintrag)p.Tag;
							if (pe.Typ != EintragArt.Eigenschaft)
								continue;
							Oklabi_NET.Eigenschaft oeig = pe.Eintrag as Oklabi_NET.Eigenschaft;
							Oklabi_NET.Objektart oa2 = oeig.GibObjektart ();
							string oaText = " " + oa2.GibName ();
							// A usage inside another data type goes into verwendungsListe. A usage
							// in an allowed, non-conceptual class with maximum cardinality above 0
							// counts as real use and goes into the diagnosis.
							if (oa2.IstKonzeptionell ()) {
								if (verwendungsListe.Length < limit) {
									if (verwendungsListe.Contains (oaText) == false)
										verwendungsListe += oaText;
								} else if (verwendungsListe.EndsWith (" ...") == false)
									verwendungsListe += " ...";
							} else {
								if (pe.KardMax > 0 && IstZugelassen (oa2)) {
									inUse = true;
									if (diagnosis.Length < limit) {
										if (diagnosis.Contains (oaText) == false)
											diagnosis += oaText;
									} else if (diagnosis.EndsWith (" ...") == false)
										diagnosis += " ...";
								}
							}
						}
						// An unused data type gets Benutzt false and italics, but it is not added
						// to the findings and keeps its image.
						if (inUse == false) {
							if (verwendungsListe.Length > 0)
								diagnosis = "Datentyp, ausschließlich benutzt in Datentyp" + verwendungsListe;
							else
								diagnosis = "Datentyp, nicht in Benutzung";
							dt.Benutzt = false;
							dt.Diagnose = diagnosis;
							Font fa = node.NodeFont != null ? node.NodeFont : explorerDialogBaum.Font;
							node.NodeFont = new Font (fa, FontStyle.Italic);
						} else {
							diagnosis = "Datentyp, benutzt in " + diagnosis;
							// Benutzt is read later in this pass by the relation check of this
							// type's properties, and by datentypenErgänzen.
							dt.Benutzt = true;
							dt.Diagnose = diagnosis;
						}
					}
				}
			// Relationen
			} else if (dt.Typ == EintragArt.Eigenschaft) {
				Oklabi_NET.Eigenschaft oeig = dt.Eintrag as Oklabi_NET.Eigenschaft;
				// Relation Tag 18
				if (oeig.GibTyp () == Oklabi_NET.eTyp.Objektverweis) {
					Oklabi_NET.Objektart oa = oeig.GibObjektart ();
					bool go = true;
					if (IstZugelassen (oa)) {
						// For a property of a data type, the data type's Benutzt flag decides
						// whether the check runs. The pre-order recursion has already set that
						// flag on the parent, so mandatory properties of unused data types are not
						// flagged.
						if (oa.IstKonzeptionell ()) {
							if (NavigatorObjekt.PrüfeTyp (node.Parent.Tag, typeof (ProfilEintrag))
								&& (node.Parent.Tag as ProfilEintrag).Typ == EintragArt.Objektart) {
								go = (node.Parent.Tag as ProfilEintrag).Benutzt;
							}
						}
						// The first element of the cardinality list is the minimum used below.
						ArrayList l = oeig.GibKardinalitaet ();
						int kmin = (int)l[0];
						int kmax = (int)l[1];

						Oklabi_NET.Objektart rel = oeig.GibAssoziation ();
						// partner object class is allowed
						bool relZugelassen = IstZugelassen (rel);
						// No naming type needes to be allowed
						bool konzept = rel.IstKonzeptionell();

						// activate not allowed subclasses
						if (go && kmin > 0) {
							// partner-class is abstract and has no one allowed child
							bool overrule = false;
							// An abstract partner that is not allowed can still be satisfied by an
							// allowed subclass among the node's children. With Fachid beides or
							// NurKennungen, any object class child is enough.
							if (relZugelassen == false && rel.IstInstanzierbar () == false) {
								diagnosis = "Pflichtrelation, abstrakte Partner-Objektart ohne erlaubte Unter-Objektart";
								if (NavigatorObjekt.PrüfeTyp (node.Tag, typeof (ProfilEintrag))
									&& (node.Tag as ProfilEintrag).Typ == EintragArt.Eigenschaft) {
									ProfilEintrag ndt = (ProfilEintrag)node.Tag;
									switch (ndt.Fachid) {
										case Verweistyp.beides:
											diagnosis += ", Kennungen erlaubt, Objektverweise verboten";
											overrule = true;
											break;
										case Verweistyp.NurKennungen:
											diagnosis += ", Kennungen erlaubt";
											overrule = true;
											break;
									}
								}
								foreach (TreeNode ch in node.Nodes) {
									if (NavigatorObjekt.PrüfeTyp (ch.Tag, typeof (ProfilEintrag)) == false)
										continue;
									ProfilEintrag dt2 = (ProfilEintrag)ch.Tag;
									if (dt2.Typ == EintragArt.Objektart && (IstZugelassen (dt2.Eintrag as Oklabi_NET.Objektart) || overrule)) {
										relZugelassen = true;
										break;
									}
								}
							}
							// Names of mandatory partner data types and key tables are collected
							// without duplicates. The completion handlers compare them with
							// node.Text, so tree text and class name must match.
							if (relZugelassen == false) {
								string name = rel.GibName ();
								// store partner class in mandatory types, if it is a datatype or a keytable
								if (konzept && mandatoryTypes.Contains (name) == false)
									mandatoryTypes.Add (name);
								if (rel.IstSchluesseltabelle () && mandatoryTypes.Contains (name) == false)
									mandatoryTypes.Add (name);

								// list not allowed properties
								if (diagnosis.Length == 0)
									diagnosis = "Pflicht" + (konzept ? "eigenschaft, Datentyp" : "relation, Partner-Objektart") + " ist nicht erlaubt";
								dt.ZuPrüfen = true;
								dt.Diagnose = diagnosis;
								Font fa = node.NodeFont != null ? node.NodeFont : explorerDialogBaum.Font;
								node.NodeFont = new Font (fa, FontStyle.Italic);
								node.ImageIndex = 1;
								node.SelectedImageIndex = 1;
								liste.Add (node);
								string s = "  Eigenschaft " + node.Text + " " + diagnosis;
								Oklabi_NET.Umgebung.Melde(-1, s,
									Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
							} else if (overrule && diagnosis.Length > 0) {
								dt.Diagnose = diagnosis;
							}
						}
					}
				}
			}

			// Loop all nodes
			// Rufe Prüfung für jeden untergeordneten Knoten auf
			foreach (TreeNode chn in node.Nodes) {
				Prüfung (chn, ref liste, ref datatypes, ref keytables, ref mandatoryTypes);
			}
		}

		#endregion

		#region Automatik & Benutzeraufrufe

		private enum ObjektartBezug
		{
			Ohne = 0,
			Nichts = Ohne,
			Herkunft = 1,
			Verweis = 2,
			Definition = 3
		}

		/// <summary>
		/// Runs the check first so that schlüsselKnoten and pflichtDatentyp reflect the current
		/// profile. Then each key table definition that is not active but is named as a mandatory
		/// partner is switched on through toggleOa_Click, with the node as sender.
		/// </summary>
		private void schlüsseltabellenErgänzenToolStripMenuItem_Click (object sender, System.EventArgs e)
		{
			prüfeToolStripMenuItem_Click (sender, e);
			if (schlüsselKnoten != null) {
				explorerDialogBaum.Focus ();
				int cnt = 0;
				try {
					NavigatorForm.ZeigeWarteCursor (this, true);
					ZeigeStatustext2 ("");
					Oklabi_NET.Profil profil = Navigator.EditiertesProfil;
					ZeigeStatustext ("Bearbeite Schlüsseltabellen...");
					Oklabi_NET.Umgebung.Melde(-1, "Beginne Ergänzung fehlender Schlüsseltabellen... " + identifiziereProfil(),
						Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
					Fortschrittmaximum = schlüsselKnoten.Count;
					FortschrittReset (true);
					foreach (TreeNode node in schlüsselKnoten) {
						Fortschritt(1);
						if (NavigatorObjekt.PrüfeTyp (node.Tag, typeof (ProfilEintrag))) {
							ProfilEintrag dt = (ProfilEintrag)node.Tag;
							if (object.Equals (dt.Wert, 1) == false && dt.Typ == EintragArt.Objektart
								&& pflichtDatentyp.Contains (node.Text)) {
								cnt++;
								string s = "Aktiviere Schlüsseltabelle " + node.Text;
								Oklabi_NET.Umgebung.Melde(-1, "  " + s,
									Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
								ZeigeStatustext2(s);
								explorerDialogBaum.SelectedNode = node;
								toggleOa_Click (node, new EventArgs ());
							}
						}
					}
				} finally {
					// The count is reported in the finally block, so a run that stops early still
					// logs how many tables were switched on.
					Oklabi_NET.Umgebung.Melde(-1, cnt.ToString () + " Schlüsseltabelle" + (cnt == 1 ? "" : "n") + " ergänzt",
						Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
					NavigatorForm.ZeigeWarteCursor (this, false);
					ZeigeStatustext ("");
					ZeigeStatustext2 ("");
					FortschrittReset (true);
				}
			}
		}

		/// <summary>
		/// Same scheme as for key tables, but a data type must also be marked Benutzt by the check.
		/// After switching it on, ergänzeDatentypen also switches on the data types it references.
		/// </summary>
		private void datentypenErgänzenToolStripMenuItem_Click (object sender, System.EventArgs e)
		{
			prüfeToolStripMenuItem_Click (sender, e);
			if (datentypKnoten != null) {
				explorerDialogBaum.Focus ();
				int cnt = 0;
				try {
					NavigatorForm.ZeigeWarteCursor (this, true);
					ZeigeStatustext2 ("");
					ZeigeStatustext ("Bearbeite Datentypen...");
					Oklabi_NET.Profil profil = Navigator.EditiertesProfil;
					Oklabi_NET.Umgebung.Melde(-1, "Beginne Ergänzung fehlender Datentypen... " + identifiziereProfil(),
						Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
					Fortschrittmaximum = datentypKnoten.Count;
					FortschrittReset (true);
					foreach (TreeNode node in datentypKnoten) {
						Fortschritt(1);
						if (NavigatorObjekt.PrüfeTyp (node.Tag, typeof (ProfilEintrag))) {
							ProfilEintrag dt = (ProfilEintrag)node.Tag;
							if (object.Equals (dt.Wert, 1) == false && dt.Typ == EintragArt.Objektart
								&& dt.Benutzt && pflichtDatentyp.Contains (node.Text)) {
								cnt++;
								string s = "Aktiviere Datentyp " + node.Text;
								Oklabi_NET.Umgebung.Melde(-1, "  " + s,
									Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
								ZeigeStatustext2(s);
								explorerDialogBaum.SelectedNode = node;
								toggleOa_Click (node, new EventArgs ());
								// The counter is passed by reference so nested activations are
								// added to the total that is reported.
								ergänzeDatentypen (node, ref cnt);
							}
						}
					}
				} finally {
					Oklabi_NET.Umgebung.Melde(-1, cnt.ToString () + " Datentyp" + (cnt == 1 ? "" : "en") + " ergänzt",
						Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
					NavigatorForm.ZeigeWarteCursor (this, false);
					ZeigeStatustext ("");
					ZeigeStatustext2 ("");
					FortschrittReset (true);
				}
			}
		}

		/// <summary>
		/// For each object-reference property of the node whose partner is conceptual, finds the
		/// definitions of each child object class outside properties. Every inactive one is
		/// switched on, counted and handled the same way recursively. Nested types are activated
		/// without checking Benutzt or pflichtDatentyp.
		/// </summary>
		private void ergänzeDatentypen (TreeNode node, ref int anz)
		{
			foreach (TreeNode inode in node.Nodes) {
				if (NavigatorObjekt.PrüfeTyp (inode.Tag, typeof (ProfilEintrag))) {
					ProfilEintrag dt = (ProfilEintrag)inode.Tag;
					if (dt.Typ == EintragArt.Eigenschaft) {
						Oklabi_NET.Eigenschaft oeig = dt.Eintrag as Oklabi_NET.Eigenschaft;
						if (oeig.GibTyp () == Oklabi_NET.eTyp.Objektverweis) {
							Oklabi_NET.Objektart oa = oeig.GibAssoziation ();
							if (oa.IstKonzeptionell ()) {
								foreach (TreeNode chn in inode.Nodes) {
									if (NavigatorObjekt.PrüfeTyp (chn.Tag, typeof (ProfilEintrag)) == false)
										continue;
									ProfilEintrag koa = (ProfilEintrag)chn.Tag;
									Oklabi_NET.Objektart koa2 = koa.Eintrag as Oklabi_NET.Objektart;
									ArrayList verwendungsKnoten = GibObjektartKnoten (koa2, true, false, null, false);
									if (verwendungsKnoten != null && verwendungsKnoten.Count > 0) {
										foreach (TreeNode p in verwendungsKnoten) {
											if (NavigatorObjekt.PrüfeTyp (p.Parent.Tag, typeof (ProfilEintrag)) == false
												|| (p.Parent.Tag as ProfilEintrag).Typ == EintragArt.Eigenschaft)
												continue;
											if (NavigatorObjekt.PrüfeTyp (p.Tag, typeof (ProfilEintrag)) == false)
												continue;
											ProfilEintrag pd = (ProfilEintrag)p.Tag;
											if (object.Equals (pd.Wert, 1) == false) {
												anz++;
												string s = "Aktiviere Datentyp " + p.Text;
												Oklabi_NET.Umgebung.Melde(-1, "  " + s,
													Oklabi_NET.eMeldTyp.Information, Oklabi_NET.eProtokollTyp.nichtSetzen);
												ZeigeStatustext2(s);
												explorerDialogBaum.SelectedNode = p;
												toggleOa_Click (p, new EventArgs ());
												ergänzeDatentypen (p, ref anz);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Sets the chosen file as the profile file and then lets the tool reset the profile.
		/// Cancelling or having no tool changes nothing.
		/// </summary>
		private void fileOpenToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			string profildatei = (tool != null) ? tool.WähleDateiAus (" Profildatei öffnen", "Profil-Dateien (*.xml)|*.xml", "", false) : null;
			if (profildatei != null && profildatei.Length > 0) {
				Oklabi_NET.Profil.SetzeProfildatei (profildatei);
				tool.reset_profil_Click (sender, e);
			}
		}

		/// <summary>
		/// Starts the tool executable from the application's start folder, but only inside the
		/// profile editor and only if that file exists.
		/// </summary>
		private void openOkstraWerkzeug_Click(object sender, EventArgs e)
		{
			if (tool != null && tool.IstProfilEditor) {
				string pfad = Application.StartupPath;
				// Ensures a separator before the file name when the start path lacks a trailing
				// backslash.
				if (pfad.EndsWith ("\\") == false)
					pfad += "\\";
				pfad += "OKSTRA-Werkzeug.exe";
				if (File.Exists (pfad))
					tool.ZeigeDateiAn (pfad, "Werkzeug");
			}
		}

		private void bearbeitenToolStripMenuItem_DropDownOpening (object sender, EventArgs e)
		{
			// When the tool is dependent, the separator and the entry that starts the tool are
			// hidden.
			if (tool != null && tool.IsDepending) {
				toolStripSeparator4.Visible = false;
				openOkstraWerkzeug.Visible = false;
			}
		}
	}
}
