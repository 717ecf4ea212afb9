/*
 * Implements the navigator's context-menu actions on the tree (explorerDialogBaum) and the list
 * beside it (explorerDialogRegister). Object mode removes association partners, deletes objects
 * together with every node that shows them, and clears single property values. Profile mode works
 * only while EditiertesProfil is set. There, tree node tags are ProfilEintrag wrappers, and the
 * handlers toggle visibility of schemas, object types and objects by writing ProfilEintrag.Wert (1
 * shown, 0 hidden, -1 removed for objects), set ProfilGeändert and recolour every affected node.
 * Handlers read targetItem, targetNode and targetObject and clear them after use, then call
 * FrischeRegisterAuf so the list matches the selection.
 */
#nullable disable
using System;
using System.Collections;
using System.Windows.Forms;
using Oklabi_NET;
using Oklabi_NET_Forms;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRAWerkzeug
{
	// <summary>
	// Diese Partial Class des Navigators enthält alle
    // Kontextmenüeinträge (und zugehörigen Methoden).
	// </summary>
	public partial class Navigator:ExplorerDialog
	{
        // ==========================================================================================
        // Methoden zum Löschen von Relationspartnern

        private void löscheRelation_Click(object sender, EventArgs e)
        {
            // Precondition: the selected tree node's tag is the association Eigenschaft, and its
            // parent's tag is the Fachobjekt that holds it. The right-clicked list row
            // (targetItem) carries the partner object that is to be unlinked.
            if (targetItem != null
                && NavigatorObjekt.PrüfeTyp(targetItem.Tag, typeof(Fachobjekt)))
            {
                Fachobjekt fo_karrier = (Fachobjekt)targetItem.Tag;
                Eigenschaft eig_assoz = (Eigenschaft)explorerDialogBaum.SelectedNode.Tag;
                Fachobjekt fo_selektiert = (Fachobjekt)explorerDialogBaum.SelectedNode.Parent.Tag;
                AnyType any = null;

                // Only real, writable associations are changed. For artificial or read-only ones
                // nothing happens except that targetItem is cleared.
                if (eig_assoz != null && fo_selektiert != null && fo_karrier != null
                    && eig_assoz.GibTyp() == eTyp.Assoziation && !eig_assoz.IstKuenstlich()
                    && !eig_assoz.IstNurLesbar())
                {
                    // Versuche, die Verbindung zum Relationspartner zu lösen...
                    try
                    {
                        // The partner is wrapped in an AnyType so that Loesche removes just this
                        // one value from the association named by the property. If Erzeuge throws,
                        // any stays null and nothing is destroyed at the end.
                        any = AnyType.Erzeuge(fo_karrier);
                        fo_selektiert.Loesche(eig_assoz.GibName(), any);
                    }
                    catch (Ausnahme ex)
                    {
                        // A library failure only shows a warning. The refresh and the node pruning
                        // below still run, so the view shows whatever the library actually kept.
                        Fehlermeldung.Warnung("Fehler bei Löschung eines Relationspartners:\n" + ex.GibMeldungstext());
                    }

                    // The wrapper is destroyed whether or not Loesche succeeded.
                    if (any != null) any.Vernichte();

                    // und am Register des selektierten Knotens...
                    FrischeRegisterAuf(explorerDialogBaum.SelectedNode);

                    // und bei den zu solchen Fachobjekten zugehörigen Navigatoreinträgen.
                    ArrayList überflüssig = new ArrayList();

                    // Child nodes of the association that show the removed partner (CompareTo
                    // returns 0) are collected first and removed in the second loop. Removing them
                    // inside this foreach would change the collection being enumerated.
                    foreach (TreeNode knoten in explorerDialogBaum.SelectedNode.Nodes)
                    {
                        if (NavigatorObjekt.PrüfeTyp(knoten.Tag, typeof(Fachobjekt)))
                        {
                            if (fo_karrier.CompareTo(knoten.Tag) == 0)
                                überflüssig.Add(knoten);
                        }
                    }

                    foreach (TreeNode knoten in überflüssig)
                    {
                        explorerDialogBaum.SelectedNode.Nodes.Remove(knoten);
                    }
                }
            }
            // Cleared on every path, including rejected clicks, so a later handler never acts on a
            // stale row.
            targetItem = null;
        }


        private void löscheObjekt_Click(object sender, EventArgs e)
        {
            // The selection moves away from the node before it is removed, so that
            // FrischeRegisterAuf below gets a node that is still in the tree, or null.
            if (targetNode != null && NavigatorObjekt.PrüfeTyp(targetObject, typeof(Fachobjekt)))
            {
                Fachobjekt fo_this = targetObject;

                if (fo_this != null)
                {

                    if (targetNode.Parent != null)
                    {
                        TreeNode knoten = targetNode;
                        // Child node: the previous sibling is selected, or the parent when the
                        // node is the first child. Example: removing index 0 selects the parent;
                        // removing index 2 selects index 1.
                        int nummer = knoten.Parent.Nodes.IndexOf(targetNode);

                        if (nummer > 0)
                            explorerDialogBaum.SelectedNode = knoten.Parent.Nodes[nummer - 1];
                        else
                            explorerDialogBaum.SelectedNode = knoten.Parent;

                        knoten.Parent.Nodes.Remove(targetNode);
                    }
                    else
                    {
                        // Root node: the next root is preferred, then the previous one. Example:
                        // roots A, B, C; deleting C (index 2 equals Count - 1) selects B, and
                        // deleting A selects B. If it is the only root, the selection and the list
                        // are cleared.
                        int nummer = explorerDialogBaum.Nodes.IndexOf(targetNode);
                        if (nummer < explorerDialogBaum.Nodes.Count - 1)
                            explorerDialogBaum.SelectedNode = explorerDialogBaum.Nodes[nummer + 1];
                        else if (nummer > 0)
                            explorerDialogBaum.SelectedNode = explorerDialogBaum.Nodes[nummer - 1];
                        else
                        {
                            explorerDialogBaum.SelectedNode = null;
                            explorerDialogRegister.Items.Clear();
                        }
                        explorerDialogBaum.Nodes.Remove(targetNode);
                    }



                    // Besides the clicked node, every other node in the whole tree that shows an
                    // object with the same identifier is removed. This happens before Vernichte,
                    // while fo_this can still report its identifier.
                    EntferneFachobjekt(explorerDialogBaum.Nodes, fo_this.GibIdentifizierer());

                    try
                    {
                        fo_this.Vernichte();
                    }
                    catch (Ausnahme ex)
                    {
                        Fehlermeldung.Warnung("Fehler bei Löschung eines Fachobjekts:\n" + ex.GibMeldungstext());
                    }

                    // Refreshes for the neighbour chosen above, which may be null after the last
                    // root was deleted.
                    FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
                }
            }
            targetObject = null;
            targetNode = null;
        }

        // PRIVATE: Entferne Fachobjekt mit gegebener Id aus dem Navigator
        private void EntferneFachobjekt(TreeNodeCollection nodes, UInt64 fid)
        {
            // The recursion stops at a missing or empty collection.
            if (nodes == null || nodes.Count == 0)
                return;

            List<TreeNode> list = new List<TreeNode>();
            foreach (TreeNode node in nodes)
            {
                // Nodes whose tag is a Fachobjekt with identifier fid are collected. A node is
                // also collected when reading its identifier throws.
                if (NavigatorObjekt.PrüfeTyp(node.Tag, typeof(Fachobjekt)))
                {
                    try
                    {
                        if ((node.Tag as Fachobjekt).GibIdentifizierer() == fid)
                            list.Add(node);
                    }
                    catch (Exception ex)
                    {
                        string s = ex.Message;
                        list.Add(node);
                    }
                }
                // Descends into every node's children, including nodes already marked for removal,
                // so matches at all depths are found.
                EntferneFachobjekt(node.Nodes, fid);
            }
            // Removal happens after the enumeration, so the foreach above never sees its
            // collection change.
            foreach (TreeNode node in list)
            {
                nodes.Remove(node);
            }
        }

        /// <summary>
        /// Selects the remembered node. Without one, nothing happens and the field stays as it is.
        /// </summary>
        private void geheDorthin_Click(object sender, EventArgs e)
        {
            if (targetNode != null)
            {
                explorerDialogBaum.SelectedNode = targetNode;
                targetNode = null;
            }
        }

        // Besondere Kontextmenüfunktion in ExplorerDialog
        private void setzeZurück_Click(object sender, EventArgs e)
        {
            // Die Zeilen der Liste tragen die Eigenschaft in einem Profileintrag.
            object tag = (targetItem != null) ? targetItem.Tag : null;
            // In profile mode a row holds its Eigenschaft inside a ProfilEintrag; in object mode
            // it holds the Eigenschaft directly. Both cases end up in tag.
            if (NavigatorObjekt.PrüfeTyp(tag, typeof(ProfilEintrag))) tag = (tag as ProfilEintrag).Eintrag;
            if (NavigatorObjekt.PrüfeTyp(tag, typeof(Eigenschaft)))
            {
                // Precondition: the selected tree node shows the object whose property values are
                // listed.
                Fachobjekt fo_selektiert = (Fachobjekt)explorerDialogBaum.SelectedNode.Tag;
                Eigenschaft eig_selektiert = (Eigenschaft)tag;

                // Only plain values are reset: associations are handled by löscheRelation_Click,
                // and artificial and read-only properties are left untouched. Loesche gets only
                // the property name here, whereas löscheRelation_Click also passes the partner.
                if (eig_selektiert.GibTyp() != eTyp.Assoziation && !eig_selektiert.IstKuenstlich()
                    && !eig_selektiert.IstNurLesbar())
                {
                    try
                    {
                        // The name-only overload is used, so no single value is named.
                        fo_selektiert.Loesche(eig_selektiert.GibName());
                    }
                    catch (Ausnahme ex)
                    {
                        Fehlermeldung.Warnung("Fehler bei Löschung eines Wertes:\n" + ex.GibMeldungstext());
                    }
                    FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
                }
            }
            targetItem = null;
        }

		// Besondere Kontextmenüfunktion in ExplorerDialog
		private void toggleSchema_Click(object sender, EventArgs e)
		{
            // Works only while a profile is being edited and the tree has the focus. The selected
            // node is the schema node, and its entry's Wert holds the schema's state.
            Profil curProfile = EditiertesProfil;

            if (curProfile == null || !explorerDialogBaum.Focused)
                return;

            TreeNode schemaNode = explorerDialogBaum.SelectedNode;
            object obj = schemaNode != null ? schemaNode.Tag : null;
            ProfilEintrag pe = null;
            if (schemaNode != null && NavigatorObjekt.PrüfeTyp(obj, typeof(ProfilEintrag)))
            {
                pe = (obj as ProfilEintrag);
                obj = pe.Eintrag;
            }

            // Only a set value other than 1 makes the schema visible. Example: Wert 0 gives
            // alle_sichtbar true and togglewert 1; Wert 1 or null gives false and togglewert 0, so
            // an unset schema is hidden first.
            bool alle_sichtbar = pe.Wert != null && !object.Equals(pe.Wert, 1);
            int togglewert = alle_sichtbar ? 1 : 0;
            pe.Wert = togglewert;
            // Visible nodes use the tree's normal fore colour; hidden ones use inactiveColor.
            schemaNode.ForeColor = alle_sichtbar ? explorerDialogBaum.ForeColor : inactiveColor;

            try
            {
                ZeigeStatustext2("");
                ZeigeStatustext("Ändere Verfügbarkeit Schema...");
                // One progress step per child node; only object-type children do further work.
                Fortschrittmaximum = schemaNode.Nodes.Count;
                FortschrittReset(true);

                foreach (TreeNode node in schemaNode.Nodes)
                {
                    Fortschritt(1);
                    ProfilEintrag pe2 = null;
                    object obj2 = node.Tag;
                    if (NavigatorObjekt.PrüfeTyp(obj2, typeof(ProfilEintrag)))
                    {
                        pe2 = (obj2 as ProfilEintrag);
                        obj2 = pe2.Eintrag;
                    }
                    if (NavigatorObjekt.PrüfeTyp(obj2, typeof(Objektart)))
                    {
                        ZeigeStatustext2((schemaNode.Text + " : " + node.Text));
                        // Object types whose entry already equals the new value are only
                        // recoloured. The others are toggled through toggleOa_Click with the node
                        // itself as sender, which makes it work on that node instead of on the
                        // selection.
                        if (!object.Equals(pe2.Wert, togglewert))
                            toggleOa_Click(node, e);
                        else
                            node.ForeColor = alle_sichtbar ? explorerDialogBaum.ForeColor : inactiveColor;
                    }
                }
            }
            finally
            {
                // Runs even if a toggle throws, so the status texts and the progress bar never
                // keep stale content.
                ZeigeStatustext2("");
                ZeigeStatustext("");
                FortschrittReset(true);
            }

            // The list is refreshed once at the end, not for each type, because the direct calls
            // to toggleOa_Click skip their own refresh.
            if (schemaNode != null)
                FrischeRegisterAuf(schemaNode);
        }

        // Besondere Kontextmenüfunktion in ExplorerDialog
        private void toggleOa_Click(object sender, EventArgs e)
		{
            Profil curProfile = EditiertesProfil;

            if (curProfile == null)
                return;

			// Variable Deklarationen
			SortedList objektarten = null;
			Objektart objektart = null;
			Eigenschaft eigenschaft = null;
			bool anknüpfend = false;
			StatusListe st = null;
			TreeNode parentNode = null;

            // A TreeNode sender means a call from toggleSchema_Click. That node is then the
            // target, and the selection-based recolouring and the refresh are skipped. The locals
            // targetNode and targetObject hide the fields of the same name.
            bool callDirectly = NavigatorObjekt.PrüfeTyp(sender, typeof(TreeNode));
			TreeNode targetNode = (callDirectly ? (sender as TreeNode) : explorerDialogBaum.SelectedNode);
			object targetObject = (targetNode != null ? targetNode.Tag : null);
            ProfilEintrag pe = null;
            bool alle_sichtbar = false;
            if (targetNode != null && NavigatorObjekt.PrüfeTyp(targetObject, typeof(ProfilEintrag)))
            {
                pe = (targetObject as ProfilEintrag);
                targetObject = pe.Eintrag;
            }

            int anzahlGewählt = explorerDialogRegister.SelectedItems.Count;
			// Only the first selected list row is used, unwrapped from its ProfilEintrag like the
			// tree node.
			object registerObjekt = (anzahlGewählt > 0 ? explorerDialogRegister.SelectedItems[0].Tag : null);
            ProfilEintrag registerEintrag = null;
            if (NavigatorObjekt.PrüfeTyp(registerObjekt, typeof(ProfilEintrag)))
            {
                registerEintrag = (registerObjekt as ProfilEintrag);
                registerObjekt = registerEintrag.Eintrag;
            }

			// Bestimmung der zu setzenden Objektart, Instanzvariable oder Beziehungsvariable sowie des zu setzenden Werts
			if (explorerDialogRegister.Focused)
			{
				// List mode: the tree node's entry is the SortedList of StatusListe keyed by
				// object type name, and the row holds a StatusListe. alle_sichtbar marks this
				// mode, and the tree node itself becomes the parent that is recoloured.
				if (anzahlGewählt > 0 && NavigatorObjekt.PrüfeTyp(targetObject, typeof(SortedList)) && NavigatorObjekt.PrüfeTyp(registerObjekt, typeof(StatusListe)))
				{
                    alle_sichtbar = true;
					objektart = (registerObjekt as StatusListe).Objektart;
					objektarten = (SortedList)targetObject;
					st = (StatusListe)objektarten[objektart.GibName()];
					parentNode = targetNode;
				}
			}
			else if (explorerDialogBaum.Focused)
			{
				// Tree mode: the selected node is an object type. Its parent is either the
				// schema's SortedList, in which case the StatusListe is looked up by type name, or
				// an association Eigenschaft, in which case st stays null.
				if (NavigatorObjekt.PrüfeTyp(targetObject, typeof(Objektart)))
				{
					objektart = (Objektart)targetObject;
					object par_obj = targetNode.Parent.Tag;
					if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(ProfilEintrag))) par_obj = (par_obj as ProfilEintrag).Eintrag;
					if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(SortedList)))
					{
						objektarten = (SortedList)par_obj;
						st = (StatusListe)objektarten[objektart.GibName()];
						parentNode = targetNode.Parent;
					}
					else if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(Eigenschaft)))
					{
						eigenschaft = (Eigenschaft)par_obj;
						parentNode = targetNode;
						// For an object type below an association, anknüpfend records whether the
						// object that owns the association is itself shown (Wert 1).
						if (targetNode.Parent.Parent != null)
						{
							object fo = targetNode.Parent.Parent.Tag;
							if (NavigatorObjekt.PrüfeTyp(fo, typeof(ProfilEintrag)))
							{
								if (object.Equals((fo as ProfilEintrag).Wert, 1)) anknüpfend = true;
							}
						}
					}
				}
			}

            // When no object type could be determined, the click has no effect.
            if (objektart != null)
            {
                if (eigenschaft != null)
                {
                    ProfilGeändert = true;
                    // Object type below an association: only its own entry flips, with null or 0
                    // becoming 1 and 1 becoming 0. The node is drawn normally only when it is now
                    // visible and the owning object is visible too.
                    bool sichtbar = object.Equals(pe.Wert, 1);
                    sichtbar = !sichtbar;
                    pe.Wert = (sichtbar ? 1 : 0);

                    if (!callDirectly)
                    {
                        explorerDialogBaum.SelectedNode.ForeColor = (sichtbar && anknüpfend ? explorerDialogBaum.ForeColor : inactiveColor);
                        FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
                    }
                }
                else
                {
                    ProfilGeändert = true;
                    // Schema-level toggle: the StatusListe flag is the shared state for this type,
                    // and every node showing the type is updated from it below.
                    bool oldflag = st.Flagge;
                    st.Flagge = !oldflag;

                    // In tree mode the entry value follows the new flag (in list mode the entry of
                    // the type's node, below). The colour uses the old flag because it reports the
                    // state before the toggle.
                    if (!alle_sichtbar) pe.Wert = (st.Flagge ? 1 : 0);
                    targetNode.ForeColor = (oldflag ? inactiveColor : explorerDialogBaum.ForeColor);

                    if (parentNode != null)
                    {
                        // Siblings are scanned so that the parent is drawn normally whenever at
                        // least one type is flagged. Example: flags false, true, false give
                        // haveflag true. In tree mode the scan stops at the first flag; in list
                        // mode it continues, because each sibling must be recoloured.
                        bool haveflag = false;
                        foreach (TreeNode tn in parentNode.Nodes)
                        {
                            object parentobject = tn.Tag;
                            if (NavigatorObjekt.PrüfeTyp(parentobject, typeof(ProfilEintrag))) parentobject = (parentobject as ProfilEintrag).Eintrag;
                            if (NavigatorObjekt.PrüfeTyp(parentobject, typeof(Objektart)))
                            {
                                StatusListe st2 = (StatusListe)objektarten[((Objektart)parentobject).GibName()];
                                // The profile writer reads the node's entry, not the list's flag.
                                if (alle_sichtbar && st2 == st) (tn.Tag as ProfilEintrag).Wert = (st.Flagge ? 1 : 0);
                                // List mode recolours every sibling, since the list toggle does
                                // not go through the individual nodes.
                                if (NavigatorObjekt.PrüfeTyp(targetObject, typeof(SortedList))) tn.ForeColor = (st2.Flagge ? explorerDialogBaum.ForeColor : inactiveColor);
                                if (!haveflag && st2.Flagge)
                                {
                                    haveflag = true;
                                    if (!(NavigatorObjekt.PrüfeTyp(targetObject, typeof(SortedList))))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        parentNode.ForeColor = (haveflag ? explorerDialogBaum.ForeColor : inactiveColor);
                    }

                    // Every other node that shows this object type is brought in line with the new
                    // flag. The child entry's kind decides which ancestor supplies the visibility
                    // used for the colour.
                    ArrayList objektartKnoten = GibObjektartKnoten(objektart, true, true, null, true);
                    foreach (TreeNode tn in objektartKnoten)
                    {
                        if (NavigatorObjekt.PrüfeTyp(tn.Tag, typeof(ProfilEintrag))
                            && NavigatorObjekt.PrüfeTyp(tn.Parent.Tag, typeof(ProfilEintrag)))
                        {
                            ProfilEintrag child = (tn.Tag as ProfilEintrag);
                            ProfilEintrag parent = (tn.Parent.Tag as ProfilEintrag);

                            if (child.Typ == EintragArt.Fachobjekt)
                            {
                                // Despite its name, old holds the flag after the toggle, so the
                                // colour matches the value just written.
                                bool old = st.Flagge;
                                child.Wert = (st.Flagge ? 1 : 0);
                                tn.ForeColor = (old ? explorerDialogBaum.ForeColor : inactiveColor);
                            }
                            else if (child.Typ == EintragArt.Eigenschaft)
                            {
                                if (NavigatorObjekt.PrüfeTyp(parent.Eintrag, typeof(Objektart)))
                                {
                                    // A property below an object type is drawn normally only if
                                    // that type's entry is 1 and, in tree mode, the toggled entry
                                    // is now 1 as well.
                                    bool old = object.Equals(parent.Wert, 1);
                                    if (!alle_sichtbar)
                                        old &= object.Equals(pe.Wert, 1);
                                    child.Wert = (st.Flagge ? 1 : 0);
                                    tn.ForeColor = (old ? explorerDialogBaum.ForeColor : inactiveColor);
                                }
                            }
                            else if (child.Typ == EintragArt.Objektart)
                            {
                                // An object type below an association takes its colour from the
                                // object that owns the association (two levels up).
                                if (parent.Typ == EintragArt.Eigenschaft)
                                {
                                    TreeNode pof = tn.Parent.Parent;
                                    if (NavigatorObjekt.PrüfeTyp(pof.Tag, typeof(ProfilEintrag)))
                                    {
                                        ProfilEintrag petg = (pof.Tag as ProfilEintrag);
                                        bool old = object.Equals(petg.Wert, 1);
                                        if (!alle_sichtbar)
                                            old &= object.Equals(pe.Wert, 1);
                                        child.Wert = (st.Flagge ? 1 : 0);
                                        tn.ForeColor = (old ? explorerDialogBaum.ForeColor : inactiveColor);
                                    }
                                }
                                else if (parent.Typ == EintragArt.Schema)
                                {
                                    // For an object type directly below a schema, only the
                                    // object-type children of its association properties are
                                    // recoloured; their Wert is not changed.
                                    foreach (TreeNode ty in tn.Nodes)
                                    {
                                        if (NavigatorObjekt.PrüfeTyp(ty.Tag, typeof(ProfilEintrag)))
                                        {
                                            ProfilEintrag petg = (ty.Tag as ProfilEintrag);

											if (petg.Typ == EintragArt.Eigenschaft && (petg.Eintrag as Eigenschaft).GibTyp() == eTyp.Assoziation)
											{
                                                foreach (TreeNode tz in ty.Nodes)
                                                {
                                                    if (NavigatorObjekt.PrüfeTyp(tz.Tag, typeof(ProfilEintrag)))
                                                    {
                                                        ProfilEintrag petg2 = (tz.Tag as ProfilEintrag);
                                                        if (petg2.Typ == EintragArt.Objektart)
                                                        {
                                                            bool old = object.Equals(petg2.Wert, 1);
                                                            if (!alle_sichtbar)
                                                                old &= object.Equals(pe.Wert, 1);
                                                            tz.ForeColor = (old ? explorerDialogBaum.ForeColor : inactiveColor);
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

                    // Skipped in direct calls; the caller refreshes once when it has finished.
                    if (!callDirectly) FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
                }
            }
		}

        private void toggleKt_Click(object sender, EventArgs e)
        {
            Profil curProfile = EditiertesProfil;

            if (curProfile == null)
                return;

            // One handler serves both the toggle and the remove menu item; the sender decides
            // which.
            bool remove = Object.Equals(sender, kontextMenuKtRemove);

            // Variable Deklarationen
            Objektart objektart = null;
            Fachobjekt fachobjekt = null;
            Eigenschaft eigenschaft = null;
            bool anknüpfend = false;
            TreeNode parentNode = null;

            TreeNode targetNode = explorerDialogBaum.SelectedNode;
            object targetObject = (targetNode != null ? targetNode.Tag : null);
            ProfilEintrag pe = null;
            bool alle_sichtbar = false;
            // The selected node must be an object node. Its parent is either an object type or an
            // association property.
            if (targetNode != null && NavigatorObjekt.PrüfeTyp(targetObject, typeof(ProfilEintrag)))
            {
                pe = (targetObject as ProfilEintrag);
                targetObject = pe.Eintrag;
            }

            int anzahlGewählt = explorerDialogRegister.SelectedItems.Count;
            object registerObjekt = (anzahlGewählt > 0 ? explorerDialogRegister.SelectedItems[0].Tag : null);
            ProfilEintrag registerEintrag = null;
            if (NavigatorObjekt.PrüfeTyp(registerObjekt, typeof(ProfilEintrag)))
            {
                registerEintrag = (registerObjekt as ProfilEintrag);
                registerObjekt = registerEintrag.Eintrag;
            }

            // Bestimmung der zu setzenden Objektart, Instanzvariable oder Beziehungsvariable sowie des zu setzenden Werts
            if (explorerDialogBaum.Focused)
            {
                if (NavigatorObjekt.PrüfeTyp(targetObject, typeof(Fachobjekt)))
                {
                    fachobjekt = (Fachobjekt)targetObject;
                    object par_obj = targetNode.Parent.Tag;
                    if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(ProfilEintrag))) par_obj = (par_obj as ProfilEintrag).Eintrag;
                    if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(Objektart)))
                    {
                        // Object under its object type: the node's visibility also depends on the
                        // type entry being 1. anknüpfend lets the same object be recoloured under
                        // associations below.
                        objektart = (par_obj as Objektart);
                        parentNode = targetNode;
                        anknüpfend = true;
                        alle_sichtbar = Object.Equals((targetNode.Parent.Tag as ProfilEintrag).Wert, 1);
                    }
                    else if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(Eigenschaft)))
                    {
                        eigenschaft = (Eigenschaft)par_obj;
                        parentNode = targetNode;
                        // Object under an association: the object type comes from the association,
                        // and the container counts as visible when the owning object two levels up
                        // is visible.
                        objektart = eigenschaft.GibAssoziation();
                        if (targetNode.Parent.Parent != null)
                        {
                            object fo = targetNode.Parent.Parent.Tag;
                            if (NavigatorObjekt.PrüfeTyp(fo, typeof(ProfilEintrag)))
                            {
                                if (object.Equals((fo as ProfilEintrag).Wert, 1)) alle_sichtbar = true;
                            }
                        }
                    }
                }
            }
            else return;

            if (fachobjekt != null)
            {
                ProfilGeändert = true;

                // null and 1 count as currently shown. Toggle trace: null or 1 becomes 0, 0
                // becomes 1, and -1 (removed) becomes 1. Remove always writes -1.
                bool new_which = (pe.Wert == null || object.Equals(pe.Wert, 1));
                if (remove)
                {
                    new_which = false;
                    pe.Wert = -1;
                }
                else
                {
                    new_which = Object.Equals(pe.Wert, -1) || !new_which;
                    pe.Wert = (new_which ? 1 : 0);
                }

                bool erw = objektart.IstErweiterbar();

                // Not shown, or container hidden: deletedColor when removing, otherwise
                // inactiveColor. Shown: addedColor for an extensible type, otherwise the normal
                // colour.
                targetNode.ForeColor = (!(new_which & alle_sichtbar) ? (remove ? deletedColor : inactiveColor) : (erw ? addedColor : explorerDialogBaum.ForeColor));

                if (anknüpfend)
                {
                    // Nodes with the same text that show this object below association properties
                    // are recoloured. Their own entry, when set, can still hide them (not 1) or
                    // mark them removed (-1).
                    ArrayList objektartKnoten = GibObjektartKnoten(objektart, false, true, targetNode.Text, false);
                    foreach (TreeNode t_i in objektartKnoten)
                    {
                        ProfilEintrag pt_i = (t_i.Tag as ProfilEintrag);
                        if (pt_i.Typ == EintragArt.Fachobjekt)
                        {
                            object pp_i = t_i.Parent.Tag;
                            if (NavigatorObjekt.PrüfeTyp(pp_i, typeof(ProfilEintrag))) pp_i = (pp_i as ProfilEintrag).Eintrag;
                            if (NavigatorObjekt.PrüfeTyp(pp_i, typeof(Eigenschaft)))
                            {
                                bool old = new_which & alle_sichtbar;
                                bool del = remove;
                                if(pt_i.Wert != null)
                                {
                                    old &= object.Equals(pt_i.Wert, 1);
                                    del |= object.Equals(pt_i.Wert, -1);
                                }
                                t_i.ForeColor = (!old ? (del ? deletedColor : inactiveColor) : (erw ? addedColor : explorerDialogBaum.ForeColor));
                            }
                        }
                    }
                }

                FrischeRegisterAuf(explorerDialogBaum.SelectedNode);
            }
        }

        private void closeKt_Click(object sender, EventArgs e)
        {
            Profil curProfile = EditiertesProfil;

            if (curProfile == null)
                return;

            // Variable Deklarationen
            Objektart objektart = null;
            Eigenschaft eigenschaft = null;
            TreeNode parentNode = null;

            TreeNode targetNode = explorerDialogBaum.SelectedNode;
            object targetObject = (targetNode != null ? targetNode.Tag : null);
            ProfilEintrag pe = null;
            if (targetNode != null && NavigatorObjekt.PrüfeTyp(targetObject, typeof(ProfilEintrag)))
            {
                pe = (targetObject as ProfilEintrag);
                targetObject = pe.Eintrag;
            }


            int anzahlGewählt = explorerDialogRegister.SelectedItems.Count;
            object registerObjekt = (anzahlGewählt > 0 ? explorerDialogRegister.SelectedItems[0].Tag : null);
            ProfilEintrag registerEintrag = null;
            if (NavigatorObjekt.PrüfeTyp(registerObjekt, typeof(ProfilEintrag)))
            {
                registerEintrag = (registerObjekt as ProfilEintrag);
                registerObjekt = registerEintrag.Eintrag;
            }

            // Bestimmung der zu setzenden Objektart, Instanzvariable oder Beziehungsvariable sowie des zu setzenden Werts
            if (explorerDialogBaum.Focused)
            {
                // The target is either the placeholder node, whose KannNeu entry wraps the
                // TreeNode it belongs to (see addKt_Click), or an object type node.
                if (NavigatorObjekt.PrüfeTyp(targetObject, typeof(TreeNode)) || NavigatorObjekt.PrüfeTyp(targetObject, typeof(Objektart)))
                {
                    if (NavigatorObjekt.PrüfeTyp(targetObject, typeof(TreeNode)))
                    {
                        parentNode = (TreeNode)targetObject; 
                        object par_obj = targetNode.Parent.Tag;
                        if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(ProfilEintrag))) par_obj = (par_obj as ProfilEintrag).Eintrag;
                        if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(Objektart)))
                        {
                            objektart = (par_obj as Objektart);
                        }
                        else if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(Eigenschaft)))
                        {
                            // Placeholder below an association: the object type is the one the
                            // association points to.
                            eigenschaft = (Eigenschaft)par_obj;
                            objektart = eigenschaft.GibAssoziation();
                        }
                    }
                    else
                    {
                        parentNode = targetNode;
                        objektart = (targetObject as Objektart);
                    }
                }
            }
            else return;

            ProfilGeändert = true;
            if (objektart != null)
            {
                // The type is marked non-extensible. Then every node of the type rebuilds its next
                // level and loses the first extendText placeholder child; the break is needed
                // because that child was just removed from the enumerated collection.
                SetzeErweiterbar(objektart, false);
                ArrayList objektartKnoten = GibObjektartKnoten(objektart, true, false, "", true);
                foreach (TreeNode t_i in objektartKnoten)
                {
                    ErstelleNächsteEbene(1, t_i);
                    foreach (TreeNode n_i in t_i.Nodes)
                    {
                        if (n_i.Text == extendText)
                        {
                            t_i.Nodes.Remove(n_i);
                            break;
                        }
                    }
                }
            }
        }

        private void addKt_Click(object sender, EventArgs e)
        {
            Profil curProfile = EditiertesProfil;

            if (curProfile == null)
                return;

            // Variable Deklarationen
            Objektart objektart = null;
            Eigenschaft eigenschaft = null;
            bool alle_sichtbar = false;
            TreeNode fnode = null;
            TreeNode parentNode = null;

            TreeNode targetNode = explorerDialogBaum.SelectedNode;
            object targetObject = (targetNode != null ? targetNode.Tag : null);
            ProfilEintrag pe = null;
            bool anknüpfend = false;
            if (targetNode != null && NavigatorObjekt.PrüfeTyp(targetObject, typeof(ProfilEintrag)))
            {
                pe = (targetObject as ProfilEintrag);
                targetObject = pe.Eintrag;
            }

            int anzahlGewählt = explorerDialogRegister.SelectedItems.Count;
            object registerObjekt = (anzahlGewählt > 0 ? explorerDialogRegister.SelectedItems[0].Tag : null);
            ProfilEintrag registerEintrag = null;
            if (NavigatorObjekt.PrüfeTyp(registerObjekt, typeof(ProfilEintrag)))
            {
                registerEintrag = (registerObjekt as ProfilEintrag);
                registerObjekt = registerEintrag.Eintrag;
            }

            // Bestimmung der zu setzenden Objektart, Instanzvariable oder Beziehungsvariable sowie des zu setzenden Werts
            if (explorerDialogBaum.Focused)
            {
                // Same targets as in closeKt_Click. fnode becomes the node that receives the new
                // object, and alle_sichtbar tells whether that container is shown.
                if (NavigatorObjekt.PrüfeTyp(targetObject, typeof(TreeNode)) || NavigatorObjekt.PrüfeTyp(targetObject, typeof(Objektart)))
                {
                    if (NavigatorObjekt.PrüfeTyp(targetObject, typeof(TreeNode)))
                    {
                        parentNode = (TreeNode)targetObject;
                        object par_obj = targetNode.Parent.Tag;
                        if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(ProfilEintrag))) par_obj = (par_obj as ProfilEintrag).Eintrag;
                        if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(Objektart)))
                        {
                            objektart = (par_obj as Objektart);
                            // Placeholder below an object type: the object goes under the type
                            // node, and the type is made extensible first, so wasErw below is
                            // true.
                            fnode = targetNode.Parent;
                            anknüpfend = true;
                            alle_sichtbar = Object.Equals((fnode.Tag as ProfilEintrag).Wert, 1);
                            SetzeErweiterbar(objektart, true);
                        }
                        else if (NavigatorObjekt.PrüfeTyp(par_obj, typeof(Eigenschaft)))
                        {
                            // Placeholder below an association: the new object goes under the
                            // association node and belongs to the associated type; extensibility
                            // is not set here.
                            eigenschaft = (Eigenschaft)par_obj;
                            objektart = eigenschaft.GibAssoziation();
                            fnode = targetNode.Parent;
                            if (fnode.Parent != null)
                            {
                                object fo = fnode.Parent.Tag;
                                if (NavigatorObjekt.PrüfeTyp(fo, typeof(ProfilEintrag)))
                                {
                                    ProfilEintrag fp = (fo as ProfilEintrag);
                                    if (Object.Equals(fp.Wert, 1)) alle_sichtbar = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Object type node clicked directly: it is both container and parent, and
                        // its own entry decides visibility.
                        parentNode = targetNode;
                        objektart = (targetObject as Objektart);
                        fnode = targetNode;
                        anknüpfend = true;
                        alle_sichtbar = Object.Equals(pe.Wert, 1);
                        SetzeErweiterbar(objektart, true);
                    }
                }
            }
            else return;


            ProfilGeändert = true;
            if (objektart != null)
            {
                // A fresh instance of the type is filled with generated key values and
                // placeholders, stored, and then shown in every place where the type appears.
                Fachobjekt fo = objektart.GibInstanz();
                string knotenText = objektart.GibName() + ".";

                int undefIndex = 0;
                // knotenText collects the node text: the type name, a dot, then each generated key value
                // appended with no separator, e.g. "X.42undef_0" for an integer key followed by a
                // string key. Properties that are neither key nor long text, or of another type,
                // stay unset.
                foreach (Eigenschaft eig in objektart.GibEigenschaften(true))
                {
                    if (eig.IstKennung())
                    {
                        switch (eig.GibTyp())
                        {
                            case Oklabi_NET.eTyp.Ganzzahl:
                            // Integer keys probe 42, 43, … until no child of fnode has that text.
                            // undefIndex is shared by all keys, so a string key after a probed
                            // integer key starts at the same index. Example: if "X.42" exists, the
                            // value is 43 and a following string key tries "undef_1" first.
                            while (SucheNode(fnode, knotenText + (42 + undefIndex).ToString()))
                            {
                                undefIndex++;
                            }
                            fo.Setze(eig.GibName(), AnyType.Erzeuge(42 + undefIndex));
                            knotenText += (42 + undefIndex).ToString();
                            break;
                            case Oklabi_NET.eTyp.Zeichenfolge:
                            while (SucheNode(fnode, knotenText + "undef_" + undefIndex.ToString()))
                            {
                                undefIndex++;
                            }
                            fo.Setze(eig.GibName(), AnyType.Erzeuge("undef_" + undefIndex.ToString()));
                            knotenText += ("undef_" + undefIndex.ToString());
                            break;
                        }
                    }
                    else if (eig.IstLangtext())
                    {
                        switch (eig.GibTyp())
                        {
                            case Oklabi_NET.eTyp.Ganzzahl:
                            // Long-text properties get fixed placeholders: 0 for integers,
                            // "<undefiniert>" for strings.
                            fo.Setze(eig.GibName(), AnyType.Erzeuge(0));
                            break;
                            case Oklabi_NET.eTyp.Zeichenfolge:
                            fo.Setze(eig.GibName(), AnyType.Erzeuge("<undefiniert>"));
                            break;
                        }
                    }
                }

                // The object is saved under the generated node text before any nodes are made for
                // it.
                SpeichereObjekt(fo, knotenText, true);

                ProfilEintrag p = new ProfilEintrag(fo, EintragArt.Fachobjekt);
                p.Wert = (alle_sichtbar ? 1 : 0);

                // Read after SetzeErweiterbar, so for type targets wasErw is true; it decides
                // below whether placeholder nodes are added again.
                bool wasErw = IstErweiterbar(objektart);
                // fk is selected at the end, so the user lands on the new object.
                TreeNode fk = ErzeugeUnterKnoten(fnode, p, knotenText, !alle_sichtbar, true, true, true);

                // Association case: the placeholder's owner node gets its placeholder back at
                // index 0 if the type is extensible, plus a visible node for the object if
                // missing. Forcing alle_sichtbar true here also makes the nodes created in the
                // loop below visible.
                if (!anknüpfend)
                {
                    if (wasErw && !SucheNode(parentNode, extendText))
                    {
                        ProfilEintrag p2 = new ProfilEintrag(parentNode, EintragArt.KannNeu);
                        TreeNode node2 = parentNode.Nodes.Insert(0, extendText);
                        node2.Tag = p2;
                    }
                    if (!SucheNode(parentNode, knotenText))
                    {
                        p = new ProfilEintrag(fo, EintragArt.Fachobjekt);
                        p.Wert = 1;
                        alle_sichtbar = true;
                        ErzeugeUnterKnoten(parentNode, p, knotenText, !alle_sichtbar, true, true, true);
                    }
                }

                // Every node of the type rebuilds its next level and regains the placeholder at
                // index 0 when the type is extensible. Nodes whose entry is a property and that
                // lack the new object also get a node for it.
                ArrayList objektartKnoten = GibObjektartKnoten(objektart, true, false, "", true);
                foreach (TreeNode t_i in objektartKnoten)
                {
                    ErstelleNächsteEbene(1, t_i);

                    if(wasErw && !SucheNode(t_i, extendText))
                    {
                        ProfilEintrag pep = new ProfilEintrag(parentNode, EintragArt.KannNeu);
                        TreeNode node2 = t_i.Nodes.Insert(0, extendText);
                        node2.Tag = pep;
                    }

                    if (!SucheNode(t_i, knotenText))
                    {
                        object child_obj = t_i.Tag;
                        ProfilEintrag child = null;
                        if (NavigatorObjekt.PrüfeTyp(child_obj, typeof(ProfilEintrag)))
                        {
                            child = (child_obj as ProfilEintrag);
                            child_obj = child.Eintrag;
                        }
                        if (NavigatorObjekt.PrüfeTyp(child_obj, typeof(Eigenschaft)))
                        {
                            p = new ProfilEintrag(fo, EintragArt.Fachobjekt);
                            p.Wert = (alle_sichtbar ? 1 : 0);
                            ErzeugeUnterKnoten(t_i, p, knotenText, !alle_sichtbar, true, true, true);
                        }
                    }
                }
                explorerDialogBaum.SelectedNode = fk;
            }
        }

        // Fügt dem editierten Profil ein Koordinatenreferenzsystem hinzu
        public static void srs_Add(object sender, EventArgs e)
        {
            // Static so that menu items can be wired to it directly; it works on the single
            // navigator instance and does nothing if there is none.
            Navigator instance = Navigator.GibNavigator;
            if (instance == null) return;

            eKoordRefSys srs = eKoordRefSys.egalbzw;
            // The system comes from the menu item's tag. egalbzw is the default and means nothing
            // was chosen, so the method returns.
            if (sender is ToolStripMenuItem && NavigatorObjekt.PrüfeTyp((sender as ToolStripMenuItem).Tag, typeof(eKoordRefSys)))
                srs = (eKoordRefSys)(sender as ToolStripMenuItem).Tag;

            if (srs == eKoordRefSys.egalbzw) return;

            TreeNode srsnode = null;
            // Finds the root node labelled "Koordinatenreferenzsystem", returning early if the
            // chosen system is already one of its children. The loop ends after the first such
            // root.
            foreach (TreeNode tn in instance.explorerDialogBaum.Nodes)
            {
                if (tn.Text == "Koordinatenreferenzsystem")
                {
                    srsnode = tn;
                    foreach (TreeNode tn2 in tn.Nodes)
                    {
                        if (NavigatorObjekt.PrüfeTyp(tn2.Tag, typeof(ProfilEintrag)))
                        {
                            ProfilEintrag p = (ProfilEintrag)(tn2.Tag);
                            if (NavigatorObjekt.PrüfeTyp(p.Eintrag, typeof(eKoordRefSys)))
                            {
                                eKoordRefSys srs_this = (eKoordRefSys)(p.Eintrag);
                                if (srs_this == srs) return;
                            }
                        }
                    }
                }
                if (srsnode != null)
                    break;
            }
            if (srsnode == null) return;

            // Sets the field directly instead of the ProfilGeändert property used by the other
            // handlers.
            instance.profilGeändert = true;
            if (NavigatorObjekt.PrüfeTyp(srsnode.Tag, typeof(ProfilEintrag)))
            {
                ProfilEintrag pa = (ProfilEintrag)(srsnode.Tag);
                // The root's entry holds the ArrayList of allowed systems; the system is added at
                // most once.
                if (NavigatorObjekt.PrüfeTyp(pa.Eintrag, typeof(ArrayList)) && pa.Typ == EintragArt.KoordRefSys)
                {
                    ArrayList allowed_Srs = (ArrayList)pa.Eintrag;
                    if (!allowed_Srs.Contains(srs))
                        allowed_Srs.Add(srs);
                }
            }

            // A child node is added only when these system nodes are being shown; its text is the
            // display text that Umgebung.GibTextZuWert gives for the enumeration value.
            if (instance.bShowSrsFbvNodes)
            {
                string srstext = Umgebung.GibTextZuWert(eAufzaehlungen.eKoordRefSys, (int)srs);
                TreeNode tn = new TreeNode(srstext);
                tn.Tag = new ProfilEintrag(srs, EintragArt.KoordRefSys);
                srsnode.Nodes.Add(tn);
            }

            instance.FrischeRegisterAuf(srsnode);
        }
    }
}
