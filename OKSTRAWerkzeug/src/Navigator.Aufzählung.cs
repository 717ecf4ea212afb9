/*
 * Builds the child levels of the navigator tree for key tables, enumerations and Fachobjekt lists,
 * and caches the Fachobjekte it loads. The first EnumeriereTabelle picks the target Objektart and
 * one of two sources: keys read through the Profil, or the existing topic nodes in oaNodeTable.
 * Profile mode calls the second overload, which loads each key's object through
 * SucheObjekt/SpeichereObjekt, marks it as admitted or not, and adds a node. EnumeriereKnoten
 * fills levels in batches and leaves a continuation node that holds the unfinished enumerator.
 * Small helpers turn interval borders and %XX escapes in unit strings into display text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    public partial class Navigator : ExplorerDialog
    {
        /// <summary>
        /// Returns the last child node it created, or the neuerKnoten passed in if it creates none.
        /// Nothing happens without a profile, or when neither an Objektart nor a property of type
        /// DBADRESSE is given.
        /// </summary>
        private TreeNode EnumeriereTabelle(TreeNode knoten, int tiefe, TreeNode neuerKnoten, 
                                           Objektart oa, Eigenschaft asso, 
                                           Enumerator eigEnumer,
                                           Profil prof, List<Eigenschaft> eigList)
        {
            // A single relation only qualifies when its type is DBADRESSE; its associated
            // Objektart then becomes the target.
            if (prof != null && (oa != null || (asso != null && asso.GibTyp() == eTyp.DBADRESSE)))
            {
                Objektart ziel = oa;
                TreeNode schemaKnoten = null;
                if (oa == null)
                {
                    // Einzelne Relation muss als Objektart behandelt werden
                    ziel = asso.GibAssoziation() as Objektart;
                    
                    // For an extensible target, the schema node found here later receives a mirror
                    // of each key entry. It is the first node for the target whose tag, once
                    // unwrapped from a ProfilEintrag, is an Objektart and whose parent's
                    // ProfilEintrag wraps a SortedList. If none matches, schemaKnoten stays null
                    // and no mirroring happens.
                    if (ziel.IstErweiterbar())
                    {
                        // Suche den Knoten, an den der Erweiterungsknoten gehängt wurde
                        ArrayList objektartenKnoten = GibObjektartKnoten(ziel, true, false, null, false);
                        foreach (TreeNode on in objektartenKnoten)
                        {
                            object tagOn = on.Tag;
                            ProfilEintrag eintragOn = null;
                            if (NavigatorObjekt.PrüfeTyp(tagOn, typeof(ProfilEintrag)))
                            {
                                eintragOn = tagOn as ProfilEintrag;
                                tagOn = eintragOn.Eintrag;
                            }
                            // A ProfilEintrag wrapper is removed first, so bare tags and wrapped
                            // tags are tested the same way.
                            if (NavigatorObjekt.PrüfeTyp(tagOn, typeof(Objektart)))
                            {
                                object tagVater = on.Parent.Tag;
                                if (NavigatorObjekt.PrüfeTyp(tagVater, typeof(ProfilEintrag))
                                    && NavigatorObjekt.PrüfeTyp((tagVater as ProfilEintrag).Eintrag, typeof(SortedList)))
                                {
                                    schemaKnoten = on;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (oa.IstErweiterbar())
                {
                    // SucheNode keeps the extend node from being inserted twice when the level is
                    // built again; it always goes in at index 0, at the top.
                    if (IstErweiterbar(oa) && !SucheNode(knoten, extendText))
                    {
                        ProfilEintrag fObjEintrag = new ProfilEintrag(knoten, EintragArt.KannNeu);
                        TreeNode tnFObj = knoten.Nodes.Insert(0, extendText);
                        tnFObj.Tag = fObjEintrag;
                    }
                }

                // Child nodes are only produced for key tables and enumerations. Other target
                // types return neuerKnoten unchanged.
                if (ziel != null && (ziel.IstSchluesseltabelle() || ziel.IstAufzaehlung()))
                {
                    // Profile mode reads the keys live from the model. Otherwise the children are
                    // copied from the topic node already built for the target in oaNodeTable.
                    if (bLookupProfile || oaNodeTable == null)
                    {
                        AnyType alleNachfolger = ziel.GibKennungen();
                        // The profile keys are taken by enumerator when the relation belongs to
                        // eigEnumer, and by the single association otherwise. The same rule
                        // decides admission further down.
                        AnyType nachfolgerProfil = IstInEnumerator(eigEnumer, asso, eigList)
                                                   ? prof.GibKennungen(ziel, eigEnumer)
                                                   : prof.GibKennungen(ziel, asso);
                        // First pass: every key of the target, with the profile keys as a filter.
                        // Second pass: the profile keys on their own, so that keys found only in
                        // the profile also get nodes. Nodes made in the first pass are skipped
                        // there by SucheNode. Both key lists are released with Vernichte after
                        // use.
                        neuerKnoten = EnumeriereTabelle(false, knoten, tiefe, neuerKnoten, ziel, asso, eigEnumer, prof, alleNachfolger, nachfolgerProfil, schemaKnoten, eigList);
                        alleNachfolger.Vernichte();
                        alleNachfolger = null;
                        if (nachfolgerProfil != null)
                        {
                            if (nachfolgerProfil.GibAnzahl() > 0)
                                neuerKnoten = EnumeriereTabelle(true, knoten, tiefe, neuerKnoten, ziel, asso, eigEnumer, prof, nachfolgerProfil, null, schemaKnoten, eigList);
                            nachfolgerProfil.Vernichte();
                            nachfolgerProfil = null;
                        }
                    }
                    else
                    {
                        string zielName = ziel.GibName();
                        bool assoErlaubt = IstZugelassen(ziel);

                        if (oaNodeTable.ContainsKey(zielName))
                        {
                            TreeNode tnThema = oaNodeTable[zielName] as TreeNode;
                            foreach (TreeNode tnKNode in tnThema.Nodes)
                            {
                                // Only Fachobjekt entries are copied. Other child nodes of the
                                // topic node, such as extend nodes, are passed over.
                                if (NavigatorObjekt.PrüfeTyp(tnKNode.Tag, typeof(ProfilEintrag))
                                    && (tnKNode.Tag as ProfilEintrag).Typ == EintragArt.Fachobjekt)
                                {
                                    ProfilEintrag eEintrag = tnKNode.Tag as ProfilEintrag;
                                    Fachobjekt fObj = eEintrag.Eintrag as Fachobjekt;
                                    ProfilEintrag fObjEintrag = new ProfilEintrag(fObj, EintragArt.Fachobjekt);

                                    // Admission starts from IstZugelassen for the target. Under a
                                    // property node it also needs that property's Wert to be 1 and
                                    // the profile to admit the object. For example, with
                                    // assoErlaubt true but parent Wert 0, the copy gets Wert 0 and
                                    // is shown disabled.
                                    bool fObjErlaubt = assoErlaubt;
                                    if (fObjErlaubt && NavigatorObjekt.PrüfeTyp(knoten.Tag, typeof(ProfilEintrag)) && (knoten.Tag as ProfilEintrag).Typ == EintragArt.Eigenschaft)
                                    {
                                        fObjErlaubt &= Object.Equals((knoten.Tag as ProfilEintrag).Wert, 1);
                                        if (prof != null && fObjErlaubt)
                                        {
                                            Eigenschaft eAsso = (knoten.Tag as ProfilEintrag).Eintrag as Eigenschaft;
                                            bool eAssoEnum = IstInEnumerator(eigEnumer, eAsso, eigList);
                                            fObjErlaubt &= eAssoEnum
                                                           ? prof.IstZugelassen<Fachobjekt>(fObj, eigEnumer)
                                                           : prof.IstZugelassen<Fachobjekt>(fObj, eAsso);
                                        }
                                    }

                                    fObjEintrag.Wert = fObjErlaubt ? 1 : 0;
                                    // The last argument is true when the source node carries
                                    // addedColor, so that marking passes to the copy.
                                    neuerKnoten = ErzeugeUnterKnoten(knoten, fObjEintrag, tnKNode.Text, !fObjErlaubt, true, true, tnKNode.ForeColor.Equals(addedColor));
                                    ErstelleNächsteEbene(tiefe + 1, neuerKnoten);
                                }
                            }
                        }
                        else
                            throw new Exception("Objektart " + zielName + " wurde nicht gefunden.");
                    }
                }
            }
            // Returns the last node created so that callers can chain results across passes.
            return neuerKnoten;
        }

        /// <summary>
        /// Compares against the direct children of knoten only, by exact text. It returns false for
        /// a node with no children.
        /// </summary>
        private bool SucheNode(TreeNode knoten, string text)
        {
            foreach (TreeNode tn in knoten.Nodes)
            {
                if (tn.Text == text)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Walks one key list (any) and adds a node "Name.key" for each key not already under
        /// knoten. bProfile decides whether objects come from the profile or from the target.
        /// keysProfil acts as a filter that marks keys as admitted or not.
        /// </summary>
        private TreeNode EnumeriereTabelle(bool bProfile, TreeNode knoten, int tiefe, TreeNode neuerKnoten, 
                                           Objektart ziel, Eigenschaft asso, Enumerator eigEnumer, Profil prof, AnyType any, AnyType keysProfil,
                                           TreeNode schemaKnoten, List<Eigenschaft> eigList)
        {
            // Without a tool, nodes for keys that are not admitted are still shown, but greyed
            // out.
            bool bAlleRelationen = tool != null ? tool.ZeigeLeereRelationenBaum : true;

            // Only EINSCHRANKUNG (int keys) and TEXT (string keys) produce nodes. For any other
            // type the key stays null and the loop just advances.
            eTyp anyTyp = any.GibTyp();
            int keysProfilAnzahl = keysProfil != null ? keysProfil.GibAnzahl() : 0;
            Enumerator aEnumerator = any.GibEnumerator();
            // Node texts, and the cache keys built from them, take the form "Name.key", for
            // example "Farbe.7". SucheNode relies on exactly this text.
            string sKnoten = ziel.GibName() + ".";
            Oklabi_NET.Version zFOVers = ziel.GibVersion();
            Fachobjekt sObj = null;

            while (!aEnumerator.IstBeendet())
            {
                String kennungOder_Sortierung_Auf_Tiefster_Ebene = null;
                bool bObjErzeugen = true;
                bool bObjHasOwnerShip = false;
                bool bObjOwned = false;
                if (anyTyp == eTyp.EINSCHRANKUNG)
                {
                    int kennung = aEnumerator.GibObjekt<int>();
                    kennungOder_Sortierung_Auf_Tiefster_Ebene = kennung.ToString();
                    // Keys whose node already exists are skipped. Weiter must come before
                    // continue, or the loop would never end.
                    if (SucheNode(knoten, sKnoten + kennung.ToString()))
                    {
                        aEnumerator.Weiter();
                        continue;
                    }
                    else
                    {
                        // The cache is checked first. On a hit, the ownership flag stored with the
                        // entry is reused.
                        sObj = SucheObjekt(zFOVers, sKnoten + kennung.ToString(), ref bObjOwned);
                        if (sObj == null)
                        {
                            // Objects read from the profile are flagged as owned. Objects read
                            // from the target are handed to SpeichereObjekt with bMove set, which
                            // moves them into the Datenbestand for their version.
                            if (bProfile)
                            {
                                sObj = prof.GibEintrag<int>(ziel, kennung);
                                bObjHasOwnerShip = true;
                            }
                            else
                            {
                                sObj = ziel.GibEintrag<int>(kennung);
                            }
                            SpeichereObjekt(sObj, sKnoten + kennung.ToString(), !bProfile);
                        }
                        else
                            bObjHasOwnerShip = bObjOwned;
                    }
                }
                else if (anyTyp == eTyp.TEXT)
                {
                    // Same steps as the integer branch, with the string key used directly.
                    kennungOder_Sortierung_Auf_Tiefster_Ebene = aEnumerator.GibObjekt<string>();
                    if (SucheNode(knoten, sKnoten + kennungOder_Sortierung_Auf_Tiefster_Ebene))
                    {
                        aEnumerator.Weiter();
                        continue;
                    }
                    else
                    {
                        sObj = SucheObjekt(zFOVers, sKnoten + kennungOder_Sortierung_Auf_Tiefster_Ebene, ref bObjOwned);
                        if (sObj == null)
                        {
                            if (bProfile)
                            {
                                sObj = prof.GibEintrag<string>(ziel, kennungOder_Sortierung_Auf_Tiefster_Ebene);
                                bObjHasOwnerShip = true;
                            }
                            else
                            {
                                sObj = ziel.GibEintrag<string>(kennungOder_Sortierung_Auf_Tiefster_Ebene);
                            }
                            SpeichereObjekt(sObj, sKnoten + kennungOder_Sortierung_Auf_Tiefster_Ebene, !bProfile);
                        }
                        else
                            bObjHasOwnerShip = bObjOwned;
                    }
                }

                if (kennungOder_Sortierung_Auf_Tiefster_Ebene != null)
                {
                    // With an association, admission depends on the profile, using the same
                    // enumerator-or-association rule as the caller.
                    if (asso != null)
                    {
                        bObjErzeugen = IstInEnumerator(eigEnumer, asso, eigList)
                                       ? prof.IstZugelassen<Fachobjekt>(sObj, eigEnumer)
                                       : prof.IstZugelassen<Fachobjekt>(sObj, asso);
                    }
                    else if (keysProfilAnzahl > 0)
                    {
                        // With a non-empty profile filter, a key is admitted only if it appears
                        // there. For example, keys 1 and 2 with filter {2} give Wert 0 for
                        // "Farbe.1" and Wert 1 for "Farbe.2". The int sentinel is only a starting
                        // value; the match is made on the string form.
                        bObjErzeugen = false;
                        Enumerator kpEnumer = keysProfil.GibEnumerator();
                        while (!kpEnumer.IstBeendet())
                        {
                            int kpKennung = int.MinValue;
                            string kpSortierung = null;
                            if (anyTyp == eTyp.EINSCHRANKUNG)
                            {
                                kpKennung = kpEnumer.GibObjekt<int>();
                                kpSortierung = kpKennung.ToString();
                            }
                            else if (anyTyp == eTyp.TEXT)
                            {
                                kpSortierung = kpEnumer.GibObjekt<string>();
                            }
                            if (kpSortierung != null && kpSortierung == kennungOder_Sortierung_Auf_Tiefster_Ebene)
                            {
                                bObjErzeugen = true;
                                break;
                            }
                            kpEnumer.Weiter();
                        }
                        kpEnumer.Vernichte();
                    }
                    else if (keysProfil == null)
                    {
                        // With no filter at all, as in the second, profile-only pass, admission is
                        // asked of the profile directly. A filter that exists but is empty admits
                        // nothing.
                        bObjErzeugen = IstInEnumerator(eigEnumer, asso, eigList)
                                       ? prof.IstZugelassen<Fachobjekt>(sObj, eigEnumer)
                                       : prof.IstZugelassen<Fachobjekt>(sObj, asso);
                    }
                    else
                        bObjErzeugen = false;

                    // A node is built when empty relations are shown or when the key is admitted.
                    // A key that is not admitted gets Wert 0 and a disabled node.
                    if (bAlleRelationen | bObjErzeugen)
                    {
                        // The same entry is mirrored under the schema node, once only. Extend
                        // nodes pointing at the schema node are then added at the top of both
                        // knoten and the schema node.
                        if (schemaKnoten != null)
                        {
                            if (!SucheNode(schemaKnoten, sKnoten + kennungOder_Sortierung_Auf_Tiefster_Ebene))
                            {
                                ProfilEintrag sObjEintrag = new ProfilEintrag(sObj, EintragArt.Fachobjekt);
                                sObjEintrag.Wert = bObjErzeugen ? 1 : 0;
                                ErzeugeUnterKnoten(schemaKnoten, sObjEintrag, sKnoten + kennungOder_Sortierung_Auf_Tiefster_Ebene, !bObjErzeugen, true, true, bObjHasOwnerShip);
                            }

                            if (IstErweiterbar(ziel))
                            {
                                if (!SucheNode(knoten, extendText))
                                {
                                    ProfilEintrag neuEintrag = new ProfilEintrag(schemaKnoten, EintragArt.KannNeu);
                                    TreeNode tnFObj = knoten.Nodes.Insert(0, extendText);
                                    tnFObj.Tag = neuEintrag;
                                }

                                if (!SucheNode(schemaKnoten, extendText))
                                {
                                    ProfilEintrag neuEintrag = new ProfilEintrag(schemaKnoten, EintragArt.KannNeu);
                                    TreeNode tnFObj = schemaKnoten.Nodes.Insert(0, extendText);
                                    tnFObj.Tag = neuEintrag;
                                }						    
                            }
                        }
                        ProfilEintrag fObjEintrag = new ProfilEintrag(sObj, EintragArt.Fachobjekt);
                        fObjEintrag.Wert = bObjErzeugen ? 1 : 0;
                        neuerKnoten = ErzeugeUnterKnoten(knoten, fObjEintrag, sKnoten + kennungOder_Sortierung_Auf_Tiefster_Ebene, !bObjErzeugen, true, true, bObjHasOwnerShip);
                        ErstelleNächsteEbene(tiefe + 1, neuerKnoten);
                    }
                }
                // Also advances when the key type is unsupported. Both the enumerator and the
                // version are released once the loop ends.
                aEnumerator.Weiter();
            }
            aEnumerator.Vernichte();
            zFOVers.Vernichte();
            return neuerKnoten;
        }

        /// <summary>
        /// Looks up the cache under "kennung@versiontext". The value is a two-slot array of object
        /// and ownership flag. Returns null, leaving bOwned alone, when the cache is absent or has
        /// no entry.
        /// </summary>
        private Fachobjekt SucheObjekt(Oklabi_NET.Version vers, string kennung, ref bool bOwned)
        {
            if (Fachobjekte != null)
            {
                string key = kennung + "@" + vers.GibText();
                if (Fachobjekte.ContainsKey(key))
                {
                    object[] e = (object[])Fachobjekte[key];
                    bOwned = (bool)e[1];
                    return (Fachobjekt)e[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the object under "kennung@versiontext" with ownership !bMove. An entry that already
        /// exists is kept and not replaced.
        /// </summary>
        private void SpeichereObjekt(Fachobjekt fObj, string kennung, bool bMove)
        {
            Oklabi_NET.Version v = fObj.GibVersion();
            string sVers = v.GibText();
            if (Fachobjekte == null)
                Fachobjekte = new Hashtable();
            string key = kennung + "@" + sVers;
            if (!Fachobjekte.ContainsKey(key))
                Fachobjekte.Add(key, new object[2] { fObj, !bMove });

            // When bMove is set, the object is moved into a Datenbestand, one per version text,
            // each created the first time it is needed. This step runs even when the cache already
            // held the key.
            if (bMove)
            {
                if (Datenbestände == null)
                    Datenbestände = new Hashtable();
                if (!Datenbestände.ContainsKey(sVers))
                    Datenbestände.Add(sVers, Datenbestand.Erzeuge(v));
                Datenbestand dBestand = (Datenbestand)Datenbestände[sVers];
                dBestand.Verschiebe(fObj);
            }
            v.Vernichte();
        }

        /// <summary>
        /// Copies the cache entry for kennung to the key for neu. The old key stays in place. A
        /// missing entry is created fresh, with ownership false.
        /// </summary>
        private void BenenneObjektUm(Fachobjekt fObj, string kennung, string neu)
        {
            Oklabi_NET.Version v = fObj.GibVersion();
            string sVers = v.GibText();
            if (Fachobjekte == null)
                Fachobjekte = new Hashtable();
            string key = kennung + "@" + sVers;
            object o = Fachobjekte.ContainsKey(key) ? Fachobjekte[key] : new object[2] { fObj, false };
            key = neu + "@" + sVers;
            Fachobjekte[key] = o;
            v.Vernichte();
        }

        /// <summary>
        /// Adds one child per Fachobjekt from the enumerator, in batches. It returns false only
        /// when bExpand was set and the enumerator yielded nothing, in which case the placeholder
        /// node is removed.
        /// </summary>
        private bool EnumeriereKnoten(IEnumerator enumerator, TreeNode node, int tiefe, bool bRekursive, bool bExpand, bool bError, bool bCheck)
        {
            // Batch size comes from Blockungsfaktor. With a value of 0 or less the pre-decrement
            // below starts below zero and does not reach 0, so no continuation node is added.
            int anzahl = tool != null ? tool.Blockungsfaktor : int.MaxValue;
            int maxi = anzahl < 1 ? int.MaxValue : anzahl;
            bool bExpandLocal = bExpand;
            // With bExpand, node is a placeholder such as a continuation node. New children go to
            // its parent, and the first object reuses the placeholder itself.
            TreeNode tnExpand = bExpand ? node.Parent : node;
            while (enumerator.MoveNext())
            {
                Fachobjekt fObj = null;
                // Dictionary enumerators give the object as the key; plain enumerators give it as
                // Current.
                if (enumerator is IDictionaryEnumerator)
                    fObj = (Fachobjekt)(enumerator as IDictionaryEnumerator).Key;
                else
                    fObj = (Fachobjekt)enumerator.Current;
                bool bFehlerLocal = bError;
                // PrüfeObjekt is only called when error display is on. A non-empty message turns
                // the node red.
                if (bCheck && tool != null && tool.ZeigeFehler)
                {
                    string sFehler = PrüfeObjekt(fObj);
                    if (sFehler.Length > 0)
                        bFehlerLocal = true;
                }

                // bRekursive skips the cycle check. Otherwise an object that already appears above
                // is not expanded again: it is tagged with its id string and greyed.
                bool bRekursiveLocal = bRekursive || !FindeRekursion(tnExpand.Parent, fObj);

                TreeNode iKnoten = null;
                if (bExpandLocal)
                {
                    bExpandLocal = false;
                    iKnoten = node;
                    iKnoten.Tag = bRekursiveLocal ? fObj : null;
                    iKnoten.Text = GibKnotenName(fObj);
                    iKnoten.BackColor = bFehlerLocal ? Color.Red : SystemColors.Window;
                }
                else
                {
                    iKnoten = ErzeugeUnterKnoten(tnExpand, bRekursiveLocal ? fObj : null, GibKnotenName(fObj), bFehlerLocal);
                }
                if (bRekursiveLocal)
                    ErstelleNächsteEbene(tiefe+1, iKnoten);
                else
                {
                    iKnoten.Tag = GibKnotenId(fObj);
                    iKnoten.BackColor = Color.LightGray;
                }

                // When the batch count reaches zero, a green continuation node holding the live
                // enumerator is added and the loop stops. The remaining objects stay in that
                // enumerator for a later call.
                if (--anzahl == 0)
                {
                    TreeNode aKnoten = ErzeugeUnterKnoten(tnExpand, null, "... weitere Fachbjekte folgen", false);
                    aKnoten.Tag = enumerator;
                    aKnoten.BackColor = Color.LightGreen;
                    break;
                }
            }
            // bExpandLocal is still true only if no object arrived to take over the placeholder
            // node.
            if (bExpandLocal) // Hier ist der aktuelle Knoten nicht auf expandiert gesetzt
            {
                explorerDialogBaum.Nodes.Remove(node);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports whether an ancestor of knoten (starting at its parent) carries a Fachobjekt with
        /// the same GibKnotenId. Returns false when either argument is null.
        /// </summary>
        private bool FindeRekursion(TreeNode knoten, Fachobjekt fObj)
        {
            if (knoten == null || fObj == null)
                return false;
            string fId = GibKnotenId(fObj);
            for (TreeNode tn = knoten.Parent; tn != null; tn = tn.Parent)
            {
                object tag = tn.Tag;
                if (NavigatorObjekt.PrüfeTyp(tag, typeof(ProfilEintrag)))
                {
                    tag = (tag as ProfilEintrag).Eintrag;
                }
                if (NavigatorObjekt.PrüfeTyp(tag, typeof(Fachobjekt)) && GibKnotenId(tag as Fachobjekt) == fId)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// After the tabs are refreshed, the Diagnose text of a profile entry goes to the second
        /// status field. Other node tags leave that field unchanged.
        /// </summary>
        protected override void ExplorerDialogBaumAfterSelect(Object sender, TreeViewEventArgs e)
        {
            FrischeRegisterAuf(e.Node);
            if (NavigatorObjekt.PrüfeTyp(e.Node.Tag, typeof(ProfilEintrag)))
            {
                ZeigeStatustext2((e.Node.Tag as ProfilEintrag).Diagnose);
            }
        }

        /// <summary>
        /// Expects a list of two items: the border value, then a bool. The bool is only checked for
        /// its type and is not part of the text.
        /// </summary>
        private string TranslateIntervalBorder(ArrayList border)
        {
            // Anything missing, or a second item that is not a bool, gives "?".
            if (!(border != null && border.Count == 2 && border[0] != null && border[1] != null && Object.Equals(border[1].GetType(), typeof(bool))))
                return "?";
            // Types other than double, float, int, long and UInt64 also give "?". A type's own max
            // or min (0 for UInt64) means an open border and gives "*". For example, [5, true]
            // gives "5" and [int.MaxValue, false] gives "*".
            Type t = border[0].GetType();
            if (Object.Equals(t, typeof(double)))
            {
                if (Object.Equals(border[0], Double.MaxValue) || Object.Equals(border[0], Double.MinValue))
                    return "*";
            }
            else if (Object.Equals(t, typeof(float)))
            {
                if (Object.Equals(border[0], float.MaxValue) || Object.Equals(border[0], float.MinValue))
                    return "*";
            }
            else if (Object.Equals(t, typeof(int)))
            {
                if (Object.Equals(border[0], int.MaxValue) || Object.Equals(border[0], int.MinValue))
                    return "*";
            }
            else if (Object.Equals(t, typeof(long)))
            {
                if (Object.Equals(border[0], long.MaxValue) || Object.Equals(border[0], long.MinValue))
                    return "*";
            }
            else if (Object.Equals(t, typeof(UInt64)))
            {
                if (Object.Equals(border[0], UInt64.MaxValue) || Object.Equals(border[0], 0UL))
                    return "*";
            }
            else
                return "?";
            return border[0].ToString();
        }

        /// <summary>
        /// Turns %XX hex escapes into single characters, for example "m%2Fs" into "m/s". Returns ""
        /// for null.
        /// </summary>
        public static string unescapeUom(string eintrag)
        {
            if (eintrag == null) return "";

            if (eintrag.Length > 0)
            {
                int start = eintrag.IndexOf("%");
                // A % needs two characters after it to be read. The search restarts from the start
                // of the string after each replacement.
                while (start >= 0 && start < eintrag.Length - 2)
                {
                    // Both characters are upper-cased, so "%2f" decodes the same as "%2F".
                    char c1 = eintrag.Substring(start + 1,1).ToUpper().ToCharArray()[0];
                    char c2 = eintrag.Substring(start + 2,1).ToUpper().ToCharArray()[0];

                    int value1 = -1;
                    if (Char.IsDigit(c1))
                    {
                        value1 = c1 - '0';
                    }
                    else if (Char.IsLetter(c1))
                    {
                        value1 = c1 - 'A' + 10;
                    }

                    // Any letter past F, or any non-alphanumeric character, ends decoding. Escapes
                    // that come after it are left as they are.
                    if (value1 < 0 || value1 > 15)
                        break;

                    int value2 = -1;
                    if (Char.IsDigit(c2))
                    {
                        value2 = c2 - '0';
                    }
                    else if (Char.IsLetter(c2))
                    {
                        value2 = c2 - 'A' + 10;
                    }

                    if (value2 < 0 || value2 > 15)
                        break;

                    // Two hex digits give the character code. For example, '2' and 'F' give
                    // 2*16+15 = 47.
                    char cX = (char) (value1 * 16 + value2);
                    string s1 = eintrag.Substring(start,3);
                    string sX = new string(cX,1);
                    // Replace changes every occurrence of this three-character escape in one step.
                    eintrag = eintrag.Replace(s1, sX);
                    // Because the search starts again from the beginning, a "%" produced by "%25"
                    // is itself read as an escape if two hex digits follow it.
                    start = eintrag.IndexOf("%");
                }
            }

            return eintrag;
        }
    }
}
