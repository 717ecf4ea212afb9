/*
 * Generates XtraServer configuration from an OKSTRA profile: files for feature types, geo-indexes,
 * mappings and key-table lists. When okstra2merkmale is set, it writes one ISO 23386 property
 * container instead. FuehreAus takes the profile and tool from the host parameters and hands over
 * to exportiere. exportiere opens the writers, groups object types by schema, writes headers and
 * wrappers, and calls Verarbeite for each object type. Verarbeite walks the properties and sends
 * references through VerarbeiteRelation to the Schreibe* writers, or in container mode to
 * writeProperty and writePropertyGroup. Instance fields (GUID dictionaries, name maps, key-table
 * writers, timestamp) carry state between these calls, so exportiere must set them up before any
 * writer runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Oklabi_NET;
using OKSTRAWerkzeug;

namespace OKSTRAPlugin
{
    /// <summary>
    /// Plugin that the host calls through FuehreAus after filling Parameter. A single instance
    /// keeps its GUID dictionaries between runs, while the per-run maps are cleared in exportiere.
    /// </summary>
    public class ProfilAusgabe : IPlugin
    {
        /// <summary>
        /// Static mode switch read by every writer method. When true, one container file is
        /// produced and the mapping output is skipped. When false, five mapping and list files are
        /// produced.
        /// </summary>
        private static bool okstra2merkmale = false;

        /// <summary>
        /// Backing field of Anzeige, set to false by the constructor.
        /// </summary>
        private bool anzeige = false;
        /// <summary>
        /// Backing field of Sichtbarkeit, set to true by the constructor.
        /// </summary>
        private bool sichtbarkeit = true;
        /// <summary>
        /// Host-supplied array, shared with the Parameter property. FuehreAus expects a Profil at
        /// index 3 and the OKSTRAWerkzeug at index 4; both are optional by position and type.
        /// </summary>
        private object[] parameter = null;
        /// <summary>
        /// Backing field of Ergebnis; nothing in this class reads or writes it apart from the
        /// property.
        /// </summary>
        private object[] ergebnis = null;

        /// <summary>
        /// Writer for the fixed key-table list, which takes one "owner property table" line per
        /// reference. It is opened only in mapping mode and closed and reset to null at the end of
        /// exportiere.
        /// </summary>
        private StreamWriter sw_kf = null;
        /// <summary>
        /// Writer for the extensible key-table list, with the same line format and lifetime as
        /// sw_kf.
        /// </summary>
        private StreamWriter sw_ku = null;
        /// <summary>
        /// Creation timestamp written into every date element of the container. It is set only in
        /// container mode, before the first propertyGroup or property is written.
        /// </summary>
        string timestamp = null;

        /// <summary>
        /// Maps an object type name to a GUID. writeProperty reads the same GUID as
        /// groupOfProperties, so the entry must exist before any property of that type is written.
        /// It is never cleared, so GUIDs stay stable across runs of the same instance.
        /// </summary>
        private SortedDictionary<string,string> dictOart = null;
        /// <summary>
        /// Maps the key "Objektart:Eigenschaft" to a GUID. Like dictOart, it persists across runs.
        /// </summary>
        private SortedDictionary<string,string> dictEig = null;

        /// <summary>
        /// Container mode: for each type handled in a non-silent pass, the length of its generated
        /// property text. A value of 0 means no property was produced, and writeProperty then drops
        /// references to that data type.
        /// </summary>
        private SortedDictionary<string,int> mapOaNames = null;
        /// <summary>
        /// Same as mapOaNames, but filled during the silent pass over the "Datentypen" schema.
        /// </summary>
        private SortedDictionary<string,int> mapDataTypes = null;
        /// <summary>
        /// Names of conceptual data types that writeProperty found referenced. Verarbeite consults
        /// it together with dropDataTypes.
        /// </summary>
        private HashSet<string> usedDataTypes = null;

        /// <summary>
        /// When true in container mode, a data type that is already referenced by some property
        /// gets no group of its own.
        /// </summary>
        private bool dropDataTypes = false;
        /// <summary>
        /// When true in container mode, abstract non-conceptual object types get no property group.
        /// </summary>
        private bool dropSuperTypes = false;
        /// <summary>
        /// When true, object types stay grouped by their real schema name and schema comments are
        /// written. When false, all non-"Datentypen" schemas are merged under "OKSTRA".
        /// </summary>
        private bool sortBySchema = false;

        /// <summary>
        /// Schema selection in the form "|A|B|". A name matches only when it is enclosed by pipes.
        /// An empty string means no selection.
        /// </summary>
        string schema_auswahl = "";

        /// <summary>
        /// Sets the host-visible flags through their properties.
        /// </summary>
        public ProfilAusgabe()
        {
            Sichtbarkeit = true;
            Anzeige = false;
        }

        /// <summary>
        /// Entry point called by the host. Holding exactly Ctrl+Shift skips the save dialog and
        /// uses the local exportiere; otherwise the chosen file goes to Navigator.exportiere. Every
        /// early exit returns the empty list res.
        /// </summary>
        public ArrayList FuehreAus(Datenbestand bestand, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            ArrayList res = new ArrayList();
            // parms[0] selects the output variant; a missing or empty parms gives "", so all three
            // flags are false.
            string art = parms != null && parms.Length > 0 ? parms[0] : "";
            bool bKompakt = "kompakt".Equals(art);
            // "Text (Text)" is the only subgroup offered by Untergruppen, so a normal menu call
            // sets only bVerbose.
            bool bVerbose = "Text (Text)".Equals(art);
            // "komplett" turns on both kompakt and verbose output.
            bool bVerboseKompakt = "komplett".Equals(art);
            // The comparison requires exactly Ctrl+Shift: Ctrl+Shift+Alt or Ctrl alone both leave
            // the dialog on.
            bool bShowSaveDialog = Control.ModifierKeys != (Keys.Control | Keys.Shift);

            if (bVerboseKompakt)
            {
                bKompakt = true;
                bVerbose = true;
            }

            Profil profil = null;
            // The exact-type check rejects subclasses of Profil; a null or mismatched entry falls
            // through to the data set's profile.
            if (parameter != null && parameter.Length > 3 && parameter[3] != null && parameter[3].GetType() == typeof(Profil))
                profil = (Profil)parameter[3];
            // Fallback: the profile of the current data set, if there is one.
            if (profil == null && bestand != null)
                profil = bestand.GibProfil();
            if (profil == null)
                return res;
            OKSTRAWerkzeug.OKSTRAWerkzeug wz = null;
            // The tool supplies the file dialog; without it nothing is exported.
            if (Parameter != null && Parameter.Length > 4 && Parameter[4] != null && Parameter[4].GetType() == typeof(OKSTRAWerkzeug.OKSTRAWerkzeug))
                wz = (OKSTRAWerkzeug.OKSTRAWerkzeug)Parameter[4];
            if (wz == null)
                return res;
            // With the dialog suppressed the file name is empty, which exportiere never reads
            // because it derives its paths from the profile.
            string file = bShowSaveDialog ? wz.WähleDateiAus("(Profilausgabe)", "TXT-Dateien (*.txt)|*.txt", ".txt", true) : "";

            // The shortcut path runs the local exporter directly with an empty file name.
            if (!bShowSaveDialog)
                return exportiere(file, profil, bKompakt, bVerbose, res);
            return Navigator.exportiere(file, profil, bKompakt, bVerbose, res);
        }

        /// <summary>
        /// Starts an output file with an XML declaration. Mapping mode follows with a comment
        /// naming the profile, its file and the write time. Container mode opens the Container root
        /// with a schema location built from schLoc, and profil may be null there.
        /// </summary>
        void writeHeader(StreamWriter sw, Profil profil, string indent, string schLoc)
        {
            sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            if (!okstra2merkmale)
            {
                // GibText(true) supplies the version text shown in the comment line.
                string s = "OKSTRA-Profil: " + profil.GibName() + " Version: " + profil.GibVersion().GibText(true);
                sw.WriteLine("<!--");
                sw.WriteLine("This file is a part of the XtraServer * SIB-BY configuration");
                sw.WriteLine("");
                sw.WriteLine(s);
                // When the profile lies below the resource directory, its path is shortened to
                // "~\" plus the remainder.
                string ress = Umgebung.GibRessourcenVerzeichnis();
                // A null or blank resource directory becomes "", which turns the shortening off.
                if (ress == null || ress.Trim().Length == 0)
                    ress = "";
                s = profil.GibDateiname();
                // The prefix test ignores case. Example: resource "C:\Res\" and profile
                // "c:\res\a.xml" give "~\a.xml". A resource path without a trailing backslash
                // leaves a leading "\" in the remainder.
                if (ress.Length > 0 && s.ToLower().StartsWith(ress.ToLower()))
                    s = "~\\" + s.Substring(ress.Length);
                sw.WriteLine("Based on Profile file: " + s);
                // Local time in day-first German notation; only the comment uses it.
                sw.WriteLine("Configuration written: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
                sw.WriteLine("-->");
                sw.WriteLine("");
            }
            else
            {
                sw.WriteLine("<Container xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"");
                // The matching closing tag is written at the end of exportiere, after all
                // properties.
                sw.WriteLine(indent + "xsi:noNamespaceSchemaLocation = \"" + schLoc + "/iso-23386.xsd\">");
            }
        }

        /// <summary>
        /// Writes one ISO 23386 propertyGroup for an object type directly to sw. The GUID comes
        /// from dictOart, created on the first call for that name, so a group and its properties
        /// share one id. In the Guid format the string has no characters that need escaping.
        /// </summary>
        void writePropertyGroup(StreamWriter sw, Objektart o, string indent)
        {
            if (dictOart == null)
                dictOart = new SortedDictionary<string, string>();

            string oname = o.GibName();
            if (!dictOart.ContainsKey(oname))
                dictOart.Add(oname, Guid.NewGuid().ToString());
            string guid = dictOart[oname];

            sw.WriteLine(indent + "<propertyGroup>");
            sw.WriteLine(indent + indent + "<guid>" + guid + "</guid>");
            sw.WriteLine(indent + indent + "<status>active</status>");
            sw.WriteLine(indent + indent + "<dateOfCreation>" + timestamp + "</dateOfCreation>");
            sw.WriteLine(indent + indent + "<dateOfActivation>" + timestamp + "</dateOfActivation>");
            sw.WriteLine(indent + indent + "<dateOfRevision>" + timestamp + "</dateOfRevision>");
            sw.WriteLine(indent + indent + "<dateOfVersion>" + timestamp + "</dateOfVersion>");
            sw.WriteLine(indent + indent + "<versionNumber>1</versionNumber>");
            sw.WriteLine(indent + indent + "<revisionNumber>1</revisionNumber>");
            // propGroupID repeats the group's own GUID, and the linked dictionary id is a fixed
            // constant.
            sw.WriteLine(indent + indent + "<relationOfThePropertyGroupIdentifiersInTheInterconnectedDictionaries>");
            sw.WriteLine(indent + indent + indent + "<propGroupID>" + guid + "</propGroupID>");
            sw.WriteLine(indent + indent + indent + "<interConDictID>http://www.okstra.de/okstra.2.020</interConDictID>");
            sw.WriteLine(indent + indent + "</relationOfThePropertyGroupIdentifiersInTheInterconnectedDictionaries>");
            sw.WriteLine(indent + indent + "<creatorsLanguage>de-DE</creatorsLanguage>");
            sw.WriteLine(indent + indent + "<namesInLanguage>");
            // oname is inserted without XML escaping, so names must not contain markup characters.
            sw.WriteLine(indent + indent + indent + "<name>" + oname + "</name>");
            sw.WriteLine(indent + indent + indent + "<language>de-DE</language>");
            sw.WriteLine(indent + indent + "</namesInLanguage>");
            sw.WriteLine(indent + indent + "<definitionsInLanguage>");
            sw.WriteLine(indent + indent + indent + "<definition>Definition von " + oname + "</definition>");
            sw.WriteLine(indent + indent + indent + "<language>de-DE</language>");
            sw.WriteLine(indent + indent + "</definitionsInLanguage>");
            sw.WriteLine(indent + indent + "<countryOfUse>DE</countryOfUse>");
            sw.WriteLine(indent + indent + "<countryOfOrigin>DE</countryOfOrigin>");
            // Conceptual is tested first, then union type. A type that is both is therefore
            // reported as "composed property"; anything else is "class".
            sw.WriteLine(indent + indent + "<categoryOfGroupOfProperties>" + (o.IstKonzeptionell() ? "composed property" : (o.IstVereinigungstyp() ? "alternative use" : "class")) + "</categoryOfGroupOfProperties>");
            sw.WriteLine(indent + "</propertyGroup>");
        }

        /// <summary>
        /// Filters the property types that have no place in the container. It returns false for
        /// unit variants, ignored and search-helper types, reference objects, geometry and xlink
        /// references, and true for every other eTyp.
        /// </summary>
        private bool testPropertyType(eTyp etyp)
        {
            if (etyp == eTyp.Einheit || etyp == eTyp.EinheitLattice2D ||
                etyp == eTyp.EinheitLattice3D || etyp == eTyp.EinheitSurface2D ||
                etyp == eTyp.EinheitSurface3D || etyp == eTyp.EinheitVollraum3D ||
                etyp == eTyp.Ignoriert || etyp == eTyp.LagerKnotenSuchErgebnis ||
                etyp == eTyp.LagerKnotenSuchKriterium || etyp == eTyp.LagerMarkeSuchErgebnis ||
                etyp == eTyp.LagerMarkeSuchKriterium || etyp == eTyp.ReferenzObjekt ||
                etyp == eTyp.Geometrie || etyp == eTyp.XlinkReference)
                return false;
            return true;
        }

        /// <summary>
        /// Appends one ISO 23386 property for e of o to sb. It skips inherited properties, "DQ_"
        /// companions of skipped properties, filtered types, and references other than to
        /// enumerations, key tables or conceptual types. The GUIDs are taken from dictEig and
        /// dictOart.
        /// </summary>
        void writeProperty(StringBuilder sb, Objektart o, Eigenschaft e, string indent, bool silent)
        {
            // Inherited properties are written only under the type they originate from, so a
            // property appears once even though subtypes list it too. A null origin counts as
            // local.
            Objektart oherkunft = e.GibHerkunft();
            if (oherkunft != null && oherkunft.GibIdentifizierer() != o.GibIdentifizierer())
                return;

            // "invalid" is replaced by the type switch below. For an ObjektVerweis it must already
            // have been set in the reference branch.
            string dt = "invalid";
            string ename = e.GibName();
            // When o itself is a key table or enumeration, its own property values form the value
            // list.
            bool istSys = o.IstSchluesseltabelle() || o.IstAufzaehlung();
            Objektart oa_ref = istSys ? o : null;

            // For a name like "DQ_Breite", the property "Breite" of the same type is looked up,
            // and the DQ property is dropped when that base property's type is filtered out.
            if (ename.StartsWith("DQ_"))
            {
                try {
                    Eigenschaft ep = Eigenschaft.Gib(ename.Substring(3), o);
                    if (ep != null && !testPropertyType(ep.GibTyp()))
                        return;
                }
                catch (Ausnahme x) {
                    // A failed lookup is swallowed and the DQ property is then written like any
                    // other.
                    string msg = x.Message;
                }
            }

            eTyp etyp = e.GibTyp();
            if (!testPropertyType(etyp))
                return;

            if (etyp == eTyp.ObjektVerweis) {
                oa_ref = e.GibAssoziation();
                // References to enumerations or key tables become listed values. Extensible tables
                // are typed "string" because values outside the list are allowed; closed tables
                // are typed "enumerated".
                if (oa_ref.IstAufzaehlung() || oa_ref.IstSchluesseltabelle()) {
                    istSys = true;
                    dt = oa_ref.IstErweiterbar() ? "string" : "enumerated";
                }
                else if (oa_ref.IstKonzeptionell()) {
                    dt = "string";
                    string tname = oa_ref.GibName();
                    // A data type that produced no property text in a previous pass (recorded
                    // value 0) would be an empty group, so references to it are skipped.
                    if ((mapOaNames.ContainsKey(tname) && (mapOaNames[tname] == 0)) || 
                        (mapDataTypes.ContainsKey(tname) && (mapDataTypes[tname] == 0)))
                        return;
                    // Records the data type as referenced: always without a schema selection, and
                    // with a selection only when the owning type is not itself conceptual.
                    if ((schema_auswahl.Length == 0) || (!o.IstKonzeptionell() && !usedDataTypes.Contains(tname)))
                        usedDataTypes.Add(tname);
                }
                else {
                    // References to ordinary object types are not properties in the container.
                    return;
                }
            }

            if (dictEig == null)
                dictEig = new SortedDictionary<string, string>();
            string oname = o.GibName();
            // Keyed by owner and property, e.g. "Strasse:Breite", so equally named properties of
            // different types get distinct GUIDs.
            string key = oname + ":" + ename;
            if (!dictEig.ContainsKey(key))
                dictEig.Add(key, Guid.NewGuid().ToString());
            string guid = dictEig[key];

            sb.AppendLine(indent + "<property>");
            sb.AppendLine(indent + indent + "<guid>" + guid + "</guid>");
            sb.AppendLine(indent + indent + "<status>active</status>");
            sb.AppendLine(indent + indent + "<dateOfCreation>" + timestamp + "</dateOfCreation>");
            sb.AppendLine(indent + indent + "<dateOfActivation>" + timestamp + "</dateOfActivation>");
            sb.AppendLine(indent + indent + "<dateOfRevision>" + timestamp + "</dateOfRevision>");
            sb.AppendLine(indent + indent + "<dateOfVersion>" + timestamp + "</dateOfVersion>");
            sb.AppendLine(indent + indent + "<versionNumber>1</versionNumber>");
            sb.AppendLine(indent + indent + "<revisionNumber>1</revisionNumber>");
            sb.AppendLine(indent + indent + "<relationOfThePropertyIdentifiersInTheInterconnectedDictionaries>");
            sb.AppendLine(indent + indent + indent + "<propertyID>" + guid + "</propertyID>");
            sb.AppendLine(indent + indent + indent + "<interConDictID>http://www.okstra.de/okstra.2.020</interConDictID>");
            sb.AppendLine(indent + indent + "</relationOfThePropertyIdentifiersInTheInterconnectedDictionaries>");
            sb.AppendLine(indent + indent + "<creatorsLanguage>de-DE</creatorsLanguage>");
            sb.AppendLine(indent + indent + "<namesInLanguage>");
            sb.AppendLine(indent + indent + indent + "<name>" + ename + "</name>");
            sb.AppendLine(indent + indent + indent + "<language>de-DE</language>");
            sb.AppendLine(indent + indent + "</namesInLanguage>");
            sb.AppendLine(indent + indent + "<definitionsInLanguage>");
            sb.AppendLine(indent + indent + indent + "<definition>Definition von " + ename + "</definition>");
            sb.AppendLine(indent + indent + indent + "<language>de-DE</language>");
            sb.AppendLine(indent + indent + "</definitionsInLanguage>");
            // Throws KeyNotFoundException if no GUID exists for oname; Verarbeite registers the
            // name before it walks the properties.
            sb.AppendLine(indent + indent + "<groupOfProperties>" + dictOart[oname] + "</groupOfProperties>");
            sb.AppendLine(indent + indent + "<countryOfUse>DE</countryOfUse>");
            sb.AppendLine(indent + indent + "<countryOfOrigin>DE</countryOfOrigin>");
            sb.AppendLine(indent + indent + "<physicalQuantity>");
            sb.AppendLine(indent + indent + indent + "<siUnit>ohne</siUnit>");
            sb.AppendLine(indent + indent + indent + "<language>de-DE</language>");
            sb.AppendLine(indent + indent + "</physicalQuantity>");
            sb.AppendLine(indent + indent + "<dimension>without</dimension>");
            // Maps the OKSTRA type to an ISO data type. Byte and Aufzaehlung become integer, Zahl
            // and N_Dim real, Zeichenkette and Datum string, and anything unlisted "unknown".
            // ObjektVerweis keeps the value set above.
            switch (e.GibTyp())
            {
                case eTyp.Boolean:
                    dt = "boolean";
                    break;
                case eTyp.Byte:
                case eTyp.Aufzaehlung:
                    dt = "integer";
                    break;
                case eTyp.N_Dim:
                case eTyp.Zahl:
                    dt = "real";
                    break;
                case eTyp.Zeichenkette:
                    dt = "string";
                    break;
                case eTyp.DatumZeit:
                    // A DatumZeit measured in seconds is a "time"; any other unit gives "date".
                    // Both enums are compared by their integer values.
                    dt = (int)e.GibEinheit() == (int)eEinheit.eSek ? "time" : "date";
                    break;
                case eTyp.Datum:
                    dt = "string";
                    break;
                case eTyp.ObjektVerweis:
                    break;
                default:
                    dt = "unknown";
                    break;
            }
            sb.AppendLine(indent + indent + "<dataType>" + dt + "</dataType>");
            sb.AppendLine(indent + indent + "<dynamicProperty>no</dynamicProperty>");
            // Value lists are written only for key-table or enumeration contexts.
            if (istSys) {
                List<AnyType> wertlisten = new List<AnyType>();
                int maxAnzahl = -1;
                bool failed = false;
                AnyType atab = null;

                // Identifier properties list the identifiers of the referenced table. Other
                // non-reference properties list their own table values. References gather every
                // long-text list of the target table.
                if (e.IstKennung()) {
                    atab = oa_ref.GibKennungen();
                    wertlisten.Add(atab);
                    maxAnzahl = atab.GibAnzahl();
                }
                else if (etyp != eTyp.ObjektVerweis) {
                    atab = e.GibTabellenwerte();
                    wertlisten.Add(atab);
                    maxAnzahl = atab.GibAnzahl();
                }
                else {
                    // we try to use the longest list of 'Langtext'
                    foreach (Eigenschaft ep in oa_ref.GibEigenschaften(true)) {
                        if (ep.IstLangtext()) {
                            wertlisten.Add(ep.GibTabellenwerte());
                        }
                    }
                    // Finds the largest list length and flags any mismatch. Example: lengths 5, 5
                    // and 7 give maxAnzahl 7 and failed true, so a warning is logged.
                    foreach (AnyType a in wertlisten) {
                        if (atab == null)
                            atab = a;
                        if (maxAnzahl == -1)
                            maxAnzahl = a.GibAnzahl();
                        else {
                            int ax = a.GibAnzahl();
                            if (ax != maxAnzahl)
                                failed = true;
                            if (ax > maxAnzahl)
                                maxAnzahl = ax;
                        }
                    }
                    if (failed)
                        Umgebung.Melde(-1, "Langtexte bei Eigenschaft " + ename + " sind nicht plausibel. Anzahlen sind verschieden.",
                            eMeldTyp.Warnung, eProtokollTyp.Allgemein);
                }

                // Only a non-empty string list is enumerated; otherwise the property has no
                // possible values.
                if (atab != null && !atab.IstUnbelegt() && atab.GibTyp() == eTyp.Zeichenkette) {
                    string it = "", value, sep = "";
                    // With more than one list, each possible value becomes a quoted tuple.
                    // Example: lists ["A","B"] and ["Alpha","Beta"] give 'A', 'Alpha' at index 0.
                    bool withLangtext = wertlisten.Count > 1, withValue = withLangtext;
                    Enumerator enumval = atab.GibEnumerator();
                    int idx = 0;
                    while (!enumval.IstBeendet()) {
                        it = "";
                        sep = "";
                        value = enumval.GibObjekt<string>();
                        if (withLangtext) {
                            // Single quotes are doubled for the tuple syntax. "&" is escaped
                            // before "<" and ">" so the entities just inserted are not escaped
                            // again.
                            it += sep + "'" + value.Replace("'", "''").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;") + "'";
                            sep = ", ";
                            bool isKennung = true;
                            foreach (AnyType a in wertlisten) {
                                // The first list already supplied the leading value through the
                                // enumerator, so the loop skips it and reads the others at idx.
                                if (isKennung)
                                    isKennung = false;
                                else {
                                    value = a.GibBei<string>(idx);
                                    it += sep + "'" + value.Replace("'", "''").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;") + "'";
                                }
                            }
                        }
                        else {
                            // Here withValue equals withLangtext and is therefore false, so the
                            // single value is written unquoted and only XML-escaped.
                            it = withValue ? "'" + value.Replace("'", "''") : value;
                            it = it.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                            if (withValue)
                                it += "'";
                        }
                        sb.AppendLine(indent + indent + "<listOfPossibleValuesInLanguage>");
                        sb.AppendLine(indent + indent + indent + "<possibleValue>" + it + "</possibleValue>");
                        sb.AppendLine(indent + indent + indent + "<language>de-DE</language>");
                        sb.AppendLine(indent + indent + "</listOfPossibleValuesInLanguage>");
                        // idx must advance in step with the enumerator so that the reads from the
                        // other lists line up with the same row.
                        ++idx;
                        enumval.Weiter();
                    }
                    // Releases the library enumerator before the list itself is released.
                    enumval.Vernichte();
                }
                if (atab != null)
                    atab.Vernichte();
            }
            sb.AppendLine(indent + "</property>");
        }

        /// <summary>
        /// Adds to test_types the names of all conceptual types reachable through non-artificial,
        /// non-implicit references, depth first. A name already present is not visited again, so
        /// cyclic references terminate.
        /// </summary>
        void scanForDatatype(Objektart oa, ref List<string> test_types)
        {
            foreach (Eigenschaft p in oa.GibEigenschaften(true)) {
                if (!p.IstKuenstlich() && !p.IstImplizit() && p.GibTyp() == eTyp.ObjektVerweis) {
                    Objektart oa_p = p.GibAssoziation();
                    if (oa_p.IstKonzeptionell()) {
                        if (!test_types.Contains(oa_p.GibName())) {
                            test_types.Add(oa_p.GibName());
                            scanForDatatype(oa_p, ref test_types);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a classification code: 2 key table, 3 enumeration, 4 conceptual, 5 Fachdatentyp.
        /// An object type whose OKSTRA_ID is a string gives 1 and other object types 0; any
        /// exception gives -1. Callers only test for 1.
        /// </summary>
        private int GibObjektartInfo(Objektart oa)
        {
            int isObjektart = 0;
            try {
                if (oa.IstSchluesseltabelle())
                    isObjektart = 2;
                else if (oa.IstAufzaehlung())
                    isObjektart = 3;
                else if (oa.IstKonzeptionell())
                    isObjektart = 4;
                else if (oa.IstFachdatentyp())
                    isObjektart = 5;
                else {
                    Eigenschaft ep = Eigenschaft.Gib("OKSTRA_ID", oa);
                    // Equals compares eTyp values, so the result does not depend on the property
                    // object itself.
                    isObjektart = eTyp.Zeichenkette.Equals(ep.GibTyp()) ? 1 : 0;
                }
            }
            catch (Exception x) {
                string msg = x.Message;
                // -1 is also what a type without a readable OKSTRA_ID ends up with if the lookup
                // throws.
                isObjektart = -1;
            }
            return isObjektart;
        }

        /// <summary>
        /// Runs one export. It derives the output paths from the profile, confirms overwriting,
        /// opens the writers and groups object types by schema. Key tables are handled first, then
        /// object types, with each group closed at the end. The file argument is always replaced
        /// before use. Writers are closed at the end.
        /// </summary>
        private ArrayList exportiere(string file, Profil profil, bool bKompakt, bool bVerbose, ArrayList res)
        {
            if (okstra2merkmale)
                file = "E:\\Entwicklung\\BIMKZ\\OKSTRA2Merkmale\\okstra2merkmale.xml";
            else {
                // Mapping mode ignores the passed file name and places the output beside the
                // profile file.
                file = profil != null ? profil.GibDateiname() : null;
            }

            FileInfo fi = null;
            // An invalid path leaves fi null; the exception message is discarded.
            try {
                fi = file != null ? new FileInfo(file) : null;
            }
            catch (Exception x) {
                string msg = x.Message;
            }

            StreamWriter sw = null, sw_gi = null, sw2 = null;
            string indent = "   ";

            if (okstra2merkmale) {
                // vorhandene okstra2merkmale.xml überschreiben?
                if (fi != null && fi.Directory.Exists)
                    file = fi.DirectoryName + "\\okstra2merkmale.xml";
                // Stops without writing when no name exists or the user answers No; No is the
                // default button.
                if (file == null || file.Trim().Length == 0 ||
                    (File.Exists(file) && OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Wollen Sie die Datei überschreiben?", "Datei existiert",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.No))
                    return res;

                // UTF-8, replacing any existing content.
                sw2 = new StreamWriter(file, false, Encoding.UTF8);
                // The literal T separates date and time, giving the shape yyyy-MM-ddTHH:mm:ss.
                timestamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", new System.Globalization.CultureInfo("de-DE"));
                // Nur Header von okstra2merkmale.xml schreiben
                writeHeader(sw2, null, indent, fi.DirectoryName);
            }
            else {
                // vorhandene XtraServer-Dateien überschreiben?
                if (fi != null && fi.Directory.Exists)
                    file = fi.DirectoryName + "\\XtraSrvConfig_FeatureTypes-gen.inc.xml";
                // The existence check covers only the FeatureTypes file; the sibling files opened
                // below are replaced without a separate question.
                if (file == null || file.Trim().Length == 0 ||
                    (File.Exists(file) && OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Wollen Sie die Dateien überschreiben?", "Datei existiert",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.No) == DialogResult.No))
                    return res;

                sw = new StreamWriter(file, false, Encoding.UTF8);
                // Sibling names come from replacing "FeatureTypes" in the full path, e.g.
                // "...XtraSrvConfig_Geoindexes-gen.inc.xml".
                sw_gi = new StreamWriter(file.Replace("FeatureTypes", "Geoindexes"), false, Encoding.UTF8);
                sw2 = new StreamWriter(file.Replace("FeatureTypes", "Mapping"), false, Encoding.UTF8);
                // The key-table lists become plain .txt files, e.g.
                // "XtraSrvConfig_Keytables_fixed-gen.txt", with "\n" line ends.
                sw_kf = new StreamWriter(file.Replace("FeatureTypes", "Keytables_fixed").Replace(".inc.xml", ".txt"), false, Encoding.UTF8); sw_kf.NewLine = "\n";
                sw_ku = new StreamWriter(file.Replace("FeatureTypes", "Keytables_free").Replace(".inc.xml", ".txt"), false, Encoding.UTF8); sw_ku.NewLine = "\n";

                // Nur Header der XtraSrvConfig_<...>-gen.inc.xml schreiben
                writeHeader(sw, profil, indent, "");
                // All three XML outputs get the same header comment.
                writeHeader(sw_gi, profil, indent, "");
                writeHeader(sw2, profil, indent, "");
            }

            string schemaname = "";

            // Per-run state is reset here, whereas dictOart and dictEig keep their GUIDs from
            // earlier runs.
            if (mapOaNames == null)
                mapOaNames = new SortedDictionary<string, int>();
            else
                mapOaNames.Clear();
            if (mapDataTypes == null)
                mapDataTypes = new SortedDictionary<string, int>();
            else
                mapDataTypes.Clear();
            if (usedDataTypes == null)
                usedDataTypes = new HashSet<string>();
            else
                usedDataTypes.Clear();

            // Container mode: names of the object types to include. It is filled from the schema
            // selection and from scanForDatatype.
            List<string> filter = new List<string>();
            // Schema name to ArrayList of object types. SortedList orders the keys with the
            // default comparer, which fixes the order of the output groups.
            SortedList objektartenJeSchema = new SortedList();
            SortedList schlüsseltabellenJeSchema = new SortedList();
            Enumerator enumOArt = null;
            Oklabi_NET.Version version = profil.GibVersion();
            // Lattice profiles leave out the geometry schema, the direct_position type and the
            // Linienfunktion key table.
            bool isLattice = eModellierung.Lattice.Equals(version.GibModellierung());
            // Shared across the whole export: every mapping key, join line, virtual table and
            // first data-type occurrence already written. It prevents the same text from being
            // emitted twice.
            HashSet<string> abstract_refs = new HashSet<string>();
            try {
                enumOArt = profil.GibObjektarten();
                while (enumOArt.MoveNext()) {
                    Objektart oa = (Objektart)enumOArt.Current;
                    schemaname = oa.GibSchemaname();
                    // Types of selected schemas are added to the filter. scanForDatatype runs for
                    // every type whenever any selection exists, adding the conceptual types each
                    // one reaches.
                    if (schema_auswahl.Length > 0) {
                        if (schema_auswahl.Contains("|" + schemaname + "|"))
                            filter.Add(oa.GibName());
                        scanForDatatype(oa, ref filter);
                    }
                    if (oa.IstSchluesseltabelle()) {
                        if (!isLattice || !"Linienfunktion".Equals(oa.GibName())) {
                            if (schlüsseltabellenJeSchema.ContainsKey(schemaname)) {
                                (schlüsseltabellenJeSchema[schemaname] as ArrayList).Add(oa);
                            }
                            else {
                                ArrayList larr = new ArrayList();
                                larr.Add(oa);
                                schlüsseltabellenJeSchema.Add(schemaname, larr);
                            }
                        }
                    }
                    else {
                        if (!isLattice || (!"S_Geometrieschema".Equals(schemaname) && !"direct_position".Equals(oa.GibName())))
                        {
                            // Without sortBySchema, every schema whose name lacks "Datentypen" is
                            // merged under the key "OKSTRA".
                            if (!sortBySchema && !schemaname.Contains("Datentypen"))
                                schemaname = "OKSTRA";
                            if (objektartenJeSchema.ContainsKey(schemaname)) {
                                (objektartenJeSchema[schemaname] as ArrayList).Add(oa);
                            } else {
                                ArrayList larr = new ArrayList();
                                larr.Add(oa);
                                objektartenJeSchema.Add(schemaname, larr);
                            }
                        }
                    }
                }

                StringBuilder sbMapping = null;
                if(okstra2merkmale) {
                    // Container mode: the same list is stored again under "ZZZDatentypen", which
                    // sorts after "OKSTRA". "Datentypen" then runs silently first and only records
                    // sizes. The object types come next and mark the data types they use.
                    // "ZZZDatentypen" writes the data types at the end with that knowledge.
                    if (objektartenJeSchema.ContainsKey("Datentypen")) {
                        // Datentypen zum Schluss schreiben ==> benötigen NoSQL-Abbildung
                        objektartenJeSchema["ZZZDatentypen"] = objektartenJeSchema["Datentypen"];
                    }
                }
                else
                {
                    // Beginn der Mappings schreiben
                    sw.WriteLine("<FeatureTypes xmlns=\"http://www.interactive-instruments.de/namespaces/XtraServer\">");
                    sw.WriteLine("");
                    sw_gi.WriteLine("<GeoIndexes xmlns=\"http://www.interactive-instruments.de/namespaces/XtraServer\">");
                    sw_gi.WriteLine("");
                    sw2.WriteLine("<FeatureTypes xmlns=\"http://www.interactive-instruments.de/namespaces/XtraServer\">");
                    sw2.WriteLine("");
                    sw.WriteLine(indent + "<!-- Schluesseltabellen: -->");
                    sw2.WriteLine(indent + "<!-- Schluesseltabellen: -->");
                    // Collects the gml:AbstractFeature feature type, which gets two Table lines
                    // per feature type and is appended to the mapping file at the end.
                    sbMapping = new StringBuilder();
                    sbMapping.AppendLine(indent + "<!-- AbstractFeature -->");
                    sbMapping.AppendLine(indent + "<FeatureType>");
                    sbMapping.AppendLine(indent + indent + "<Name>gml:AbstractFeature</Name>");
                    sbMapping.AppendLine(indent + indent + "<PGISFeatureTypeImpl logging=\"false\" useTempTable=\"false\">");
                }

                // While true, the test "filter.Contains(...) | exclusiveFilter" always passes. It
                // becomes false only in container mode with a schema selection, where only names
                // in filter are processed.
                bool exclusiveFilter = true;

                // doMapping stays false. At the key-table call below, "|" binds tighter than "&&",
                // so in container mode no key table is passed to Verarbeite from that loop.
                bool doMapping = false;
                if (!okstra2merkmale)
                    filter.AddRange(new string[] { "Abschnitt", "Ast", "Netzknoten", "Nullpunkt", "Strasse" });
                else {
                    if(schema_auswahl.Length == 0) {
                        filter.AddRange(
                            new string[] { "Bauwerk", "Bruecke", "Teilbauwerk", "Strassenklasse", "Strassenbezeichnung", "Strasse",
                                "Status_Spannungsrisskorrosion", "Lager", "Gruendung" });
                    }
                    else {
                        exclusiveFilter = false;
                    }
                }

                // usb receives the additional mappings (mapping mode) or the property elements
                // (container mode); vsb receives the virtual table definitions.
                StringBuilder usb = new StringBuilder();
                StringBuilder vsb = new StringBuilder();

                // Key tables are written before object types so that their stubs and mappings come
                // first in each file.
                IDictionaryEnumerator schlüsseltabellenEnum = schlüsseltabellenJeSchema.GetEnumerator();
                while (schlüsseltabellenEnum.MoveNext()) {
                    IEnumerator ien = (schlüsseltabellenEnum.Value as ArrayList).GetEnumerator();
                    while (ien.MoveNext()) {
                        Objektart oa = (Objektart)ien.Current;
                        int isObjektart = GibObjektartInfo(oa);
                        if (!okstra2merkmale) {
                            string trg_id;
                            // The gml:id expression is "'BY' || $T$.okstra_id" for types with a
                            // string OKSTRA_ID. Otherwise it is the lowercase type name plus the
                            // oid, e.g. "'strasse.' || $T$.oid".
                            if (isObjektart == 1)
                                trg_id = "'BY' || $T$.okstra_id";
                            else
                                trg_id = "'" + oa.GibName().ToLower() + ".' || $T$.oid";

                            // Stub entry in the FeatureTypes file with the SRS template; the full
                            // mapping of the type is written into sw2 by Verarbeite.
                            sw.WriteLine(indent + "<FeatureType defaultSRS=\"{if {$defaultSRS}}{$defaultSRS}{else}EPSG:{$nativeEpsgCode}{fi}\" supportedSRSs=\"srslistWFS\">");
                            sw.WriteLine(indent + indent + "<Name>okstra:" + oa.GibName() + "</Name>");
                            sw.WriteLine(indent + "</FeatureType>");

                            // Registers the table of this type as a source of gml:AbstractFeature,
                            // with the same id expression as its own feature type.
                            sbMapping.AppendLine(indent + indent + indent + "<Table table_name=\"" + oa.GibName().ToLower() + "\" oid_col=\"oid\" target=\"\"/>");
                            sbMapping.AppendLine(indent + indent + indent + "<Table table_name=\"" + oa.GibName().ToLower() + "\" value=\"" + trg_id + "\" target=\"@gml:id\"/>");
                            sbMapping.AppendLine("");
                        }

                        // Mapping mode always processes the key table, each with fresh path and
                        // property lists.
                        if (!okstra2merkmale || (doMapping && filter.Contains(oa.GibName()) | exclusiveFilter))
                            Verarbeite(profil, oa, new List<Eigenschaft>(), new List<Objektart>(), abstract_refs, bKompakt, bVerbose, sw2, sw_gi, usb, vsb, indent, indent + indent, false);
                    }
                }
                if (!okstra2merkmale) {
                    sw.WriteLine("");
                    sw.WriteLine(indent + "<!-- Objektarten: -->");
                    sw_gi.WriteLine(indent + "<!-- Objektarten: -->");
                    sw2.WriteLine("");
                    sw2.WriteLine(indent + "<!-- Objektarten: -->");
                }

                // Object types are processed in the key order of objektartenJeSchema.
                IDictionaryEnumerator objektartenEnum = objektartenJeSchema.GetEnumerator();
                String lastgi = "";
                bool silentMerkmale = false;
                while (objektartenEnum.MoveNext()) {
                    schemaname = objektartenEnum.Key.ToString();
                    // Schema comments are written only with sortBySchema. In container mode only
                    // the group named exactly "Datentypen" runs silently.
                    if (!schemaname.Contains("Datentypen")) {
                        if (!okstra2merkmale) {
                            if (sortBySchema)
                                sw.WriteLine(indent + "<!-- Schema: " + schemaname + " -->");
                        }
                        else silentMerkmale = false;
                    }
                    else if(okstra2merkmale)
                        silentMerkmale = schemaname.Equals("Datentypen");

                    IEnumerator ien = (objektartenEnum.Value as ArrayList).GetEnumerator();
                    while (ien.MoveNext()) {
                        Objektart oa = (Objektart)ien.Current;
                        int isObjektart = GibObjektartInfo(oa);
                        // Data-type groups get neither a feature type stub nor geo indexes.
                        if (!schemaname.Contains("Datentypen")) {
                            if (!okstra2merkmale) {
                                string trg_id;
                                if (isObjektart == 1)
                                    trg_id = "'BY' || $T$.okstra_id";
                                else
                                    trg_id = "'" + oa.GibName().ToLower() + ".' || $T$.oid";
                                sw.WriteLine(indent + "<FeatureType defaultSRS=\"{if {$defaultSRS}}{$defaultSRS}{else}EPSG:{$nativeEpsgCode}{fi}\" supportedSRSs=\"srslistWFS\">");
                                sw.WriteLine(indent + indent + "<Name>okstra:" + oa.GibName() + "</Name>");
                                sw.WriteLine(indent + "</FeatureType>");

                                sbMapping.AppendLine(indent + indent + indent + "<Table table_name=\"" + oa.GibName().ToLower() + "\" oid_col=\"oid\" target=\"\"/>");
                                sbMapping.AppendLine(indent + indent + indent + "<Table table_name=\"" + oa.GibName().ToLower() + "\" value=\"" + trg_id + "\" target=\"@gml:id\"/>");
                                sbMapping.AppendLine("");
                            }

                            // One geo index for each non-implicit, non-artificial geometry
                            // property, with an id of the form "gidx_<OID>_<property>".
                            if (!okstra2merkmale && oa.HatGeometrie()) {
                                foreach (Eigenschaft ep in oa.GibEigenschaften(true)) {
                                    if (eTyp.Geometrie.Equals(ep.GibTyp()) && !ep.IstImplizit() && !ep.IstKuenstlich()) {
                                        // lastgi makes the schema comment appear once per schema
                                        // in the geo-index file.
                                        if (!schemaname.Equals(lastgi)) {
                                            lastgi = schemaname;
                                            if (sortBySchema)
                                                sw_gi.WriteLine(indent + "<!-- Schema: " + schemaname + " -->");
                                        }
                                        sw_gi.WriteLine(indent + "<!-- Objektart: " + oa.GibName() + " -->");
                                        string giid = "gidx_" + oa.GibOID().ToString() + "_" + ep.GibName();
                                        sw_gi.WriteLine(indent + "<GeoIndex id=\"" + giid + "\">");
                                        sw_gi.WriteLine(indent + indent + "<PGISGeoIndexImpl>");
                                        sw_gi.WriteLine(indent + indent + indent + "<PGISGeoIndexFeatures>");
                                        sw_gi.WriteLine(indent + indent + indent + indent + "<PGISFeatureType>okstra:" + oa.GibName() + "</PGISFeatureType>");
                                        sw_gi.WriteLine(indent + indent + indent + indent + "<PGISGeoPropertyName>okstra:" + ep.GibName() + "</PGISGeoPropertyName>");
                                        sw_gi.WriteLine(indent + indent + indent + "</PGISGeoIndexFeatures>");
                                        sw_gi.WriteLine(indent + indent + "</PGISGeoIndexImpl>");
                                        sw_gi.WriteLine(indent + "</GeoIndex>");
                                    }
                                }
                            }
                        }

                        // Container mode processes the types that pass the filter. Mapping mode
                        // processes all non-conceptual types, because conceptual ones are written
                        // through SchreibeDatentyp when a reference reaches them.
                        if (okstra2merkmale && (filter.Contains(oa.GibName()) | exclusiveFilter) || 
                            !okstra2merkmale && !oa.IstKonzeptionell()) {
                            Verarbeite(profil, oa, new List<Eigenschaft>(), new List<Objektart>(), abstract_refs, bKompakt, bVerbose, sw2, sw_gi, usb, vsb, indent, indent + indent, silentMerkmale);
                        }
                    }
                }
                // Releases the library enumerator of object types once both loops are done.
                enumOArt.Vernichte();
                if (okstra2merkmale) {
                    // writePropertyGroup wrote the groups straight to sw2 during the loops, so all
                    // groups come before all properties from usb.
                    sw2.Write(usb.ToString());
                    sw2.WriteLine("</Container>");
                }
                else {

                    // Closes the FeatureTypes and GeoIndexes roots. The mapping file then receives
                    // the AbstractFeature block and the additional mappings, and its root is
                    // closed.
                    sw.WriteLine("");
                    sw.WriteLine("</FeatureTypes>");
                    sw_gi.WriteLine("");
                    sw_gi.WriteLine("</GeoIndexes>");
                    sw2.WriteLine("");
                    sbMapping.AppendLine(indent + indent + "</PGISFeatureTypeImpl>");
                    sbMapping.AppendLine(indent + "</FeatureType>");
                    sw2.WriteLine("");
                    sw2.Write(sbMapping.ToString());
                    sw2.WriteLine("");
                    sw2.Write(usb.ToString());
                    sw2.WriteLine("</FeatureTypes>");
                    sw2.WriteLine("");
                    // The virtual table definitions are written inside an XML comment after the
                    // closing root.
                    sw2.WriteLine("<!-- Virtual Table Definitions");
                    sw2.Write(vsb.ToString());
                    sw2.WriteLine("-->");
                }
            }
            catch (Ausnahme x) {
                // Only Ausnahme is caught here. In mapping mode a note goes into the FeatureTypes
                // file, and the writers below are still closed.
                if (!okstra2merkmale)
                    sw.WriteLine("Fehler beim Aufzählen der Objektarten. Bitte überprüfen Sie das Protokoll.");
            }

            if (sw != null)
                sw.Close();
            if (sw_gi != null)
                sw_gi.Close();
            if (sw2 != null)
                sw2.Close();
            // Resetting the key-table writers to null keeps the Schreibe* methods from writing to
            // closed writers on a later run.
            if(sw_ku != null) {
                sw_ku.Close();
                sw_ku = null;
            }
            if(sw_kf != null) {
                sw_kf.Close();
                sw_kf = null;
            }

            // res is returned as received; the export adds nothing to it.
            return res;
        }

        /// <summary>
        /// Returns true when oa is already on the current processing path (same identifier in
        /// oaList), or when either argument is null. Verarbeite treats true as "skip", which breaks
        /// cycles through base types.
        /// </summary>
        private bool PrüfeObjektart(List<Objektart> oaList, Objektart oa) {
            if (oaList == null || oa == null)
                return true;
            foreach(Objektart oax in oaList) {
                if (oax.GibIdentifizierer() == oa.GibIdentifizierer())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Handles one object type. Mapping mode writes a FeatureType mapping into sw with a Table
        /// line per simple property, and references go to VerarbeiteRelation. Container mode first
        /// handles the base types, collects properties with writeProperty, then decides whether to
        /// emit the group. Always returns true in the shown paths.
        /// </summary>
        private bool Verarbeite(Oklabi_NET.Profil profil, Objektart oArt, List<Oklabi_NET.Eigenschaft> eigList,
            List<Objektart> oaList, HashSet<string> abstract_refs, bool bKompakt, 
            bool bVerbose, StreamWriter sw, StreamWriter sw_gi, StringBuilder am, StringBuilder vt, 
            string indent, string indent2, bool silent)
        {
            bool res = true;
            if (PrüfeObjektart(oaList, oArt))
                return res;
            // oaList works as a stack of the current path: the type is removed again after its
            // properties, so it can be processed again in another branch.
            oaList.Add(oArt);
            if (okstra2merkmale) {
                string oname = oArt.GibName();
                if (dictOart == null)
                    dictOart = new SortedDictionary<string, string>();
                if (!dictOart.ContainsKey(oname))
                    dictOart.Add(oname, Guid.NewGuid().ToString());

                ArrayList basisoas = oArt.GibBasisobjektarten();
                // Base types are processed first, recursively. Since writeProperty writes
                // inherited properties only under their origin, each base type produces its own
                // properties.
                foreach (Objektart ba in basisoas) {
                    Verarbeite(profil, ba, eigList, oaList, abstract_refs, bKompakt, bVerbose, sw, sw_gi, am, vt, indent, indent2, silent);
                }
            }
            string oaname = oArt.GibName();
            string table_name = oaname.ToLower();
            if (!okstra2merkmale) {
                sw.WriteLine("");
                sw.WriteLine(indent + "<FeatureType>");
                sw.WriteLine(indent2 + "<Name>okstra:" + oaname + "</Name>");
                sw.WriteLine(indent2 + "<PGISFeatureTypeImpl logging=\"false\" useTempTable=\"false\">");
                sw.WriteLine(indent2 + "<Table derivation_pattern=\"incremental\" oid_col=\"oid\" table_name=\"" + table_name + "\" target=\"\"/>");
            }

            ArrayList eigs = oArt.GibEigenschaften(true);
            StringBuilder sbm = new StringBuilder();

            foreach (Eigenschaft ep in eigs) {
                if (ep.IstKuenstlich() || ep.IstImplizit())
                    continue;

                eTyp etyp = ep.GibTyp();
                // eigList holds the chain of properties from the outermost type inwards, with the
                // current one at index 0. VerarbeiteRelation uses it to check permissions in
                // context, and the RemoveAt below restores it.
                eigList.Insert(0, ep);
                string eigname = ep.GibName();
                string eigname_tname = eigname.ToLower();

                // Simple types map a column of the lowercase property name onto okstra:<name>.
                // Datum writes nothing in mapping mode. Types not listed here produce no output at
                // all.
                switch (etyp) {
                    case eTyp.Byte:
                    case eTyp.Zahl:
                    case eTyp.N_Dim:
                    case eTyp.Boolean:
                    case eTyp.DatumZeit:
                    case eTyp.Zeichenkette:
                    case eTyp.Geometrie:
                    case eTyp.Aufzaehlung:
                        if (!okstra2merkmale) {
                            // NEU 2021-01-15
                            sw.WriteLine("");
                            sw.WriteLine(indent2 + "<Table table_name=\"" + table_name + "\" target=\"okstra:" + eigname + "\" value=\"" + eigname_tname + "\"/>");
                            Objektart oa_et = ep.GibFachdatentyp();
                            // A unit URI from the property's Fachdatentyp adds a constant uom
                            // attribute; without a Fachdatentyp cet is "", so no line is written.
                            string cet = oa_et != null ? oa_et.GibTypkennzeichner<string>(eTypkennzeichner.UOMURI) : "";
                            if (cet.Length > 0) {
                                sw.WriteLine(indent2 + "<Table table_name=\"" + table_name + "\" target=\"okstra:" + eigname + "/@uom\" value=\"" + cet + "\" value_type=\"constant\"/>");
                            }
                        }
                        else {
                            writeProperty(sbm, oArt, ep, indent, silent);
                        }
                        break;
                    case eTyp.Datum:
                        if (!okstra2merkmale) {
                        }
                        else {
                            writeProperty(sbm, oArt, ep, indent, silent);
                        }
                        break;

                    case eTyp.ObjektVerweis:
                        if (!okstra2merkmale) {
                            res = VerarbeiteRelation(profil, oArt, ep, eigList, oaList, abstract_refs, am, vt, bKompakt, bVerbose, sw, sw_gi, indent, indent2);
                        }
                        else {
                            writeProperty(sbm, oArt, ep, indent, silent);
                        }
                        break;
                }
                eigList.RemoveAt(0);
            }
            oaList.Remove(oArt);

            // Container mode: decides whether the collected properties become a group. A first
            // non-silent visit records the text length in mapOaNames, and a repeated non-silent
            // visit of a conceptual type is dropped. Silent visits of conceptual types record into
            // mapDataTypes and are always dropped.
            bool bKonzeptionell = okstra2merkmale ? oArt.IstKonzeptionell() : false;
            if (!okstra2merkmale) {
                sw.WriteLine(indent2 + "</PGISFeatureTypeImpl>");
                sw.WriteLine(indent + "</FeatureType>");
            }
            else if (!mapOaNames.ContainsKey(oaname) || (bKonzeptionell && !silent)) {
                // With a schema selection doDrop starts true. For conceptual types nothing below
                // resets it, and for other types it is recomputed.
                bool doDrop = schema_auswahl.Length > 0;
                if (!silent) {
                    if (!mapOaNames.ContainsKey(oaname))
                        mapOaNames.Add(oaname, sbm.Length);
                    else if (bKonzeptionell)
                        doDrop = true; // uses explicit sub-objektart
                }
                else if (bKonzeptionell) {
                    if (!mapDataTypes.ContainsKey(oaname))
                        mapDataTypes.Add(oaname, sbm.Length);
                }
                if (bKonzeptionell) {
                    // Datentypen sind nur 'silent', wenn sie zuvor verwendet wurden. Alternativ: dropDataTypes
                    if (!silent && usedDataTypes.Contains(oaname))
                        doDrop |= dropDataTypes;
                    else if (silent)
                        doDrop = true;
                } else
                    doDrop = silent || (oArt.IstAbstrakt() && dropSuperTypes);

                // An empty property set produces no group. The group goes straight to sw and the
                // properties to am, which is written later.
                if (!doDrop && sbm.Length > 0) {
                    writePropertyGroup(sw, oArt, indent);
                    am.Append(sbm.ToString());
                }
            }
            return res;
        }

        /// <summary>
        /// Writes the mappings of one reference property. It collects the permitted target types
        /// (the referenced type plus its subclasses) and dispatches each one: key tables go to the
        /// key-table writers, conceptual types to SchreibeDatentyp and others to SchreibeRelation.
        /// Always returns true.
        /// </summary>
        private bool VerarbeiteRelation(Oklabi_NET.Profil profil, Oklabi_NET.Objektart oArt, Eigenschaft prop,
            List<Oklabi_NET.Eigenschaft> eigList, List<Objektart> oArtList, HashSet<string> abstract_refs, 
            StringBuilder am, StringBuilder vt, bool bKompakt, bool bVerbose, StreamWriter sw, StreamWriter sw_gi, string indent, string indent2)
        {
            Oklabi_NET.Version ov = oArt.GibVersion();
            // Inverse references are not mapped in OKSTRA modelling, and Lattice skips targets in
            // the geometry schema.
            if (ov.GibModellierung() == eModellierung.OKSTRA && prop.IstInvers())
                return true;
            Objektart oa_ref = prop.GibAssoziation();
            if (ov.GibModellierung() == eModellierung.Lattice && oa_ref.GibSchemaname().Contains("Geometrieschema"))
                return true;

            // Betrachtung Eigenschaftsliste
            Eigenschaft e = null;
            // The enumerator describes the current property chain; when prop is part of it,
            // permissions are checked in that context rather than for prop alone.
            Enumerator oi = Navigator.GibEigenschaftsEnumerator(eigList, profil, out e);
            bool inEigList = Navigator.IstInEnumerator(oi, prop, eigList);

            // Betrachtung Unterklassen
            string pname = prop.GibName();
            List<Objektart> oaListe = new List<Objektart>();
            ArrayList rangeOaArt = new ArrayList();

            List<string> specNames = new List<string>();
            // For these two names the range is the owning type of the property instead of the
            // referenced type and its subclasses; SchreibeRelation and SchreibeDatentyp give the
            // same names special treatment.
            specNames.AddRange(new string[] { "hat_Vorgaenger_hist_Objekt", "hat_Nachfolger_hist_Objekt"});
            if (specNames.Contains(pname)) {
                // Sonderbehandlung : hat_(Vorgaenger|Nachfolger)_hist_Objekt
                rangeOaArt.Add(prop.GibObjektart());
            }
            else {
                Navigator.GibAlleUnterklassen(oa_ref, ref rangeOaArt);
                bool test = profil.IstZugelassen(oa_ref) && (inEigList ? profil.IstZugelassen(oa_ref, oi) : profil.IstZugelassen(oa_ref, prop));
                if (test) {
                    // The referenced type is inserted at the front, so its mapping precedes those
                    // of its subclasses.
                    rangeOaArt.Insert(0, oa_ref);
                }
            }

            // Subclasses pass the same two permission checks as the referenced type; the
            // referenced type is checked a second time here.
            foreach (Objektart oax in rangeOaArt) {
                bool test = profil.IstZugelassen(oax) && (inEigList ? profil.IstZugelassen(oax, oi) : profil.IstZugelassen(oax, prop));
                if (test) {
                    oaListe.Add(oax);
                }
            }

            foreach (Objektart oax in oaListe) {
                if (oax.IstSchluesseltabelle()) {
                    if (oax.IstErweiterbar())
                        SchreibeSchlüsseltabelleRelation(oax, prop, "", abstract_refs, sw, am, vt, indent, indent2);
                    else
                        SchreibeSchlüsseltabelle(oax, prop, "", abstract_refs, sw, am, vt, indent, indent2);
                }
                else if (oax.IstKonzeptionell()) {
                    SortedDictionary<string, int> rec = new SortedDictionary<string, int>();
                    // Each data type reached from here gets a fresh recursion counter, so it is
                    // expanded independently of other properties.
                    SchreibeDatentyp(profil, oArt, oax, prop, 0, "", specNames, abstract_refs, sw, true, sw_gi, am, vt, indent, indent2, rec);
                }
                else {
                    SchreibeRelation(oax, prop, "", specNames, abstract_refs, sw, am, false, indent, indent2);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the mapping for a reference from prop to one candidate target type oa, either to
        /// sw or, with writeAdditional, indented into am. The first case maps directly with a
        /// constant class name. The other maps through a generic gml:AbstractFeature target with
        /// the class read from a column, emitted once per key.
        /// </summary>
        private void SchreibeRelation(Objektart oa, Eigenschaft prop, string target, List<string> nlist, HashSet<string> abstract_refs, StreamWriter sw, StringBuilder am, bool writeAdditional, string indent, string indent2)
        {
            string oname = oa.GibName();
            int isObjektart = GibObjektartInfo(oa);
            string oname_tname = oname.ToLower();
            string pname = prop.GibName();
            string pname_tname = pname.ToLower();
            string oaref = prop.GibAssoziation().GibName();
            string oaval = prop.GibObjektart().GibName();

            if (!okstra2merkmale)
                sw.WriteLine("");
            if (nlist.Contains(pname) || oaref == oname) { // (0) Sonderfall: Name wurde von der Parent-OA an Attributen geerbt oder es ist eine interne Referenz
                if (!okstra2merkmale) {
                    string trg_id;
                    if (isObjektart == 1)
                        trg_id = "'BY' || $T$.okstra_id";
                    else
                        trg_id = "'" + oname_tname + ".' || $T$.oid";
                    // Direct mapping: xlink:href from the target's id expression, a constant
                    // Objektklasse, a join through zwtab filtered by the role name, and the
                    // associated feature type.
                    string[] maps = new string[] { 
                        "<Table table_name=\"" + oname_tname + "\" target=\"" + target + "okstra:" + pname + "/@xlink:href\" value=\"" + trg_id + "\"/>",
                        "<Table table_name=\"" + oname_tname + "\" target=\"" + target + "okstra:" + pname + "/@Objektklasse\" value=\"" + oname + "\" value_type=\"constant\"/>",
                        "<Join axis=\"parent\" join_path=\"" + oname_tname + "/ref(oid:rid)::zwtab[$T$.role='" + pname + "'][*A:$T$.seqnr]/ref(id:oid)::" + oaval.ToLower() + "\" target=\"" + target + "okstra:" + pname + "\"/>",
                        "<AssociationTarget object_ref=\"okstra:" + oname + "\" target=\"" + target + "okstra:" + pname + "\"/>"
                    };
                    foreach (string s in maps) {
                        if (!writeAdditional)
                            sw.WriteLine(indent2 + s);
                        else
                            am.AppendLine(indent2 + indent + s);
                    }
                }
            }
            else { // (1) Sonderfall: Relation mit typisiertem Wert kann zurücksortiert werden auf einen gemeinsamen KlassenName
                // Example: property "hat_X" gives selq "zwtab[$T$.role='hat_X']" and tclass
                // "okstra:hat_X", each prefixed by target.
                string selq = "zwtab[$T$.role='" + pname + "']";
                string tclass = target + "okstra:" + pname;
                // The key combines the owning type, the selection and the target, so the generic
                // block appears only once per owner and property, however many subclasses share
                // it.
                if (!abstract_refs.Contains(oaval + selq + tclass)) {
                    abstract_refs.Add(oaval + selq + tclass);
                    if (!okstra2merkmale) {
                        string trg_id;
                        string trg_cl;
                        // The id and class columns depend on the target's code: code 1 reads
                        // trg_id and target, others build "target.rid" and read trg_id.
                        if (isObjektart == 1) {
                            trg_id = "'BY' || $T$.trg_id";
                            trg_cl = "target";
                        }
                        else {
                            trg_id = "$T$.target || '.' || $T$.rid";
                            trg_cl = "trg_id";
                        }
                        string[] maps = new string[] {
                        "<Table oid_col=\"id\" table_name=\"" + selq + "\" target=\"" + tclass + "\"/>",
                        "<Table table_name=\"" + selq + "[*A:$T$.seqnr]\" target=\"" + target + "okstra:" + pname + "/@xlink:href\" value=\"" + trg_id + "\"/>",
                        "<Table table_name=\"" + selq + "[*A:$T$.seqnr]\" target=\"" + target + "okstra:" + pname + "/@Objektklasse\" value=\"" + trg_cl + "\"/>",
                        "<AssociationTarget object_ref=\"gml:AbstractFeature\" target=\"" + tclass + "\"/>"
                        };
                        foreach (string s in maps) {
                            if (!writeAdditional)
                                sw.WriteLine(indent2 + s);
                            else
                                am.AppendLine(indent2 + indent + s);
                        }
                    }
                }
                if (!okstra2merkmale) {
                    string s = "<Join axis=\"parent\" join_path=\"" + selq + "[*A:$T$.seqnr]/ref(id:oid)::" + prop.GibObjektart().GibName().ToLower() + "\" target=\"" + tclass + "\"/>";
                    // The join line is deduplicated by its full text, so equal joins from several
                    // candidates appear once.
                    if (!abstract_refs.Contains(s)) {
                        abstract_refs.Add(s);
                        if (!writeAdditional) {
                            sw.WriteLine(indent2 + s);
                            sw.WriteLine("");
                        }
                        else {
                            am.AppendLine(indent2 + indent + s);
                        }
                    }
                    // This join is written on every call. It goes to am when the owning type is
                    // conceptual and to sw otherwise, regardless of writeAdditional.
                    s = "<Join axis=\"parent\" join_path=\"" + oname_tname + "/ref(oid:rid)::" + selq + "\" target=\"" + tclass + "/gml:AbstractFeature\"/>";
                    if(prop.GibObjektart().IstKonzeptionell())
                        am.AppendLine(indent2 + indent + s);
                    else
                        sw.WriteLine(indent2 + s);
                }
            }
        }

        /// <summary>
        /// Writes the mapping of a reference to an extensible key table. It logs the triple in the
        /// Keytables_free list, builds a virtual table for multi-valued properties, and adds the
        /// Table, Join and AssociationTarget lines. They go to am when the owner is conceptual,
        /// else to sw.
        /// </summary>
        private void SchreibeSchlüsseltabelleRelation(Objektart oa, Eigenschaft prop, string target, HashSet<string> abstract_refs, StreamWriter sw, StringBuilder am, StringBuilder vt, string indent, string indent2)
        {
            string oname = oa.GibName();
            int isObjektart = GibObjektartInfo(oa);
            string oname_tname = oname.ToLower();
            string pname = prop.GibName();
            string pname_tname = pname.ToLower();
            string tname = prop.GibObjektart().GibName().ToLower();
            string virt = "";

            if (sw_ku != null) {
                if(!okstra2merkmale)
                    sw_ku.WriteLine(prop.GibObjektart().GibName() + " " +  pname + " " + oname);
            }

            if (prop.IstMehrwertig()) {
                // Multi-valued properties are stored as arrays, so the join runs through a virtual
                // table. Example with owner "s" and property "p": the join becomes
                // "k/ref(oid:p)::$vrt_s_p$[*A:$T$.seqnr]/ref(fid:oid)::s", whereas single-valued
                // gives "k/ref(oid:p)::s".
                virt = "$vrt_" + tname + "_" + pname.ToLower() + "$[*A:$T$.seqnr]/ref(fid:oid)::";
                // The virtual table is defined once per owner and property, however many key
                // tables the property can reach.
                if (!abstract_refs.Contains(virt)) {
                    abstract_refs.Add(virt);
                    if(!okstra2merkmale)
                        SchreibeVirtuelleTabelle(tname, pname.ToLower(), vt, indent2, indent);
                }
            }

            if (!okstra2merkmale) {
                string trg_id;
                // Same id rule as elsewhere: code 1 uses the prefixed okstra_id, other codes use
                // the lowercase table name plus the oid.
                if (isObjektart == 1)
                    trg_id = "'BY' || $T$.okstra_id";
                else
                    trg_id = "'" + oname_tname + ".' || $T$.oid";
                string[] maps = new string[] {
                    "<Table table_name=\"" + oname_tname + "\" target=\"" + target + "okstra:" + pname + "/@xlink:href\" value=\"" + trg_id + "\"/>",
                    "<Table table_name=\"" + oname_tname + "\" target=\"" + target + "okstra:" + pname + "/@Objektklasse\" value=\"" + oname + "\" value_type=\"constant\"/>",
                    "<Join axis=\"parent\" join_path=\"" + oname_tname + "/ref(oid:" + pname_tname + ")::" + virt + tname + "\" target=\"" + target + "okstra:" + pname + "\"/>",
                    "<AssociationTarget object_ref=\"okstra:" + oname + "\" target=\"" + target + "okstra:" + pname + "\"/>"
                };
                if(!prop.GibObjektart().IstKonzeptionell())
                    sw.WriteLine("");
                foreach (string s in maps) {
                    if(prop.GibObjektart().IstKonzeptionell())
                        am.AppendLine(indent2 + indent + s);
                    else
                        sw.WriteLine(indent2 + s);
                }
            }
        }

        /// <summary>
        /// Writes the mapping of a conceptual data type reached through prop. At level 0 it anchors
        /// the type at okstra:&lt;prop&gt; in sw. On the type's first occurrence in the export it
        /// opens an AdditionalMappings block in am with the field mappings. Nested data types found
        /// there are mapped inside the block and expanded afterwards with writeMappings false.
        /// </summary>
        private void SchreibeDatentyp(Profil profil, Objektart oArt, Objektart oa, Eigenschaft prop, int level, string target, List<string> nlist, HashSet<string> abstract_refs, StreamWriter sw, bool writeMappings,
            StreamWriter sw_gi, StringBuilder am, StringBuilder vt, string indent, string indent2, SortedDictionary<string,int> recursion)
        {
            string oname = oa.GibName();
            // Counts visits by type name; from the second visit on it returns at once, so each
            // type is expanded at most once per recursion dictionary.
            if (recursion.ContainsKey(oname)) {
                recursion[oname]++;
            }
            else {
                recursion.Add(oname, 1);
            }
            if (recursion[oname] > 1)
                return;

            string oaname = oname.ToLower();
            string pname = prop.GibName();
            string saname = "-additional";
            bool erstesAuftreten = false;      

            if (level == 0) {
                // The key "<name>-additional" in abstract_refs marks the type's first occurrence
                // across the whole export, so only one AdditionalMappings block exists per data
                // type.
                if (oa.IstKonzeptionell() && !abstract_refs.Contains(oname + saname) && level == 0) {
                    abstract_refs.Add(oname + saname);
                    erstesAuftreten = true;
                    if(!okstra2merkmale & writeMappings)
                        sw.WriteLine(indent + "<!-- Datentyp: " + oname + " erstes Auftreten -->");
                }
                else {
                    if(!okstra2merkmale & writeMappings)
                        sw.WriteLine(indent + "<!-- Datentyp: " + oname + " -->");
                }
                if (!okstra2merkmale & writeMappings) {
                    // writeMappings false, used for nested types expanded after a block,
                    // suppresses these anchor lines.
                    sw.WriteLine(indent2 + "<Table table_name=\"" + oaname + "\" oid_col=\"oid\" target=\"okstra:" + pname + "\"/>");
                    sw.WriteLine(indent2 + "<Join axis=\"parent\" join_path=\"" + oaname + "/ref(oid:rid)::zwtab[$T$.role='" + pname + "'][*A:$T$.seqnr]/ref(id:oid)::" + prop.GibObjektart().GibName().ToLower() + "\" target=\"okstra:" + pname + "\"/>");
                }
            }

            if (erstesAuftreten) {
                if (!okstra2merkmale) {
                    am.AppendLine("");
                    am.AppendLine(indent + "<AdditionalMappings>");
                    am.AppendLine(indent2 + "<RootElementName>okstra:" + oname + "</RootElementName>");
                    am.AppendLine(indent2 + "<Mappings>");
                }
            }

            List<Objektart> additionalMappings = new List<Objektart>();
            if (erstesAuftreten) {
                // emptyKtypes stays true when the type has no non-reference field. The block then
                // still gets a bare Table line naming the table.
                bool emptyKtypes = true;
                foreach (Eigenschaft ep in oa.GibEigenschaften(true)) {
                    if (!ep.IstImplizit() && !ep.IstKuenstlich()) {
                        if (!eTyp.ObjektVerweis.Equals(ep.GibTyp()) && oa.IstKonzeptionell() && !okstra2merkmale) {
                            emptyKtypes = false;
                            break;
                        }
                    }
                }
                if (emptyKtypes) {
                    am.AppendLine(indent2 + indent + "<Table table_name=\"" + oaname + "\" target=\"\"/>");
                }
            }

            foreach (Eigenschaft prp in oa.GibEigenschaften(true)) {
                if (!prp.IstImplizit() && !prp.IstKuenstlich()) {
                    string target1 = "";
                    if (eTyp.ObjektVerweis.Equals(prp.GibTyp())) {
                        // References inside the type are followed only on its first occurrence, so
                        // their mappings end up in the single block.
                        if (erstesAuftreten || !oa.IstKonzeptionell()) { 
                            Objektart oa_ref = prp.GibAssoziation();
                            if (oa_ref.IstSchluesseltabelle()) {
                                if (oa_ref.IstErweiterbar())
                                    SchreibeSchlüsseltabelleRelation(oa_ref, prp, target1, abstract_refs, sw, am, vt, indent, indent2);
                                else
                                    SchreibeSchlüsseltabelle(oa_ref, prp, target1, abstract_refs, sw, am, vt, indent, indent2);
                            }
                            else if (oa_ref.IstKonzeptionell()) {
                                if (profil.IstZugelassen(oa_ref)) {
                                    // At level + 1, erstesAuftreten stays false and the type is conceptual.
                                    // This call therefore only counts the visit in recursion and
                                    // writes nothing; the lines for this reference follow below.
                                    SchreibeDatentyp(profil, oArt, oa_ref, prp, level + 1, target1, nlist, abstract_refs, sw, true, sw_gi, am, vt, indent, indent2, recursion);
                                    // Only level 0 collects nested data types; they are mapped
                                    // here by table and role and expanded after the block closes.
                                    if (level == 0) {
                                        additionalMappings.Add(oa_ref);
                                        string tname_pos = prp.GibName();
                                        string tname_cls = oa_ref.GibName().ToLower();
                                        if (!okstra2merkmale) {
                                            am.AppendLine(indent2 + indent + "<Table table_name=\"" + tname_cls + "\" oid_col=\"oid\" target=\"okstra:" + tname_pos + "\"/>");
                                            // The join links the nested type's rows through zwtab
                                            // with the role name back to the containing data
                                            // type's table.
                                            am.AppendLine(indent2 + indent + "<Join axis=\"parent\" join_path=\"" + tname_cls + "/ref(oid:rid)::zwtab[$T$.role='" + tname_pos + "'][*A:$T$.seqnr]/ref(id:oid)::" + oaname + "\" target=\"okstra:" + tname_pos + "\"/>");
                                        }
                                    }
                                }
                            }
                            else {
                                ArrayList rangeOaArt = new ArrayList();
                                List<Objektart> oaListe = new List<Objektart>();
                                string prpname = prp.GibName();
                                // The same range rule as in VerarbeiteRelation, but permissions
                                // are checked for the property alone, without the chain context.
                                if (nlist.Contains(prpname))// Sonderbehandlung : hat_(Vorgaenger|Nachfolger)_hist_Objekt
                                    rangeOaArt.Add(prop.GibObjektart());
                                else {
                                    Navigator.GibAlleUnterklassen(oa_ref, ref rangeOaArt);
                                    if (profil.IstZugelassen(oa_ref) && profil.IstZugelassen(oa_ref, prp)) {
                                        rangeOaArt.Insert(0, oa_ref);
                                    }
                                }
                                foreach (Objektart oax in rangeOaArt) {
                                    if (profil.IstZugelassen(oax) && profil.IstZugelassen(oax, prp)) {
                                        oaListe.Add(oax);
                                    }
                                }
                                foreach (Objektart oax in oaListe) {
                                    // On first occurrence the relations go into the
                                    // AdditionalMappings block; otherwise they go to sw.
                                    SchreibeRelation(oax, prp, target1, nlist, abstract_refs, sw, am, erstesAuftreten, indent, indent2);
                                }
                            }
                        }
                        continue;
                    }
                    else if (oa.IstKonzeptionell()) {
                        if (!okstra2merkmale) {
                            // Simple fields of a data type are mapped only inside its block, so
                            // later occurrences add nothing.
                            if(erstesAuftreten)
                                am.AppendLine(indent2 + indent + "<Table table_name=\"" + oaname + "\" target=\"" + target1 + "okstra:" + prp.GibName() + "\" value=\"" + prp.GibName().ToLower() + "\"/>");
                        }
                        continue;
                    }
                    else {
                        if (!okstra2merkmale & writeMappings) {
                            sw.WriteLine("");
                            sw.WriteLine(indent2 + "<Table table_name=\"" + oaname + "\" target=\"" + target1 + "okstra:" + prp.GibName() + "\" value=\"" + prp.GibName().ToLower() + "\"/>");
                        }

                        // Geometry fields of a non-conceptual type get a geo index. The id uses
                        // this type's OID, while the feature type named is the outer oArt.
                        if (eTyp.Geometrie.Equals(prp.GibTyp())) {
                            if (!okstra2merkmale) {
                                sw_gi.WriteLine(indent + "<!-- Objektart: " + oArt.GibName() + " -->");
                                string giid = "gidx_" + oa.GibOID() + "_" + prp.GibName();
                                sw_gi.WriteLine(indent + "<GeoIndex id=\"" + giid + "\">");
                                sw_gi.WriteLine(indent + indent + "<PGISGeoIndexImpl>");
                                sw_gi.WriteLine(indent + indent + indent + "<PGISGeoIndexFeatures>");
                                sw_gi.WriteLine(indent + indent + indent + indent + "<PGISFeatureType>okstra:" + oArt.GibName() + "</PGISFeatureType>");
                                sw_gi.WriteLine(indent + indent + indent + indent + "<PGISGeoPropertyName>" + target1 + "okstra:" + prp.GibName() + "</PGISGeoPropertyName>");
                                sw_gi.WriteLine(indent + indent + indent + "</PGISGeoIndexFeatures>");
                                sw_gi.WriteLine(indent + indent + "</PGISGeoIndexImpl>");
                                sw_gi.WriteLine(indent + "</GeoIndex>");
                            }
                        }
                    }
                }
            }

            // Closes the block before the collected nested types are expanded, so their own blocks
            // follow it instead of nesting inside.
            if (erstesAuftreten) {
				if (!okstra2merkmale) {
                	am.AppendLine(indent2 + "</Mappings>");
                	am.AppendLine(indent + "</AdditionalMappings>");
				}
                if (additionalMappings.Count > 0) {
                    foreach (Objektart oax in additionalMappings) {
                        // Each nested type is expanded at the same level with a fresh counter.
                        // writeMappings false skips the anchor lines already written inside the
                        // block.
                        SchreibeDatentyp(profil, oArt, oax, prop, level, "", nlist, abstract_refs, sw, false, sw_gi, am, vt, indent, indent2, new SortedDictionary<string, int>());
                    }
                }
            }
        }

        /// <summary>
        /// Writes the mapping of a reference to a fixed key table. It logs the triple in the
        /// Keytables_fixed list and builds a virtual table for multi-valued properties. It then
        /// maps the table's identifier column as the value, with a join back to the owner.
        /// </summary>
        private void SchreibeSchlüsseltabelle(Objektart oa, Eigenschaft prop, string target, HashSet<string> abstract_refs, StreamWriter sw, StringBuilder am, StringBuilder vt, string indent, string indent2)
        {
            string oaval = oa.GibName();
            string oaval_tname = oaval.ToLower();
            string pname = prop.GibName();
            // "kennung" is the default column; the first identifier property found replaces it
            // with its lowercase name.
            string colId = "kennung";
            string oaref = prop.GibObjektart().GibName().ToLower();
            string virt = "";

            if (sw_ku != null) {
                if(!okstra2merkmale)
                    sw_kf.WriteLine(prop.GibObjektart().GibName() + " " + pname + " " + oaval);
            }

            if (prop.IstMehrwertig()) {
                // Same virtual-table scheme and dedup key as for extensible key tables, so both
                // writers share one definition per owner and property.
                virt = "$vrt_" + oaref + "_" + pname.ToLower() + "$[*A:$T$.seqnr]/ref(fid:oid)::";
                if (!abstract_refs.Contains(virt)) {
                    abstract_refs.Add(virt);
                    SchreibeVirtuelleTabelle(oaref, pname.ToLower(), vt, indent2, indent);
                }
            }

            foreach (Eigenschaft sysp in oa.GibEigenschaften(true)) {
                if (sysp.IstKennung()) {
                    colId = sysp.GibName().ToLower();
                    break;
                }
            }
            if (!okstra2merkmale) {
                string[] maps = new string[] {
                    "<Table table_name=\"" + oaval_tname + "\" oid_col=\"oid\" target=\"" + target + "okstra:" + pname + "\" value=\"" + colId + "\"/>",
                    "<Join axis=\"parent\" join_path=\"" + oaval_tname + "/ref(oid:" + pname.ToLower() + ")::" + virt + oaref + "\" target=\"" + target + "okstra:" + pname + "\"/>"
                };
                // Owners that are data types receive these lines in their AdditionalMappings
                // block; otherwise they go to sw after a blank line.
                if (!prop.GibObjektart().IstKonzeptionell())
                    sw.WriteLine("");
                foreach (string s in maps) {
                    if (prop.GibObjektart().IstKonzeptionell())
                        am.AppendLine(indent2 + indent + s);
                    else
                        sw.WriteLine(indent2 + s);
                }
            }
        }

        /// <summary>
        /// Appends a virtual table definition named vrt_&lt;owner&gt;_&lt;property&gt;. Its
        /// PostgreSQL query unnests the array column, numbers the elements with generate_subscripts
        /// as seqnr, and exposes the owner's oid as fid. The join paths reference it as "$vrt_..$".
        /// </summary>
        private void SchreibeVirtuelleTabelle(string poaname, string pname, StringBuilder vt, string indent2, string indent)
        {
            if (!okstra2merkmale) {
                // The query sits inside an attribute value, so the generated SQL must not contain
                // double quotes.
                vt.AppendLine(indent2 + "<VirtualTable name=\"vrt_" + poaname + "_" + pname + "\" query=\"");
                vt.AppendLine(indent2 + indent + "SELECT");
                // Example for owner "s" and property "p": SELECT unnest(p) AS p,
                // generate_subscripts(p, 1) AS seqnr, oid AS fid FROM s.
                vt.AppendLine(indent2 + indent2 + "unnest(" + pname + ") AS " + pname + ",");
                vt.AppendLine(indent2 + indent2 + "generate_subscripts(" + pname + ", 1) AS seqnr,");
                vt.AppendLine(indent2 + indent2 + "oid AS fid");
                vt.AppendLine(indent2 + indent + "FROM " + poaname + "\"/>");
            }
        }

        #region IPlugin Member

        public string Kategorie
        {
            get { return "Plugins"; }
        }

        public string Beschreibung
        {
            get { return "Profil ausgeben"; }
        }

        public string Gruppe
        {
            get { return "Ausgabe"; }
        }

        public string[] Untergruppen
        {
            // The single subgroup is passed to FuehreAus as parms[0] and selects verbose output.
            get { return new string[]{ "Text (Text)" }; }
        }

        public bool Multibestand
        {
            // The plugin works on one data set at a time.
            get { return false; }
        }

        public bool Anzeige
        {
            get { return anzeige; }
            set { anzeige = value; }
        }

        public bool Sichtbarkeit
        {
            get { return sichtbarkeit; }
            set { sichtbarkeit = value; }
        }

        /// <summary>
        /// Shares its field with parameter; FuehreAus reads the profile through the field and the
        /// tool through this property.
        /// </summary>
        public object[] Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }

        public object[] Ergebnis
        {
            get { return ergebnis; }
            set { ergebnis = value; }
        }
        #endregion
    }
}
