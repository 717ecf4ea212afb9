/*
 * Fills the right-hand list view of the navigator with rows that describe whatever object is
 * attached to the selected tree node. FrischeRegisterAuf unwraps a ProfilEintrag wrapper and works
 * out whether a profile applies. It then branches on the object's runtime type: domain objects and
 * object types list their properties, coordinates list their components, and a property lists
 * either its relation partners or its profile restrictions; type lists, value lists and profiles
 * get their own layouts. Every row is created through ErzeugeItem, while EnumeriereItem adds
 * referenced objects in blocks. PrüfeObjekt temporarily swaps the registered logger to capture an
 * object's validation messages, which are then used to flag properties.
 */
using System;
using System.Collections;

using System.Windows.Forms;
using System.Drawing;
using Oklabi_NET;
using System.Collections.Generic;


namespace OKSTRAWerkzeug
{
    /// <summary>
    /// OKSTRAModellNavigator navigiert im Modell der OKSTRA- und IFC-Objektarten
    /// </summary>
    public partial class Navigator : ExplorerDialog
	{
        /// <summary>
        /// Aktualisiert die rechte Seite des Navigators.
        /// </summary>
        /// <param name="knoten">Baumeintrag</param>
        protected override void FrischeRegisterAuf(TreeNode knoten)
        {
            // With no node, the method returns before the list is cleared, so the rows of the
            // previous selection stay visible.
            if (knoten == null)
            {
                return;
            }

            // Unterbaumknoten erzeugen
            ErstelleNächsteEbene(0, knoten);
            // The tree's next level is built before the try, so its exceptions are not caught by
            // the error dialogs below. Everything from BeginUpdate on is paired with the EndUpdate
            // in finally, which runs whether the branches succeed or throw.
            try
            {
                // Inhalte einfügen
                explorerDialogRegister.BeginUpdate();
                ListView.ListViewItemCollection items = explorerDialogRegister.Items;
                // The list is emptied first, and each branch below only appends rows. An object
                // type that matches no branch therefore leaves the list empty.
                items.Clear(); // alten Inhalt der Attributtabelle löschen

                // A tree tag may be a ProfilEintrag that wraps the real model entry. obj is
                // replaced by the wrapped entry so the type tests below see the model object,
                // while pe keeps the wrapper for its cardinalities, lengths, pattern and interval
                // values. The property branches that read pe depend on the node carrying such a
                // wrapper.
                object obj = knoten.Tag;
                ProfilEintrag pe = null;
                if (NavigatorObjekt.PrüfeTyp(obj, typeof(ProfilEintrag)))
                {
                    pe = (ProfilEintrag)obj;
                    obj = pe.Eintrag;
                }
                // The node's own colour becomes the default row colour, so rows follow the colour
                // the tree already gave the entry.
                Color foreColor = knoten.ForeColor;
                bool bExportView = false;
                Profil p = null;
                // A profile node supplies its own profile. An object-type context (the entry
                // itself, or the node or its parent passing TesteAufObjektart) switches to the
                // export view and uses the profile being edited. With neither, p stays null and no
                // profile-based columns or checks are produced.
                if (NavigatorObjekt.PrüfeTyp(obj, typeof(Profil)))
                {
                    p = (Profil)obj;
                }
                else if (NavigatorObjekt.PrüfeTyp(obj, typeof(Objektart))
                    || TesteAufObjektart(knoten)
                    || TesteAufObjektart(knoten.Parent))
                {
                    bExportView = true;
                    p = EditiertesProfil;
                }
                bool bLiteralVersion = false;
                // Only the modelling kind of the profile's version is needed. It decides later
                // whether inverse associations get the "(invers)" suffix. The version object is
                // disposed with Vernichte right after the flag is read.
                if (p != null)
                {
                    Oklabi_NET.Version v = p.GibVersion();
                    bLiteralVersion = v.GibModellierung() == eModellierung.MODELLIERUNG_OBJEKTLITERAL;
                    v.Vernichte();
                }

                // With no tool, empty entries are hidden here, while the list of types below
                // (bDisplayEmptyLists) shows them.
                bool bDisplayEmptyEntries = (tool != null) ? tool.ZeigeLeereEinträgeListe : false;
                ListViewItem newItem = null;
                // Domain objects and object types share one layout. With fo set, the second column
                // shows the values of that object; with fo null, it shows the declared type of
                // each property.
                if (NavigatorObjekt.PrüfeTyp(obj, typeof(Fachobjekt))
                    || NavigatorObjekt.PrüfeTyp(obj, typeof(Objektart)))
                {
                    // Register aktualisieren und sichtbar machen
                    Fachobjekt fo = NavigatorObjekt.PrüfeTyp(obj, typeof(Fachobjekt)) ? (Fachobjekt)obj : null;
                    Objektart oa = (fo == null) ? (Objektart)obj : fo.GibObjektart();

                    explorerDialogSpalte1.Text = "Eigenschaft";
                    navigatorSpalte2.Text = fo == null ? "Typ" : "Wert";
                    ArrayList eigenschaften = null;
                    bool bEntryEigenschaft = false;
                    // In the export view, a plain object type (not a key table or enumeration)
                    // takes its rows from the tree's child nodes instead of the model. The rows
                    // therefore follow the profile entries shown in the tree. Child tags that are
                    // not properties, such as group nodes, are dropped by the eig == null check in
                    // the loop.
                    if (bExportView && fo == null && !oa.IstSchluesseltabelle() && !oa.IstAufzaehlung())
                    {
                        // Eigenschaften des Baumknotens
                        // u. U. sind Gruppenklassenknoten vorhanden
                        eigenschaften = new ArrayList(knoten.Nodes.Count);
                        foreach (TreeNode n in knoten.Nodes)
                        {
                            eigenschaften.Add(n.Tag);
                        }
                        //hier nur Objektart => Nachbars Eigenschaft ermitteln
                        bEntryEigenschaft = !NavigatorObjekt.PrüfeTyp((knoten.Parent.Tag as ProfilEintrag).Eintrag, typeof(Eigenschaft));
                        if (oa.IstFachdatentyp() || (!oa.IstInstanzierbar())) bEntryEigenschaft = false;
                    }
                    else
                    {
                        // Outside the export view, the property list comes straight from the
                        // object type in the model.
                        eigenschaften = oa.GibEigenschaften(true);
                    }
                    // Without a tool, the defaults are: implicit properties hidden, origin prefix
                    // shown, no validation run, inverse properties shown.
                    bool bHideImplizit = (tool != null) ? !tool.ZeigeImplizit : true;
                    bool bShowHerkunft = (tool != null) ? tool.ZeigeHerkunft : true;
                    bool bSetErrorFlag = (tool != null) ? tool.ZeigeFehler : false;
                    bool bDisplayInverseName = (tool != null) ? tool.ZeigeInverse : true;

                    // Validation messages are collected only for a real object when error display
                    // is on. Further down, a property counts as faulty when its name occurs
                    // anywhere in this text, since the check is a substring search.
                    string objektRep = (bSetErrorFlag && fo != null) ? PrüfeObjekt(fo) : "";
                    string textEntry = "";
                    // Each row stores a new ProfilEintrag that holds the kind (KardMin or KardMax)
                    // and both bounds. A maximum of -1 or Int32.MaxValue is shown as "*". Example:
                    // KardMin 0 and KardMax -1 give "0" and "*" with both flags false. KardMin 1
                    // and KardMax 5 give "1" and "5" with both flags true. KardMax 0 is passed as
                    // its own extra flag.
                    if (bEntryEigenschaft)
                    {
                        // Anzeige der KardMin Kardinalitäten
                        if (oa != null && oa.IstVereinigungstyp()) explorerDialogSpalte1.Text = "Eigenschaft <union>";
                        textEntry = pe.KardMin.ToString();
                        bool bKardMinRed = pe.KardMin != 0;
                        ProfilEintrag pet = new ProfilEintrag(pe, EintragArt.KardMin, bKardMinRed, pe.KardMin, pe.KardMax);

                        newItem = ErzeugeItem(foreColor, items, pet,
                            "Mindestanzahl im Datenbestand", textEntry, false, false, bKardMinRed, bExportView, pe.KardMax == 0, true);
                        textEntry = pe.KardMax == -1 || pe.KardMax == Int32.MaxValue ? "*" : pe.KardMax.ToString();
                        bKardMinRed = pe.KardMax != -1 && pe.KardMax != Int32.MaxValue;
                        pet = new ProfilEintrag(pe, EintragArt.KardMax, bKardMinRed, pe.KardMin, pe.KardMax);
                        newItem = ErzeugeItem(foreColor, items, pet,
                            "Höchstanzahl im Datenbestand", textEntry, false, false, bKardMinRed, bExportView, pe.KardMax == 0, true);
                        // Cleared so the first property of the loop does not start with the second
                        // cardinality text.
                        textEntry = "";
                    }

                    foreach (object o in eigenschaften)
                    {
                        Eigenschaft eig = null;
                        ProfilEintrag pet = null;
                        // Entries from the tree are already ProfilEintrag objects. Raw properties
                        // from the model get a fresh entry whose bounds come from the profile's
                        // [min, max] list. Without a profile, pet stays null, which is fine
                        // because pet is only read when p is set.
                        if (NavigatorObjekt.PrüfeTyp(o, typeof(ProfilEintrag)))
                        {
                            pet = (ProfilEintrag)o;
                            eig = pet.Eintrag as Eigenschaft;
                        }
                        else
                        {
                            eig = o as Eigenschaft;
                            if (p != null && eig != null)
                            {
                                pet = new ProfilEintrag(eig, EintragArt.Eigenschaft);
                                ArrayList kard = p.GibKardinalitaet(eig);
                                pet.KardMin = (int)kard[0];
                                pet.KardMax = (int)kard[1];
                            }
                        }
                        if (eig == null) continue;
                        // The type view and the object view filter differently. For types, inverse
                        // properties follow ZeigeInverse, implicit ones follow ZeigeImplizit, and
                        // artificial ones are always hidden. For objects, implicit and artificial
                        // properties are hidden together, and only when ZeigeImplizit is off.
                        if (fo == null)
                        {
                            if ((eig.IstInvers() && !bDisplayInverseName)
                                || (eig.IstImplizit() && bHideImplizit) || eig.IstKuenstlich()) continue;
                        }
                        else
                        {
                            if (bHideImplizit && (eig.IstImplizit()|| eig.IstKuenstlich())) continue;
                        }
                        string name = eig.GibName();
                        // An implicit or artificial property named "Geometrie" is never listed for
                        // an object, even when such properties are otherwise shown.
                        if (fo != null && (eig.IstImplizit() || eig.IstKuenstlich())
                            && name.Equals("Geometrie")) continue; // temporär zum Laden der OKSTRA2IFC Datenbanken
                        bool bError = false;
                        // bError3 marks the row as deviating or faulty, while bError is set only
                        // for the harder cases below (not admitted target type, excluded or
                        // inverse in IFC).
                        bool bError3 = bSetErrorFlag ? objektRep.IndexOf(name) >= 0 : false;
                        bool bShowOnScreen = true; // Anzeige nur bei belegten Attributen

                        // With ZeigeHerkunft on, the row name carries the name of the property's
                        // origin, joined by a colon, in front of the property name.
                        string prefix = (bShowHerkunft) ? eig.GibHerkunft().GibName() + ":" : "";
                        AnyType att = (fo == null) ? null : fo.Gib(name);
                        bool bVerweis = false;

                        // Rows are editable only for an actual object outside the export view
                        // whose property is not read-only. Artificial properties of objects are
                        // forced read-only further down.
                        bool bReadonly = bExportView || fo == null || eig.IstNurLesbar();

                        eTyp et = eig.GibTyp();
                        // EXTERNAL marks an association to other object types; every other type is
                        // a simple value.
                        if (et != eTyp.EXTERNAL)
                        {
                            if (fo != null)
                            {
                                // A simple value of an object is hidden when unset, unless empty
                                // entries are to be shown. Hidden rows get an empty text.
                                bShowOnScreen = bDisplayEmptyEntries || !att.IstUnbelegt();
                                textEntry = (bShowOnScreen) ?
                                    att.GibText() :
                                    "";
                                if (eig.IstKuenstlich()) bReadonly = true;
                            }
                            else
                            {
                                // The type text is built in layers: base type name, then the
                                // domain data type name in IFC profiles, then a "Liste (...)" or
                                // "Menge (...)" wrapper, then the IFC aggregate bounds in front.
                                // Example: an ordered aggregate with bounds [1, Int32.MaxValue]
                                // gets the prefix "Liste [1:*] aus ".
                                textEntry = Oklabi_NET.Umgebung.GibTextZuWert(eAufzaehlungen.TYP, (int)et);
                                if (bIfcProfile)
                                {
                                    Objektart oatyp = eig.GibFachdatentyp();
                                    if (oatyp != null) textEntry = oatyp.GibName() + " : " + textEntry;
                                }
                                if (eig.IstMehrwertig())
                                {
                                    textEntry = (eig.IstGeordnet() ? "Liste (" : "Menge (") + textEntry + ")";
                                }
                                if (bIfcProfile && eig.IstAggregatMehrwertig())
                                {
                                    ArrayList aggr = eig.GibAggregatKardinalitaet();
                                    string aggrCard = ((eig.IstAggregatGeordnet()) ? "Liste" : "Menge")
                                        + " [" + aggr[0].ToString() + ":"
                                        + (aggr[1].Equals(Int32.MaxValue) ? "*" : aggr[1].ToString()) + "] aus ";
                                    textEntry = aggrCard + textEntry;
                                }
                                // A length between 1 and Int32.MaxValue - 1 is appended. Example:
                                // a non-variable length of 20 adds ", Länge 20 (fest)".
                                int laenge = eig.GibLaenge();
                                if (laenge > 0 && laenge < Int32.MaxValue)
                                {
                                    textEntry = textEntry + ", Länge " + laenge.ToString();
                                    if (!eig.HatVariableLaenge()) textEntry += " (fest)";
                                }
                            }
                        }
                        else
                        {
                            if (fo != null)
                            {
                                // For an object, the association shows the number of referenced
                                // objects and the target type. Example: 1 gives "1 Fachobjekt:
                                // <type>", 3 gives "3 Fachobjekte: <type>". bVerweis marks the row
                                // as a reference. A count of 0 hides the row unless empty entries
                                // are shown.
                                int anzahlFachobjekte = att.GibAnzahl();
                                if (bDisplayEmptyEntries || anzahlFachobjekte > 0)
                                {
                                    textEntry = anzahlFachobjekte.ToString() + " Fachobjekt" + (anzahlFachobjekte != 1 ? "e: " : ": ") + eig.GibAssoziation().GibName();
                                    bVerweis = true;
                                }
                                else
                                {
                                    bShowOnScreen = false;
                                }
                            }
                            else
                            {
                                // The target kind is checked in a fixed order: key table,
                                // enumeration, conceptual data type, non-instantiable supertype,
                                // and otherwise a plain object type. If the target is null,
                                // textEntry is not set here.
                                Objektart oaResult = eig.GibAssoziation();
                                if (oaResult != null)
                                {
                                    if (oaResult.IstSchluesseltabelle()) textEntry = "Schlüsseltabelle ";
                                    else if (oaResult.IstAufzaehlung()) textEntry = "Aufzählung ";
                                    else textEntry =
                                        oaResult.IstKonzeptionell() ? "Datentyp " :
                                        !oaResult.IstInstanzierbar() ? "Ober-Objektart " : "Fachobjekt ";
                                    textEntry += oaResult.GibName();
                                    if (eig.IstMehrwertig())
                                    {
                                        textEntry = (eig.IstGeordnet() ? "Liste (" : "Menge (") + textEntry + ")";
                                    }

                                    // With a profile, a target type that is not admitted counts as
                                    // an error only if none of its subclasses is admitted. The
                                    // first admitted subclass clears the flag and ends the search.
                                    if (p != null)
                                    {
                                        if (!IstZugelassen(oaResult))
                                        {
                                            bError3 = true;
                                            // eventuell alle Unterklassen überprüfen
                                            ArrayList unterklassen = new ArrayList();
                                            GibAlleUnterklassen(oaResult, ref unterklassen);
                                            foreach (Objektart uoa in unterklassen)
                                            {
                                                if (IstZugelassen(uoa))
                                                {
                                                    bError3 = false;
                                                    break;
                                                }
                                            }
                                            if (bError3) bError = true;
                                        }
                                    }

                                    // A not-admitted target hides the row unless empty entries are
                                    // shown.
                                    bShowOnScreen = bDisplayEmptyEntries || !bError3;
                                }
                            }
                        }
                        // In the profile type view, the profile bounds are appended. Example:
                        // KardMin 0 and KardMax Int32.MaxValue give " [0:*]". KardMax 0 means the
                        // profile excludes the property: it is flagged as an error and shown only
                        // when empty entries are displayed. Any other difference from the model's
                        // bounds only marks the row.
                        if (fo == null && p != null)
                        {
                            // Kardinalitäten einstellen
                            textEntry = textEntry + " [" + pet.KardMin.ToString() + ":"
                                + (pet.KardMax == -1 || pet.KardMax == Int32.MaxValue ? "*" : pet.KardMax.ToString())
                                + "]";
                            if (pet.KardMax == 0)
                            {
                                bError3 = true;
                                bError = true;
                                bShowOnScreen = bDisplayEmptyEntries;
                            }
                            else
                            {
                                ArrayList lst = eig.GibKardinalitaet();
                                if (!lst[1].Equals(pet.KardMax) || !lst[0].Equals(pet.KardMin)) bError3 = true;
                            }
                            // Inverse associations get "(invers)" except in object-literal
                            // versions, and IFC profiles always get it. In IFC profiles an inverse
                            // association is also an error.
                            if ((!bLiteralVersion || bIfcProfile) && et == eTyp.EXTERNAL && eig.IstInvers())
                            {
                                textEntry += " (invers)";
                                if (bIfcProfile)
                                {
                                    bError3 = true;
                                    bError = true;
                                }
                            }
                            if (bIfcProfile && eig.IstOptional()) textEntry = "optional " + textEntry;
                        }
                        // The stored tag is a new ProfilEintrag for the property, not pet, so the
                        // row does not carry the profile bounds built above.
                        if (bShowOnScreen)
                        {
                            newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(eig, EintragArt.Eigenschaft),
                                prefix + name, textEntry != null ? textEntry : "", bVerweis, bReadonly, bError3, bExportView, bError);
                        }
                    }
                }
                else if (NavigatorObjekt.PrüfeTyp(obj, typeof(Koordinate)))
                {
                    explorerDialogSpalte1.Text = "Koordinate";
                    navigatorSpalte2.Text = "Wert";
                    Koordinate k = (Koordinate)obj;
                    double wert = k.X();
                    double epsilon = Oklabi_NET.Umgebung.GibEinstellung<double>(eEinstellung.REELLE_TOLERANZ);
                    // The number of decimals follows the configured real tolerance. Example:
                    // epsilon 0.001 gives log10 = -3 and floor -3, so 3 + 1 = 4 and format "F4".
                    // Epsilon 0.0005 gives floor(-3.30) = -4, so "F5". All coordinate rows are
                    // read-only.
                    int digits = (int)(Math.Abs(Math.Floor(Math.Log10(epsilon))) + 1);
                    string fmt = "F" + digits.ToString();
                    newItem = ErzeugeItem(foreColor, items, k, "X", wert.ToString(fmt), false, true, false, bExportView);
                    wert = k.Y();
                    newItem = ErzeugeItem(foreColor, items, k, "Y", wert.ToString(fmt), false, true, false, bExportView);
                    wert = k.Z();
                    newItem = ErzeugeItem(foreColor, items, k, "Z", wert.ToString(fmt), false, true, false, bExportView);
                    string kref = Oklabi_NET.Umgebung.GibTextZuWert(eAufzaehlungen.KOORDREFSYS, (int)k.GibKoordRefSys());
                    newItem = ErzeugeItem(foreColor, items, k, "Koordinatenreferenzsystem", kref, false, true, false, bExportView);
                    kref = Oklabi_NET.Umgebung.GibTextZuWert(eAufzaehlungen.KOORDREFSYS, (int)k.GibHoehensystem());
                    newItem = ErzeugeItem(foreColor, items, k, "Höhensystem", kref, false, true, false, bExportView);
                }
                else if (NavigatorObjekt.PrüfeTyp(obj, typeof(Eigenschaft)))
                {
                    // Anzeige der Eigenschaft in Textform
                    Eigenschaft e = (Eigenschaft)obj;
                    // Under an object node, the property node shows that object's current value
                    // for the property, i.e. its relation partners.
                    if (NavigatorObjekt.PrüfeTyp(knoten.Parent.Tag, typeof(Fachobjekt)))
                    {
                        explorerDialogSpalte1.Text = "Relationspartner";
                        navigatorSpalte2.Text = "";
                        Fachobjekt fo = (Fachobjekt)knoten.Parent.Tag;
                        AnyType a = fo.Gib(e.GibName());

                        bool bReadonly = e.IstNurLesbar();
                        eTyp type = a.GibTyp();
                        // Single associations give one reference row. Unordered sets come as a
                        // Hashtable, whose objects are its keys; ordered ones come as an
                        // ArrayList. Both go through EnumeriereItem without reusing an existing
                        // row, so each object gets a new row.
                        if (type == eTyp.EXTERNAL)
                        {
                            if (!a.IstMehrwertig())
                            {

                                // Einzelnes Fachobjekt
                                Fachobjekt result = a.Gib<Fachobjekt>();
                                newItem = ErzeugeItem(foreColor, items, result,
                                    GibKnotenName(result), "", true, bReadonly, false, bExportView);
                            }
                            else
                            {
                                // Geordnete oder ungeordnete Mengen
                                if (!a.IstGeordnet())
                                {
                                    IEnumerator enumerator = a.Gib<Fachobjekt, Hashtable>().GetEnumerator();
                                    EnumeriereItem(foreColor, enumerator, items, bReadonly, false, false, bExportView);
                                }
                                else
                                {
                                    IEnumerator enumerator = a.Gib<Fachobjekt, ArrayList>().GetEnumerator();
                                    EnumeriereItem(foreColor, enumerator, items, bReadonly, false, false, bExportView);
                                }
                            }
                        }
                        else if (type == eTyp.OBJEKT_KOORD)
                        {
                            // A single coordinate gets its text plus reference and height system
                            // rows. A coordinate set or list is shown as one summary row that
                            // holds the whole value.
                            if (!a.IstMehrwertig())
                            {
                                // Einzelne Koordinate
                                Koordinate result = a.Gib<Koordinate>();
                                newItem = ErzeugeItem(foreColor, items, result,
                                    "Koordinate", result.GibText(), false, true, false, bExportView);
                                string kref = Oklabi_NET.Umgebung.GibTextZuWert(eAufzaehlungen.KOORDREFSYS, (int)result.GibKoordRefSys());
                                newItem = ErzeugeItem(foreColor, items, result, "Koordinatenreferenzsystem", kref, false, true, false, bExportView);
                                kref = Oklabi_NET.Umgebung.GibTextZuWert(eAufzaehlungen.KOORDREFSYS, (int)result.GibHoehensystem());
                                newItem = ErzeugeItem(foreColor, items, result, "Höhensystem", kref, false, true, false, bExportView);
                            }
                            else
                            {
                                // Geordnete oder ungeordnete Mengen
                                if (!a.IstGeordnet())
                                {
                                    // Koordinatenmenge
                                    newItem = ErzeugeItem(foreColor, items, a,
                                        "Koordinatenmenge", "", false, true, false, bExportView);
                                }
                                else
                                {
                                    // Koordinatenliste
                                    newItem = ErzeugeItem(foreColor, items, a,
                                        "Koordinatenliste", "", false, true, false, bExportView);
                                }
                            }
                        }
                    }
                    else if (TesteAufObjektart(knoten))
                    {
                        // Under an object type, the property shows its profile restrictions. Where
                        // the profile differs from the model, the row is marked and the model
                        // value is appended as "(statt ...)".
                        explorerDialogSpalte1.Text = "Eigenschaft";
                        navigatorSpalte2.Text = "Wert";
                        newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft),
                            "Name", e.GibName(), false, true, false, bExportView);
                        string textEntry2 = "";

                        // The reference kind stays Unbekannt for non-associations, so the
                        // Verweistyp row below is skipped for them.
                        Verweistyp verweis = Verweistyp.Unbekannt;
                        eTyp basistyp = e.GibTyp();
                        if (basistyp == eTyp.EXTERNAL)
                        {
                            Objektart oaResult = e.GibAssoziation();
                            if (oaResult != null)
                            {
                                if (oaResult.IstSchluesseltabelle()) textEntry2 = "Schlüsseltabelle ";
                                else if (oaResult.IstAufzaehlung()) textEntry2 = "Aufzählung ";
                                else textEntry2 =
                                    oaResult.IstKonzeptionell() ? "Datentyp " :
                                    !oaResult.IstInstanzierbar() ? "Ober-Objektart " : "Fachobjekt ";
                                textEntry2 += oaResult.GibName();
                                // An unknown Fachid is treated as allowing both object references and
                                // identifiers.
                                verweis = (pe.Fachid == Verweistyp.Unbekannt) ? Verweistyp.beides : pe.Fachid;
                            }
                        }

                        // Texteinträge für min. und max. Länge
                        int max = -1;
                        int min = -1;
                        string info = "";
                        bool bEmptyTextLine = false;
                        bool bGreyed = false;
                        bool bMark = false;
                        bool bLaengeBegrenzbar = false;
                        bool bFeststehendeLaenge = false;
                        bool bError3 = false;

                        // textEntry2 is still empty unless an association target was found. min
                        // and max use -1 as "not set", and a MinLaenge or MaxLaenge of -1 in the
                        // profile entry means "take the model value". Text types use them as
                        // lengths, INTEGER and REAL as decimal places. Numeric and logical types
                        // get the interval rows (bGreyed).
                        if (textEntry2.Length == 0)
                        {
                            textEntry2 = Oklabi_NET.Umgebung.GibTextZuWert(eAufzaehlungen.TYP, (int)basistyp);
                            if (basistyp == eTyp.TEXT)
                            {
                                // Example: variable length 50 with MaxLaenge -1 gives max 50 and
                                // the suffix " (Länge begrenzt)". A fixed length of 10 gives "
                                // (feste Länge=10)".
                                int laenge = e.GibLaenge();
                                max = (pe.MaxLaenge == -1) ? laenge : pe.MaxLaenge;
                                if (!e.HatVariableLaenge())
                                {
                                    bFeststehendeLaenge = true;
                                    textEntry2 = textEntry2 + " (feste Länge=" + laenge.ToString() + ")";
                                }
                                else if (max > 0 && max < Int32.MaxValue)
                                {
                                    textEntry2 += " (Länge begrenzt)";
                                }
                                min = (pe.MinLaenge == -1) ? e.GibLaengeMin() : pe.MinLaenge;
                                info = "Länge";
                                bEmptyTextLine = true;
                                bLaengeBegrenzbar = true;
                            }
                            else if (basistyp == eTyp.INTEGER || basistyp == eTyp.REAL)
                            {
                                bGreyed = true;
                                bEmptyTextLine = true;
                                max = (pe.MaxLaenge == -1) ? e.GibLaenge() : pe.MaxLaenge;
                                min = (pe.MinLaenge == -1) ? e.GibLaengeMin() : pe.MinLaenge;
                                info = "Anzahl Dezimalstellen";
                            }
                            else if (basistyp == eTyp.LOGICAL || basistyp == eTyp.BOOLEAN)
                            {
                                bGreyed = true;
                            }
                        }

                        newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft),
                            "Basisdatentyp", textEntry2, false, true, false, bExportView);

