/*
 * Handles the Navigator's context-menu and selection events for a profile and its data. It removes
 * coordinate reference systems or Fachbedeutung versions from the ArrayList held in a parent
 * node's ProfilEintrag, and adds versions to that list. It marks and unmarks objects, and expands
 * enumerable node tags when the tree or the register selection changes. It also creates new point,
 * line and relation Fachobjekte in a Datenbestand, choosing the geometry form by the model's major
 * version. The handlers share the tree explorerDialogBaum, the list explorerDialogRegister, the
 * profilGeändert flag, the markiertItems table and the version field. Most handlers finish by
 * removing a tree node, refreshing the register through FrischeRegisterAuf, or opening the new
 * object with Öffne.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using Oklabi_NET;
using Oklabi_NET_Forms;
using Version = Oklabi_NET.Version;

namespace OKSTRAWerkzeug
{
    public partial class Navigator : ExplorerDialog
    {
        #region Methoden ==================================================================

        #region Eventhandler --------------------------------------------------------------

        /// <summary>
        /// Removes the selected coordinate reference systems from the list owned by the parent
        /// profile entry. With tree focus, only the selected node counts and its parent node owns
        /// the list. Otherwise every selected register item counts, and the selected tree node is
        /// the owner. Values are collected first and removed afterwards.
        /// </summary>
        private void srs_Remove(object sender, EventArgs e)
        {
            // Only clicks from a menu item are handled; any other sender leaves the profile
            // unchanged.
            if (!NavigatorObjekt.PrüfeTyp(sender, typeof(ToolStripMenuItem)))
                return;

            TreeNode node = explorerDialogBaum.SelectedNode;
            // parent starts as the selected node because in register mode the list view shows that
            // node's children, so that node holds the list to edit.
            TreeNode parent = node;
            eKoordRefSys srs = 0;
            ArrayList tmpSrsList = new ArrayList();
            bool bReturn = false;

            if (explorerDialogBaum.Focused)
            {
                if (NavigatorObjekt.PrüfeTyp(node.Tag, typeof(ProfilEintrag)))
                {
                    ProfilEintrag profilEintrag = (ProfilEintrag)node.Tag;

                    if (profilEintrag.Typ == EintragArt.KoordRefSys &&
                        NavigatorObjekt.PrüfeTyp(profilEintrag.Eintrag, typeof(eKoordRefSys)))
                    {
                        srs = (eKoordRefSys)profilEintrag.Eintrag;

                        tmpSrsList.Add(srs);
                    }
                }

                // In tree mode the selected node is the entry itself, so the list lives one level
                // up.
                parent = node.Parent;
                // bReturn records tree mode: later the node itself is detached instead of the
                // register being rebuilt.
                bReturn = true;
            }
            else
            {
                foreach (ListViewItem listViewNode in explorerDialogRegister.SelectedItems)
                {
                    if (NavigatorObjekt.PrüfeTyp(listViewNode.Tag, typeof(ProfilEintrag)))
                    {
                        ProfilEintrag profilEintrag = (ProfilEintrag)listViewNode.Tag;

                        if (profilEintrag.Typ == EintragArt.KoordRefSys &&
                            NavigatorObjekt.PrüfeTyp(profilEintrag.Eintrag, typeof(eKoordRefSys)))
                        {
                            srs = (eKoordRefSys)profilEintrag.Eintrag;

                            tmpSrsList.Add(srs);
                        }
                    }
                }
            }

            if (NavigatorObjekt.PrüfeTyp(parent.Tag, typeof(ProfilEintrag)))
            {
                ProfilEintrag pEintrag = (ProfilEintrag)parent.Tag;

                if (NavigatorObjekt.PrüfeTyp(pEintrag.Eintrag, typeof(ArrayList)) &&
                    pEintrag.Typ == EintragArt.KoordRefSys)
                {
                    ArrayList srsList = pEintrag.Eintrag as ArrayList;

                    // Remove drops only the first match, so the while loop repeats until no copy
                    // is left; for a list [A, B, A], removing A takes two passes and leaves [B].
                    foreach (eKoordRefSys s in tmpSrsList)
                    {
                        while (srsList.Contains(s))
                        {
                            srsList.Remove(s);
                        }
                    }
                }
            }

            // The profile is flagged as changed even when nothing matched.
            profilGeändert = true;

            if (bReturn)
            {
                // The parent is selected before the child is detached, so the selection moves to
                // the list owner rather than staying on the node being removed.
                explorerDialogBaum.SelectedNode = parent;
                parent.Nodes.Remove(node);
            }
            else
                FrischeRegisterAuf(parent);
        }

        /// <summary>
        /// Static handler that adds the FblVersion carried in the menu item's Tag to the profile.
        /// It works on the current Navigator from GibNavigator. Versions count as equal when main
        /// version, sub version and Bundesland all match, so separate FblVersion objects with equal
        /// values are treated as duplicates.
        /// </summary>
        public static void fbv_Add(object sender, EventArgs e)
        {
            Navigator nav = GibNavigator;
            if (nav == null)
                return;

            FblVersion version = null;

            // A sender that is not a menu item, or a Tag of another type, leaves version null and
            // ends the handler.
            if (sender is ToolStripMenuItem &&
                NavigatorObjekt.PrüfeTyp((sender as ToolStripMenuItem).Tag, typeof(FblVersion)))
                version = (FblVersion)(sender as ToolStripMenuItem).Tag;

            if (version == null)
                return;

            // feststellen, ob sie bereits vorhanden ist...
            TreeNode fbvNode = null;

            // Only root nodes are searched, and the first one titled "Fachbedeutungen" is used.
            foreach (TreeNode node in nav.explorerDialogBaum.Nodes)
            {
                if (node.Text == "Fachbedeutungen")
                {
                    fbvNode = node;

                    int hvsn = version.GibHauptversion();
                    int uvsn = version.GibUnterversion();
                    string bundesland = version.GibBundesland();

                    // vorhandenen Eintrag und Node auslesen...
                    foreach (TreeNode fbNode in node.Nodes)
                        if (NavigatorObjekt.PrüfeTyp(fbNode.Tag, typeof(ProfilEintrag)))
                        {
                            ProfilEintrag profilEintrag = (ProfilEintrag)fbNode.Tag;

                            if (NavigatorObjekt.PrüfeTyp(profilEintrag.Eintrag, typeof(FblVersion)))
                            {
                                FblVersion fbv = (FblVersion)profilEintrag.Eintrag;

                                // If a visible child node already shows an equal version, nothing
                                // is changed and the change flag is not set.
                                if (fbv.GibHauptversion() == hvsn &&
                                    fbv.GibUnterversion() == uvsn &&
                                    fbv.GibBundesland() == bundesland)
                                    return;
                            }
                        }
                    break;
                }

                if (fbvNode != null)
                    break;
            }

            // Without a "Fachbedeutungen" root node, the handler ends without marking the profile
            // as changed.
            if (fbvNode == null)
                return;

            // The flag is set before the list is checked, so it is raised even when the list
            // already contains an equal version.
            nav.profilGeändert = true;

            // Eintrag anfügen...
            if (NavigatorObjekt.PrüfeTyp(fbvNode.Tag, typeof(ProfilEintrag)))
            {
                ProfilEintrag fbvEintrag = (ProfilEintrag)fbvNode.Tag;

                if (NavigatorObjekt.PrüfeTyp(fbvEintrag.Eintrag, typeof(ArrayList)) &&
                    fbvEintrag.Typ == EintragArt.FblVersion)
                {
                    ArrayList versionList = (ArrayList)(fbvEintrag.Eintrag);

                    int hvsn = version.GibHauptversion();
                    int uvsn = version.GibUnterversion();
                    string bundesland = version.GibBundesland();

                    // The list is checked on its own because it can hold versions that have no
                    // node, since nodes are only created when bShowSrsFbvNodes is set; for
                    // example, a listed 1.2/"NW" blocks adding another 1.2/"NW".
                    IEnumerator fbvEnum = versionList.GetEnumerator();
                    bool hinzufügen = true;

                    while (fbvEnum.MoveNext())
                    {
                        FblVersion fbl = (FblVersion)fbvEnum.Current;

                        if (fbl.GibHauptversion() == hvsn &&
                            fbl.GibUnterversion() == uvsn &&
                            fbl.GibBundesland() == bundesland)
                        {
                            hinzufügen = false;
                            break;
                        }
                    }

                    if (hinzufügen)
                        versionList.Add(version);
                }
            }

            // Eintrag sichtbar machen, wenn es erlaubt ist...
            if (nav.bShowSrsFbvNodes)
            {
                string fbvName = version.GibText();
                TreeNode fbvNode1 = new TreeNode(fbvName);
                fbvNode1.Tag = new ProfilEintrag(version, EintragArt.FblVersion);
                fbvNode.Nodes.Add(fbvNode1);
            }

            nav.FrischeRegisterAuf(fbvNode);
        }

        /// <summary>
        /// Removes the selected Fachbedeutung versions from the parent entry's list. Selection
        /// handling follows srs_Remove. Entries are matched by main version, sub version and
        /// Bundesland instead of by identity, and every list entry with equal values is removed.
        /// </summary>
        private void fbv_Remove(object sender, EventArgs e)
        {
            if (!NavigatorObjekt.PrüfeTyp(sender, typeof(ToolStripMenuItem)))
                return;

            TreeNode node = explorerDialogBaum.SelectedNode;
            TreeNode parent = node;
            FblVersion version = null;
            ArrayList tmpVersionList = new ArrayList();
            bool bReturn = false;

            if (explorerDialogBaum.Focused)
            {
                if (NavigatorObjekt.PrüfeTyp(node.Tag, typeof(ProfilEintrag)))
                {
                    ProfilEintrag profilEintrag = (ProfilEintrag)node.Tag;

                    if (profilEintrag.Typ == EintragArt.FblVersion &&
                        NavigatorObjekt.PrüfeTyp(profilEintrag.Eintrag, typeof(FblVersion)))
                    {
                        version = (FblVersion)profilEintrag.Eintrag;

                        tmpVersionList.Add(version);
                    }
                }

                parent = node.Parent;
                bReturn = true;
            }
            else
            {
                foreach (ListViewItem listViewNode in explorerDialogRegister.SelectedItems)
                {
                    if (NavigatorObjekt.PrüfeTyp(listViewNode.Tag, typeof(ProfilEintrag)))
                    {
                        ProfilEintrag profilEintrag = (ProfilEintrag)listViewNode.Tag;

                        if (profilEintrag.Typ == EintragArt.FblVersion &&
                            NavigatorObjekt.PrüfeTyp(profilEintrag.Eintrag, typeof(FblVersion)))
                        {
                            version = (FblVersion)profilEintrag.Eintrag;

                            tmpVersionList.Add(version);
                        }
                    }
                }
            }

            // For each selected version, the owner's list is scanned again and all value-equal
            // entries are gathered.
            foreach (FblVersion v in tmpVersionList)
            {
                int hvsn = v.GibHauptversion();
                int uvsn = v.GibUnterversion();
                string bundesland = v.GibBundesland();
                // Matches go into a separate list first, because changing an ArrayList while its
                // enumerator is in use makes the next MoveNext throw.
                ArrayList removeList = new ArrayList();

                if (NavigatorObjekt.PrüfeTyp(parent.Tag, typeof(ProfilEintrag)))
                {
                    ProfilEintrag pEintrag = (ProfilEintrag)parent.Tag;

                    if (NavigatorObjekt.PrüfeTyp(pEintrag.Eintrag, typeof(ArrayList)) &&
                        pEintrag.Typ == EintragArt.FblVersion)
                    {
                        ArrayList versionList = pEintrag.Eintrag as ArrayList;

                        IEnumerator e1 = versionList.GetEnumerator();

                        while (e1.MoveNext())
                        {
                            FblVersion v1 = (FblVersion)e1.Current;

                            if (v1.GibHauptversion() == hvsn &&
                                v1.GibUnterversion() == uvsn &&
                                v1.GibBundesland() == bundesland)
                                removeList.Add(v1);
                        }

                        // The same enumerator variable is reused to walk the gathered matches and
                        // remove them one by one.
                        e1 = removeList.GetEnumerator();

                        while (e1.MoveNext())
                            versionList.Remove(e1.Current);
                    }
                }
            }

            profilGeändert = true;

            // As in srs_Remove, tree mode selects the owner and detaches the node, while register
            // mode only refreshes.
            if (bReturn)
            {
                explorerDialogBaum.SelectedNode = parent;
                parent.Nodes.Remove(node);
            }
            else
                FrischeRegisterAuf(parent);
        }

        #endregion ~ Eventhandler ---------------------------------------------------------

        /// <summary>
        /// Writes the marking count to the second status field. With no table or an empty table it
        /// shows the release version text from Umgebung. One object gives the singular text, and
        /// three give "3 Fachobjekte markiert...".
        /// </summary>
        private void meldeStatus()
        {
            if (markiertItems == null ||
                markiertItems.Count == 0)
                ZeigeStatustext2(Umgebung.GibOKLABIReleaseVersionURL());
            else if (markiertItems.Count == 1)
                ZeigeStatustext2("1 Fachobjekt markiert...");
            else
                ZeigeStatustext2(markiertItems.Count.ToString() + " Fachobjekte markiert...");
        }

        #endregion ~ Methoden =============================================================

        #region Eventhandler ==============================================================

        /// <summary>
        /// Marks or unmarks targetObject depending on whether the menu text starts with "Markiere"
        /// or "Entferne". Nothing changes when targetObject is null, but the status text is
        /// refreshed in every case.
        /// </summary>
        private void markiere_Click(object sender, EventArgs e)
        {
            if (targetObject != null)
                if (((ToolStripMenuItem)sender).Text.StartsWith("Markiere"))
                {
                    // The table is created on the first mark; targetObject is the key and
                    // targetNode the value.
                    if (markiertItems == null)
                        markiertItems = new Hashtable();

                    markiertItems.Add(targetObject, targetNode);

                    // A marked node is shown with a light blue background, and unmarking restores
                    // the window color.
                    if (targetNode != null)
                        targetNode.BackColor = Color.LightBlue;
                }
                else if (((ToolStripMenuItem)sender).Text.StartsWith("Entferne"))
                {
                    // ContainsKey is checked first, so unmarking an object that was never marked
                    // only resets the color.
                    if (markiertItems != null && markiertItems.ContainsKey(targetObject))
                        markiertItems.Remove(targetObject);

                    if (targetNode != null)
                        targetNode.BackColor = SystemColors.Window;
                }

            meldeStatus();
        }

        // Knoten
        private void NavigatorBaumAfterSelect(object sender, TreeViewEventArgs e)
        {
            // The base handler runs first, so the common selection behaviour is in place before
            // any expansion happens.
            ExplorerDialogBaumAfterSelect(sender, e);

            TreeNode node = explorerDialogBaum.SelectedNode;
            object item = node.Tag;
            ProfilEintrag profilEintrag = null;

            // Prüfung, ob es sich um einen Profileintrag handelt...
            if (NavigatorObjekt.PrüfeTyp(item, typeof(ProfilEintrag)))
            {
                profilEintrag = item as ProfilEintrag;
                item = profilEintrag.Eintrag;
            }

            // Fachobjekt -> nichts tun
            if (NavigatorObjekt.PrüfeTyp(item, typeof(Fachobjekt)))
            {
            }
            // Eigenschaft -> nichts tun
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(Eigenschaft)))
            {
            }
            // Liste -> nichts tun
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(SortedList)))
            {
            }
            // Objektart -> nichts tun
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(Objektart)))
            {
            }
            // Lage -> nichts tun
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(Koordinate)))
            {
            }
            // String: Attributwert, nichts tun
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(String)))
            {
            }
            // Featureliste (z.B. Linienelement) => nix zu tun...
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(ArrayList)))
            {
            }
            // Fachbedeutungsversion 
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(FblVersion)))
            {
            }
            // Koord.refsystem
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(eKoordRefSys)))
            {
            }
            // Profileintrags-Configureintrag
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(Profil)))
            {
            }
            else if (NavigatorObjekt.PrüfeTyp(item, typeof(TreeNode)))
            {
            }
            // otherwise, try...
            else
                try
                {
                    IEnumerator enumerator = (IEnumerator)item;
                    // Prüfung, ob es sich um einen OKSTRA- Parameter des Werkzeugs handelt...
                    bool willOKSTRAParam = (tool != null ? tool.ZeigeRekursive : true);

                    if (node.Parent != null)
                    {
                        // For non-root nodes the children are enumerated in place; when
                        // EnumeriereKnoten returns true, the base handler runs again so the
                        // register reflects the new state.
                        if (EnumeriereKnoten(enumerator, node, 0, willOKSTRAParam, true, false, true))
                            ExplorerDialogBaumAfterSelect(sender, e);
                    }
                    else
                    {
                        // A root node is rebuilt through InitialisiereDarstellung, which may
                        // return another node or null; the register is refreshed only for a
                        // non-null result.
                        node = InitialisiereDarstellung(null, node, enumerator);

                        if (node != null)
                            FrischeRegisterAuf(node);
                    }
                }
                catch (InvalidCastException ex1)
                { string s = ex1.Message; }
        }

        // Register
        // Das ist ein Klon von der Prozedur NavigatorBaumAfterSelect
        private void NavigatorRegisterSelectedIndexChanged(object sender, EventArgs e)
        {
            TreeNode node = explorerDialogBaum.SelectedNode;
            bool willOKSTRAParam = false;

            // Prüfung, ob es ein OKSTRA- Parameter des Werkzeugs ist...
            // Fall 1: Knoten ist Fachobjekt des OKSTRA- Parameterblocks...
            if (node != null &&
                node.Parent != null &&
                TesteAufObjektart(node.Parent))
            {
                willOKSTRAParam = true;
            }

            int cnt = explorerDialogRegister.SelectedItems.Count;
            object item;
            ProfilEintrag profilEintrag = null;
            
            if (cnt == 1)
            {
                // Only the first selected item is examined.
                item = explorerDialogRegister.SelectedItems[0].Tag;

                // Prüfung, ob es sich um einen Profileintrag handelt...
                if (NavigatorObjekt.PrüfeTyp(item, typeof(ProfilEintrag)))
                {
                    profilEintrag = item as ProfilEintrag;
                    item = profilEintrag.Eintrag;
                    // Fall 2: Attribut ist Fachobjekt eines OKSTRA- Parameterblocks...
                    willOKSTRAParam = true;
                }

                // Fachobjekt
                if (NavigatorObjekt.PrüfeTyp(item, typeof(Fachobjekt)))
                {
                }
                // Eigenschaft -> nichts tun
                else if (NavigatorObjekt.PrüfeTyp(item, typeof(Eigenschaft)) ||
                         // Listenkonstante -> nichts tun...
                         NavigatorObjekt.PrüfeTyp(item, typeof(StatusListe)) ||
                         // Fachbedeutungsversion
                         NavigatorObjekt.PrüfeTyp(item, typeof(FblVersion)) ||
                         // Koord.refsystem
                         NavigatorObjekt.PrüfeTyp(item, typeof(eKoordRefSys)) ||
                         // Profileintrags-Configureintrag (profil.cfg o.ä.)...
                         NavigatorObjekt.PrüfeTyp(item, typeof(Profil)))
                {
                }
                // otherwise, try...
                else
                    try
                    {
                        // Tags that are not enumerators raise InvalidCastException, which is
                        // caught, so such items add nothing.
                        IEnumerator enumerator = (IEnumerator)item;

                        EnumeriereItem(node.ForeColor,
                                       enumerator,
                                       explorerDialogRegister.Items, 
                                       true,
                                       true,
                                       false,
                                       willOKSTRAParam);
                    }
                    catch (InvalidCastException ex1)
                    { string str = ex1.Message; }
            }
            else if (cnt > 1)
            {
                // With several items selected, still only the first item's tag is used. Fewer
                // types are skipped here than in the single-item branch: StatusListe and Profil
                // values fall through to the enumerator attempt.
                item = explorerDialogRegister.SelectedItems[0].Tag;

                // Prüfung, ob es sich um einen Profileintrag handelt...
                if (NavigatorObjekt.PrüfeTyp(item, typeof(ProfilEintrag)))
                {
                    profilEintrag = item as ProfilEintrag;
                    item = profilEintrag.Eintrag;
                    // Fall 2: Attribut ist Fachobjekt eines OKSTRA- Parameterblocks...
                    willOKSTRAParam = true;
                }

                if (NavigatorObjekt.PrüfeTyp(item, typeof(Fachobjekt)))
                {
                }
                // Eigenschaft -> nichts tun
                else if (NavigatorObjekt.PrüfeTyp(item, typeof(Eigenschaft)) ||
                         // Fachbedeutungsversion
                         NavigatorObjekt.PrüfeTyp(item, typeof(FblVersion)) ||
                         // Koord.refsystem
                         NavigatorObjekt.PrüfeTyp(item, typeof(eKoordRefSys)))
                {
                }
                // otherwise, try...
                else
                    try
                    {
                        IEnumerator enumerator = (IEnumerator)item;

                        EnumeriereItem(node.ForeColor,
                                       enumerator,
                                       explorerDialogRegister.Items, 
                                       true,
                                       true,
                                       false,
                                       willOKSTRAParam);
                    }
                    catch (InvalidCastException ex1)
                    { string str = ex1.Message; }
            }
        }

        #region Erzeugung eines neuen Fachobjekts

        #region Methode

        /// <summary>
        /// Picks the data set new objects go into, in order of precedence. First comes the set of
        /// the first root node's Fachobjekt, then the tool's Bestand, then the standard set for the
        /// version field. If none applies, it returns null. The first branch casts the root Tag to
        /// Fachobjekt.
        /// </summary>
        private Datenbestand GibDatenbestand()
        {
            if (explorerDialogBaum.Nodes.Count > 0)
            {	// Bestand soll aus einem (beliebigen) Fachobjekt ermittelt werden 
                // (ist der Fall, wenn der Komponentenfinder/die Navigatoransicht mit bereits eingelesenen Stammdaten geöffnet wurde)
                Fachobjekt o = (Fachobjekt)explorerDialogBaum.Nodes[0].Tag;
                return o.GibDatenbestand();
            }
            else if (tool.Bestand != null)
                return tool.Bestand;
            else if (version != null)
                return Datenbestand.GibStandardbestand(version);
            return null;
        }

        /// <summary>
        /// Menu handler for a point-type entry built by neuerPunktPopup; the item's Tag holds the
        /// Objektart name. Any error is shown as a warning instead of being passed on.
        /// </summary>
        private void NeuerPunkt(object sender, EventArgs e)
        {
            try
            {
                if (sender is ToolStripMenuItem)
                {
                    string name = (string)(sender as ToolStripMenuItem).Tag;
                    Datenbestand bestand = GibDatenbestand();

                    ErzeugePunkt(name, bestand, null);
                }
            }
            catch (Exception ex)
            {
                // An Ausnahme supplies its own message text; other exceptions use Message.
                string msg = (NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message);
                Fehlermeldung.Warnung("Fehler bei Erzeugung eine neuen Punktes:\n" + msg);
            }
        }

        /// <summary>
        /// Asks for a coordinate in a modal dialog and gives a point object its location. With fObj
        /// null, a new object of the named type is added to bestand; otherwise the given object
        /// gets the geometry, as NeueRelation does. Only OKSTRA data sets are handled.
        /// </summary>
        private void ErzeugePunkt(string name, Datenbestand bestand, Fachobjekt fObj)
        {
            KoordinatenEingabe dlg = new KoordinatenEingabe(name, false);
            // The dialog is modal, so Validiere and Lage are read only after it closes.
            dlg.ShowDialog(this);

            if (bestand != null &&
                dlg.Validiere())
            {
                Koordinate lage = dlg.Lage;
                Version vsn = bestand.GibVersion();

                if (vsn.GibFachdatenmodell().GibName() != "OKSTRA")
                    return;

                // Objektart.Gib may return null for an unknown name, in which case nothing is
                // created.
                Objektart o = Objektart.Gib(name, vsn);

                if (o != null)
                {
                    try
                    {
                        // Major version 1 counts as the old model and builds linked objects; from
                        // 2 on a geometry value is set directly.
                        bool altesModell = vsn.GibHauptversion() < 2;

                        // The object is created before the geometry is built, so it exists even if
                        // the dialog gave no location.
                        Fachobjekt f = (fObj == null ? bestand.FuegeHinzu(o) : fObj);

                        if (lage != null)
                        {
                            // Punkt-Objekt neu erzeugen...
                            if (altesModell)
                            {
                                // Old model: the object points through dargestellt_von_Punkt to a
                                // new Punkt, and that Punkt points through hat_Lage to a
                                // direct_position holding the coordinates.
                                Fachobjekt p = bestand.FuegeHinzu(Objektart.Gib("Punkt", vsn));

                                f.Setze("dargestellt_von_Punkt", AnyType.Erzeuge(p));

                                Fachobjekt l = bestand.FuegeHinzu(Objektart.Gib("direct_position", vsn));
                                // The coordinate value is created from a double with true as
                                // second argument, then filled so that X sits at index 0 and Y at
                                // index 1.
                                AnyType xy = AnyType.Erzeuge(((double)0), true);

                                xy.FuegeHinzuBei<double>(lage.X(), 0);
                                xy.FuegeHinzuBei<double>(lage.Y(), 1);

                                l.Setze("Koordinate", xy);

                                p.Setze("hat_Lage", AnyType.Erzeuge(l));
                            }
							else
							{
								GeoPunkt geo = GeoPunkt.Erzeuge(lage);
								AnyType geo1 = AnyType.Erzeuge(geo);
								
								f.Setze("Punktgeometrie", geo1);
							}
                        }

                        // The object is opened for display whether or not a location was set.
                        Öffne(true, f);
                    }
                    catch (Exception ex1)
                    {
                        string msg = (NavigatorObjekt.PrüfeTyp(ex1, typeof(Ausnahme)) ? (ex1 as Ausnahme).GibMeldungstext() : ex1.Message);
                        Fehlermeldung.Warnung("Fehler bei Erzeugung eine neuen Punktes:\n" + msg);
                    }
                }
            }
        }
        
        /// <summary>
        /// Creates a line-type object from a coordinate sequence entered in the dialog. The data
        /// set and the OKSTRA model are checked before the dialog opens. The old model builds
        /// straight line elements combined into a Linie object, and the new model builds one
        /// GeoLinie. Any error is reported as a warning.
        /// </summary>
        private void NeueLinie(object sender, EventArgs e)
        {
            try
            {
                if (sender is ToolStripMenuItem)
                {
                    string name = (string)(sender as ToolStripMenuItem).Tag;
                    Datenbestand bestand = GibDatenbestand();

                    if (bestand == null)
                        return;
					
					Version vsn = bestand.GibVersion();
					
					if (vsn.GibFachdatenmodell().GibName() != "OKSTRA")
						return;

                    // The true argument opens the dialog in line mode, which supplies Verlauf
                    // instead of a single Lage.
                    KoordinatenEingabe dlg = new KoordinatenEingabe(name, true);
                    dlg.ShowDialog(this);

                    if (bestand != null &&
                        dlg.Validiere())
                    {
                        ArrayList verlauf = dlg.Verlauf;

                        Objektart o = Objektart.Gib(name,vsn);

                        if (o != null)
                        {
                            bool altesModell = vsn.GibHauptversion() < 2;

                            try
                            {
                                Fachobjekt f = bestand.FuegeHinzu(o);
                                double lastX = 0;
                                double lastY = 0;
                                bool first = true;
                                AnyType res = null;
								GeoLinie geol = null;

                                // The first coordinate only sets the start. Each later one closes
                                // a segment from the previous point, so P0, P1, P2 give the
                                // elements P0–P1 and P1–P2.
                                foreach (Koordinate lage in verlauf)
                                {
                                    if (first)
                                    {	// Anfangskoordinate und Liste anlegen
                                        lastX = lage.X();
                                        lastY = lage.Y();
                                        first = false;
										
										// In the new model, the GeoLinie is started from the first
										// point, and later points are appended to it.
										if(!altesModell)
										{
											GeoPunkt geo = GeoPunkt.Erzeuge(lage);
											geol = GeoLinie.Erzeuge(geo);
										}
                                    }
                                    else
                                    {	// Linienelement erzeugen
                                        double newX = lage.X();
                                        double newY = lage.Y();

                                        if (altesModell)
                                        {
                                            Fachobjekt le = ErzeugeGeradesLinienelement(bestand, lastX, lastY, newX, newY);
                                            lastX = newX;
                                            lastY = newY;

                                            // The first element creates the list value, and later
                                            // ones are appended to it.
                                            if (res == null)
                                                res = AnyType.Erzeuge(le, true);
                                            else
                                                res.FuegeHinzu<Fachobjekt>(le);
                                        }
                                        else
                                        {
											GeoPunkt geo = GeoPunkt.Erzeuge(lage);
											
											geol.FuegeHinzu(geo);
                                        }
                                    }
                                }

                                // res is set only in the old model when at least two points were
                                // entered. With a single point, the old model leaves the object
                                // without line geometry.
                                if (res != null)
                                {
                                    // UKP: Linie erzeugen
                                    if (altesModell)
                                    {
                                        Fachobjekt l = bestand.FuegeHinzu(Objektart.Gib("Linie", vsn));

                                        // The element list is attached to the new Linie and then
                                        // released; the variable is reused to hold a reference to
                                        // the Linie for dargestellt_von_Linie.
                                        l.Setze("besteht_aus_Linienelementen", res);
                                        res.Vernichte();

                                        res = AnyType.Erzeuge(l);

                                        f.Setze("dargestellt_von_Linie", res);
                                    }
                                }
 								else if(!altesModell)
								{
                                    res = AnyType.Erzeuge(geol);
									
                                    f.Setze("Liniengeometrie", res);
								}
                                Öffne(true, f);
                            }
                            catch (Exception ex1)
                            {
                                string msg = (NavigatorObjekt.PrüfeTyp(ex1, typeof(Ausnahme)) ? (ex1 as Ausnahme).GibMeldungstext() : ex1.Message);
                                Fehlermeldung.Warnung("Fehler bei Objekterzeugung:\n" + msg);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = (NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message);
                Fehlermeldung.Warnung("Fehler bei Erzeugung einer neuen Linie:\n" + msg);
            }
        }

        /// <summary>
        /// Links an object into a relation property of the owning object. A string Tag names an
        /// Objektart to create as a new object. A Fachobjekt Tag is an existing object, reached one
        /// submenu deeper. Afterwards, the tree child for the relation under the selected node is
        /// updated and the register is refreshed.
        /// </summary>
        private void NeueRelation(object sender, EventArgs e)
        {
            try
            {
                if (sender is ToolStripMenuItem)
                {
                    if (NavigatorObjekt.PrüfeTyp((sender as ToolStripMenuItem).Tag, typeof(string)))
                    {
                        string name = (string)(sender as ToolStripMenuItem).Tag;
                        // The type is looked up in the version field, not in the version of the
                        // owner's data set.
                        Objektart o = Objektart.Gib(name, version);

                        if (o != null)
                        {
                            // The parent menu item's Tag holds the owning object at index 0 and
                            // the relation property at index 1.
                            object[] info = (object[])(sender as ToolStripMenuItem).OwnerItem.Tag;

                            if (info != null)
                            {
                                Fachobjekt f = (Fachobjekt)info[0];
                                Datenbestand b = f.GibDatenbestand();
                                Fachobjekt nf = b.FuegeHinzu(o);
                                Eigenschaft at = (Eigenschaft)info[1];
                                AnyType newValue = AnyType.Erzeuge(nf);

                                f.FuegeHinzu(at.GibName(), newValue);

                                // zu aktualisierenden Knoten suchen...
                                TreeNode nd = explorerDialogBaum.SelectedNode;

                                // The tree is updated only when the selected node shows the owner.
                                // The child to update is found by matching its text to the first
                                // selected register item.
                                if (nd != null && Object.Equals(nd.Tag, f))
                                {
                                    foreach (TreeNode node in nd.Nodes)
                                        // Knoten gefunden...
                                        if (Object.Equals(node.Text, explorerDialogRegister.SelectedItems[0].Text))
                                        {
                                            TreeNode main = node;

                                            // A child with no sub nodes yet gets its whole level
                                            // built. Otherwise only one sub node for the new
                                            // object is appended.
                                            if (main.Nodes.Count == 0)
                                                ErstelleNächsteEbene(0, main);
                                            else
                                            {
                                                TypeFilter f1 = new TypeFilter(PluginFinder.InterfaceFilter);
                                                // Whether the type of the last child's Tag yields
                                                // any interface through PluginFinder.InterfaceFilter
                                                // with IEnumerator as criterion decides the fifth
                                                // argument passed to ErzeugeUnterKnoten.
                                                Type[] findList = main.LastNode.Tag.GetType().FindInterfaces(f1, typeof(IEnumerator));

                                                ErzeugeUnterKnoten(main, nf, GibKnotenId(nf), false, findList == null || findList.Length == 0, false);
                                            }
                                            break;
                                        }
                                }

                                FrischeRegisterAuf(nd);

                                ArrayList artList = new ArrayList(1);

                                // ObjektartListe aufbauen
                                artList.Add(Objektart.Gib("Punktobjekt_Modell", version));

                                // A new object whose type passes a filter for Punktobjekt_Modell
                                // is handed to ErzeugePunkt, so the user can give it a location
                                // right away.
                                if (nf.HatTyp(Objektartfilter.Erzeuge(artList)))
                                {
                                    ErzeugePunkt(name, b, nf);
                                }
                                else
                                {
                                    artList.Clear();
                                    artList.Add(Objektart.Gib("Linienobjekt_Modell", version));

                                    // Line-type objects get no extra step here.
                                    if (nf.HatTyp(Objektartfilter.Erzeuge(artList)))
                                    {
                                        // keine Zusatzaktionen...
                                    }
                                }
                            }
                        }
                    }
                    else if (NavigatorObjekt.PrüfeTyp((sender as ToolStripMenuItem).Tag, typeof(Fachobjekt)))
                    {
                        Fachobjekt nf = (sender as ToolStripMenuItem).Tag as Fachobjekt;
                        // Existing objects are offered one submenu level deeper, so the owner and
                        // property are read from the grandparent item.
                        object[] info = (object[])(sender as ToolStripMenuItem).OwnerItem.OwnerItem.Tag;

                        if (info != null)
                        {
                            Fachobjekt f = (Fachobjekt)info[0];
                            Datenbestand b = f.GibDatenbestand();
                            Eigenschaft at = (Eigenschaft)info[1];
                            AnyType newValue = AnyType.Erzeuge(nf);

                            f.FuegeHinzu(at.GibName(), newValue);

                            // zu aktualisierenden Knoten suchen...
                            TreeNode nd = explorerDialogBaum.SelectedNode;

                            if (nd != null && Object.Equals(nd.Tag, f))
                            {
                                foreach (TreeNode node in nd.Nodes)
                                    // Knoten gefunden...
                                    if (Object.Equals(node.Text, explorerDialogRegister.SelectedItems[0].Text))
                                    {
                                        TreeNode main = node;
                                        
                                        if (main.Nodes.Count == 0)
                                            ErstelleNächsteEbene(0, main);
                                        else
                                        {
                                            bool aktualisieren = true;
                                            string erstelleId = GibKnotenId(nf);

                                            // im Falle einer nicht geordneten Menge sind die Kinder 
                                            // nicht notwendigerweise mit dem Register 
                                            // "synchronisiert"... in diesem Fall  muß ermittelt 
                                            // werden, ob das Objekt bereits von früher  an dieser 
                                            // Stelle sichtbar ist...
                                            
                                            if (!at.IstGeordnet())
                                                foreach (TreeNode child in main.Nodes)
                                                {
                                                    // Element vorhanden -> nicht aktualisieren
                                                    if (Object.Equals(child.Tag, nf))
                                                    {
                                                        aktualisieren = false;
                                                        break;
                                                    }
                                                }

                                            if (aktualisieren)
                                            {
                                                TypeFilter f1 = new TypeFilter(PluginFinder.InterfaceFilter);
                                                Type[] findList = main.LastNode.Tag.GetType().FindInterfaces(f1, typeof(IEnumerator));

                                                ErzeugeUnterKnoten(main, nf, erstelleId, false, findList == null || findList.Length == 0, false);
                                            }
                                        }
                                        break;
                                    }
                            }

                            FrischeRegisterAuf(nd);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = (NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message);
                Fehlermeldung.Warnung("Fehler bei Erzeugung einer neuen Relation:\n" + msg);
            }
        }

        /// <summary>
        /// Collects the subtypes of the named Objektart recursively, depth first, into res keyed by
        /// lower-case name. A name already present is neither added nor visited again. With alle
        /// false, only instantiable types are added, but their subtypes are still searched. Because
        /// SortedList orders its keys, callers get the types alphabetically by lower-case name.
        /// </summary>
        private void GibAlleUnterobjektarten(string name, Version vsn, bool alle, ref SortedList res)
        {
            ArrayList unterobjektarten = Objektart.Gib(name, vsn).GibUnterobjektarten();

            foreach (Objektart o in unterobjektarten)
            {
                string str = o.GibName();

                if (!res.ContainsKey(str.ToLower()))
                {
                    if (alle || o.IstInstanzierbar())
                        res.Add(str.ToLower(), o);

                    GibAlleUnterobjektarten(str, vsn, alle, ref res);
                }
            }
        }

        #endregion die eigentliche Methode

        #region Popups
        
        // Popup für den Punkt
        private void neuerPunktPopup(object sender, EventArgs e)
        {
            try
            {
                // Without a version, or for a model not named OKSTRA, the submenu keeps its
                // previous entries.
                if (version == null || version.GibFachdatenmodell().GibName() != "OKSTRA")
                    return;
                
                SortedList auswahl = new SortedList();

                if (version.GibHauptversion() < 2)
                    GibAlleUnterobjektarten("Punktobjekt_Modell", version, false, ref auswahl);
                else
                {
                    Objektart o = Objektart.Gib("allgemeines_Punktobjekt", version);

                    if (o != null && o.IstKonfiguriert())
                        auswahl.Add(o.GibName().ToLower(),o);
                }

                ArrayList menüEinträge = new ArrayList(auswahl.Count);
                
                IDictionaryEnumerator e1 = auswahl.GetEnumerator();
                
                while (e1.MoveNext())
                {
                    Objektart o = (Objektart)e1.Value;
                    
                    ToolStripMenuItem neuPunktMenIt = new ToolStripMenuItem(o.GibName());
                    
                    neuPunktMenIt.Click += NeuerPunkt;
                    neuPunktMenIt.Tag = o.GibName();
                    
                    menüEinträge.Add(neuPunktMenIt);
                }

                // Old entries are cleared even when the new selection is empty, so nothing from an
                // earlier popup remains.
                kontextMenuNeuPunkt.DropDownItems.Clear();

                if (menüEinträge.Count > 0)
                    kontextMenuNeuPunkt.DropDownItems.AddRange((ToolStripMenuItem[])menüEinträge.ToArray(typeof(ToolStripMenuItem)));
            }
            catch(Exception ex)
			{
				string msg = (NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message);
				Fehlermeldung.Warnung("Fehler bei Anzeige des Kontextmenüs für einen neuen Punkt:\n" + msg);
			}
        }

        #endregion Popups

        #endregion ~ Erzeugung eines neuen Fachobjekts
        #endregion ~ Eventhandler =========================================================
    }
}
