/*
 * Generates PostgreSQL text for OKSTRA object types: CREATE TABLE scripts with key rows, geometry
 * columns, indexes and views, plus per-object data rows and association rows. ObjectInstance wraps
 * one Fachobjekt. Its populate method builds one PropertyValue per column; start, serialize and
 * finish then produce the head, the row and the tail of a COPY block, an INSERT or an UPDATE.
 * add_relation collects Relation records, which get_relations turns into INSERTs for an
 * intermediate table. ErzeugeTabellendefinition assembles one table's DDL and uses shared plugin
 * state such as multigeometrieProps, collectConstraints, collectIndexes and indexListe, so the
 * order in which object types are processed matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OKSTRAPlugin
{
    public partial class Okstra2Db : IPlugin
    {
        /// <summary>
        /// One association link from a source object to one target for one role, as gathered by
        /// add_relation and written out by get_relations; all fields are set once in the
        /// constructor except count.
        /// </summary>
        private sealed class Relation
        {
            private string oid;		//	Relation-Identifikator
            private string role;	//	Rolle der Assoziation

            private string id,rid;	//	Id und Rid des Target
            private string source,target;	//	Objektart Name tlw. mit zusätzlich qualifizierten Rollen, die die Assoziation herstellen

            /// <summary>
            /// Filled from add_relation's per-call counter, which starts at 0 and advances only for
            /// links that are actually stored.
            /// </summary>
            private int seqnr;		//	Sequenz-Nummer innerhalb der Assoziation gleichen Namens
            /// <summary>
            /// Starts at 1 in the constructor and is the only field that can be changed afterwards,
            /// through the Count setter.
            /// </summary>
            private int count;		//	Anzahl gleichartiger Assoziationen

            /// <summary>
            /// add_relation passes the source object's id both as _oid and as _id.
            /// </summary>
            public Relation(string _oid, string _role, string _id, string _rid, int _seqnr, string _source, string _target)
            {
                oid = _oid;
                role = _role;
                id = _id;
                rid = _rid;
                seqnr = _seqnr;
                source = _source;
                target = _target;
                count = 1;
            }

            public string Oid
            {
                get
                {
                    return oid;
                }
            }

            public string Role
            {
                get
                {
                    return role;
                }
            }

            public string Id
            {
                get
                {
                    return id;
                }
            }

            public string Rid
            {
                get
                {
                    return rid;
                }
            }

            public string Source
            {
                get
                {
                    return source;
                }
            }

            public string Target
            {
                get
                {
                    return target;
                }
            }

            public int Seqnr
            {
                get
                {
                    return seqnr;
                }
            }

            /// <summary>
            /// The only mutable member of Relation; the constructor starts it at 1.
            /// </summary>
            public int Count
            {
                get
                {
                    return count;
                }
                set
                {
                    count = value;
                }
            }
        }

        /// <summary>
        /// Holds one Fachobjekt together with its column values in the order populate saw them, and
        /// a list of outgoing association links that is created only on first use.
        /// </summary>
        private sealed class ObjectInstance
        {
            private Oklabi_NET.Fachobjekt objekt;
            private List<PropertyValue> values;
            private List<Relation> relations;

            public ObjectInstance(Oklabi_NET.Fachobjekt obj)
            {
                objekt = obj;
                values = new List<PropertyValue>();
                // Stays null until add_relation runs; get_relations checks for null and for an
                // empty list, and returns an empty string in either case.
                relations = null;
            }

            public Oklabi_NET.Fachobjekt Objekt
            {
                get
                {
                    return objekt;
                }
            }

            /// <summary>
            /// Appends one PropertyValue per entry of spalten, in array order, and start and
            /// serialize later follow that same order, so the column list and the values line up.
            /// Calling it a second time appends a second set of values. start and serialize call
            /// objekt.GibObjektart(), so they need a non-null object even though populate accepts a
            /// null one.
            /// </summary>
            public void populate(Okstra2Db o2db, Oklabi_NET.Eigenschaft[] spalten, bool noGeom)
            {
                for (int i = 0; i < spalten.Length; i++)
                {
                    Oklabi_NET.Eigenschaft prop = spalten[i];

                    Oklabi_NET.eTyp propType = prop.GibTyp();
                    // Geometry is left out only when noGeom is set. The column still stays in the
                    // list, but with a null value, which PropertyValue.serialize writes as NULL.
                    bool skipMe = propType == Oklabi_NET.eTyp.OT_GEOMETRIC && noGeom;

                    string name = prop.GibName();
                    string colName = o2db.GibSpaltenname(prop);
                    // A null value here reaches PropertyValue.serialize as "no value", which
                    // writes \N for COPY and null for SQL statements.
                    Oklabi_NET.AnyType any = (skipMe || objekt == null) ? null : objekt.Gib(name);
                    values.Add(new PropertyValue(prop, this, colName, any));
                }
            }

            /// <summary>
            /// Returns the statement head for one of three modes, and copy takes precedence over
            /// insert. For a table t with value columns a and b, COPY gives "COPY t (oid, a, b)\n
            /// FROM stdin;\n", INSERT gives "INSERT INTO t (oid, a, b) VALUES (", and the remaining
            /// case gives "UPDATE t SET ". The UPDATE head lists no columns because serialize
            /// writes name=value pairs instead.
            /// </summary>
            public string start(string table, bool copy, bool insert)
            {
                if (copy)
                {
                    string copyTo = "COPY "+table+" (oid";
                    // The schema column appears only for key tables and enumerations. This matches
                    // serialize, which inserts a false value at the same position for those object
                    // types.
                    if( objekt.GibObjektart().IstSchluesseltabelle() || objekt.GibObjektart().IstAufzaehlung() )
                        copyTo+=", schema";

                    foreach( PropertyValue pv in values )
                    {
                        copyTo += ", "+pv.SpaltenName;
                    }

                    return copyTo+")\n FROM stdin;\n";

                }
                else if (insert)
                {
                    string copyTo = "INSERT INTO "+table+" (oid";
                    if( objekt.GibObjektart().IstSchluesseltabelle() || objekt.GibObjektart().IstAufzaehlung() )
                        copyTo+=", schema";
                    foreach( PropertyValue pv in values )
                    {
                        copyTo += ", "+pv.SpaltenName;
                    }

                    return copyTo+") VALUES (";
                }
                else
                {
                    string copyTo = "UPDATE "+table+" SET ";
                    return copyTo;
                }
            }

            /// <summary>
            /// Closes what start opened. "\." on its own line ends the COPY data stream, ");"
            /// closes the VALUES list, and the UPDATE form appends a WHERE clause on the given oid.
            /// </summary>
            public string finish(bool copy, bool insert, string oid)
            {
                if (copy)
                    return "\\.\n";
                else if (insert)
                    return ");\n";
                else
                    return " WHERE oid='"+oid+"'\n";
            }

            /// <summary>
            /// Builds the value part that fits between start and finish. For COPY the oid comes
            /// first unquoted, fields are separated by tabs and the row ends in a newline. For
            /// INSERT the oid is quoted and fields are separated by commas. For UPDATE the text
            /// starts empty and holds col=value pairs. Example for INSERT with oid X, a=1 and b
            /// unset: "'X', 1, null". For UPDATE on a key table: "schema=false, a=1, b=null".
            /// </summary>
            public string serialize(Okstra2Db o2db, DBMetadaten metadata, DBVerbindung verb, bool copy, bool insert, string oid)
            {
                string res = copy ? oid : insert ? "'" + oid + "'" : "";
                if( objekt.GibObjektart().IstSchluesseltabelle() || objekt.GibObjektart().IstAufzaehlung() )
                {
                    // Only COPY and INSERT have a positional schema slot. UPDATE has none, so the
                    // pair is written as "schema=false" there.
                    if(  copy | insert )
                        res += copy ? "\tfalse" : ", false"; // Einfache Entries in den Schlüsseltabellen sollen schema=false kriegen
                    else
                        res +="schema=false"; // Einfache Entries in den Schlüsseltabellen sollen schema=false kriegen
                }

                foreach( PropertyValue pv in values )
                {
                    string resPv = pv.serialize(o2db,metadata,verb,copy);
                    // A value whose serializer returns null is dropped together with its separator
                    // and, in UPDATE mode, its column name.
                    if( resPv != null)
                    {
                        // The separator is added only after earlier text, so in UPDATE mode
                        // without a schema pair the first column gets no leading comma.
                        if( res.Length > 0 )
                            res += copy ? "\t" : ", ";
                        if( !insert && !copy )
                            res += pv.SpaltenName + "=";
                        res += resPv;
                    }
                }

                // COPY text format expects one row per line, so only the COPY mode ends with a
                // newline.
                return res + (copy ? "\n" : "");
            }

            /// <summary>
            /// Writes one INSERT per stored link into the table named by zwtab. The row OID is
            /// composed as id-rid-seqnr, so source 12, target 34 and sequence 0 give '12-34-0'. The
            /// same values also go into the separate ID, RID and SEQNR columns.
            /// </summary>
            public string get_relations(string zwtab, bool copy)
            {
                string res = "";
                if( relations != null && relations.Count > 0 )
                {
                    foreach( Relation r in relations )
                    {
                        res += "INSERT INTO " + zwtab + " (OID,ROLE,ID,RID,SEQNR,SOURCE,TARGET) VALUES ('" + r.Id + "-" + r.Rid + "-" + r.Seqnr.ToString() + "','" + r.Role + "','" + r.Id + "','" + r.Rid + "'," + r.Seqnr.ToString() + ",'" + r.Source + "','" + r.Target + "');\n";
                    }
                }

                return res;
            }

            /// <summary>
            /// Records the links of one association property. The source id is the object's
            /// internal id. If that id is 0, the identifier is used when useInternalId is set;
            /// otherwise an exception is thrown. Only OT_MEMBER values are walked. Each target's id
            /// is resolved the same way, and that happens before the profile check, so a target
            /// without an id throws even if the profile would have rejected it.
            /// </summary>
            public void add_relation( Okstra2Db o2db, Oklabi_NET.Eigenschaft prop, Oklabi_NET.AnyType any )
            {
                // The list is created even when any turns out not to be a member value, so an
                // object can end up with an empty but non-null list.
                if( relations == null )
                    relations = new List<Relation>();

                string id,rid,quelle;

                int internId = objekt.GibInternId();
                if( internId == 0 )
                {
                    if (o2db.useInternalId)
                    {
                        id = objekt.GibIdentifizierer().ToString();
                    }
                    else
                    {
                        throw new Exception("Ungültige ID für Quellobjekt in Relation "+prop.GibName());
                    }
                }
                else
                {
                    id = internId.ToString();
                }

                // The source type name is stored in lower case, as is the target type name below,
                // and both end up in the SOURCE and TARGET columns.
                quelle = objekt.GibObjektartname().ToLower();

                // Because the counter advances only when a link is added, three targets with the
                // second one rejected by the profile get sequence numbers 0 and 1.
                int seqId = 0;		// Sequenzzähler für verschiedene mehrwertige Target zu gleicher Rolle

                if( any.GibTyp() == Oklabi_NET.eTyp.OT_MEMBER )
                {
                    Oklabi_NET.Enumerator listIt = any.GibEnumerator();
                    while( !listIt.IstBeendet() )
                    {
                        Oklabi_NET.Fachobjekt targetObj = listIt.GibObjekt<Oklabi_NET.Fachobjekt>();

                        int targetId = targetObj.GibInternId();
                        if( targetId == 0 )
                        {
                            if (o2db.useInternalId == true)
                            {
                                rid = (targetObj).GibIdentifizierer().ToString();
                            }
                            else
                            {
                                throw new Exception("Ungültige ID für Zielobjekt in Relation " + prop.GibName());
                            }
                        }
                        else
                        {
                            rid = targetId.ToString();
                        }

                        // Without a profile every target is kept. With a profile, only targets
                        // whose object type it admits for this property are kept.
                        if( o2db.profil == null || o2db.profil.IstZugelassen<Oklabi_NET.Objektart>( targetObj.GibObjektart(), prop ) )
                        {
                            relations.Add( new Relation( id, prop.GibName(), id, rid, seqId++, quelle, targetObj.GibObjektartname().ToLower() ) );
                        }

                        listIt.Weiter();
                    }

                    // Releases the enumerator once the loop has finished.
                    listIt.Vernichte();
                }

                return;
            }
        }

        private sealed partial class PropertyValue
        {
            /// <summary>
            /// The declared property, whose type rather than the stored value's type picks the
            /// serialization branch.
            /// </summary>
            private Oklabi_NET.Eigenschaft property;
            private ObjectInstance instanz;
            private string spaltenName;		//	allowed (quoted) column name for this property
            /// <summary>
            /// May be null when populate skipped the value, either because noGeom was set for a
            /// geometry or because there was no object.
            /// </summary>
            private Oklabi_NET.AnyType any;

            public PropertyValue(Oklabi_NET.Eigenschaft prop, ObjectInstance obj, string colName, Oklabi_NET.AnyType val)
            {
                property = prop;
                instanz = obj;
                spaltenName = colName;
                any = val;
            }

            public Oklabi_NET.Eigenschaft Property
            {
                get {
                    return property;
                }
            }

            public string SpaltenName
            {
                get
                {
                    return spaltenName;
                }
            }

            public Oklabi_NET.AnyType Wert
            {
                get
                {
                    return any;
                }
            }

            /*
             *	Liefert String darstellung des value entsprechend des hinterlegten Typs
             *	bzw. spezieller Behandlung einfacher Daten
             */
            public string serialize(Okstra2Db o2db, DBMetadaten metadata, DBVerbindung verb, bool copy)
            {
                // The member check comes before the null check, so association properties always
                // go to relation_value, even when they have no value.
                Oklabi_NET.eTyp pType = property.GibTyp();

                if (object.Equals(pType, Oklabi_NET.eTyp.OT_MEMBER))
                {
                    /*	kein value Ausdruck für mehrwertige Relationen	*/
                    return relation_value(o2db, verb, copy);
                }
                /*	ansonsten unterscheide gemäss Typ oder Inhalt	*/
                if( any == null || any.IstUnbelegt() )
                {
                    // \N is the NULL marker of PostgreSQL's COPY text format; inside SQL
                    // statements the keyword null is written instead.
                    return copy ? "\\N" : "null";
                }
                else
                {
                    switch (pType)
                    {
                        // All plain scalar types, including strings, share one formatter, which
                        // receives the type so it can format each case.
                        case Oklabi_NET.eTyp.OT_INTEGER:
                        case Oklabi_NET.eTyp.OT_DOUBLE:
                        case Oklabi_NET.eTyp.OT_FLOAT:
                        case Oklabi_NET.eTyp.OT_BOOLEAN:
                        case Oklabi_NET.eTyp.OT_STRING:
                        case Oklabi_NET.eTyp.OT_LONGINT:
                            return integral_value(pType);	// Integer und Fliesskomma und Längentext

                        case Oklabi_NET.eTyp.OT_DATE:
                            return date_value();		/*	DATUM bzw. TIMESTAMP-String	*/

                        case Oklabi_NET.eTyp.OT_GEOMETRIC:
                            return geometry_value(o2db, metadata, copy);

                        // Other property types, for example binary or point, fall through to null,
                        // and ObjectInstance.serialize then leaves them out of the row.
                        default:
                            break;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the complete SQL script for one object type. It returns an empty string for
        /// types that cannot be instantiated and for names already present in objektartListe. The
        /// script holds the CREATE TABLE with constraints, the seed rows for key values, the
        /// geometry columns, the indexes and up to three views. When m_bUseThreads is set, the
        /// constraints and indexes of tables that are not key tables go to collectConstraints and
        /// collectIndexes instead of the returned text.
        /// </summary>
        private string ErzeugeTabellendefinition(Oklabi_NET.Objektart oa)
        {
            if (!oa.IstInstanzierbar())
                return "";

            string oaName = oa.GibName();

            if (objektartListe.ContainsKey(oaName))
                return "";

            // Processing Multigeometrie itself refills multigeometrieProps with its escaped column
            // names. Object types that reference Multigeometrie later read this list to build
            // their view columns, so Multigeometrie has to be processed before them.
            bool bOaIsMultiGeom = "Multigeometrie".Equals(oaName);
            if (bOaIsMultiGeom)
            {
                if (multigeometrieProps == null)
                    multigeometrieProps = new List<string>(4);
                else
                    multigeometrieProps.Clear();
            }

            // The Punktobjekt and Boeschung views are built only when the type's data model is
            // named OKSTRA, which is checked in the try block below.
            bool bOaIsAllgPoint = "allgemeines_Punktobjekt".Equals(oaName);
            bool bOaIsBoeschung = "Boeschung".Equals(oaName);


            // The result script, followed by three sets of SELECT text, FROM text and join
            // counters for the Multigeometrie view, the Punktobjekt view and the Boeschung view.
            // Each counter numbers the join aliases, such as z1/m1 and z2/m2.
            string allTabs = "";
            string viewTabsSel = "";
            string viewTabsFrm = "";
            int viewTabsCnt = 0;
            string viewAllgTabsSel = "";
            string viewAllgTabsFrm = "";
            int viewAllgTabsCnt = 0;
            string viewBoschTabsSel = "";
            string viewBoschTabsFrm = "";
            int viewBoschTabsCnt = 0;
            string tabPrefView = "";
            bool isStandardMod = false;

            // The version object is released in finally whether or not reading the modelling type
            // and data model succeeds; on failure the Multigeometrie and Punktobjekt automatisms
            // are switched off.
            Oklabi_NET.Version ver = null;
            try
            {
                ver = oa.GibVersion();
                // Standard modelling decides later whether geometry columns use the name from
                // GibSpaltenname.
                isStandardMod = ver.GibModellierung() == Oklabi_NET.eModellierung.STANDARD;
                tabPrefView = GibTabellensuffix(metadata, ver);

                bool isOkstraMod = "OKSTRA".Equals(ver.GibFachdatenmodell().GibName());
                bOaIsAllgPoint &= isOkstraMod;
                bOaIsBoeschung &= isOkstraMod;
            }
            catch (System.Exception)
            {
                // unerwarted: fail for all those optional view automatisms
                bOaIsMultiGeom = false;
                bOaIsAllgPoint = false;
            }
            finally
            {
                if (ver != null)
                {
                    ver.Vernichte();
                    ver = null;
                }
            }

            // Everything below uses the resolved table name, except the geometry branch, which
            // passes the lower-cased type name to AddGeometryColumn.
            string tabName = GibTabellenname(metadata, oa);
            int srsIdent = SRS;
            bool bSchlTab = oa.IstSchluesseltabelle() || oa.IstAufzaehlung();
            // The script sets the client encoding, then opens CREATE TABLE with OID as the first,
            // mandatory text column. Every later column is added with a leading comma.
            allTabs += string.Format("SET client_encoding = '{0}';{1}CREATE TABLE {2} ({1}    OID text NOT NULL", ENCODING, "\n", tabName);

            if (bSchlTab)
            {
                // Seed rows below set SCHEMA to true explicitly, while data rows from
                // ObjectInstance.serialize write false.
                allTabs += string.Format(",{0}    SCHEMA boolean NOT NULL DEFAULT true", "\n");
            }

            string colName = "";
            string insSchluesselZwischentab = "";
            string constraints = "";
            string createSpec = "";
            string createGeom = "";
            // Collects the Kennung and Langtext properties in column order. The first one supplies
            // the row OIDs of the seed rows; later ones fill further columns of those rows by
            // position.
            ArrayList myKennungen = new ArrayList();
            bool bHatNOTNULL = false;
            string spalte = "";
            // When GibSpalten reports hatKuenstlich, a view_mg_ view is built that joins in the
            // referenced Multigeometrie rows.
            Oklabi_NET.Eigenschaft[] allTabEigenschaften = GibSpalten(oa, oa.GibEigenschaften(true), out bool hatKuenstlich);
            Oklabi_NET.Eigenschaft[] allgTabEigenschaften = null;
            Oklabi_NET.Eigenschaft[] boschTabEigenschaften = null;
            List<string> boschTabEigenschaftenSource = null;

            // Each view text starts as DROP VIEW IF EXISTS followed by CREATE VIEW ... SELECT
            // t.oid. Columns are appended while the properties are walked, and the FROM part with
            // its joins is added after the loop.
            if (hatKuenstlich)
            {
                string viewMGName = metadata.GibTabelle("view_mg_" + oaName);
                viewTabsSel += string.Format("{0}DROP VIEW IF EXISTS {1};", "\n", viewMGName);
                viewTabsSel += string.Format("{0}CREATE VIEW {1} AS{0} SELECT t.oid", "\n", viewMGName);
            }
            if( bOaIsAllgPoint )
            {
                string viewAPName = metadata.GibTabelle("view_ap_" + oaName);
                viewAllgTabsSel += string.Format("{0}DROP VIEW IF EXISTS {1};", "\n", viewAPName);
                viewAllgTabsSel += string.Format("{0}CREATE VIEW {1} AS{0} SELECT t.oid", "\n", viewAPName);
            }
            if( bOaIsBoeschung )
            {
                string viewName = metadata.GibTabelle("view_" + oaName);
                viewBoschTabsSel += string.Format("{0}DROP VIEW IF EXISTS {1};", "\n", viewName);
                viewBoschTabsSel += "\nCREATE VIEW " + viewName + " AS\n SELECT t.oid";
            }

            // The Multigeometrie table name is resolved once and reused for every referencing
            // property.
            string multigeotable = null;
            foreach (Oklabi_NET.Eigenschaft eig in allTabEigenschaften)
            {
                colName = GibSpaltenname(eig);
                bool eigHatFachbedeutung = eig.HatFachbedeutung();
                spalte = "";

                string nameRaw = eig.GibName();
                // Names that EscapeName changes are reported as a warning, and the escaped form is
                // used in the DDL and the views.
                string nameOut = EscapeName(nameRaw, true);
                if (!nameOut.Equals(nameRaw))
                {
                    Oklabi_NET.Umgebung.Melde(-1, "Name " + nameRaw + " kann als Spaltenname nicht benutzt werden und wird angegeben als " + nameOut, Oklabi_NET.eMeldTyp.MT_WARNUNG, Oklabi_NET.eProtokollTyp.PT_PROZESS);
                }

                if (bOaIsMultiGeom)
                {
                    multigeometrieProps.Add(nameOut);
                }

                Oklabi_NET.eTyp pType = eig.GibTyp();
                // Mandatory properties become NOT NULL only with STRICT; otherwise the NOT is
                // written inside a comment.
                bHatNOTNULL = !eig.IstOptional();
                // Kennung is tested first, so a property that is both is added only once.
                if (eig.IstKennung())
                {
                    myKennungen.Add(eig);
                }
                else if (eig.IstLangtext())
                {
                    myKennungen.Add(eig);
                }
                bool bIsArr = eig.IstMehrwertig();
                bool bIsOrd = eig.IstGeordnet();
                // An association creates a real column only when its target is a key table or an
                // enumeration; other targets get no column and are reached through the
                // intermediate table instead.
                if (pType == Oklabi_NET.eTyp.OT_MEMBER)
                {
                    spalte = "";
                    Oklabi_NET.Objektart oaRel = eig.GibAssoziation();
                    string relOaName = oaRel.GibName();

                    // Each reference to Multigeometrie adds a join pair: z{n} on the intermediate
                    // table, filtered by role = the property name, and m{n} on the Multigeometrie
                    // table. It also selects m{n}.oid and every Multigeometrie column. For
                    // example, the second such property with OID 57 and a Multigeometrie column
                    // punkt yields "m2.punkt AS v_57_punkt".
                    if( "Multigeometrie".Equals(relOaName) )
                    {
                        if (multigeotable == null)
                            multigeotable = GibTabellenname(metadata, oaRel);
                        IEnumerator<string> mgPropNames = multigeometrieProps.GetEnumerator();
                        viewTabsCnt++;
                        viewTabsSel += string.Format(",{0}    m{3}.{2} AS v_{1}_{2}", "\n", eig.GibOID(), "oid", viewTabsCnt);
                        while( mgPropNames.MoveNext() )
                        {
                            viewTabsSel += string.Format(",{0}    m{3}.{2} AS v_{1}_{2}", "\n", eig.GibOID(), mgPropNames.Current, viewTabsCnt);
                        }
                        viewTabsFrm += string.Format("{0}    LEFT JOIN {1} z{3} ON z{3}.id = t.oid AND z{3}.role = '{2}'", "\n", metadata.GibTabelle("zwischentab"), nameOut, viewTabsCnt);
                        viewTabsFrm += string.Format("{0}    LEFT JOIN {1} m{2} ON m{2}.oid = z{2}.rid", "\n", multigeotable, viewTabsCnt);
                    }

                    // Only the oid of each Symbol join is selected here. The other Symbol columns
                    // are added after the loop under the last value of viewAllgTabsCnt, so with
                    // several Symbol references they come from the last join alias.
                    if( bOaIsAllgPoint && "Symbol".Equals(relOaName) )
                    {
                        bool unused;
                        allgTabEigenschaften = GibSpalten( oaRel, oaRel.GibEigenschaften( true ), out unused );
                        string allgTabName = GibTabellenname(metadata, oaRel);
                        viewAllgTabsCnt++;
                        viewAllgTabsSel += string.Format(",{0}    s{2}.{1} AS v_{1}", "\n", "oid", viewAllgTabsCnt);
                        viewAllgTabsFrm += string.Format("{0}    LEFT JOIN {1} z{3} ON z{3}.id = t.oid AND z{3}.role = '{2}'", "\n", metadata.GibTabelle("zwischentab"), nameOut, viewAllgTabsCnt)
                                         + string.Format("{0}    LEFT JOIN {1} s{2} ON s{2}.oid = z{2}.rid", "\n", allgTabName, viewAllgTabsCnt);
                    }
                    // Every property that references Boeschungskantenabschnitt adds its own join
                    // pair b{n} and is recorded in boschTabEigenschaftenSource. The columns of the
                    // target type are fetched only once. After the loop each column is selected
                    // once per recorded property, so the list order has to match the order of the
                    // joins.
                    if (bOaIsBoeschung && "Boeschungskantenabschnitt".Equals(relOaName))
                    {
                        if (boschTabEigenschaften == null)
                        {
                            bool unused;
                            boschTabEigenschaften = GibSpalten(oaRel, oaRel.GibEigenschaften(true), out unused);
                        }

                        if (boschTabEigenschaftenSource == null)
                        {
                            boschTabEigenschaftenSource = new List<string>();
                        }
                        boschTabEigenschaftenSource.Add(nameRaw);

                        string boschTabName = GibTabellenname(metadata, oaRel);
                        viewBoschTabsCnt++;
                        viewBoschTabsSel += string.Format(",{0}    b{2}.{1} AS {3}", "\n", "oid", viewBoschTabsCnt
                                                         , EscapeName("v_"+nameRaw+"_oid", true));
                        viewBoschTabsFrm += string.Format("{0}    LEFT JOIN {1} z{3} ON z{3}.id = t.oid AND z{3}.role = '{2}'", "\n", metadata.GibTabelle("zwischentab"), nameOut, viewBoschTabsCnt)
                                          + string.Format("{0}    LEFT JOIN {1} b{2} ON b{2}.oid = z{2}.rid", "\n", boschTabName, viewBoschTabsCnt);
                    }

                    if (oaRel.IstSchluesseltabelle() || oaRel.IstAufzaehlung())
                    {
                        spalte = " text";
                        if (eig.IstMehrwertig())
                        {
                            spalte += "[]";
                        }
                        else
                        {
                            if (!m_bUseThreads)
                            {
                                constraints += string.Format("{0},{1}    CONSTRAINT \"{2}_{3}_fk\" FOREIGN KEY ({4}){1}       REFERENCES {5} (oid){6}", STRICT ? "/*" : "", "\n", oaName.ToLower(), Math.Abs(eig.GibOID()), nameOut.ToLower(), GibTabellenname(metadata, oaRel), STRICT ? "*/" : "");
                            }
                            else
                            {
                                // With threads the foreign key is written as a separate ALTER
                                // TABLE into the shared builder instead of going inside CREATE
                                // TABLE.
                                collectConstraints
                                    .Append(string.Format("{0}ALTER TABLE {7} ADD CONSTRAINT \"{2}_{3}_fk\" FOREIGN KEY ({4}){1} REFERENCES {5} (oid);{1}{6}", STRICT ? "/*" : "", "\n", oaName.ToLower(), Math.Abs(eig.GibOID()), nameOut.ToLower(), GibTabellenname(metadata, oaRel), STRICT ? "*/" : "", tabName));

                            }

                            if (MAKE_KEY_INDEX)
                            {
                                // The index name goes through BehandleNamen and combines the
                                // lower-cased type name, the column and the absolute property OID.
                                createSpec += string.Format("CREATE INDEX \"{0}\" ON {3} USING btree({1});{2}", BehandleNamen(oaName.ToLower() + "_" + nameOut.ToLower() + "_" + Math.Abs(eig.GibOID())), nameOut.ToLower(), "\n", tabName);
                            }
                        }
                    }
                }
                else if (pType == Oklabi_NET.eTyp.OT_BINARY)
                    spalte = " bytea" + ((bIsArr || bIsOrd) ? "[]" : "");
                else if (pType == Oklabi_NET.eTyp.OT_DATE)
                    spalte = " timestamp" + ((bIsArr || bIsOrd) ? "[]" : "");
                else if (pType == Oklabi_NET.eTyp.OT_BOOLEAN)
                    spalte = " boolean" + ((bIsArr || bIsOrd) ? "[]" : "");
                else if (pType == Oklabi_NET.eTyp.OT_INTEGER)
                    spalte = " int" + ((bIsArr || bIsOrd) ? "[]" : "");
                else if (pType == Oklabi_NET.eTyp.OT_FLOAT)
                    spalte = " float" + ((bIsArr || bIsOrd) ? "[]" : "");
                else if (pType == Oklabi_NET.eTyp.OT_DOUBLE)
                    spalte = " double precision" + ((bIsArr || bIsOrd) ? "[]" : "");
                else if (pType == Oklabi_NET.eTyp.OT_LONGINT)
                    spalte = " bigint" + ((bIsArr || bIsOrd) ? "[]" : "");
                else if (pType == Oklabi_NET.eTyp.OT_STRING)
                {
                    // As in the other scalar branches, both multi-valued and ordered properties
                    // become PostgreSQL arrays, so an ordered list of strings is stored as text[].
                    spalte = " text" + ((bIsArr || bIsOrd) ? "[]" : "");
                }
                else if (pType == Oklabi_NET.eTyp.OT_POINT)
                {
                    // Point properties get no regular column; instead a the_geom column is added
                    // through AddGeometryColumn after the table exists. The schema argument is
                    // passed only when a database schema is configured.
                    createGeom += string.Format("SELECT AddGeometryColumn( {5}'{0}', 'the_geom', {1}, '{2}', {3} );{4}", tabName.ToLower(), GibSRS(srsIdent), "POINT", metadata.Dimension, "\n", metadata.DbSchema.Length > 0 ? "'"+metadata.DbSchemaUnescaped+"', " : "");
                }
                else if (pType == Oklabi_NET.eTyp.OT_GEOMETRIC)
                {
                    // With GEOMGENERIC the column stays GEOMETRY. Otherwise point, line and area
                    // units map to MULTIPOINT, MULTILINESTRING and MULTIPOLYGON, and any other
                    // unit keeps GEOMETRY.
                    Oklabi_NET.eEinheitTyp uomType = eig.GibEinheit();
                    string geomType = "GEOMETRY";
                    if (!GEOMGENERIC)
                    {
                        if (uomType == Oklabi_NET.eEinheitTyp.ETY_PUNKT ||
                            uomType == Oklabi_NET.eEinheitTyp.ETY_GEOPUNKT)
                            geomType = "MULTIPOINT";
                        else
                            if (uomType == Oklabi_NET.eEinheitTyp.ETY_STRECKE ||
                                uomType == Oklabi_NET.eEinheitTyp.ETY_GEOSTRECKE)
                            geomType = "MULTILINESTRING";
                        else
                            if (uomType == Oklabi_NET.eEinheitTyp.ETY_FLAECHE ||
                                uomType == Oklabi_NET.eEinheitTyp.ETY_GEOFLAECHE)
                            geomType = "MULTIPOLYGON";
                    }

                    // The column name from GibSpaltenname is used only under standard modelling
                    // and only when it is not empty; otherwise the escaped property name is used.
                    // Both are lower-cased because the same name is used in the view and in the
                    // index.
                    string gColName = ((isStandardMod && colName.Length > 0) ? colName : nameOut).ToLower();

                    createGeom += string.Format("SELECT AddGeometryColumn( {5}'{0}', '{1}', {2}, '{3}', {4} );{6}",
                        oaName.ToLower(), gColName, GibSRS(srsIdent), geomType, metadata.Dimension,
                        metadata.DbSchema.Length > 0 ? "'"+metadata.DbSchemaUnescaped+"', " : "",
                        "\n");

                    // add to view
                    if( hatKuenstlich ) viewTabsSel    += string.Format(",{0}    t.{1}",   "\n", gColName);
                    // Geometry columns are added to the views here because they never reach the
                    // regular column block below, where spalte stays empty.
                    if( bOaIsAllgPoint )
                        viewAllgTabsSel += string.Format(",{0}    t.{1}",   "\n", gColName);
                    if( bOaIsBoeschung )
                        viewBoschTabsSel += string.Format(",{0}    t.{1}",   "\n", gColName);

                    // Create Index for spatial lookup
                    if ( MAKE_GEO_INDEX )
                    {
                        // Spatial lookups use a GiST index. It follows the same naming scheme as
                        // the key index and the same inline or deferred placement.
                        createSpec += string.Format("CREATE INDEX \"{0}\" ON {3} USING gist({1});{2}", BehandleNamen(oaName.ToLower() + "_" + gColName + "_" + Math.Abs(eig.GibOID())), gColName, "\n", tabName);
                    }
                }
                else
                {
                    // An unknown type leaves this marker text in the DDL itself instead of
                    // stopping the script.
                    spalte = " ...FEHLER... ";
                }

                // An empty spalte means no regular column: geometry, point, and associations to
                // targets that are not key tables.
                if (spalte.Length > 0)
                {
                    allTabs += string.Format(",{0}","\n");
                    allTabs += "    " + nameOut + spalte + (bHatNOTNULL ? STRICT ? " NOT" : " /*NOT*/" : "") + " NULL";
                    // Langtext columns get a default of 0 for integers and an empty string for
                    // everything else.
                    if( eig.IstLangtext() )
                        allTabs += " DEFAULT "+((pType==Oklabi_NET.eTyp.OT_INTEGER) ? "0" : "''");
                    // A property with a Fachbedeutung brings two companion columns, _fbid_ with
                    // default 16 and _fbtext_, placed right after its own column.
                    if (eigHatFachbedeutung)
                    {
                        allTabs += string.Format(",{0}    _fbid_ integer NOT NULL DEFAULT 16", "\n");
                        allTabs += string.Format(",{0}    _fbtext_ text", "\n");
                    }

                    // add to view
                    if( hatKuenstlich ) {
                        // Regular columns enter the view_mg_ view unchanged from the base table
                        // alias t.
                        viewTabsSel += string.Format(",{0}    t.{1}",   "\n", nameOut);
                    }
                    if( bOaIsAllgPoint )
                    {
                        // In the Punktobjekt view the two Fachbedeutung companion columns follow
                        // their property here as well.
                        viewAllgTabsSel += string.Format(",{0}    t.{1}",   "\n", nameOut);
                        if (eigHatFachbedeutung)
                        {
                            viewAllgTabsSel += string.Format(",{0}    t._fbid_",   "\n");
                            viewAllgTabsSel += string.Format(",{0}    t._fbtext_", "\n");
                        }
                    }
                    if( bOaIsBoeschung )
                    {
                        viewBoschTabsSel += string.Format(",{0}    t.{1}",   "\n", nameOut);
                    }
                }
            }

            // For types with Kennungen, seed rows are generated from the values the model defines.
            // The first Kennung produces one INSERT per distinct value; each later Kennung
            // produces UPDATEs that fill its column in the row at the same position. Finally one
            // composite index covers all Kennung columns.
            if (myKennungen.Count > 0)
            {
                /*	Insert_Klause	*/
                string headInto = "INSERT INTO " + tabName + "(OID, SCHEMA";
                foreach (Oklabi_NET.Eigenschaft e in myKennungen)
                {
                    headInto += "," + e.GibName();
                    break;	// just one time the first
                }
                headInto += ") VALUES (";

                string upd = "UPDATE " + tabName + " SET ";	// for enum-update, insert statement already written ! so only overwrite wiht update


                // pind is the 1-based number of the current Kennung. idvals maps a value position
                // to the OID inserted there, idvalsPrev records positions whose first-column value
                // was a duplicate, and idvalsUniq holds the first-column values already inserted.
                int pind = 0;
                Dictionary<int, string> idvals = new Dictionary<int, string>();
                Dictionary<int, string> idvalsPrev = new Dictionary<int, string>();
                HashSet<string> idvalsUniq = new HashSet<string>();

                // The index name and the column list grow with each Kennung. OIDs -3 and 7 on type
                // Strassenklasse with columns kennung and langtext give CREATE INDEX
                // "strassenklasse_3_7" ... btree(kennung,langtext).
                string idxInit = string.Format("CREATE INDEX \"{0}", oaName.ToLower());
                string idxTail = "";
                string idxpfx = "(";

                foreach (Oklabi_NET.Eigenschaft eig in myKennungen)
                {	//	Sonderbehandlung fuer Kennungen - werden als nach Tabellen aufgespaltet
                    pind++;
                    string altColName = eig.GibName();
                    idxInit = idxInit + "_" + Math.Abs(eig.GibOID());
                    idxTail = idxTail + idxpfx + altColName;
                    idxpfx  = ",";

                    Oklabi_NET.AnyType vals;
                    // With PROFIL_EXT and a profile, the values come from the profile instead of
                    // the model. In both branches the first Kennung's values come from the object
                    // type, not from the property.
                    if (PROFIL_EXT)
                    {	//	Achtung: hier biegt das eigentliche OKSTRA zurecht!!!
                        //	Hauptartenschluessel kommt ueber die Objektart, nicht die Eigenschaft
                        vals = pind == 1 
                             ?  (profil == null ? oa .GibKennungen()                   : profil.GibKennungen(oa))
                             :  (profil == null ? eig.GibTabellenwerte()               : profil.GibEintraege(oa, eig));
                    }
                    else
                    {
                        vals = pind == 1 ? oa.GibKennungen() : eig.GibTabellenwerte();
                    }

                    Oklabi_NET.eTyp vtyp = vals.GibTyp();
                    // Member values are flattened into one string array. Each Fachobjekt's
                    // attribute named like the current column is read, and only string and integer
                    // values are kept, integers as text. If none are found, the array is filled
                    // with empty strings, one per object and at least one, so later positions
                    // still line up.
                    if (vtyp == Oklabi_NET.eTyp.OT_MEMBER)
                    {
                        // Aufbrechen statt gleich enummerieren, dh.falls einige Attributwerte wiederum mehrwertig sind, und so schon einen PostgreSQL-Array aufmachen
                        // Hauptsachen koennen sein:
                        //	KI-Einzelpunkt.Projektbezogener_Identifizier mit {Mehrwert Kennung o. Einh.}
                        //	FB-Langtexte mit {Mehrwert Langtext o. Einh.}
                        Oklabi_NET.AnyType allArr = null;
                        Oklabi_NET.Enumerator it = vals.GibEnumerator();
                        while (!it.IstBeendet())
                        {
                            Oklabi_NET.Fachobjekt objIt = it.GibObjekt<Oklabi_NET.Fachobjekt>();

                            Oklabi_NET.AnyType valsArr = objIt.Gib(altColName);
                            Oklabi_NET.eTyp myEigTyp = valsArr.GibTyp();
                            if (myEigTyp.Equals(Oklabi_NET.eTyp.OT_STRING)
                                ||
                                myEigTyp.Equals(Oklabi_NET.eTyp.OT_INTEGER))
                            {
                                string strVal = myEigTyp.Equals(Oklabi_NET.eTyp.OT_STRING) ? valsArr.Gib<string>() : valsArr.GibText();
                                if (allArr == null)
                                    allArr = Oklabi_NET.AnyType.Erzeuge(strVal, true);
                                else
                                    allArr.FuegeHinzu<string>(strVal);
                            }

                            it.Weiter();
                        }
                        if (allArr == null)
                        {
                            // Nein! nichts gefunden - Muell: dann halt leere Strings - so viele, wie gebraucht (bzw vorhcandne Fachobjekte viele)
                            allArr = Oklabi_NET.AnyType.Erzeuge("", true);	// 1. leerstring
                            int idx = 1;
                            int it_count = vals.GibAnzahl();	// = vorhande Fachobjekte
                            while (idx < it_count)
                            {
                                allArr.FuegeHinzu<string>("");		// ... weitere
                                idx++;
                            }
                        }
                        // The original member value is released before the flattened array
                        // replaces it, and from here on the values are treated as strings.
                        vals.Vernichte();
                        vals = allArr;
                        vtyp = Oklabi_NET.eTyp.OT_STRING;
                    }

                    // A void value produces no statements. Value types other than integer and
                    // string are stepped over without output.
                    if (!vtyp.Equals(Oklabi_NET.eTyp.OT_VOID))
                    {
                        Oklabi_NET.Enumerator pit = vals.GibEnumerator();
                        // colIndex is the 1-based position that links a later Kennung's value to
                        // the row created by the first Kennung at that position.
                        int colIndex = 0;
                        while (!pit.IstBeendet())
                        {
                            colIndex++;
                            string theOid = "???";
                            bool valIsNew = true;

                            if (vtyp == Oklabi_NET.eTyp.OT_INTEGER)
                            {
                                int eCode = pit.GibObjekt<int>();
                                if (pind == 1)
                                {
                                    // The row OID is the type name and the code, quoted, so type
                                    // Strassenklasse with code 3 gives 'Strassenklasse.3' and the
                                    // row "INSERT INTO tab(OID, SCHEMA,kennung) VALUES
                                    // ('Strassenklasse.3',true,3);".
                                    theOid = "'" + oaName + "." + eCode.ToString() + "'";	//	Identifier wird hier eingefuellt
                                    // A repeated first-column value creates no second row. Its
                                    // position goes into idvalsPrev, so later Kennungen at that
                                    // position end in the warning branch, which names the earlier
                                    // OID.
                                    if (!idvalsUniq.Contains(eCode.ToString()))
                                    {
                                        insSchluesselZwischentab += headInto;
                                        idvals.Add(colIndex, theOid);
                                        idvalsUniq.Add(eCode.ToString());
                                        insSchluesselZwischentab += theOid + ",true," + eCode.ToString();	// value comes first, then boolean (arr flag) then the actual value

                                    }
                                    else
                                    {	// Ambiguity for Oids
                                        idvalsPrev.Add(colIndex, theOid);
                                        valIsNew = false;
                                    }
                                }
                                else
                                {
                                    // A later Kennung is matched to a first-column row by position
                                    // only (colIndex). All Kennungen must therefore enumerate
                                    // their values in the same order and with the same count. A value
                                    // at a position without a first-column row (its OID shows as
                                    // "???") only gives a warning.
                                    if (idvals.ContainsKey(colIndex))
                                    {	// presume, that order of enumeration is unchanged
                                        //	Baue Quasi-Update-Klausel und setze dieses Kennung in die richtige Spalte
                                        //	Ein update fuer eine Wert der vorher noch nicht dawar
                                        //	scheint wenig aussichtsreich - sagen wir auch mal so: verboten - create aber Fehlermeldung!
                                        insSchluesselZwischentab += upd;
                                        // Continuing the example, a second Kennung with value 5 at
                                        // the same position writes "UPDATE tab SET langtext=5
                                        // WHERE OID='Strassenklasse.3';".
                                        theOid = idvals[colIndex];
                                        insSchluesselZwischentab += altColName + "=" + eCode.ToString();
                                    }
                                    else
                                    {
                                        // The warning shows the duplicate OID when there is one,
                                        // and the still unset OID otherwise, together with the
                                        // value that could not be placed.
                                        string errorMsg = "Schlüsseltabelle " + oaName + " Eintrag mehrdeutig: (" + (idvalsPrev.ContainsKey(colIndex) ? idvalsPrev[colIndex] : theOid) + " | " + eCode + ")";
                                        Oklabi_NET.Umgebung.Melde(-1, errorMsg, Oklabi_NET.eMeldTyp.MT_WARNUNG, Oklabi_NET.eProtokollTyp.PT_PROZESS);
                                        valIsNew = false;
                                    }
                                }

                            }
                            else if (vtyp == Oklabi_NET.eTyp.OT_STRING)
                            {
                                string eCode = pit.GibObjekt<string>();

                                if (pind == 1)
                                {
                                    // Single quotes are doubled so that values containing quotes
                                    // stay valid SQL literals, both in the OID and in the value.
                                    theOid = "'" + oaName + "." + eCode.Replace("'", "''") + "'";	//	Identifier wird hier eingefuellt
                                    if (!idvalsUniq.Contains(eCode))
                                    {
                                        insSchluesselZwischentab += headInto;
                                        idvals.Add(colIndex, theOid);
                                        idvalsUniq.Add(eCode);
                                        insSchluesselZwischentab += theOid + ",true,'" + eCode.Replace("'", "''") + "'";	// value comes first, then boolean (arr flag) then the actual value

                                    }
                                    else
                                    {	// Ambiguity for Oids
                                        idvalsPrev.Add(colIndex, theOid);
                                        valIsNew = false;
                                    }
                                }
                                else
                                {
                                    if (idvals.ContainsKey(colIndex))
                                    {	// presume, that order of enumeration is unchanged
                                        //	Baue Quasi-Update-Klausel und setze dieses Kennung in die richtige Spalte
                                        //	Ein update fuer eine Wert der vorher noch nicht dawar
                                        //	scheint wenig aussichtsreich - sagen wir auch mal so: verboten - create aber Fehlermeldung!
                                        insSchluesselZwischentab += upd;
                                        theOid = idvals[colIndex];
                                        // Quotes in later string values are first replaced by a
                                        // placeholder sequence. That sequence becomes two single
                                        // quotes when the seed text is appended to the script, so
                                        // the end result matches the doubling used for the first
                                        // column.
                                        insSchluesselZwischentab += altColName + "='" + eCode.Replace("'", "\u00a7$\u00a7") + "'";
                                    }
                                    else
                                    {
                                        string errorMsg = "Schlüsseltabelle " + oaName + " Eintrag mehrdeutig: (" + (idvalsPrev.ContainsKey(colIndex) ? idvalsPrev[colIndex] : theOid) + " | " + eCode + ")";
                                        Oklabi_NET.Umgebung.Melde(-1, errorMsg, Oklabi_NET.eMeldTyp.MT_WARNUNG, Oklabi_NET.eProtokollTyp.PT_PROZESS);
                                        valIsNew = false;

                                    }
                                }
                            }
                            else
                                valIsNew = false;

                            // Only statements that were actually started get a terminator: the
                            // INSERT is closed with ");" and the UPDATE is bound to its row with a
                            // WHERE clause.
                            if (valIsNew)
                            {
                                if (pind == 1)
                                    insSchluesselZwischentab += ");";
                                else
                                    insSchluesselZwischentab += " WHERE OID=" + theOid + ";";
                                insSchluesselZwischentab += string.Format("{0}", "\n");
                            }

                            pit.Weiter();
                        }

                    }
                }

                // The composite index is always created once any Kennung exists, even a single
                // one.
                string allTabsFoldIdx = idxInit + "\" ON " + tabName + " USING btree";
                allTabsFoldIdx += idxTail + ");" + "\n";
                createSpec += allTabsFoldIdx;
            }

            // create main CONSTRAINT unless we skip it
            if (bSchlTab || PRIMARY_KEY)
            {
                // The primary key goes inside CREATE TABLE unless threads are used. Key tables
                // keep it inline even with threads; other types, including enumerations that are
                // not key tables, get a deferred ALTER TABLE.
                if (!m_bUseThreads || oa.IstSchluesseltabelle())
                {
                    allTabs += string.Format(",{0}    CONSTRAINT \"{1}_pk\" PRIMARY KEY (oid)", "\n", oaName.ToLower());
                }
                else
                {
                    collectConstraints.Append(string.Format("ALTER TABLE {2} ADD CONSTRAINT \"{1}_pk\" PRIMARY KEY (oid);{0}", "\n", oaName.ToLower(), tabName));
                }
            }

            // The foreign key clauses follow the primary key inside the parentheses; each starts
            // with its own comma.
            if (constraints.Length > 0)
            {
                allTabs += constraints;
            }

            // Closes the column list; everything after this point is separate statements.
            allTabs += string.Format("{0}{1}{0}", "\n", ");");	// table schema definition - except for optional automatics ablow

            if (insSchluesselZwischentab.Length > 0)
                allTabs += insSchluesselZwischentab.Replace("\u00a7$\u00a7", "''") + "\n";

            // AddGeometryColumn calls need an existing table, so they come after CREATE TABLE.
            if (createGeom.Length > 0)
            {
                allTabs += string.Format("{0}{1}", createGeom, "\n");
            }

            if (createSpec.Length > 0)
            {
                // As with the constraints, indexes of key tables stay inline, while the indexes of
                // other types go to collectIndexes when threads are used.
                if (!m_bUseThreads || oa.IstSchluesseltabelle())
                {
                    allTabs += createSpec;
                }
                else
                {
                    collectIndexes.Append(createSpec);
                }
            }


            // An OID index is added only when no primary key is configured. If RESET is off or the
            // type is a key table, only types that are not key tables get the index, inline or
            // deferred. If RESET is on for a type that is not a key table, the statement goes to
            // indexListe instead of the script.
            if (!PRIMARY_KEY)
            {	//	Index auf OIDs ... ueberallhin ... eigentlich auch gut gegen Geschachtelte Abfragen fuer Attribute, die nur ueber
                //	Attribute mit Werten angebunden sind!
                string createOidIndex = string.Format("CREATE INDEX \"{0}_oid\" ON {2} USING btree (OID);{1}", oaName.ToLower(), "\n", tabName);
                if (!RESET | bSchlTab)
                {
                    if (!bSchlTab)
                    {
                        if (!m_bUseThreads)
                        {
                            allTabs += createOidIndex;
                        }
                        else
                        {
                            collectIndexes.Append(createOidIndex);
                        }
                    }
                }
                else
                {
                    if (indexListe == null)
                        indexListe = new ArrayList();
                    indexListe.Add(createOidIndex);
                }
            }

            // The view_mg_ view selects from the base table as t, followed by the collected join
            // pairs.
            if (hatKuenstlich)
            {
                // left join
                viewTabsSel += string.Format("{0}    FROM {1} t{2};", "\n", tabName, viewTabsFrm);
                // print the new stuff
                allTabs += string.Format("{0}{1}", "", viewTabsSel);
            }
            // Symbol columns are added to the Punktobjekt view unless they are artificial or are
            // associations to targets that are not key tables. They are aliased v_<name>, and
            // Fachbedeutung companions appear as v_fbid_ and v_fbtext_. Without any Symbol
            // reference the view contains only base table columns.
            if (bOaIsAllgPoint)
            {
                // left join for sure we've got a secondary table "Symbol" in this case
                if (allgTabEigenschaften != null)
                {
                    foreach (Oklabi_NET.Eigenschaft alt in allgTabEigenschaften)
                    {
                        bool addIt = !alt.IstKuenstlich();
                        if (addIt && alt.GibTyp().Equals(Oklabi_NET.eTyp.OT_MEMBER))
                        {
                            Oklabi_NET.Objektart a = alt.GibAssoziation();
                            if( a != null && !a.IstSchluesseltabelle() )
                                addIt = false;
                        }
                        if( addIt )
                        {
                            string altName = EscapeName(alt.GibName(), true);
                            viewAllgTabsSel += string.Format(",{0}    s{2}.{1} AS {3}", "\n", altName, viewAllgTabsCnt, EscapeName("v_"+alt.GibName(), true));
                            if( alt.HatFachbedeutung() )
                            {
                                viewAllgTabsSel += string.Format(",{0}    s{1}._fbid_ AS v_fbid_",   "\n", viewAllgTabsCnt);
                                viewAllgTabsSel += string.Format(",{0}    s{1}._fbtext_ AS v_fbtext_", "\n", viewAllgTabsCnt);
                            }
                        }
                    }
                }
                viewAllgTabsSel += string.Format("{0} FROM {1} t{2};", "\n", tabName, viewAllgTabsFrm);
                // print the new stuff
                allTabs += string.Format("{0}{1}", "", viewAllgTabsSel);
            }

            // Each eligible column of Boeschungskantenabschnitt is selected once per referencing
            // property. The counter restarts at 0 for each column so that b1..bn match the join
            // order. Properties oben and unten with a column hoehe give "b1.hoehe AS v_oben_hoehe"
            // and "b2.hoehe AS v_unten_hoehe".
            if (bOaIsBoeschung)
            {
                if (boschTabEigenschaftenSource != null && boschTabEigenschaften != null)
                {
                    foreach (Oklabi_NET.Eigenschaft boal in boschTabEigenschaften)
                    {
                        // Artificial columns and associations to targets that are not key tables
                        // are left out, because those targets have no column in the
                        // Boeschungskantenabschnitt table.
                        bool addIt = boal != null && !boal.IstKuenstlich();
                        if (addIt && boal.GibTyp().Equals(Oklabi_NET.eTyp.OT_MEMBER))
                        {
                            Oklabi_NET.Objektart a = boal.GibAssoziation();
                            if( a != null && !a.IstSchluesseltabelle() )
                                addIt = false;
                        }
                        if( addIt )
                        {
                            viewBoschTabsCnt = 0;
                            // Do for every fetched Eigenschaft prefix pair
                            foreach (string pre in boschTabEigenschaftenSource)
                            {
                                viewBoschTabsCnt++;
                                viewBoschTabsSel += string.Format(",{0}    b{2}.{1} AS {3}", "\n", EscapeName(boal.GibName(), true), viewBoschTabsCnt
                                                                 , EscapeName("v_" + pre + "_" + boal.GibName(), true));
                            }
                        }
                    }
                }

                viewBoschTabsSel += string.Format("{0} FROM {1} t{2};", "\n", tabName, viewBoschTabsFrm);
                // print the new stuff
                allTabs += string.Format("{0}{1}", "", viewBoschTabsSel);
            }

            // The returned script holds, in this order, the table, its seed rows, the geometry
            // columns, the inline indexes and the views.
            return allTabs;
        }

    }
}
