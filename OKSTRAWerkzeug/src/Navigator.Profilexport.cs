/*
 * Writes a loaded profile out in two forms: XML-style fragments for single properties and
 * key-table values, and a plain text report of a whole profile. SchreibeEigenschaft and
 * SchreibeFachobjekt take tree nodes whose Tag is either a model object or a ProfilEintrag
 * wrapping one in Eintrag. They write only what the entry changes against the model, such as
 * cardinality, length, pattern, bounds or decimals. The Finde helpers scan only the direct
 * children of a node collection and call ErstelleNächsteEbene(1, child) before reading each Tag.
 * The static exportiere groups object types by schema and writes key tables first, then the other
 * object types, then a collected list of semicolon-separated lines, using SchreibeSchlüssel and
 * the recursive class walkers.
 */
using Oklabi_NET;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace OKSTRAWerkzeug
{

    /// <summary>
    /// Klasse zur Navigation durch die Profildaten
    /// </summary>
    public partial class Navigator : ExplorerDialog
    {
        // Hilfsfunktionen

        /// <summary>
        /// Diese Funktion schreibt eine Objektart-Eigenschaft in die Datei.
        /// </summary>
        /// <param name="sw">Zeiger auf den Dateistrom</param>
        /// <param name="ind">Einrückung für die Objektartentitäten</param>
        /// <param name="indent">Einrückung für die Unterentitäten</param>
        /// <param name="eigNode">Knoten mit der Eigenschaft</param>
        /// <param name="entry">Liste der übrigen Parameter</param>
        /// <param name="eig">Eigenschaft mit ihren Constraints</param>
        private void SchreibeEigenschaft(StreamWriter sw, string ind, string indent, TreeNode eigNode, ProfilEintrag entry, Eigenschaft eig)
        {
            // handelt es sich um eine Eigenschaft ohne Constraints?
            if (!object.Equals(entry.Wert, 1) && !entry.Fachid.Equals(Verweistyp.NurKennungen) && !entry.Fachid.Equals(Verweistyp.NurInstanzen))
                return;

            // Attribute auslesen
            ArrayList kard = eig.GibKardinalitaet();

            // Rumpf aufbauen
            string sz = ind + "<eigenschaft name=\"" + eig.GibName() + "\"";

            // Kardinalität und weitere Attribute prüfen
            if ((int)kard[0] != entry.KardMin)
                sz += " min=\"" + entry.KardMin.ToString() + "\"";
            // Together with the min check above, only bounds that differ from the model's
            // cardinality are written; the model values in kard[0] and kard[1] are cast to int.
            // Example: model 0..1 and entry 1..1 give only min="1"; an unchanged 0..1 adds neither
            // attribute.
            if ((int)kard[1] != entry.KardMax)
                sz += " max=\"" + entry.KardMax.ToString() + "\"";

            // Art der Constraints besorgen
            eTyp type = eig.GibTyp();

            // Fachid ausgeben
            if (!type.Equals(eTyp.Objektart))
            {
                // Only entries with Wert 1 or a Fachid of NurKennungen or NurInstanzen get this
                // far. Strings get a bereichText child, the four numeric and counting types get a
                // bereichZahl child, and any other non-object type is written as an empty element
                // carrying only name and cardinality.
                switch (type)
                {
                    case eTyp.Zeichenkette:
                        int eigBereichLaenge = eig.GibLaenge();
                        // The entry's maximum length counts as changed when it differs from the
                        // model's length, with one exception below.
                        bool maxLaengeGeändert = (entry.MaxLaenge != eigBereichLaenge);
                        // An entry MaxLaenge of int.MaxValue against a model length of 0 is
                        // treated as matching, so no maxlang attribute is produced for that pair.
                        if (maxLaengeGeändert && entry.MaxLaenge == int.MaxValue && eigBereichLaenge == 0)
                            maxLaengeGeändert = false;

                        // The eigenschaft element gets a child only when minimum length, maximum
                        // length or pattern differ from the model; otherwise the else branch
                        // closes it at once as an empty element.
                        if ((entry.MinLaenge != eig.GibLaengeMin()) || maxLaengeGeändert ||
                            entry.Muster != eig.GibMuster()
                        )
                        {
                            // sz still lacks its closing bracket; here it is closed with ">"
                            // because a child element follows, and the matching closing tag is
                            // written after the child.
                            sw.WriteLine(sz + ">");
                            // The child sits one indent deeper than the eigenschaft element.
                            string xz = ind + indent + "<bereichText";
                            if (entry.MinLaenge != eig.GibLaengeMin())
                                xz += string.Format(MyCultureInfo, " minlang=\"{0:D}\"", entry.MinLaenge);
                            if (maxLaengeGeändert)
                                xz += string.Format(MyCultureInfo, " maxlang=\"{0:D}\"", entry.MaxLaenge);
                            // A changed pattern becomes the escaped text content of bereichText;
                            // with an unchanged pattern the element closes itself and holds only
                            // attributes. Example: MinLaenge 2 against model 0 with the same
                            // pattern gives <bereichText minlang="2"/>.
                            if (entry.Muster != eig.GibMuster())
                                xz += string.Format(MyCultureInfo, ">{0}</bereichText>", EscapeSpecialChars(entry.Muster, true));
                            else
                                xz += "/>";
                            sw.WriteLine(xz);
                            xz = ind + "</eigenschaft>";
                            sw.WriteLine(xz);
                        }
                        else
                            sw.WriteLine(sz + "/>");
                        // The string case ends here; nothing after the switch writes more for it.
                        break;
                    // Zdt, BereichLng, BereichNum and BereichFlt share one path: cMin and cMax
                    // record whether a bound differs from the model, and cTyp whether the decimal
                    // settings differ.
                    case eTyp.Zdt:
                    case eTyp.BereichLng:
                    case eTyp.BereichNum:
                    case eTyp.BereichFlt:
                        // Constraints bestimmen
                        bool cMin = false;
                        bool cMax = false;
                        bool cTyp = false;
                        // The model bound and the entry bound are both read as two-element lists:
                        // index 0 holds the value and index 1 the flag that is written as
                        // exklusiv="1" when true.
                        ArrayList constr = eig.GibObergrenze();
                        if (entry.Maximum != null)
                        {
                            // aufs Maximum von double oder float prüfen
                            if (type.Equals(eTyp.BereichFlt))
                            {
                                // For BereichFlt an inclusive upper bound of double.MaxValue or
                                // positive infinity is rewritten in the entry's own Maximum array
                                // to double.MaxValue with the exclusive flag set. This happens
                                // before the comparison with the model bound, so both spellings
                                // are compared in the same form.
                                if ((object.Equals(entry.Maximum[0], double.MaxValue) ||
                                    double.IsPositiveInfinity((double)entry.Maximum[0])) &&
                                    object.Equals(entry.Maximum[1], false)
                                    )
                                {
                                    // This assignment changes the array held by the entry, so the
                                    // rewritten bound stays in the ProfilEintrag after this call.
                                    entry.Maximum[0] = double.MaxValue;
                                    entry.Maximum[1] = true;
                                }
                            }
                            else if (type.Equals(eTyp.BereichNum))
                            {
                                // The same rewrite for BereichNum, which stores its bounds as
                                // float and compares against float.MaxValue and float positive
                                // infinity.
                                if ((object.Equals(entry.Maximum[0], float.MaxValue) ||
                                        float.IsPositiveInfinity((float)entry.Maximum[0])) &&
                                        object.Equals(entry.Maximum[1], false)
                                        )
                                {
                                    entry.Maximum[0] = float.MaxValue;
                                    entry.Maximum[1] = true;
                                }
                            }

                            // A changed upper bound is only detected when the model has an upper
                            // bound; if GibObergrenze returns null, cMax stays false whatever the
                            // entry holds.
                            if (constr != null)
                            {
                                // object.Equals compares the boxed values by type and value, so a
                                // bound differs when either the value or the exclusive flag
                                // differs.
                                if (!object.Equals(entry.Maximum[0], constr[0]) ||
                                        !object.Equals(entry.Maximum[1], constr[1])
                                        )
                                    cMax = true;
                            }
                        }
                        // constr is reused for the lower bound; the same rules as for the maximum
                        // apply, with the MinValue and negative infinity cases rewritten.
                        constr = eig.GibUntergrenze();
                        if (entry.Minimum != null)
                        {
                            // aufs Minimum vom double prüfen
                            if (type.Equals(eTyp.BereichFlt))
                            {
                                // For BereichFlt an inclusive lower bound of double.MinValue or
                                // negative infinity becomes double.MinValue with the exclusive
                                // flag set, in the entry's own Minimum array.
                                if ((object.Equals(entry.Minimum[0], double.MinValue) ||
                                    double.IsNegativeInfinity((double)entry.Minimum[0])) &&
                                    object.Equals(entry.Minimum[1], false)
                                    )
                                {
                                    entry.Minimum[0] = double.MinValue;
                                    entry.Minimum[1] = true;
                                }
                            }
                            else if (type.Equals(eTyp.BereichNum))
                            {
                                // The float counterpart for BereichNum, using float.MinValue and
                                // float negative infinity.
                                if ((object.Equals(entry.Minimum[0], float.MinValue) ||
                                        float.IsNegativeInfinity((float)entry.Minimum[0])) &&
                                        object.Equals(entry.Minimum[1], false)
                                        )
                                {
                                    entry.Minimum[0] = float.MinValue;
                                    entry.Minimum[1] = true;
                                }
                            }

                            // As with the maximum, no model lower bound means cMin stays false.
                            if (constr != null)
                            {
                                if (!object.Equals(entry.Minimum[0], constr[0]) ||
                                        !object.Equals(entry.Minimum[1], constr[1])
                                        )
                                    cMin = true;
                            }
                        }
                        // Decimal settings only matter for BereichFlt and BereichNum. MaxLaenge
                        // int.MaxValue is compared as 0, while MinLaenge is compared as it is.
                        // Example: MaxLaenge 2 against a model length of 0 sets cTyp, which later
                        // writes dezimal="2".
                        if (type == eTyp.BereichFlt || type == eTyp.BereichNum)
                        {
                            // explizite Kommastellen prüfen
                            if (((entry.MaxLaenge == int.MaxValue) ? 0 : entry.MaxLaenge) != eig.GibLaenge() ||
                                (entry.MinLaenge != eig.GibLaengeMin()))
                                cTyp = true;
                        }

                        // Constraints ausgeben
                        if (cMin | cMax | cTyp)
                        {
                            // Any one of the three flags opens the eigenschaft element with a
                            // bereichZahl child; with none set, the else branch writes an empty
                            // element.
                            sw.WriteLine(sz + ">");
                            string xz = ind + indent + "<bereichZahl";

                            // The dezimal attribute is only possible for the two floating types
                            // and carries the entry's MaxLaenge.
                            if (type == eTyp.BereichFlt || type == eTyp.BereichNum)
                            {
                                if (cTyp)
                                    xz += string.Format(MyCultureInfo, " dezimal=\"{0:D}\"", entry.MaxLaenge);
                            }

                            // With only the decimals changed, bereichZahl closes itself; otherwise
                            // it gets minimum and/or maximum children and a closing tag.
                            if (!cMin && !cMax)
                            {
                                xz += "/>";
                                sw.WriteLine(xz);
                            }
                            else
                            {
                                xz += ">";
                                sw.WriteLine(xz);
                                if (cMin)
                                {
                                    // Bound elements sit two indents below the eigenschaft
                                    // element.
                                    xz = ind + indent + indent + "<minimum";
                                    if (object.Equals(entry.Minimum[1], true))
                                        xz += " exklusiv=\"1\"";
                                    // The value's format depends on the type: Zdt as int,
                                    // BereichLng as long, the floating types as a whole number
                                    // when they have no fraction and otherwise as fixed point.
                                    switch (type)
                                    {
                                        case eTyp.Zdt:
                                            xz += string.Format(MyCultureInfo, ">{0:D}</minimum>", (int)entry.Minimum[0]);
                                            break;
                                        case eTyp.BereichLng:
                                            xz += string.Format(MyCultureInfo, ">{0:D}</minimum>", (long)entry.Minimum[0]);
                                            break;
                                        case eTyp.BereichNum:
                                            // The boxed minimum is unboxed as float, so the entry
                                            // must hold a float for BereichNum.
                                            float minnum = (float)entry.Minimum[0];
                                            long li_n = (long)minnum;
                                            // A value with a fractional part uses the F format
                                            // with MaxLaenge digits when MaxLaenge is between 0
                                            // and 15, else plain F with the culture's default
                                            // digits. Example: 2.5 with MaxLaenge 2 gives F2, so
                                            // two decimals; 3.0 has no fraction and is written as
                                            // the integer 3.
                                            if ((minnum - li_n) != 0)
                                            {
                                                string ln = ">{0:F" + ((entry.MaxLaenge > -1 && entry.MaxLaenge < 16)
                                                    ? entry.MaxLaenge.ToString() : "") + "}</minimum>";
                                                xz += string.Format(MyCultureInfo, ln, minnum);
                                            }
                                            else
                                                xz += string.Format(MyCultureInfo, ">{0:D}</minimum>", li_n);
                                            break;
                                        case eTyp.BereichFlt:
                                            // Same handling for BereichFlt, where the bound is
                                            // unboxed as double.
                                            double min = (double)entry.Minimum[0];
                                            long li = (long)min;
                                            if ((min - li) != 0)
                                            {
                                                string ln = ">{0:F" + ((entry.MaxLaenge > -1 && entry.MaxLaenge < 16)
                                                    ? entry.MaxLaenge.ToString() : "") + "}</minimum>";
                                                xz += string.Format(MyCultureInfo, ln, min);
                                            }
                                            else
                                                xz += string.Format(MyCultureInfo, ">{0:D}</minimum>", li);
                                            break;
                                        default:
                                            xz += string.Format(MyCultureInfo, ">{0}</minimum>",
                                                entry.Minimum[0].ToString().Replace(",", "."));
                                            break;
                                    }
                                    sw.WriteLine(xz);
                                }

                                // The maximum is formatted exactly as the minimum above, with the
                                // exklusiv attribute taken from Maximum[1].
                                if (cMax)
                                {
                                    xz = ind + indent + indent + "<maximum";
                                    if (object.Equals(entry.Maximum[1], true))
                                        xz += " exklusiv=\"1\"";
                                    switch (type)
                                    {
                                        case eTyp.Zdt:
                                            xz += string.Format(MyCultureInfo, ">{0:D}</maximum>", (int)entry.Maximum[0]);
                                            break;
                                        case eTyp.BereichLng:
                                            xz += string.Format(MyCultureInfo, ">{0:D}</maximum>", (long)entry.Maximum[0]);
                                            break;
                                        case eTyp.BereichNum:
                                            // The boxed maximum is unboxed as float for
                                            // BereichNum, as for the minimum.
                                            float maxnum = (float)entry.Maximum[0];
                                            long ma_n = (long)maxnum;
                                            if ((maxnum - ma_n) != 0)
                                            {
                                                string ln = ">{0:F" + ((entry.MaxLaenge > -1 && entry.MaxLaenge < 16)
                                                    ? entry.MaxLaenge.ToString() : "") + "}</maximum>";
                                                xz += string.Format(MyCultureInfo, ln, maxnum);
                                            }
                                            else
                                                xz += string.Format(MyCultureInfo, ">{0:D}</maximum>", ma_n);
                                            break;
                                        case eTyp.BereichFlt:
                                            // For BereichFlt the maximum is unboxed as double.
                                            double max = (double)entry.Maximum[0];
                                            long ma = (long)max;
                                            if ((max - ma) != 0)
                                            {
                                                string ln = ">{0:F" + ((entry.MaxLaenge > -1 && entry.MaxLaenge < 16)
                                                    ? entry.MaxLaenge.ToString() : "") + "}</maximum>";
                                                xz += string.Format(MyCultureInfo, ln, max);
                                            }
                                            else
                                                xz += string.Format(MyCultureInfo, ">{0:D}</maximum>", ma);
                                            break;
                                        default:
                                            xz += string.Format(MyCultureInfo, ">{0}</maximum>",
                                                    entry.Maximum[0].ToString().Replace(",", "."));
                                            break;
                                    }
                                    sw.WriteLine(xz);
                                }
                                // bereichZahl is closed only in the branch that opened it with
                                // children; the eigenschaft element is closed for every path that
                                // opened it.
                                xz = ind + indent + "</bereichZahl>";
                                sw.WriteLine(xz);
                            }
                            xz = ind + "</eigenschaft>";
                            sw.WriteLine(xz);
                        }
                        else
                            sw.WriteLine(sz + "/>");
                        break;
                    // Remaining non-object types carry no range constraints here, so only the
                    // empty element with name and cardinality is written.
                    default:
                        // sichere alle übrigen Eigenschaftstypen...
                        sw.WriteLine(sz + "/>");
                        break;
                }
            }
            else
            {
                // Fachidentifizierer auswerten
                Verweistyp vt = entry.Fachid;
                // The fachid attribute is added only for NurInstanzen and NurKennungen; any other
                // value leaves the tag unchanged.
                switch (vt)
                {
                    case Verweistyp.NurInstanzen:
                        sz += " fachid=\"nur Objektinstanzen\"";
                        break;
                    case Verweistyp.NurKennungen:
                        sz += " fachid=\"nur Fachkennungen\"";
                        break;
                }

                // objektbezogene Constraints auswerten
                Objektart oa = eig.GibAssoziation();
                // A key-table association is written as a nested Objektart via SchreibeObjektart,
                // one indent deeper, using this property's own node and entry.
                if (oa.IstSchluesseltabelle())
                {
                    // statische Schlüsseltabelle benutzt
                    sw.WriteLine(sz + ">");
                    SchreibeObjektart(sw, ind + indent, indent, eigNode, entry, oa, false, false);
                    sw.WriteLine(ind + "</eigenschaft>");
                }
                else
                {
                    // Schauen, ob konzeptionelle Objektarten Bereichstabellen haben
                    bool bFirst = true;

                    // zuerst konzeptionelle Eigenschaften holen
                    foreach (TreeNode child in eigNode.Nodes)
                    {
                        // First pass: for each conceptual Objektart child, every Eigenschaft child
                        // accepted by PrüfeEigenschaft is written by a recursive call one indent
                        // deeper. The Tag is unwrapped from ProfilEintrag to the model object
                        // before the type checks.
                        ErstelleNächsteEbene(1, child);
                        object obj = child.Tag;
                        ProfilEintrag eintrag = null;
                        if (NavigatorObjekt.PrüfeTyp(obj, typeof(ProfilEintrag)))
                        {
                            eintrag = obj as ProfilEintrag;
                            obj = eintrag.Eintrag;
                        }

                        if (NavigatorObjekt.PrüfeTyp(obj, typeof(Objektart)))
                        {
                            oa = obj as Objektart;
                            // konzeptionell?
                            if (oa.IstKonzeptionell())
                            {
                                // Unterknoten durchgehen
                                foreach (TreeNode eigKnoten in child.Nodes)
                                {
                                    // The property's child nodes are created before their Tag is
                                    // read, as in every tree scan here.
                                    ErstelleNächsteEbene(1, eigKnoten);
                                    obj = eigKnoten.Tag;
                                    ProfilEintrag eigen = null;

                                    if (NavigatorObjekt.PrüfeTyp(obj, typeof(ProfilEintrag)))
                                    {
                                        eigen = obj as ProfilEintrag;
                                        obj = eigen.Eintrag;
                                    }

                                    // ist es eine Eigenschaft?
                                    if (NavigatorObjekt.PrüfeTyp(obj, typeof(Eigenschaft)))
                                    {
                                        // soll sie mit wir Constraints gesichert werden?
                                        if (PrüfeEigenschaft(eigKnoten))
                                        {
                                            // The eigenschaft opening tag is only written before
                                            // the first nested element, so bFirst tells later
                                            // steps whether it is already open.
                                            if (bFirst)
                                            {
                                                bFirst = false;
                                                sw.WriteLine(sz + ">");
                                            }

                                            // The unwrapped ProfilEintrag of the property node is
                                            // passed as entry, so its Wert and Fachid decide
                                            // whether the nested call writes anything.
                                            SchreibeEigenschaft(sw, ind + indent, indent, eigKnoten, eigen, obj as Eigenschaft);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Sicherung der benutzten konzeptionellen Objektarten, jedoch nicht der
                    // konzeptionellen Eigenschaften selber, da diese bei erweiterbaren SLT
                    // nichts besagen und somit irreführend wirken.
                    bool bFirstOa = true;
                    // Second pass over the same children: object types whose entry Wert is not 1
                    // and that are marked true in oaGültigkeit are listed inside one objektarten
                    // auswahl="alle" wrapper.
                    foreach (TreeNode child in eigNode.Nodes)
                    {
                        ErstelleNächsteEbene(1, child);
                        object obj = child.Tag;
                        ProfilEintrag eintrag = null;
                        if (NavigatorObjekt.PrüfeTyp(obj, typeof(ProfilEintrag)))
                        {
                            eintrag = obj as ProfilEintrag;
                            obj = eintrag.Eintrag;
                        }

                        if (NavigatorObjekt.PrüfeTyp(obj, typeof(Objektart)))
                        {
                            oa = obj as Objektart;
                            // soll nicht benutzt werden
                            if (!object.Equals(eintrag.Wert, 1))
                            {
                                // konzeptionell, schauen ob die Objektart auch nicht doppelt benutzt wird
                                string oaName = oa.GibName();
                                // oaGültigkeit is looked up by object type name and its value cast
                                // to bool; a missing name or a false value leaves the type out.
                                if (oaGültigkeit.ContainsKey(oaName) && (bool)oaGültigkeit[oaName])
                                {
                                    // The wrapper opens once, and the eigenschaft opening tag is
                                    // written before it if the first pass wrote nothing.
                                    if (bFirstOa)
                                    {
                                        bFirstOa = false;
                                        if (bFirst)
                                        {
                                            bFirst = false;
                                            sw.WriteLine(sz + ">");
                                        }

                                        sw.WriteLine(ind + indent + "<objektarten auswahl=\"alle\">");
                                    }

                                    // Each listed object type is written by SchreibeObjektart two
                                    // indents deeper, with its own child node and entry.
                                    SchreibeObjektart(sw, ind + indent + indent, indent, child, eintrag, oa, false, false);
                                }
                            }
                        }
                    }

                    // If neither pass wrote anything, the property becomes an empty element;
                    // otherwise the wrapper is closed if it was opened, then the eigenschaft
                    // element.
                    if (bFirst & bFirstOa)
                        sw.WriteLine(sz + "/>");
                    else
                    {
                        if (!bFirstOa)
                            sw.WriteLine(ind + indent + "</objektarten>");
                        sw.WriteLine(ind + "</eigenschaft>");
                    }
                }
            }
        }

        /// <summary>
        /// Diese Funktion schreibt ein Fachobjekt in die Datei.
        /// </summary>
        /// <param name="sw">Zeiger auf den Dateistrom</param>
        /// <param name="ind">Einrückung für die Objektartentitäten</param>
        /// <param name="indent">Einrückung für die Unterentitäten</param>
        /// <param name="foNode">Knoten mit dem Fachobjekt</param>
        /// <param name="entry">restliche Daten des Fachobjektes</param>
        /// <param name="fo">Fachobjekt auf dem die Daten basieren</param>
        /// <param name="bErweit">erweiterbare Schlüsseltabelle?</param>
        /// <param name="bForbidden">Nutzung der Fachkennung verbieten?</param>
        /// <param name="bFull">Fachobjekt als vollständigen Eintrag ausgeben?</param>
        private void SchreibeFachobjekt(StreamWriter sw, string ind, string indent, TreeNode foNode, ProfilEintrag entry, Fachobjekt fo,
            bool bErweit, bool bForbidden, bool bFull)
        {
            // frühzeitige Beendigung, wenn nur die Ausgabe der Bereichstabelle gefordert ist
            bool bBeendet = false;
            // bKennung records that a wert element for this key was already started, so it is not
            // opened twice; bBeendet stops the long-text output.
            bool bKennung = false;
            // Bereichstabelle wird benutzt
            if (bForbidden || !object.Equals(entry.Wert, 1))
            {
                // Nutzung der Fachkennung wird nicht verboten
                if (!object.Equals(entry.Wert, -1))
                {
                    // Wert -1 writes nothing; any other Wert, or bForbidden, writes the key with
                    // weg="1". That element stays open only when bFull and bErweit are both set;
                    // otherwise it closes itself. Example: Wert 0, bFull false gives <wert
                    // kennung="K" weg="1"/> and ends.
                    sw.WriteLine(ind + "<wert kennung=\"" + EscapeSpecialChars(fo.Gib("Fachkennung").Gib<string>(), true) + "\" weg=\"1\"" +
                        ((bFull && bErweit) ? ">" : "/>"));
                    bKennung = true;
                    bBeendet = !bFull;
                }
                else
                {
                    // selber nutzen und die Eigenschaftswerten ausgeben
                    bBeendet = true;
                }
            }

            // Eigenschaftstabelle auswerten
            if (bErweit && !bBeendet)
            {
                // Reached with Wert 1 and bForbidden false, or after an open weg element; in the
                // first case a plain wert element for the key is opened here.
                if (!bKennung)
                    sw.WriteLine(ind + "<wert kennung=\"" + EscapeSpecialChars(fo.Gib("Fachkennung").Gib<string>(), true) + "\">");

                // Only long-text properties are written as text elements: no value gives empty
                // text, strings are escaped and Zdt values are written as numbers. Other value
                // types are skipped.
                foreach (Eigenschaft eig in fo.GibObjektart().GibEigenschaften(true))
                {
                    if (eig.IstLangtext())
                    {
                        // Text herausfischen und als *fremde* Werte weitergeben
                        AnyType eigen = fo.Gib(eig.GibName());
                        switch (eigen.GibTyp())
                        {
                            case eTyp.Nichts:
                                // leeren Attributtext ausgeben
                                sw.WriteLine(ind + indent + "<text name=\"" + eig.GibName() + "\">" +
                                    EscapeSpecialChars("", true) + "</text>");
                                break;
                            case eTyp.Zeichenkette:
                                sw.WriteLine(ind + indent + "<text name=\"" + eig.GibName() + "\">" +
                                    EscapeSpecialChars(eigen.Gib<string>(), true) + "</text>");
                                break;
                            case eTyp.Zdt:
                                sw.WriteLine(ind + indent + "<text name=\"" + eig.GibName() + "\">" +
                                    eigen.Gib<int>() + "</text>");
                                break;
                        }
                    }
                }

                // Closes the wert element opened in either branch above.
                sw.WriteLine(ind + "</wert>");
            }
        }

        /// <summary>
        /// Umschreibt 3 Sonderzeichen in der XML-Sicherung, die auch dort als Steuerzeichen wirken
        /// </summary>
        /// <param name="str">umzuwandelnder String</param>
        /// <param name="bEscape">Umwandlung hin oder zurück?</param>
        /// <returns>neuer String</returns>
        public static string EscapeSpecialChars(string str, bool bEscape)
        {
            // from[i] and to[i] form one pair; the loop relies on "&" being first in both arrays.
            string[] from = new string[] { "&", "<", ">" };
            string[] to = new string[] { "&amp;", "&lt;", "&gt;" };
            for (int i = 0; i <= from.Length - 1; ++i)
            {
                // Unescaping walks the pairs backwards, so "&amp;" is restored last; otherwise
                // "&amp;lt;" would first become "&lt;" and then wrongly "<". Escaping runs
                // forwards with "&" first, so the "&" that "&lt;" and "&gt;" bring in is not
                // escaped again. Example: "a<b&c" becomes "a&lt;b&amp;c" and back.
                str = (bEscape) ? str.Replace(from[i], to[i]) : str.Replace(to[from.Length - 1 - i],
                    from[from.Length - 1 - i])
                ;
            }
            // Replace is called on str itself, so a null str throws instead of being returned.
            return str;
        }

        /// <summary>
        /// Diese Funktion sucht im übergebenen Knoten nach dem Profil ab.
        /// Es wird implizit die Ebene ausgewertet, aber es wird nicht in immer
        /// tiefere Ebenen hinabgestiegen.
        /// </summary>
        /// <param name="nodes">Knoten, in dem gesucht werden soll</param>
        /// <param name="prof">Referenz auf das gefundene Profil</param>
        /// <returns>der Name des Profil oder "", wenn es nicht gefunden wird</returns>
        private string FindeProfil(TreeNodeCollection nodes, ref Profil prof)
        {
            // Only the direct children are searched, and the first Profil wins. A set eintrag.Wert
            // overrides the profile name and must be a string. When nothing is found, "" is
            // returned and prof stays unchanged.
            if (nodes != null)
            {
                foreach (TreeNode child in nodes)
                {
                    // The child's next level is built before its Tag is read.
                    ErstelleNächsteEbene(1, child);
                    object obj = child.Tag;
                    ProfilEintrag eintrag = null;
                    if (NavigatorObjekt.PrüfeTyp(obj, typeof(ProfilEintrag)))
                    {
                        eintrag = obj as ProfilEintrag;
                        obj = eintrag.Eintrag;
                    }

                    // prof is set before the name is chosen, so the caller gets the Profil also
                    // when the name comes from eintrag.Wert.
                    if (NavigatorObjekt.PrüfeTyp(obj, typeof(Profil)))
                    {
                        prof = obj as Profil;
                        if (eintrag.Wert != null)
                            return (string)eintrag.Wert;
                        else
                            return prof.GibName();
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Diese Funktion holt alle Schemaknoten aus dem Baum
        /// </summary>
        /// <param name="nodes">Eintrag des aktuellen Knoten</param>
        /// <returns>die gefundenen Schemaknoten</returns>
        private List<TreeNode> FindeSchemata(TreeNodeCollection nodes)
        {
            // Schema nodes are children whose unwrapped object is a SortedList; they are returned
            // in tree order, and a null collection gives an empty list.
            List<TreeNode> schemata = new List<TreeNode>();
            if (nodes != null)
            {
                foreach (TreeNode child in nodes)
                {
                    ErstelleNächsteEbene(1, child);
                    object obj = child.Tag;
                    ProfilEintrag eintrag = null;
                    if (NavigatorObjekt.PrüfeTyp(obj, typeof(ProfilEintrag)))
                    {
                        eintrag = obj as ProfilEintrag;
                        obj = eintrag.Eintrag;
                    }

                    if (NavigatorObjekt.PrüfeTyp(obj, typeof(SortedList)))
                    {
                        schemata.Add(child);
                    }
                }
            }
            return schemata;
        }

        /// <summary>
        /// Diese Funktion holt alle Fachbedeutungsknoten aus dem Baum
        /// </summary>
        /// <param name="nodes">Eintrag des aktuellen Knoten</param>
        /// <returns>die gefundenen Fachbedeutungsknoten</returns>
        private List<TreeNode> FindeFachbedeutungen(TreeNodeCollection nodes)
        {
            List<TreeNode> fachbedeutungen = new List<TreeNode>();
            if (nodes != null)
            {
                foreach (TreeNode child in nodes)
                {
                    ErstelleNächsteEbene(1, child);
                    ProfilEintrag eintrag = null;
                    // Unlike FindeSchemata, this checks the Typ of the ProfilEintrag itself rather
                    // than the wrapped object; children whose Tag is not a ProfilEintrag are
                    // skipped.
                    if (NavigatorObjekt.PrüfeTyp(child.Tag, typeof(ProfilEintrag)))
                    {
                        eintrag = child.Tag as ProfilEintrag;
                        if (eintrag.Typ == EintragArt.FblVersion)
                        {
                            fachbedeutungen.Add(child);
                        }
                    }
                }
            }
            return fachbedeutungen;
        }

        /// <summary>
        /// Diese Funktion holt alle Koordinatenreferenzsystemknoten aus dem Baum
        /// </summary>
        /// <param name="nodes">Eintrag des aktuellen Knoten</param>
        /// <returns>die gefundenen Koordinatenreferenzsystemknoten</returns>
        private List<TreeNode> FindeKoordRefSys(TreeNodeCollection nodes)
        {
            List<TreeNode> koordrefsys = new List<TreeNode>();
            if (nodes != null)
            {
                foreach (TreeNode child in nodes)
                {
                    ErstelleNächsteEbene(1, child);
                    ProfilEintrag eintrag = null;
                    // Same scan as FindeFachbedeutungen, selecting entries of type KoordRefSys.
                    if (NavigatorObjekt.PrüfeTyp(child.Tag, typeof(ProfilEintrag)))
                    {
                        eintrag = child.Tag as ProfilEintrag;
                        if (eintrag.Typ == EintragArt.KoordRefSys)
                        {
                            koordrefsys.Add(child);
                        }
                    }
                }
            }
            return koordrefsys;
        }

        /// <summary>
        /// Diese Funktion exportiert die Datenstrukturen als Text.
        /// </summary>
        /// <param name="file">Dateipfad</param>
        /// <param name="profil">aktuelles Profil</param>
        /// <param name="bKompakt">Schlüsseltabellen komprimiert ausgeben?</param>
        /// <param name="bVerbose">ausführliche Einträge schreiben?</param>
        /// <param name="res">Rückgabeliste</param>
        /// <returns>die mitgegebene Liste</returns>
        public static ArrayList exportiere(string file, Profil profil, bool bKompakt, bool bVerbose, ArrayList res)
        {
            // list gathers semicolon-separated lines that are appended to the end of the report,
            // starting with this header.
            ArrayList list = new ArrayList();
            list.Add("Schlüsseltabellenname;Grund der Auflistung;Liste der Eigenschaftsnamen");
            // A null or blank path, or a declined overwrite question (default button No), returns
            // res before any file is created.
            if (file == null || file.Trim().Length == 0 || (File.Exists(file) &&
                OKSTRAWerkzeug.MessageBoxShow("Wollen Sie die Datei überschreiben?", "Datei existiert", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, DialogResult.No) == DialogResult.No)
                )
                return res;

            // The file is opened with append set to false, so an existing file is overwritten.
            StreamWriter sw = new StreamWriter(file, false, Encoding.Default);
            string sz = "Profil: " + profil.GibName() + " Version: " + profil.GibVersion().GibText(true);
            sw.WriteLine(sz);

            // Pfad der Profildatei
            string dir = Umgebung.GibRessourcenVerzeichnis();
            // A null or blank resource directory becomes "", which skips the prefix replacement
            // below.
            if (dir == null || dir.Trim().Length == 0) dir = "";
            sz = profil.GibDateiname();
            // The prefix check ignores case. Example: directory "C:\Res\" and file "c:\res\p.xml"
            // give "~\p.xml".
            if (dir.Length > 0 && sz.ToLower().StartsWith(dir.ToLower()))
                sz = "~\\" + sz.Substring(dir.Length);
            sw.WriteLine("Profildatei: " + sz);

            // Datum ausgeben
            sw.WriteLine("Datum: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));

            // The first entry of each list carries the label; later entries are prefixed with
            // spaces instead of the label.
            string vorspann = "";
            ArrayList koordRefSysListe = profil.GibKoordRefSys();
            if (koordRefSysListe.Count > 0)
            {
                vorspann = "Koordinatenreferenzsystem(e): ";
                foreach (eKoordRefSys krs in koordRefSysListe)
                {
                    // Each enum value is turned into its display text through the KoordRefSys
                    // enumeration.
                    sw.WriteLine(vorspann + Umgebung.GibTextZuWert(eAufzaehlungen.KoordRefSys, (int)krs));
                    vorspann = "                              ";
                }
            }

            ArrayList fblversions = profil.GibFblVersionen();
            // A null or empty list of FblVersions writes no line at all.
            if (fblversions != null && fblversions.Count > 0)
            {
                vorspann = "Fachbedeutungsliste(n): ";
                foreach (FblVersion fbv in fblversions)
                {
                    sw.WriteLine(vorspann + fbv.GibText());
                    vorspann = "                        ";
                }
            }

            sw.WriteLine("");

            // slt holds key tables and lkt the other object types, each keyed by schema name with
            // an ArrayList of Objektart in enumeration order. SortedList orders the keys, so both
            // sections come out schema by schema.
            SortedList lkt = new SortedList();
            SortedList slt = new SortedList();
            Enumerator entOa = null;
            // An Ausnahme anywhere in the enumeration or output writes one error line into the
            // report; the writer is still closed afterwards.
            try
            {
                entOa = profil.GibObjektarten();
                while (entOa.MoveNext())
                {
                    // Ausgabe einer Objektart, nie Schlüsseltabellen
                    Objektart oa = (Objektart)entOa.Current;
                    string sOaSch = oa.GibSchemaname();
                    if (oa.IstSchluesseltabelle())
                    {
                        if (slt.ContainsKey(sOaSch))
                        {
                            (slt[sOaSch] as ArrayList).Add(oa);
                        }
                        else
                        {
                            ArrayList listOA = new ArrayList();
                            listOA.Add(oa);
                            slt.Add(sOaSch, listOA);
                        }
                    }
                    else
                    {
                        if (lkt.ContainsKey(sOaSch))
                        {
                            (lkt[sOaSch] as ArrayList).Add(oa);
                        }
                        else
                        {
                            ArrayList listOA = new ArrayList();
                            listOA.Add(oa);
                            lkt.Add(sOaSch, listOA);
                        }
                    }
                }

                // ind indents entries under a schema; ind2 is passed on to Verarbeite.
                string ind = "   ";
                string ind2 = "                  ";

                // Schlüsseltabellen
                sw.WriteLine("Schlüsseltabellen:");
                IDictionaryEnumerator sEnum = slt.GetEnumerator();
                while (sEnum.MoveNext())
                {
                    sw.WriteLine("Schema: " + sEnum.Key.ToString());
                    IEnumerator entT = (sEnum.Value as ArrayList).GetEnumerator();
                    while (entT.MoveNext())
                    {
                        Objektart oa = (Objektart)entT.Current;
                        sw.WriteLine(ind + "Schlüsseltabelle: " + oa.GibName());

                        // gültige Schlüssel besorgen
                        if (bKompakt)
                        {
                            AnyType kenns2 = oa.GibKennungen();
                            int iCountKenn = profil.GibAnzahlEintraege(oa);
                            int c = 0;
                            if (kenns2 != null)
                            {
                                c = kenns2.GibAnzahl();
                                // The key set is only needed for its count and is released right
                                // after counting.
                                kenns2.Vernichte();
                            }

                            // nur Einträge holen, wenn die Anzahl der importierten Kennungen von der Anzahl der
                            // von OKSTRA(-TM) explizit benannten Kennungen abweicht
                            if (c != iCountKenn)
                                SchreibeSchlüssel(bKompakt, bVerbose, profil, oa, null, null, sw, ind);
                        }
                        else
                            SchreibeSchlüssel(bKompakt, bVerbose, profil, oa, null, null, sw, ind);

                        // für das Schluss eine Liste weitere Eigenschaften mitschleifen
                        bool bHasKennung = false;
                        // These flags drive the report lines below: a property named Kennung, one
                        // named Langtext, and more than one long-text property.
                        bool bHasLangtext = false;
                        bool bAdditional = false;
                        bool bFirst = true;
                        string sEigenList = "";
                        int iLangtexteCount = 0;
                        foreach (Eigenschaft eig in oa.GibEigenschaften(true))
                        {
                            // Implicit and artificial properties are left out of the
                            // comma-separated name list but still count toward the flags.
                            if (!eig.IstImplizit() && !eig.IstKuenstlich())
                            {
                                sEigenList += ((bFirst) ? "" : ",") + eig.GibName();
                                bFirst = false;
                            }
                            if (eig.GibName().Equals("Kennung"))
                            {
                                bHasKennung = true;
                            }
                            if (eig.GibName().Equals("Langtext"))
                            {
                                bHasLangtext = true;
                            }
                            if (eig.IstLangtext())
                            {
                                iLangtexteCount++;
                                if (iLangtexteCount > 1)
                                {
                                    bAdditional = true;
                                }
                            }
                        }
                        // A key table is listed when it lacks either Kennung or Langtext. Example:
                        // properties Kennung, Kurztext and two long texts give the "mehreren
                        // Langtexten" line and, without Langtext, this one too.
                        if (!(bHasKennung & bHasLangtext))
                        {
                            list.Add(oa.GibName() + ";Schlüsseltab. abseits von Kennung und Langtext;" + sEigenList);
                        }
                        if (bAdditional)
                        {
                            list.Add(oa.GibName() + ";Schlüsseltab. mit mehreren Langtexten;" + sEigenList);
                        }
                        // Extendable key tables always get a line of their own, on top of any line
                        // added above.
                        if (oa.IstErweiterbar())
                        {
                            list.Add(oa.GibName() + ";Schlüsseltab. ohne Werte;" + sEigenList);
                        }
                    }
                }

                list.Add("Schemaname;Objektartname;Relationsname;Relationspartner");
                sw.WriteLine("");

                // The second section lists every object type that is not a key table, again
                // grouped by schema.
                sw.WriteLine("Objektarten:");
                // Objektarten ebenfalls nach dem Schemanamen sortiert ausgeben
                sEnum = lkt.GetEnumerator();
                while (sEnum.MoveNext())
                {
                    sw.WriteLine("Schema: " + sEnum.Key.ToString());
                    IEnumerator entT = (sEnum.Value as ArrayList).GetEnumerator();
                    while (entT.MoveNext())
                    {
                        Objektart oa = (Objektart)entT.Current;
                        sw.WriteLine(ind + "Objektart:     " + oa.GibName());
                        // Each object type gets fresh empty lists, so nothing collected for one
                        // type carries over to the next.
                        Verarbeite(profil, oa,
                            new List<Eigenschaft>(),
                            new List<Objektart>(),
                            bKompakt, bVerbose, sw, ind, ind2);
                    }
                }

                // The enumerator is released only when both sections are written without an
                // Ausnahme.
                entOa.Vernichte();
                sw.WriteLine("");

                // The collected lines follow a blank line at the end of the report.
                foreach (object o in list)
                {
                    sw.WriteLine((string)o);
                }
            }
            catch (Ausnahme)
            {
                sw.WriteLine("Fehler beim Aufzählen der Objektarten. Bitte überprüfen Sie das Protokoll.");
            }

            // Closing flushes the writer; res is returned as it was passed in.
            sw.Close();
            return res;
        }

        /// <summary>
        /// rekursive Funktion zur Sammung der Subklassen-Objektarten
        /// </summary>
        /// <param name="o">aktuelle Objektart</param>
        /// <param name="res">Rückgabeliste</param>
        public static void GibSubklassen(Objektart o, ref SortedList res)
        {
            if (o != null)
            {
                // The name check stops repeats and cycles. Example: A with subclasses B and C,
                // where B also has C, adds A, B and C once each.
                if (res.ContainsKey(o.GibName())) return; // Keine Abhängigkeiten, die nicht schon verarbeitet wurden!

                // Each entry maps the name to the Objektart and its instantiable flag, and is
                // added before the subclasses are visited.
                res.Add(o.GibName(), new object[] { o, o.IstInstanzierbar() });

                ArrayList subClasses = o.GibUnterobjektarten();
                IEnumerator enumSubClasses = subClasses.GetEnumerator();
                while (enumSubClasses.MoveNext())
                {
                    Objektart oaSub = (Objektart)enumSubClasses.Current;
                    GibSubklassen(oaSub, ref res);
                }
            }
        }

        /// <summary>
        /// rekursive Funktion zur Sammung der Superklassen-Objektarten
        /// </summary>
        /// <param name="o">aktuelle Objektart</param>
        /// <param name="res">Rückgabeliste</param>
        public static void GibSuperklassen(Objektart o, ref ArrayList res)
        {
            if (o != null)
            {
                string nm = o.GibName();
                // Same depth-first walk upward: the type's own name is added first, then its base
                // types; Contains is a linear search of the list.
                if (res.Contains(nm)) return;

                res.Add(nm);

                ArrayList superClasses = o.GibBasisobjektarten();
                IEnumerator enumSuperClasses = superClasses.GetEnumerator();
                while (enumSuperClasses.MoveNext())
                {
                    Objektart oaSuper = (Objektart)enumSuperClasses.Current;
                    GibSuperklassen(oaSuper, ref res);
                }
            }
        }

        /// <summary>
        /// Diese Funktion schreibt die Schlüssel in den Kommentar der
        /// Schlüsseltabellen.
        /// </summary>
        /// <param name="bKompakt">Schlüsseltabellen komprimiert schreiben?</param>
        /// <param name="bVerbose">ausführliche Einträge schreiben?</param>
        /// <param name="profil">Profil mit der Definition</param>
        /// <param name="o">aktuelle Objektart</param>
        /// <param name="e">aktuelle Eigenschaft</param>
        /// <param name="enr">Iterationsreferenz</param>
        /// <param name="sw">Zeiger auf den Dateistrom</param>
        /// <param name="indent">Einrückung für die Objektartentitäten</param>
        private static void SchreibeSchlüssel(bool bKompakt, bool bVerbose, Profil profil, Objektart o, Eigenschaft e, Enumerator enr, StreamWriter sw, string indent)
        {
            // ind is the line buffer; it starts as the indent plus a fixed margin that every key
            // line uses.
            string ind = indent + "                  ";
            // The keys come from the property e if given, else from the enumerator enr, else from
            // the whole object type.
            AnyType kenns = (e != null) ? profil.GibKennungen(o, e) :
                ((enr != null) ? profil.GibKennungen(o, enr) : profil.GibKennungen(o));

            AnyType kennsO = o.GibKennungen();
            int iCount = 0;
            if (kenns != null && !kenns.IstUnbelegt())
            {
                // In compact mode equal counts of profile and model keys give one summary line,
                // and iCount is set so the "keine Schlüssel" line is not added.
                if (bKompakt && kennsO != null && kennsO.GibAnzahl() == kenns.GibAnzahl())
                {
                    sw.WriteLine(ind + "alle Einträge laut OKSTRA-Schema");
                    iCount = kenns.GibAnzahl();
                }
                else
                {
                    Enumerator enu = kenns.GibEnumerator();
                    eTyp typ = kenns.GibTyp();
                    while (enu.MoveNext())
                    {
                        try
                        {
                            // Compact or per-property output appends keys to one running line:
                            // strings quoted, Zdt values plain. Keys of other types are neither
                            // written nor counted.
                            if (bKompakt || e != null)
                            {
                                if (typ == eTyp.Zeichenkette)
                                {
                                    ind += "\"" + enu.GibObjekt<string>() + "\" ";
                                    iCount++;
                                }
                                else if (typ == eTyp.Zdt)
                                {
                                    ind += enu.GibObjekt<int>().ToString() + " ";
                                    iCount++;
                                }

                                // Once the line passes 100 characters it is written and the buffer
                                // starts again with just the indent and margin.
                                if (ind.Length > 100)
                                {
                                    sw.WriteLine(ind);
                                    ind = indent + "                  ";
                                }
                            }
                            else
                            {
                                // einzelne Kennung plus weitere Langtexte
                                int iKennung = 0;
                                string sKennung = "";
                                if (typ == eTyp.Zeichenkette)
                                {
                                    sKennung = enu.GibObjekt<string>();
                                    ind = indent + "                  \"" + sKennung + "\" ";
                                    iCount++;
                                }
                                else if (typ == eTyp.Zdt)
                                {
                                    iKennung = enu.GibObjekt<int>();
                                    ind = indent + "                  " + iKennung.ToString() + " ";
                                    iCount++;
                                }

                                // sicherheitshalber in einen temporären Puffer sichern
                                ArrayList eigenList = new ArrayList();
                                foreach (object eig in o.GibEigenschaften(true))
                                {
                                    if (((Eigenschaft)eig).IstLangtext())
                                    {
                                        eigenList.Add(eig);
                                    }
                                }

                                foreach (object eigTemp in eigenList)
                                {
                                    Eigenschaft eig = (Eigenschaft)eigTemp;
                                    // The lookup uses the integer key for Zdt tables and the
                                    // string key otherwise; a value of any other type is shown as
                                    // "?????".
                                    AnyType at = ((typ == eTyp.Zdt)
                                        ? eig.GibTabellenwert(iKennung)
                                        : eig.GibTabellenwert(sKennung));

                                    switch (at.GibTyp())
                                    {
                                        case eTyp.Zdt:
                                            ind += at.Gib<int>().ToString() + " ";
                                            break;
                                        case eTyp.Zeichenkette:
                                            ind += "\"" + at.Gib<string>() + "\" ";
                                            break;
                                        default:
                                            ind += "????? ";
                                            break;
                                    }
                                }
                                // The buffer is cleared to "", so the final flush below writes
                                // nothing extra after a verbose line.
                                sw.WriteLine(ind);
                                ind = "";
                            }
                        }
                        catch (Ausnahme)
                        {
                            // An Ausnahme for one key ends the loop; lines already written stay,
                            // and the enumerator is still released.
                            break;
                        }
                    }
                    enu.Vernichte();
                }
            }

            // Both key sets are released once the output is done.
            if (kennsO != null) kennsO.Vernichte();
            if (kenns != null) kenns.Vernichte();

            // den Rest wegsichern, wenn noch was da ist
            if (ind.Trim().Length != 0) sw.WriteLine(ind);

            // With no key counted, ind is whitespace or empty here, so the message follows the
            // indentation of the key lines or none.
            if (iCount == 0)
                sw.WriteLine(ind + "keine Schlüssel definiert");
        }

        /// <summary>
        /// Diese Funktion weist für die Ausgabe ab, wenn sie im Vorhinein schon ausgegeben worden ist.
        /// </summary>
        /// <param name="oaList">Ausgabeliste</param>
        /// <param name="oa">aktuelle Objektart</param>
        /// <returns>true, wenn die Objektart in der Liste vorhanden ist oder ein Parameter fehlt, ansonsten false</returns>
        private static bool PrüfeObjektart(List<Objektart> oaList, Objektart oa)
        {
            // A null list or object type counts as already written, so the caller leaves it out.
            if (oaList == null || oa == null) return true;

            foreach (Objektart oe in oaList)
            {
                // Types match by GibIdentifizierer rather than by reference, in a linear scan.
                if (oe.GibIdentifizierer() == oa.GibIdentifizierer()) return true;
            }

            return false;
        }
    }
}