                        Objektart attypResult = e.GibFachdatentyp();
                        textEntry2 = "";
                        string res = "";
                        // A domain data type shows its unit of measure if it has one, unescaped
                        // when it contains "%". Otherwise it shows its name. The row is added only
                        // when some text results.
                        if (attypResult != null && attypResult.IstFachdatentyp())
                        {
                            textEntry2 = attypResult.GibTypkennzeichner<string>(eTypkennzeichner.MASSEINHEIT);
                            if (textEntry2.Length > 0)
                            {
                                res = "Maßeinheit";
                                if (textEntry2.Contains("%")) textEntry2 = Oklabi_NET.OklabiManaged.Unescape(textEntry2);
                            }
                            else
                            {
                                res = "Datentyp";
                                textEntry2 = attypResult.GibName();
                            }
                        }
                        if (textEntry2.Length > 0)
                        {
                            newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft),
                                res, textEntry2, false, true, false, bExportView);
                        }

                        // Only text types get a minimum row. A fixed length shows max and is
                        // read-only. Otherwise the profile minimum is compared with the model.
                        // Example: min 2 against a model minimum of 0 gives "2 (statt 0)".
                        if (bLaengeBegrenzbar)
                        {
                            textEntry2 = ((bFeststehendeLaenge) ? max : min).ToString();
                            bError3 = (!bFeststehendeLaenge && !(min).Equals(e.GibLaengeMin()));
                            if (bError3) textEntry2 += " (statt " + e.GibLaengeMin().ToString() + ")";
                            newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft, EigenschaftProperty.minLaenge, pe),
                                "minimale " + info, textEntry2, false, bFeststehendeLaenge, bError3, bExportView);
                        }
                        // The maximum shows "*" for Int32.MaxValue or when both bounds are 0. For
                        // the check, an unlimited profile max counts as 0 unless the model is
                        // unlimited too. Example: profile 30 against model 50 gives "30 (statt
                        // 50)". Profile unlimited against model 50 compares 0 with 50 and gives "*
                        // (statt 50)". Both unlimited give "*" with no mark.
                        if (bEmptyTextLine)
                        {
                            textEntry2 = ((max != Int32.MaxValue && (max != 0 || min != 0)) ? max.ToString() : "*");
                            int old_max = e.GibLaenge();
                            bError3 =
                                !((max == Int32.MaxValue && old_max != Int32.MaxValue) ? 0 : max).Equals(old_max)
                                || ((max == 0 && !min.Equals(e.GibLaengeMin())));
                            if (bError3) textEntry2 = textEntry2 + " (statt " + ((old_max != Int32.MaxValue && (old_max != 0 || e.GibLaengeMin() != 0)) ? old_max.ToString() : "*") + ")";
                            newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft, EigenschaftProperty.maxLaenge, pe),
                                "maximale " + info, textEntry2, false, bFeststehendeLaenge, bError3, bExportView);
                        }
                        // Any reference kind other than "beides" is marked as a profile
                        // restriction. This row is editable, unlike the type rows above.
                        if (basistyp.Equals(eTyp.EXTERNAL))
                        {
                            switch (verweis)
                            {
                                case Verweistyp.beides: textEntry2 = "Objektverweis oder Fachkennung";
                                    break;
                                case Verweistyp.NurInstanzen: textEntry2 = "nur per Objektverweis";
                                    break;
                                case Verweistyp.NurKennungen: textEntry2 = "nur per Fachkennung (symbolisch)";
                                    break;
                                default: textEntry2 = "";
                                    break;
                            }
                            if (textEntry2.Length > 0)
                            {
                                bError3 = !verweis.Equals(Verweistyp.beides);
                                newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft, EigenschaftProperty.fachid, pe),
                                    "Verweistyp", textEntry2, false, false, bError3, bExportView);
                            }
                        }
                        // object.Equals compares the profile pattern with the model pattern and
                        // also handles a null on either side.
                        if (basistyp.Equals(eTyp.TEXT))
                        {
                            textEntry2 = pe.Muster;
                            bError3 = !object.Equals(textEntry2, e.GibMuster());
                            newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft, EigenschaftProperty.Muster, pe),
                                "Muster", textEntry2, false, false, bError3, bExportView);
                        }

                        // Maximum and Minimum are two-element lists: the border value, and a flag
                        // that is true when the border is excluded. A difference in either element
                        // marks both the value row and the flag row. Only the flag rows are
                        // editable.
                        if (bGreyed)
                        {
                            ArrayList intervall = e.GibObergrenze();
                            bError3 = !object.Equals(intervall[0], pe.Maximum[0]) || !object.Equals(intervall[1], pe.Maximum[1]);
                            textEntry2 = TranslateIntervalBorder(pe.Maximum);
                            newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft, EigenschaftProperty.Obergrenze, pe),
                                "Wert Obergrenze", textEntry2, false, true, bError3, bExportView);
                            textEntry2 = object.Equals(pe.Maximum[1], true) ? "Ja" : "Nein";
                            newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft, EigenschaftProperty.ObergrenzeFlagge, pe),
                                "Obergrenze ausgeschlossen", textEntry2, false, false, bError3, bExportView);

                            intervall = e.GibUntergrenze();
                            bError3 = !object.Equals(intervall[0], pe.Minimum[0]) || !object.Equals(intervall[1], pe.Minimum[1]);
                            textEntry2 = TranslateIntervalBorder(pe.Minimum);
                            newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft, EigenschaftProperty.Untergrenze, pe),
                                "Wert Untergrenze", textEntry2, false, true, bError3, bExportView);
                            textEntry2 = object.Equals(pe.Minimum[1], true) ? "Ja" : "Nein";
                            newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft, EigenschaftProperty.UntergrenzeFlagge, pe),
                                "Untergrenze ausgeschlossen", textEntry2, false, false, bError3, bExportView);
                        }
                        textEntry2 = e.IstMehrwertig() ? (e.IstGeordnet() ? "Liste" : "Menge") : "ohne";
                        newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft),
                            "Aggregation", textEntry2, false, true, false, bExportView);

                        // A non-optional property is always mandatory. An optional one becomes
                        // mandatory when the profile raises KardMin above 0.
                        textEntry2 = e.IstOptional() ? (pe.KardMin > 0 ? "Ja" : "Nein") : "Ja";
                        newItem = ErzeugeItem(foreColor, items, new ProfilEintrag(e, EintragArt.Eigenschaft),
                            "Pflichteigenschaft", textEntry2, false, true, false, bExportView);
                        // Example: model bounds [0, Int32.MaxValue] and profile bounds 1 and 5
                        // give "1 (statt 0)" and "5 (statt *)". Both rows are linked to pe through
                        // Besitzer and tagged with the property kind. bMark is set only for a
                        // maximum of 0.
                        ArrayList kard = e.GibKardinalitaet();
                        textEntry2 = pe.KardMin.ToString();
                        bMark = false;
                        bError3 = false;
                        if (!kard[0].Equals(pe.KardMin))
                        {
                            textEntry2 = textEntry2 + " (statt " + kard[0].ToString() + ")";
                            bError3 = true;
                        }
                        ProfilEintrag pet = new ProfilEintrag(e, EintragArt.KardMin, false, pe.KardMin, pe.KardMax);
                        pet.Besitzer = pe;
                        pet.Property = EigenschaftProperty.minKard;
                        newItem = ErzeugeItem(foreColor, items, pet,
                            "Minimale Kardinalität", textEntry2, false, true, bError3, bExportView, bMark);
                        bError3 = false;
                        textEntry2 = (pe.KardMax == -1 || pe.KardMax == Int32.MaxValue ? "*" : pe.KardMax.ToString());
                        if (!kard[1].Equals(pe.KardMax))
                        {
                            textEntry2 = textEntry2 + " (statt " + ((int)kard[1] == Int32.MaxValue ? "*" : kard[1].ToString()) + ")";
                            bError3 = true;
                        }
                        if (pe.KardMax == 0) bMark = true;
                        pet = new ProfilEintrag(e, EintragArt.KardMax, false, pe.KardMin, pe.KardMax);
                        pet.Besitzer = pe;
                        pet.Property = EigenschaftProperty.maxKard;
                        newItem = ErzeugeItem(foreColor, items, pet,
                            "Maximale Kardinalität", textEntry2, false, true, bError3, bExportView, bMark);
                        // The tree node's colour is changed as a side effect. It becomes inactive
                        // when the profile excludes the property or pe.Wert is not the boxed
                        // integer 1, marked when the bounds differ from the model, and otherwise
                        // uses the tree's default colour.
                        knoten.ForeColor = (pe.KardMax == 0 || !object.Equals(pe.Wert, 1)) ? inactiveColor
                            :
                            (((int)kard[0] != pe.KardMin || (int)kard[1] != pe.KardMax) ?
                            kardColor :
                            explorerDialogBaum.ForeColor);
                    }
                }
                else if (NavigatorObjekt.PrüfeTyp(obj, typeof(SortedList)))
                {
                    // Each value is a StatusListe, and its key becomes the row name. Here
                    // conceptual types are tested before enumerations, unlike the association
                    // labels above. Entries whose Flagge is false get the inactive colour, are
                    // marked, and are shown only when empty lists are displayed.
                    explorerDialogSpalte1.Text = "Objektart";
                    navigatorSpalte2.Text = "Typ";
                    IDictionaryEnumerator listenEnumerator = ((SortedList)obj).GetEnumerator();
                    bool bDisplayEmptyLists = tool != null ? tool.ZeigeLeereEinträgeListe : true;
                    while (listenEnumerator.MoveNext())
                    {
                        StatusListe sl = (StatusListe)listenEnumerator.Value;
                        if (bDisplayEmptyLists || sl.Flagge)
                        {
                            string typeName = "";
                            if (sl.Objektart != null)
                            {
                                if (sl.Objektart.IstSchluesseltabelle()) typeName = "Schlüsseltabelle";
                                else if (sl.Objektart.IstKonzeptionell()) typeName = "Datentyp";
                                else if (sl.Objektart.IstAufzaehlung()) typeName = "Aufzählung";
                                else if (!sl.Objektart.IstInstanzierbar()) typeName = "Ober-Objektart";
                                else typeName = "Fachobjekt";
                            }
                            newItem = ErzeugeItem(sl.Flagge? explorerDialogRegister.ForeColor : inactiveColor, items, new ProfilEintrag(listenEnumerator.Value, EintragArt.Objektart), listenEnumerator.Key.ToString(), typeName, false, true, !sl.Flagge, true, !sl.Flagge);
                        }
                    }
                }
                else if (NavigatorObjekt.PrüfeTyp(obj, typeof(ArrayList)))
                {
                    // Without a profile entry the kind is Unbekannt, so no branch matches and the
                    // list stays empty.
                    EintragArt eType = pe != null ? pe.Typ : EintragArt.Unbekannt;
                    // Version lists and coordinate reference systems use the same layout: one
                    // read-only row per element, each wrapped in a ProfilEintrag of the same kind.
                    if (eType == EintragArt.FblVersion || eType == EintragArt.KoordRefSys)
                    {
                        explorerDialogSpalte1.Text
                            = (eType == EintragArt.FblVersion) ? "Fachbedeutungsliste" : "Koordinatenreferenzsystem";
                        navigatorSpalte2.Text = "";
                        IEnumerator listEnumerator = ((ArrayList)obj).GetEnumerator();
                        while (listEnumerator.MoveNext())
                        {
                            string content;
                            if (eType == EintragArt.FblVersion)
                            {
                                content = ((FblVersion)listEnumerator.Current).GibText();
                            }
                            else
                            {
                                eKoordRefSys krs = (eKoordRefSys)listEnumerator.Current;
                                content = Oklabi_NET.Umgebung.GibTextZuWert(eAufzaehlungen.KOORDREFSYS, (int)krs);
                            }
                            newItem = ErzeugeItem(explorerDialogRegister.ForeColor, items,
                                new ProfilEintrag(listEnumerator.Current, eType), content, "", false, true, false, true, false);
                        }
                    }
                }
                else if (NavigatorObjekt.PrüfeTyp(obj, typeof(Profil)))
                {
                    // p was set from obj at the top, so it is not null here. An explicit string in
                    // pe.Wert takes precedence over the profile's own name.
                    explorerDialogSpalte1.Text = "Datenmodellversion";
                    navigatorSpalte2.Text = "Profilname";
                    Oklabi_NET.Version v = p.GibVersion();
                    string ver = v.GibText(true);
                    v.Vernichte();
                    v = null;
                    string profname = (pe != null && NavigatorObjekt.PrüfeTyp(pe.Wert, typeof(string))) ? (string)pe.Wert : p.GibName();
                    newItem = ErzeugeItem(explorerDialogRegister.ForeColor, items, new ProfilEintrag(p, EintragArt.Profil), ver, profname, false, true, false, true, false);
                }
                else
                {
                    // Unknown entries only clear the column headers, and the list stays empty.
                    explorerDialogSpalte1.Text = "";
                    navigatorSpalte2.Text = "";
                }
            }
            catch (Ausnahme fault)
            {
                // Library exceptions report through GibMeldungstext, all others through Message.
                // Rows added before the failure stay in the list.
                Fehlermeldung.Fehler("Fehler bei der Anzeige der Attributwerte. Meldung:\n"
                    + fault.GibMeldungstext());
            }
            catch (System.Exception ex)
            {
                Fehlermeldung.Fehler("Fehler bei der Anzeige der Attributwerte. Meldung:\n"
                    + ex.Message);
            }
            finally
            {
                // Matches BeginUpdate, so the list redraws once with all rows added.
                explorerDialogRegister.EndUpdate();
            }
        }



        /// <summary>
        /// Returns the validation messages of a domain object, or "" for anything else. The order
        /// matters: a text-buffer logger is registered, IstGueltig writes its reasons into the
        /// buffer, and the logger that Registriere returned is registered again once the buffer has
        /// been read.
        /// </summary>
        private string PrüfeObjekt(object fObj)
        {
            if (NavigatorObjekt.PrüfeTyp(fObj, typeof(Fachobjekt)))
            {
                Textpuffer puffer = Textpuffer.Erzeuge();
                Ausgabe ausgabe = puffer.GibAusgabe();
                TextpufferProtokollant protokoll = TextpufferProtokollant.Erzeuge(ausgabe);
                Protokollant schonVorhanden = Umgebung.Registriere(protokoll);
                bool bVeto = ((Fachobjekt)fObj).IstGueltig();
                // im Puffer ist der Grund für das Veto vermerkt
                string meldungen = (ausgabe as TextpufferAusgabe).GibPuffer();
                Umgebung.Registriere(schonVorhanden);
                return meldungen;
            }
            else return "";
        }







        /// <summary>
        /// Aufzählung der Fachobjekte ab aktueller Position.
        /// </summary>
        /// <param name="foreColor">Standardvordergrundfarbe</param>
        /// <param name="enumerator">aufzuzählender Enumerator</param>
        /// <param name="items">einzufügende Einträge</param>
        /// <param name="bReadonly"><c>true</c>, wenn der Eintrag in der Attributtabelle nicht veränderbar ist</param>
        /// <param name="bExpand"><c>true</c>, wenn explizit Platzhalter belegt werden soll</param>
        /// <param name="bError"><c>true</c>, wenn beim Ausklappen des Attributs von der Spezifizierung abgewichen wird</param>
        void EnumeriereItem(Color foreColor, System.Collections.IEnumerator enumerator, ListView.ListViewItemCollection items, bool bReadonly, bool bExpand, bool bError, bool bShowProfile)
        {
            // The block size comes from the tool's Blockungsfaktor, with no limit when there is no
            // tool. A value of 0 or less never reaches 0 through the decrement below, so every
            // object is listed.
            int maxItems = (tool != null) ? tool.Blockungsfaktor : Int32.MaxValue;
            int slice = ((maxItems < 1) ? Int32.MaxValue : maxItems);
            // With bExpand, the first object goes into the row that is already last in the list,
            // and that row's background is reset to the window colour. Only the objects after it
            // get new rows.
            bool bFirst = bExpand;
            while (enumerator.MoveNext())
            {
                Fachobjekt fo = null;
                // Hashtable enumerators are dictionary enumerators whose objects are the keys.
                // Other enumerators yield the object directly.
                if (enumerator is System.Collections.IDictionaryEnumerator) fo = (Fachobjekt)((System.Collections.IDictionaryEnumerator)enumerator).Key;
                else fo = (Fachobjekt)enumerator.Current;
                ListViewItem item = null;
                if (bFirst)
                {
                    bFirst = false;
                    item = items[items.Count - 1];
                    item.Tag = fo;
                    item.Text = GibKnotenName(fo);
                    item.BackColor = SystemColors.Window;
                }
                else
                {
                    item = ErzeugeItem(foreColor, items, fo, GibKnotenName(fo), "", true, bReadonly, bError, bShowProfile);
                }
                // After the block-th object, a light green "... weitere Einträge folgen" row is
                // added with the enumerator in its Tag, positioned after the last listed object.
                // Example: Blockungsfaktor 100 and 250 objects give 100 object rows plus this row.
                if ((--maxItems) == 0)
                {
                    item = ErzeugeItem(foreColor, items, null, "... weitere Einträge folgen", "", true, true, false, bShowProfile);
                    item.Tag = enumerator;
                    item.BackColor = Color.LightGreen;
                    return;
                }
            }
        }

    }
}
