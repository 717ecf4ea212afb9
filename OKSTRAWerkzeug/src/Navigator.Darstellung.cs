/*
 * Fills the navigator's tree and its register list in two modes: as a list of domain objects shown
 * in batches, or as a profile view grouped by schema and object kind. InitialisiereDarstellung is
 * the entry point. Given a list, it clears the tree and refills it. Given only an enumerator, it
 * resumes a batch at a "... weitere" placeholder node that holds the live iterator. The profile
 * view builds a SortedList of schema name to StatusListe, each holding a SortedList of object kind
 * name to StatusListe, and caches it in navigatorSingleton.profilListe. It then tags one tree node
 * per schema with a ProfilEintrag, and the flag lookups and node searches below read those tags
 * back.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Dies ist der Oklabi.NET.Forms.ExplorerDialog für den Navigator, mit dem Datensätze und Profil angezeigt werden.
	/// Die Navigator-Klasse ist als Singleton designt.
	/// </summary>
	public partial class Navigator : ExplorerDialog
	{
		#region  Profilverwaltung im ExplorerDialog.

		/// <summary>
		/// With fObj set, everything is rebuilt and null is returned. With fObj null and enumer
		/// set, node is the placeholder being resumed; the return is that node, or the last
		/// remaining node when the placeholder was never reused.
		/// </summary>
		private TreeNode InitialisiereDarstellung(ArrayList fObj, TreeNode node, IEnumerator enumer) // Fachobjekte werden in Baumstruktur eingefügt
		{
			// Batch size: a Blockungsfaktor of 50 shows 50 objects and then a placeholder; 0 or a
			// negative value (next line) or no tool means unlimited.
			int max                       = (tool != null? tool.Blockungsfaktor : int.MaxValue); // max = Anzahl der anzuzeigenden Baumknoten für Fachobjekte
			max                           = (max < 1? int.MaxValue : max);
			// True only for a resume call: the first object read will overwrite the placeholder
			// node instead of adding a new one.
			bool bereitsGesetzt           = fObj == null && enumer != null;
			bool bComplete                = true;
			TreeNode selectNode           = (bereitsGesetzt? node : null);
			
			// Switched off again in the finally block, so every exit path restores the cursor.
			NavigatorForm.ZeigeWarteCursor(this, true);
			try                            // alle Inhalte werden neu gesetzt! Die Objekte des aufgerufenen Menus werden hier hinzugefügt.
			{
				if (fObj != null)           // Wenn nur ein Enumerator mitgegeben wird, dann gibt es die "... weitere Fachobjekte folgen"-Einträge.
				{
					// The selection is cleared before the nodes are removed, so an edit still open
					// in the tree or register is ended first.
					if (explorerDialogBaum.SelectedNode != null) // Beenden bestehender Edit-Eingaben im Navigator-Baum und Register
						explorerDialogBaum.SelectedNode = null;
					explorerDialogBaum.Nodes.Clear();    // Löschen des gesamten Inhalts von Navigator-Baum und Register
					explorerDialogRegister.Items.Clear();
				}
			}
			catch (Exception) { }

			// Paired with EndUpdate in the finally block, which also covers the early returns
			// further down.
			explorerDialogBaum.BeginUpdate(); // Der Baum aktualisiert erst den Bildschirm, wenn BeginUpdate() zu EndUpdate() paart werden.
			explorerDialogRegister.BeginUpdate();
			try
			{
				// Runs once; break jumps straight to the finally block and skips the selection
				// handling.
				do
				{
					if (fObj == null && enumer == null) break;

					int resCount = (fObj != null? Math.Min(fObj.Count, max) : max);
					int i        = 1;
					string off   = " von "+resCount.ToString()+")";
					// On a resume call this is the stored iterator, so MoveNext continues right
					// after the last object shown by the previous batch.
					IEnumerator iter = ( fObj != null ? fObj.GetEnumerator() : enumer );

					while (iter.MoveNext()) 
					{
						Fachobjekt fObjIn = null;

						// es könnte eine Profilanzeige sein:
						Profil profil = (NavigatorObjekt.PrüfeTyp(iter.Current, typeof(Profil))? (Profil)iter.Current : null);
						if (profil == null)
						{
							if (NavigatorObjekt.PrüfeTyp(iter.Current, typeof(Fachobjekt)))
							{ // oder doch eine Fachobjekt-Anzeige
								fObjIn = (Fachobjekt)iter.Current;
							}
						}

						string oid = " ("+(i++).ToString()+off;

						if (fObjIn != null)
						{
							// The placeholder is reused for the first object only: its text and
							// tag are replaced and its green background is reset to the window
							// color.
							if (bereitsGesetzt)
							{
								bereitsGesetzt = false;
								selectNode.Text      = GibKnotenName(fObjIn);
								selectNode.Tag       = fObjIn;
								selectNode.BackColor = SystemColors.Window;
							}
							else
							{
								selectNode = ErzeugeBaumKnoten(explorerDialogBaum, fObjIn, false);
							}
							ErstelleNächsteEbene(0, selectNode);
		
							// max counts down per object shown. Example: max 3 with 5 objects
							// gives three nodes, then a placeholder whose tag is the iterator
							// still on object 3; resuming yields objects 4 and 5.
							if ((max = max-1) == 0)
							{
								TreeNode node1 = new TreeNode("... weitere Fachbjekte folgen");
								explorerDialogBaum.Nodes.Add(node1);
								node1.Tag = iter;
								node1.BackColor = Color.LightGreen;
								break;
							}

							continue; //     ---> NÄCHSTES OBJEKT IN LISTE
						}

						// Profile display: cached node tables are cleared, and the model name and
						// modelling kind are read before the version objects are released.
						if (profil != null)
						{
							Oklabi_NET.Umgebung.Melde(-1, "Bereite Profildarstellung vor...", 
													  eMeldTyp.ZwischenInfo, eProtokollTyp.nichts);

							if (Fachobjekte != null) Fachobjekte.Clear();
							if (prüfKnoten != null) prüfKnoten.Clear();
							if (datentypKnoten != null) datentypKnoten.Clear();
							if (schlüsselKnoten != null) schlüsselKnoten.Clear();

							navigatorSingleton.BeseitigeDatenbestände();
							// The schema structure is built only when no cached one exists;
							// otherwise the cached one is shown again.
							SortedList schemata = navigatorSingleton.profilListe;
							profilGeändert = false;

							Oklabi_NET.Version version = profil.GibVersion();
							Fachmodell fMod  = version.GibFachdatenmodell();
							string fModName  = fMod.GibName();
							// An IFC profile admits all object kinds, including data types and
							// non-instantiable kinds (see the filter below).
							bIfcProfile      = (fModName == "IFC");
							bool relMMods    = (version.GibModellierung() == eModellierung.Relational);
							// Both values have already been copied into fModName and relMMods, so
							// the objects are no longer needed.
							version.Vernichte(); fMod.Vernichte(); // Wird nur in diesem Zweig gebraucht.

							if (schemata == null) // Alle Objektarten werden in einem Struktur status_schema_oa
							{ // aus Profil- und Schema-Liste erzeugt.

								Oklabi_NET.Enumerator NE     = null;
								// This is the form's version field, not the local version just
								// released.
								if (this.version != null) NE = this.version.GibSchemaEnumerator();
								if (NE != null)
								{

									// 1. Um das Schema-reihungsproblem zu vermeiden:
									schemata     = new SortedList();
									// Step 1 seeds every schema except S_Datentypen with an empty,
									// unflagged list, so schemas keep SortedList order and appear
									// even when none of their kinds is admitted.
									while (NE.MoveNext())
									{
										string schema = (string)NE.Current;
										if (schema == "S_Datentypen") continue;
										if (!schemata.ContainsKey(schema)) schemata.Add(schema, new StatusListe(new SortedList(), null, false));
									}

									int z        = 0;
									this.Fortschrittmaximum = 500;
									this.FortschrittReset(true);
									// 2. Anlage aller Profiltypen im Baum, offen und abschließend schließen:
									Oklabi_NET.Enumerator enumerator = Objektart.GibEnumerator(this.version);
									while (enumerator.MoveNext())
									{
										Objektart oa = (Objektart)enumerator.Current;
										// Status text is updated every 47th object kind (47, 94,
										// ...), not on every iteration.
										if ((z = z+1) % 47 == 0)
										{
											string fortsch = "(Objektart "+z.ToString()+")...";
											Oklabi_NET.Umgebung.Melde(-1, "Bereite Profildarstellung vor "+fortsch, 
																	  eMeldTyp.ZwischenInfo, eProtokollTyp.nichts);
											this.ZeigeStatustext(fortsch);
											this.ZeigeStatustext2(oa.GibName());
										}
										// The progress maximum grows in steps of 500: at z = 501
										// it becomes 1000.
										if (z > this.Fortschrittmaximum) this.Fortschrittmaximum += 500;
										this.Fortschritt(1);

										try
										{
											string oaName = oa.GibName();
											string schema = oa.GibSchemaname();
											// Outside IFC, only instantiable kinds that are not
											// domain data types are listed.
											if (bIfcProfile || (!oa.IstFachdatentyp() && oa.IstInstanzierbar()))
											{
												// In relational models, geometry-model kinds outside
												// a Geometrieschema schema are not listed, but they
												// can still set their schema's flag.
												bool geoFlag = (relMMods? oa.IstGeometriemodell() && !schema.Contains("Geometrieschema") : false);
												bool flagge = profil.IstZugelassen(oa);
												// A schema not reported by the schema enumerator is
												// created on the fly, flagged from this kind's
												// admission.
												if (!schemata.ContainsKey(schema)) schemata.Add(schema, new StatusListe(new SortedList(), null, flagge));

												StatusListe schemaListe = (StatusListe)schemata[schema];
												SortedList oaListe = schemaListe.Liste;
												// A schema's flag only ever turns on here: one
												// admitted kind is enough to mark the whole schema
												// admitted.
												if (flagge) schemaListe.Flagge = true;

												// If a kind name repeats within a schema, the first
												// entry is kept.
												if (!geoFlag && !oaListe.ContainsKey(oaName))
												{
													StatusListe list      = new StatusListe(null, oa, flagge);
													list.Erweiterbar = profil.IstErweiterbar(oa);
													ArrayList kard        = profil.GibKardinalitaet(oa);
													// GibKardinalitaet is read as a two-element list:
													// index 0 is the minimum, index 1 the maximum.
													list.KardMin          = (int)kard[0];
													list.KardMax          = (int)kard[1];
													oaListe.Add(oaName, list);
												}
											}
										}
										catch (Exception exc)
										{
											string msg=exc.Message;
										}
									}

									navigatorSingleton.profilListe = schemata;
									this.FortschrittReset(true);
									ZeigeStatustext("");
									ZeigeStatustext2("");
								}
							}

							if (schemata != null)
							{
								// bLookupProfile makes IstErweiterbar and IstZugelassen ask the
								// profile directly while the tree is being built; the finally
								// block resets it when editing is allowed.
								oaNodeTable = new Hashtable();
								bLookupProfile = true;
								// Decides whether schemas without any admitted kind are shown;
								// without a tool they are.
								bool flagge = (tool != null? tool.ZeigeLeereRelationenBaum : true);
								this.Fortschrittmaximum = schemata.Count;
								Oklabi_NET.Umgebung.Melde(-1, "Befülle Anzeige...", 
														  eMeldTyp.ZwischenInfo, eProtokollTyp.nichts);
								ZeigeStatustext("Befülle Anzeige...");

								TreeNode node1 = new TreeNode("Profil "+profil.GibName());
								explorerDialogBaum.Nodes.Add(node1);
								node1.Tag = new ProfilEintrag(profil, EintragArt.Profil);

								Hashtable noFillNodes = new Hashtable();
								// In relational models, the schema nodes for Basis and
								// S_Geometrieschema are not created.
								if (relMMods) // relationale Schemata sollten anders gruppiert werden:
								{
									noFillNodes.Add("Schema Basis", true); 
									noFillNodes.Add("Schema S_Geometrieschema", true); 
								}

								// The Fachbedeutungen node exists only for the OKSTRA model; the
								// coordinate reference system node is always added.
								if (fModName == "OKSTRA")
								{
									node1 = new TreeNode("Fachbedeutungen");
									explorerDialogBaum.Nodes.Add(node1);
									node1.Tag = new ProfilEintrag(profil.GibFblVersionen(), EintragArt.FblVersion);
									ErstelleNächsteEbene(0, node1);
								}

								node1 = new TreeNode("Koordinatenreferenzsystem");
								explorerDialogBaum.Nodes.Add(node1);
								node1.Tag = new ProfilEintrag(profil.GibKoordRefSys(), EintragArt.KoordRefSys);
								ErstelleNächsteEbene(0, node1);

								IDictionaryEnumerator schemaEnumer = schemata.GetEnumerator();
								while (schemaEnumer.MoveNext())
								{
									Fortschritt(1);
									StatusListe listeOa = (StatusListe)schemaEnumer.Value;
									if (flagge || listeOa.Flagge)
									{
										string bezeichner = "Schema "+(string)schemaEnumer.Key;
										if (!noFillNodes.ContainsKey(bezeichner))
										{
											TreeNode nNode1     = new TreeNode(bezeichner);
											explorerDialogBaum.Nodes.Add(nNode1);
											ProfilEintrag pEntr = new ProfilEintrag(listeOa.Liste, EintragArt.Schema);
											// Wert 1 or 0 mirrors the schema's admission;
											// IstZugelassen later reads it as "Wert equals 1".
											pEntr.Wert = (listeOa.Flagge? 1 : 0);
											nNode1.Tag = pEntr;
											if (!listeOa.Flagge) nNode1.ForeColor = inactiveColor;
											ErstelleNächsteEbene(0, nNode1);
										}
									}
								}
								// When editing, the first two tree levels are processed up front.
								if (bAllowProfileEdit) ÖffneAlleKnoten(0, 2, explorerDialogBaum.Nodes);
								FortschrittReset(true);
								this.ZeigeStatustext((bAllowProfileEdit? "Profil editieren" : "Profil anzeigen"));
								// Keeps the "Profil editieren"/"Profil anzeigen" status text,
								// because the finally block clears it only when bComplete stays
								// true.
								bComplete = false;
							}

							Oklabi_NET.Umgebung.Melde(-1, "", eMeldTyp.ZwischenInfo, eProtokollTyp.nichts);
						}
					}

					// A resume call returns here; the finally block still runs.
					if (node != null)
					{
						// The placeholder was never overwritten, so the enumerator was already
						// exhausted: it is removed and the last remaining node is selected.
						if (bereitsGesetzt) // ein Knoten war gesetzt worden, der schließlich doch nicht benutzt wurde
						{
							explorerDialogBaum.Nodes.Remove(node);

							if (explorerDialogBaum.Nodes.Count > 0)
								explorerDialogBaum.SelectedNode = explorerDialogBaum.Nodes[explorerDialogBaum.Nodes.Count-1];
							return explorerDialogBaum.SelectedNode;
						}
						return node;
					}

					// On a full rebuild the first node is selected; a lone node is also expanded.
					int anzahl = explorerDialogBaum.Nodes.Count;
					if (anzahl >= 1)
					{
						explorerDialogBaum.SelectedNode = explorerDialogBaum.Nodes[0];
						explorerDialogBaum.SelectedNode.EnsureVisible();
						if (anzahl == 1) explorerDialogBaum.Nodes[0].Expand(); // beim > 0 passiert das bereits im SelectedNode
					}
					else if (anzahl == 0)
					{
						// An empty tree blanks both column headers.
						explorerDialogSpalte1.Text = " ";
						navigatorSpalte2.Text = " ";
					}

				} while (false); // nur ein Lauf
			} 
			catch (Exception e) 
			{ 
				string msg = e.Message;
				Fehlermeldung.Warnung("Fehler beim Öffnen: "+msg);
			}
			finally
			{
				// Runs on every path: it clears the rebuild suppression, ends the lookup mode and
				// resets progress, cursor and painting.
				if (tool != null) tool.UnterdrückeNeuaufbau = false;
				if (bAllowProfileEdit) bLookupProfile = false;
				FortschrittReset(true);
				if (bComplete) 
					ZeigeStatustext("");
				NavigatorForm.ZeigeWarteCursor(this, false);
				explorerDialogBaum.EndUpdate();
				explorerDialogRegister.EndUpdate();
			}

			// Reached after a full rebuild, or after a break when there was neither a list nor an
			// enumerator.
			return null;
		}

		/// <summary>
		/// Recurses depth-first until tiefe reaches max; with 0 and 2, top-level nodes and their
		/// children are processed.
		/// </summary>
		private void ÖffneAlleKnoten(int tiefe, int max, TreeNodeCollection nodes)
		{
			if (nodes != null && tiefe < max)
			{
				foreach (TreeNode node1 in nodes)
				{
					ErstelleNächsteEbene(1, node1);
					ÖffneAlleKnoten(tiefe+1, max, node1.Nodes);
				}
			}
		}
		#endregion

		#region  Objektverwaltung im ExplorerDialog.

		private void FügeObjektHinzu(bool select, Fachobjekt fObj) { FügeObjektHinzu(select, fObj, false); }
		/// <summary>
		/// With lookup, an existing node for the same id is reused; otherwise a new top-level node
		/// is added, placed before a trailing placeholder if one exists.
		/// </summary>
		private void FügeObjektHinzu(bool select, Fachobjekt fObj, bool lookup)
		{
			if (fObj != null)
			{
				TreeNode foundNode = null;
				if (lookup)
				{
					foreach (TreeNode node1 in explorerDialogBaum.Nodes)
					{
						foundNode = SucheKnoten(node1, fObj);
						if (foundNode != null) break;
					}
				}
				Fachobjekt oldObj = null;
				TreeNode pNode    = null;
				if (foundNode == null)
				{
					pNode = (explorerDialogBaum.Nodes.Count > 0? explorerDialogBaum.Nodes[explorerDialogBaum.Nodes.Count-1] : null);
					// The last node is a placeholder when its tag is not a Fachobjekt; its tag is
					// treated as an iterator only if its type implements IEnumerator.
					if (pNode != null && !NavigatorObjekt.PrüfeTyp(pNode.Tag, typeof(Fachobjekt)))
					{
						IEnumerator iter = null;
						try
						{
							TypeFilter filter      = PluginFinder.InterfaceFilter;
							Type[] types           = pNode.Tag.GetType().FindInterfaces(filter, typeof(IEnumerator));
							if (types != null && types.Length > 0)
							{
								iter               = (IEnumerator)pNode.Tag;
								if (NavigatorObjekt.PrüfeTyp(iter.Current, typeof(Fachobjekt))) 
									oldObj         = (Fachobjekt)iter.Current;
							}
						}
						catch (Exception exc)
						{
							string msg            = exc.Message;
						}
					}
					// Passing true inserts the new node before the placeholder instead of after
					// it.
					foundNode                     = ErzeugeBaumKnoten(explorerDialogBaum, fObj, (oldObj != null));
					ErstelleNächsteEbene(0, foundNode); // Neues Objekt plus Knoten hinzufügen
				}

				if (select) // Wechsel auf Navigator beim Öffnen etc
				{
					explorerDialogBaum.SelectedNode = foundNode;
					explorerDialogBaum.SelectedNode.Expand();
				}
				foundNode.EnsureVisible();

				// objektListe gets no duplicates; a new entry is only added here.
				if (!objektListe.Contains(fObj))
				{
					objektListe.Add(fObj);
					if (oldObj != null) // neue Fachobjekt-Instanz updaten
					{
						// The placeholder's iterator is replaced by one over objektListe, advanced
						// to the placeholder's current object, so a resume continues after that
						// object within objektListe.
						IEnumerator iter = objektListe.GetEnumerator();
						while (iter.MoveNext())
						{
							if (Object.Equals(iter.Current, oldObj)) 	
							{
								pNode.Tag = iter;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Changes only objektListe, not the tree. bReset replaces the list with fObj alone;
		/// otherwise bNurNeu skips objects already listed, and without it duplicates are added.
		/// </summary>
		public void StelleObjektDar(Fachobjekt fObj, bool bNurNeu, bool bReset)
		{
			if (bReset) 
			{
				objektListe.Clear();
				if (fObj != null) objektListe.Add(fObj);
			}
			else if (fObj != null)
			{
				if (!bNurNeu || !objektListe.Contains(fObj))
					objektListe.Add(fObj);
			}
		}

		/// <summary>
		/// Checked in order: the profile itself in lookup mode, then the schema entry of the node
		/// registered in oaNodeTable, then every top-level schema node.
		/// </summary>
		private bool IstErweiterbar(Objektart oa)
		{
			if (oa == null) return false;
			Profil profil = EditiertesProfil;

			if (bLookupProfile) return (profil != null? profil.IstErweiterbar(oa) : false);
			
			// Fachkennung-lookup für den Tree-Knoten:
			string lookup = oa.GibName();
			if (oaNodeTable != null && oaNodeTable.ContainsKey(lookup))
			{
				TreeNode node = oaNodeTable[lookup] as TreeNode;
				// Only a node whose parent carries a Schema entry counts; any other parent gives
				// false without falling back to the scan.
				if (!NavigatorObjekt.PrüfeTyp(node.Parent.Tag, typeof(ProfilEintrag))) return false;
				ProfilEintrag profEntry = node.Parent.Tag as ProfilEintrag;
				if (!(profEntry.Typ == EintragArt.Schema)) return false;
				SortedList liste        = profEntry.Eintrag as SortedList;
				if (liste.ContainsKey(lookup))
				{
					StatusListe schListe = liste[lookup] as StatusListe;
					return (schListe != null? schListe.Erweiterbar : false);
				}
			}

			foreach (TreeNode node in explorerDialogBaum.Nodes)
			{
				if (!NavigatorObjekt.PrüfeTyp(node.Tag, typeof(ProfilEintrag))) continue;
				ProfilEintrag profEntry = node.Tag as ProfilEintrag;
				if (!(profEntry.Typ == EintragArt.Schema)) continue;
				SortedList liste        = profEntry.Eintrag as SortedList;
				if (liste.ContainsKey(lookup))
				{
					StatusListe schListe = liste[lookup] as StatusListe;
					return (schListe != null? schListe.Erweiterbar : false);
				}
			}
			return false;
		}

		/// <summary>
		/// Marks the first matching schema entry as extensible whatever bFlag is, and returns the
		/// previous value; false if the kind is not found.
		/// </summary>
		private bool SetzeErweiterbar(Objektart oa, bool bFlag)
		{
			if (oa == null) return false;

			// Fachkennung-lookup für den Tree-Knoten:
			string lookup = oa.GibName();
			foreach (TreeNode node in explorerDialogBaum.Nodes)
			{
				if (!NavigatorObjekt.PrüfeTyp(node.Tag, typeof(ProfilEintrag))) continue;
				ProfilEintrag profEntry = node.Tag as ProfilEintrag;
				if (!(profEntry.Typ == EintragArt.Schema)) continue;
				SortedList liste        = profEntry.Eintrag as SortedList;
				if (liste.ContainsKey(lookup))
				{
					StatusListe schListe = liste[lookup] as StatusListe;
					if (schListe != null) 
					{
						bool erweiterbar = schListe.Erweiterbar;
						schListe.Erweiterbar = true; // einfach nur immer erweiterbar
						return erweiterbar;
					}
				}
			}
			return false;
		}

		private bool IstZugelassen(Objektart oa) { return IstZugelassen(oa, false, false); }
		/// <summary>
		/// Returns the previous admission state; with bSet, it also stores bFlag. Without a profile
		/// in lookup mode the result is true.
		/// </summary>
		private bool IstZugelassen(Objektart oa, bool bSet, bool bFlag)
		{
			if (oa == null) return false;
			Profil profil = EditiertesProfil;

			if (bLookupProfile) return (profil != null? profil.IstZugelassen(oa) : true);

			// Fachkennung-lookup für den Tree-Knoten:
			string lookup = oa.GibName();
			if (oaNodeTable != null && oaNodeTable.ContainsKey(lookup))
			{
				TreeNode node = oaNodeTable[lookup] as TreeNode;
				if (NavigatorObjekt.PrüfeTyp(node.Tag, typeof(ProfilEintrag)))
				{
					ProfilEintrag profEntry = node.Tag as ProfilEintrag;
					// Through oaNodeTable, the state is the node's own Wert (1 means admitted);
					// through the schema scan below, it is the StatusListe flag.
					bool flagge = Object.Equals(profEntry.Wert, 1);
					if (bSet) profEntry.Wert = (bFlag? 1 : 0);
					return flagge;
				}
			}

			foreach (TreeNode node in explorerDialogBaum.Nodes)
			{
				if (!NavigatorObjekt.PrüfeTyp(node.Tag, typeof(ProfilEintrag))) continue;
				ProfilEintrag profEntry = node.Tag as ProfilEintrag;
				if (!(profEntry.Typ == EintragArt.Schema)) continue;
				SortedList liste        = profEntry.Eintrag as SortedList;
				if (liste.ContainsKey(lookup))
				{
					StatusListe schListe = liste[lookup] as StatusListe;
					bool flagge          = schListe.Flagge;
					if (bSet) schListe.Flagge = bFlag;
					return flagge;
				}
			}

			return false;
		}

		/// <summary>
		/// Expects every node tag to be a ProfilEintrag. Object kinds directly under a schema only
		/// update the status line; property nodes are toggled and their children are left alone.
		/// </summary>
		private void toggleHerkunft(TreeNodeCollection startNodes, bool bShow)
		{
			foreach (TreeNode node in startNodes)
			{
				bool bRec         = true;
				ProfilEintrag pEnt = node.Tag as ProfilEintrag;

				if (pEnt.Typ == EintragArt.Objektart && node.Parent != null && (node.Parent.Tag as ProfilEintrag).Typ == EintragArt.Schema)
				{
					Objektart oa = pEnt.Eintrag as Objektart;
					ZeigeStatustext2(oa.GibSchemaname()+" : "+oa.GibName());
				}
				else if (pEnt.Typ == EintragArt.Eigenschaft)
				{
					bRec             = false;
					Eigenschaft ea   = pEnt.Eintrag as Eigenschaft;
					// The colon shows whether the origin prefix is present, so repeated calls with
					// the same bShow change nothing. Example: "Name" becomes "Origin:Name" and
					// back.
					if (node.Text.Contains(":"))
					{ if (!bShow) node.Text = ea.GibName(); }
					else
					{ if (bShow) node.Text = ea.GibHerkunft().GibName()+":"+ea.GibName(); }
				}

				if (bRec) toggleHerkunft(node.Nodes, bShow);
			}
		}

		private ArrayList GibObjektartKnoten(Objektart oa, bool bOa, bool bKeys, string name, bool bRefs)
		{ return GibObjektartKnoten(oa, bOa, bKeys, name, (bRefs? ObjektartBezug.Definition : ObjektartBezug.Nichts)); }
		/// <summary>
		/// Collects matching nodes from every top-level subtree, by object kind name; an empty list
		/// is returned for a null kind.
		/// </summary>
		private ArrayList GibObjektartKnoten(Objektart oa, bool bOa, bool bKeys, string name, ObjektartBezug bezug)
		{
			ArrayList list = new ArrayList();
			if (oa != null)
			{
				// Fachkennung-lookup für den Tree-Knoten:
				string lookup = oa.GibName();
		
				foreach (TreeNode node in explorerDialogBaum.Nodes)
				{
					GibObjektartKnoten(node, lookup, bOa, bKeys, name, bezug, ref list);
				}
			}
		
			return list;
		}

		private void GibObjektartKnoten(TreeNode node, string name, bool bOa, bool bKeys, string nodeName, ObjektartBezug bezug, ref ArrayList liste)
		{
			if (NavigatorObjekt.PrüfeTyp(node.Tag, typeof(ProfilEintrag)))
			{
				// The search descends only when at least one criterion is active.
				bool doIt = (bOa || bKeys || bezug != ObjektartBezug.Nichts);

				ProfilEintrag pEntr = node.Tag as ProfilEintrag;				
				if (bOa && pEntr.Typ == EintragArt.Objektart)
				{
					if ((pEntr.Eintrag as Objektart).GibName() == name)
						liste.Add(node);
				}
				else if (bKeys && pEntr.Typ == EintragArt.Fachobjekt)
				{
					if ((pEntr.Eintrag as Fachobjekt).GibObjektartname() == name &&
						(nodeName == null || Object.Equals(nodeName, node.Text)))
						liste.Add(node);
				}
				else if (bezug != ObjektartBezug.Nichts && pEntr.Typ == EintragArt.Eigenschaft)
				{
					// naja, der Rest ist recht umständlich...
					Eigenschaft ea = pEntr.Eintrag as Eigenschaft;
					// bezug chooses which object kind of the property is compared: its origin, its
					// defining kind, or otherwise its associated kind.
					Objektart checkOa = (bezug == ObjektartBezug.Herkunft? ea.GibHerkunft() : (bezug == ObjektartBezug.Definition? ea.GibObjektart() : ea.GibAssoziation()));
					if (checkOa != null && checkOa.GibName() == name)
					{
						liste.Add(node);
					}
					// Below property nodes the search continues only for Verweis lookups, or when
					// object kinds or keys are searched as well.
					if (!bOa && !bKeys && bezug != ObjektartBezug.Verweis) doIt = false;
				}

				if (doIt)
				{
					foreach (TreeNode cNode in node.Nodes)
					{
						GibObjektartKnoten(cNode, name, bOa, bKeys, nodeName, bezug, ref liste);
					}
				}
			}
		}

		/// <summary>
		/// Identifikator eines Fachobjektes (Objektart.Fachkennung bei Schlüsseltabellen, sonst InternId)
		/// </summary>
		/// <param name="fo">Knoteninhalt (Oklabi.Fachobjekt)</param>
		/// <returns></returns>
		public static string GibKnotenId(Fachobjekt fo)
		{
			// Key-table objects are identified by kind name and Fachkennung, for example kind "X"
			// with key "01" gives "X.01"; all others by InternId.
			return (fo.GibObjektart().IstSchluesseltabelle()? fo.GibObjektartname()+"."+fo.Gib("Fachkennung").Gib<string>() : fo.Gib("InternId").Gib<string>());
		}

		/// <summary>
		/// Depth-first search; ProfilEintrag tags are unwrapped, and nodes match by equal
		/// GibKnotenId, so a different instance with the same id is found too.
		/// </summary>
		private TreeNode SucheKnoten(TreeNode knoten, Fachobjekt fObj)
		{
			object tag  = knoten.Tag;
			if (NavigatorObjekt.PrüfeTyp(tag, typeof(ProfilEintrag)))
			{
				tag     = (tag as ProfilEintrag).Eintrag;
			}
			if (NavigatorObjekt.PrüfeTyp(tag, typeof(Fachobjekt)))
			{
				if (GibKnotenId(tag as Fachobjekt).Equals(GibKnotenId(fObj))) return knoten;
			}

			foreach (TreeNode node1 in knoten.Nodes)
			{
				TreeNode node2 = SucheKnoten(node1, fObj);
				if (node2 != null) return node2;
			}
			return null;
		}

		/// <summary>
		/// Same depth-first search as SucheKnoten, but against an id string already computed.
		/// </summary>
		private TreeNode SucheKnotenPerID(TreeNode knoten, string key)
		{
			object tag  = knoten.Tag;
			if (NavigatorObjekt.PrüfeTyp(tag, typeof(ProfilEintrag)))
			{
				tag     = (tag as ProfilEintrag).Eintrag;
			}
			if (NavigatorObjekt.PrüfeTyp(tag, typeof(Fachobjekt)))
			{
				if (GibKnotenId(tag as Fachobjekt).Equals(key)) return knoten;
			}

			foreach (TreeNode node1 in knoten.Nodes)
			{
				TreeNode node2 = SucheKnotenPerID(node1, key);
				if (node2 != null) return node2;
			}
			return null;
		}

		private TreeNode ErzeugeBaumKnoten(TreeView view, Fachobjekt fObj, bool vorletztesObjekt)
		{
			TreeNode node            = new TreeNode(GibKnotenName(fObj));
			node.Tag                 = fObj;
			if (view != null)
			{
				// With more than one node, the new node goes before the last one, which is the
				// placeholder.
				if (vorletztesObjekt && view.Nodes.Count > 1) view.Nodes.Insert(view.Nodes.Count-1, node);
				else                                          view.Nodes.Add(node);
			}

			if (!schemaMode && tool != null && tool.ZeigeFehler)
			{
				string fehler = PrüfeObjekt(fObj);
				if (fehler.Length > 0) node.BackColor = Color.Red;
			}

			return node;
		}

		private string GibKnotenName(Fachobjekt fObj)
		{
			if (fObj != null) // standard 
			{
				string fk    = GibKnotenId(fObj);
				string fName = fObj.GibObjektartname();
				// Example: empty id with kind "A" gives "A"; id "123" gives "A:123"; a symbol kind
				// keeps "123"; a key id "A.01" already starts with "A" and stays as it is.
				if (fk.Length < 1) fk   = fName;  // Anzeige, obwohl Fachkennung leer ist.
				else if (!fObj.GibObjektart().IstSymbol() && !fk.StartsWith(fName)) fk = fName + ":" + fk; // Symbole kriegen hier keinen objektart-Prefix.
				return fk;
			}
			else
			{
				return "???";
			}
		}

		private TreeNode ErzeugeUnterKnoten(TreeNode knoten, object tag, string name, bool bFlag) { return ErzeugeUnterKnoten(knoten, tag, name, bFlag, true, false); }
		private TreeNode ErzeugeUnterKnoten(TreeNode knoten, object tag, string name, bool bFlag, bool bLast, bool bProfile) { return ErzeugeUnterKnoten(knoten, tag, name, bFlag, bLast, bProfile, false); }
		private TreeNode ErzeugeUnterKnoten(TreeNode knoten, object tag, string name, bool bFlag, bool bLast, bool bProfile, bool bAdded)
		{ 
			TreeNode node            = new TreeNode(name);
			node.Tag                 = tag;
			if (bFlag) node.ForeColor = (bProfile? inactiveColor : Color.Red);
			else if (bAdded) node.ForeColor = addedColor;
			if (bLast) knoten.Nodes.Add(node);
			else knoten.Nodes.Insert(knoten.Nodes.Count-1, node); // vor "Relationen" einfügen, bzw führende Attribute im Profile-Mode
			return node;
		}

		private ListViewItem ErzeugeItem(Color foreColor, ListView.ListViewItemCollection items, object tag, string name, string wert, bool bRelation, bool bReadOnly, bool bFlag, bool bShowProfile) { return ErzeugeItem(foreColor, items, tag, name, wert, bRelation, bReadOnly, bFlag, bShowProfile, false); }
		private ListViewItem ErzeugeItem(Color foreColor, ListView.ListViewItemCollection items, object tag, string name, string wert, bool bRelation, bool bReadOnly, bool bFlag, bool bShowProfile, bool bForbidden) { return ErzeugeItem(foreColor, items, tag, name, wert, bRelation, bReadOnly, bFlag, bShowProfile, bForbidden, false); }
		/// <summary>
		/// Builds a two-column item (name, value). In profile mode, color marks the state;
		/// otherwise the tooltip says whether it can be changed, and an error is shown with a red
		/// background.
		/// </summary>
		private ListViewItem ErzeugeItem(Color foreColor, ListView.ListViewItemCollection items, object tag, string name, string wert, bool bRelation, bool bReadOnly, bool bFlag, bool bShowProfile, bool bForbidden, bool bArtificial)
		{
			ListViewItem item        = new ListViewItem(new string[2] {name, wert});
			item.SubItems[0].Font    = new Font(explorerDialogRegister.Font, (bArtificial? FontStyle.Italic : FontStyle.Regular));
			// Needed so each column's own font and colors apply; the loop below then copies column
			// 0's style to the other columns.
			item.UseItemStyleForSubItems = false;
			item.Tag                 = tag;
			if (bShowProfile)
			{
				item.ToolTipText         = "";
				if (item.SubItems.Count > 0) 
					item.SubItems[0].ForeColor = foreColor;
			}
			else
			{
				if (bRelation)
				{
					item.ToolTipText         = "Relation ("+(bReadOnly? "nicht" : "") + " änderbar)";
					// For relations outside profile mode this replaces the font from the line
					// above with an italic font based on the item font.
					item.SubItems[0].Font    = new Font(item.Font, FontStyle.Italic);
				}
				else item.ToolTipText    = "Attribut ("+(bReadOnly? "nicht" : "") + " änderbar)";
			}

			if (bReadOnly && !bShowProfile) item.SubItems[1].ForeColor    = Color.Gray;
			
			if (bFlag)
			{
				if (bShowProfile) item.SubItems[0].ForeColor = (!bForbidden? addedColor : inactiveColor);
				else              item.SubItems[0].BackColor = Color.Red;
			}

			int ind = 1;
			while (ind < item.SubItems.Count) {
				item.SubItems[ind].Font = item.SubItems[0].Font;
				item.SubItems[ind].ForeColor = item.SubItems[0].ForeColor;
				item.SubItems[ind].BackColor = item.SubItems[0].BackColor;
				ind++;
			}

			items.Add(item);
			return item;
		}
		#endregion

		/// <summary>
		/// Bereinigung der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only on explicit disposal are the form's components released; the base class is
			// always called.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
