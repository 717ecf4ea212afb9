/*
 * Builds PostgreSQL script text for the service tables of an OKSTRA database: the OID sequence,
 * the header and history tables, the relation table in two layouts, and the name, Fachbedeutungen
 * and relation-triple tables. None of these methods touches a database; each returns SQL for the
 * caller to run. A schema prefix comes from meta.DbSchema only when it is non-empty, and most
 * scripts start with a SET client_encoding line. Order matters between scripts: the history table
 * references the header table, and the relation-triple inserts target _zwtab_typ_, which only the
 * text-pool layout of ErzeugeZwischentabellendefinition creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Oklabi_NET;
using OKSTRAWerkzeug;
using Npgsql;
using OKSTRAPlugin;
using Version = Oklabi_NET.Version;

namespace OKSTRAPlugin
{
    public partial class Okstra2Db : IPlugin
    {
        /// <summary>
        /// Returns the object type's name plus the version suffix, mapped through meta.GibTabelle
        /// when meta is given; a null object type yields "". For example, in the old format with
        /// version text "1.2", type "Strasse" becomes "Strasse_12" before the mapping.
        /// </summary>
        private static string GibTabellenname(DBMetadaten meta, Objektart oa)
        {
            // The null-conditional leaves v null when oa is null, so the finally block has nothing
            // to release.
            var v = oa?.GibVersion();
            try
            {
                if (oa != null && meta != null)
                    return meta.GibTabelle(oa.GibName() + GibTabellensuffix(meta, v));
                else
                    return oa != null ? oa.GibName() + GibTabellensuffix(meta, v) : "";
            }
            finally
            {
                // The finally block runs after the return expression has been evaluated, so the
                // version is released only once the suffix has been built from it.
                if (v != null)
                    v.Vernichte();
            }
        }

        /// <summary>
        /// A suffix exists only in the old table format: the version text with its dots removed,
        /// behind an underscore ("1.2" gives "_12"). A null version, a null meta or the new format
        /// gives "".
        /// </summary>
        public static string GibTabellensuffix(DBMetadaten meta, Version v)
        {
            if (meta != null && meta.AltesFormat)
                return v != null ? "_" + v.GibText().Replace(".", "") : "";
            else
                return "";
        }

        /// <summary>
        /// Unlike the later methods, the encoding line is always written here, even for an empty
        /// ENCODING. MAXVALUE is the largest bigint, so the sequence covers the full range of the
        /// bigint foid columns.
        /// </summary>
        public static string ErzeugeSequenzdefinition(DBMetadaten meta, string ENCODING)
        {
            string tabname = DBVerbindung.OidSequenz;

            // The closing SELECT nextval advances the sequence once inside the script itself, so
            // the value 1 is consumed here and later callers start from 2.
            string defsequenz = $"SET client_encoding = '{ENCODING}';{"\n"}" +
                $"CREATE SEQUENCE {(meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "")}{tabname}{"\n"}" +
                $"    INCREMENT 1{"\n"}    MINVALUE 1{"\n"}    MAXVALUE 9223372036854775807{"\n"}    START 1{"\n"}    CACHE 1;{"\n"}" +
                $"SELECT nextval('{(meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "")}{tabname}');";
            return defsequenz;
        }

        /// <summary>
        /// One row per object keyed by a unique foid. The check constraint allows an open validity
        /// (gueltigbis NULL) or an end date not before gueltigvon. Constraint names use the bare
        /// table name without the schema.
        /// </summary>
        public static string ErzeugeHeaderdefinition(DBMetadaten meta, string ENCODING)
        {
            string tabname = DBVerbindung.Kopfdaten;

            string defkopfteil = $"SET client_encoding = '{ENCODING}';{"\n"}" +
                $"CREATE TABLE {(meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "")}{tabname} ({"\n"}" +
                $"    foid bigint NOT NULL ,{"\n"}" +
                $"    gueltigvon date NOT NULL ,{"\n"}" +
                $"    gueltigbis date NULL ,{"\n"}" +
                $"    guid text NOT NULL ,{"\n"}" +
                $"    klassenname text NOT NULL ,{"\n"}" +
                $"    fbversion text NOT NULL ,{"\n"}" +
                $"    origcrs text NOT NULL ,{"\n"}" +
                $"    kategorie text NOT NULL ,{"\n"}" +
                $"    gesperrtdurch text NOT NULL ,{"\n"}" +
                $"    auftrag int NULL ,{"\n"}" +
                $"    CONSTRAINT {tabname}unique UNIQUE (foid),{"\n"}" +
                $"    CONSTRAINT {tabname}check CHECK ((gueltigbis IS NULL) OR (gueltigbis >= gueltigvon)){"\n"}" +
                $");";
            return defkopfteil;
        }

        /// <summary>
        /// Links objects as von/nach pairs. Both columns are foreign keys to the header table's
        /// foid, so the header script must already have run.
        /// </summary>
        public static string ErzeugeHistdefinition(DBMetadaten meta, string ENCODING)
        {
            string tabname = DBVerbindung.VonNach;
            string tabkopf = DBVerbindung.Kopfdaten;

            string defkopfteil =
                $"SET client_encoding = '{ENCODING}';{"\n"}" +
                $"CREATE TABLE {(meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "")}{tabname} ({"\n"}" +
                $"   von bigint NOT NULL ,{"\n"}" +
                $"   nach bigint NOT NULL ,{"\n"}" +
                $"   CONSTRAINT {tabname}von_fk FOREIGN KEY (von) REFERENCES {(meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "")}{tabkopf} (foid),{"\n"}" +
                $"   CONSTRAINT {tabname}nach_fk FOREIGN KEY (nach) REFERENCES {(meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "")}{tabkopf} (foid){"\n"}" +
                $");{"\n"}" +
                $"CREATE INDEX {tabname}von_fk ON {(meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "")}{tabname} USING btree (von);{"\n"}" +
                $"CREATE INDEX {tabname}nach_fk ON {(meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "")}{tabname} USING btree (nach);";
            return defkopfteil;
        }

        /// <summary>
        /// Builds a drop script for the relation table in whichever layout exists. With a null meta
        /// only the optional encoding line comes back. IF EXISTS and CASCADE let the script run on
        /// a partly built or empty schema and also remove dependent objects.
        /// </summary>
        public static string LöscheZwischentabellendefinition(DBMetadaten meta, Version v, string ENCODING)
        {
            var schema = meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema : "";
            var sstr = schema.Length > 0 ? schema + "." : "";
            string defrelationenteil;
            {
                string tabname = DBVerbindung.Reltab;
                var suffix = GibTabellensuffix(meta, v);
                string s1 = "";
                if (ENCODING != null && ENCODING.Length > 0)
                {
                    s1 = $"SET client_encoding = '{ENCODING}';\n";
                }
                if (meta != null)
                {
                    // The view layout needs its INSTEAD OF trigger dropped before the view. The
                    // trigger name is the dotless schema, an underscore, the table name and
                    // "_insert".
                    if (meta.HatZwischentabellensicht)
                    {
                        s1 += $"DROP TRIGGER IF EXISTS {schema}_{tabname}_insert ON {sstr}{tabname} CASCADE;\nDROP VIEW IF EXISTS {sstr}{tabname} CASCADE;\n";
                    }
                    else
                    {
                        s1 += $"DROP TABLE IF EXISTS {sstr}{tabname}{suffix} CASCADE;\n";
                    }
                    // Both layouts then drop the _data table and the _zwtab_typ_ triple table,
                    // whether or not they exist.
                    s1 += $"DROP TABLE IF EXISTS {sstr}{tabname}_data CASCADE;\nDROP TABLE IF EXISTS {sstr}_zwtab_typ_ CASCADE;\n";
                }
                defrelationenteil = s1;
            }
            return defrelationenteil;
        }
        
        /// <summary>
        /// Builds a per-version name table. Each object type that is not a Fachdatentyp gets a row:
        /// its lower-case name as key, the original name, its OID and a type code. For example,
        /// "Strasse" gives key 'strasse' and val 'Strasse'.
        /// </summary>
        public static string ErzeugeNamentabelle(DBMetadaten meta, Version v, string ENCODING)
        {
            // NamenTabelle:
            string schema = meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "";
            string namentabname = DBVerbindung.Namen;

            // v must not be null here. Its dotless text becomes part of the table name, e.g.
            // version "1.2" gives a table name ending in "12".
            string v2 = v.GibText().Replace(".", "");

            string defnamen = "";
            if (ENCODING != null && ENCODING.Length > 0)
            {
                defnamen = $"SET client_encoding = '{ENCODING}';{"\n"}";
            }
            // IF NOT EXISTS on the table and ON CONFLICT DO NOTHING on the inserts let the script
            // run again without errors. When two names differ only in case, they share one key and
            // the first insert wins.
            defnamen +=
            $"CREATE TABLE IF NOT EXISTS {schema}{namentabname}{v2} ({"\n"}" +
                $"    key text NOT NULL,{"\n"}" +
                $"    val text NOT NULL,{"\n"}" +
                $"    oaid integer NOT NULL,{"\n"}" +
                $"    info integer NOT NULL,{"\n"}" +
                $"    CONSTRAINT {namentabname}{v2}_pk PRIMARY KEY (key){"\n"}" +
            $");{"\n"}";

            Enumerator oaen = Objektart.GibEnumerator(v);
            while (oaen.MoveNext())
            {
                Objektart oa = oaen.Current as Objektart;
                if (oa.IstFachdatentyp())
                    continue;
                int oatype;
                // Type codes are 2 Schluesseltabelle, 3 Aufzaehlung, 4 konzeptionell, -1
                // Geometriemodell. Other types get 1 when their OKSTRA_ID property has type ID,
                // otherwise 0. The checks run in that order, so the first match decides.
                try
                {
                    if (oa.IstSchluesseltabelle())
                        oatype = 2;
                    else if (oa.IstAufzaehlung())
                        oatype = 3;
                    else if (oa.IstKonzeptionell())
                        oatype = 4;
                    else if (oa.IstGeometriemodell())
                        oatype = -1;
                    else
                    {
                        var okstraIdEig = Eigenschaft.Gib("OKSTRA_ID", oa);
                        oatype = (eTyp.ID).Equals(okstraIdEig.GibTyp()) ? 1 : 0;
                    }
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                    oatype = -1;
                }

                string nm = oa.GibName();
                defnamen += $"INSERT INTO {schema}{namentabname}{v2}(key,val,oaid,info) VALUES('{nm.ToLower()}','{nm}',{oa.GibOID()},{oatype}) ON CONFLICT DO NOTHING;{"\n"}";
            }
            return defnamen;
        }

        /// <summary>
        /// Builds one unversioned table (v2 stays empty), keyed by (objektart, eigenschaft). It
        /// lists each property that has a Fachbedeutung on an object type that has one, together
        /// with the geometry kind as text.
        /// </summary>
        public static string ErzeugeFachbedeutungenTabelle(DBMetadaten meta, Version v, string ENCODING)
        {
            // Fachbedeutungen-Tabelle:
            string schema = meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "";
            string tabname = DBVerbindung.Fachbedeutungen;
            
            var v2 = "";

            string defnamen = "";
            if (ENCODING != null && ENCODING.Length > 0)
            {
                defnamen = $"SET client_encoding = '{ENCODING}';\n";
            }
            defnamen +=
                $"CREATE TABLE IF NOT EXISTS {schema}{tabname}{v2} ({"\n"}" +
                $"    objektart text NOT NULL,{"\n"}" +
                $"    eigenschaft text NOT NULL,{"\n"}" +
                $"    typ text NOT NULL,{"\n"}" +
                $"    CONSTRAINT {tabname}{v2}_pk PRIMARY KEY (objektart,eigenschaft){"\n"}" +
                $");{"\n"}";

            Enumerator oaen = Objektart.GibEnumerator(v);
            while (!oaen.IstBeendet())
            {
                // Current is read before Weiter advances the enumerator, so the body works on the
                // element fetched before the step.
                Objektart oa = oaen.Current as Objektart;
                oaen.Weiter();
                string nm = oa.GibName();
                if (!oa.HatFachbedeutung())
                    continue;
                ArrayList eigenschaften = oa.GibEigenschaften(true);
                foreach (Eigenschaft s in eigenschaften)
                {
                    // Implicit and artificial properties and those without a Fachbedeutung are
                    // left out.
                    if ((s.IstImplizit() || s.IstKuenstlich() || !s.HatFachbedeutung()))
                        continue;

                    // The kind comes from the object type's symbol type, not from the property, so
                    // every listed property of one object type gets the same typ. A symbol type
                    // outside the five handled kinds skips the property.
                    eFbGeoTyp fbArt = oa.GibSymbolart();
                    string fbArtName;
                    if (fbArt == eFbGeoTyp.Text)
                        fbArtName = "Text";
                    else if (fbArt == eFbGeoTyp.Linie)
                        fbArtName = "Linie";
                    else if (fbArt == eFbGeoTyp.Flaeche)
                        fbArtName = "Flaeche";
                    else if (fbArt == eFbGeoTyp.Volumen)
                        fbArtName = "Volumen";
                    else if (fbArt == eFbGeoTyp.Punkt)
                        fbArtName = "Punkt";
                    else
                        continue;

                    defnamen += $"INSERT INTO {schema}{tabname}{v2}(objektart,eigenschaft,typ) VALUES('{nm.ToLower()}','{s.GibName().ToLower()}','{fbArtName}');{"\n"}";
                }
            }
            return defnamen;
        }

        /// <summary>
        /// Fills the _zwtab_typ_ triple table with (role, source, target) triples, and only when a
        /// text pool is used; otherwise it returns "". For each explicit, non-artificial property
        /// of type ID, the owning type and the associated type are both expanded into their
        /// subclasses, and each pair of concrete, instantiable subclasses gives one insert.
        /// </summary>
        public static string ErzeugeRelationstripel(DBMetadaten meta, Version v, string ENCODING)
        {
            if (meta == null || !meta.UseTextPool)
            {
                return "";
            }
            
            // meta is known to be non-null here because of the early return.
            string schema = meta.DbSchema.Length > 0 ? $"{meta.DbSchema }." : "";

            string defnamen = "";
            if (ENCODING != null && ENCODING.Length > 0)
            {
                defnamen = $"SET client_encoding = '{ENCODING}';\n{defnamen}";
            }

            HashSet<string> tripel = new HashSet<string>();
            Enumerator oaen = Objektart.GibEnumerator(v);
            while (!oaen.IstBeendet())
            {
                Objektart oa = (Objektart)oaen.Current;
                oaen.Weiter();
                if (oa.IstFachdatentyp())
                    continue;
                try
                {
                    if (oa.IstSchluesseltabelle())
                        continue;
                    if (oa.IstAufzaehlung())
                        continue;
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                    continue;
                }
                ArrayList eigenschaften = oa.GibEigenschaften(true);
                foreach (Eigenschaft e in eigenschaften)
                {
                    if ((e.GibTyp() != eTyp.ID) || e.IstImplizit() || e.IstKuenstlich())
                        continue;
                    string st = e.GibName();
                    Objektart source = e.GibObjektart();
                    // Properties whose origin is "historisches_Objekt" only pair a subclass with
                    // itself, since source and target names must match below.
                    bool useh = e.GibHerkunft().GibName() == "historisches_Objekt";
                    SortedList items = new SortedList();
                    // GibSubklassen fills each list with object[] values; below, o[0] is the
                    // subclass and o[1] decides whether it is kept.
                    Navigator.GibSubklassen(source, ref items);
                    Objektart assoz = e.GibAssoziation();
                    SortedList items1 = new SortedList();
                    Navigator.GibSubklassen(assoz, ref items1);
                    IDictionaryEnumerator r = items.GetEnumerator();
                    while (r.MoveNext())
                    {
                        object[] o = (object[])r.Value;
                        if (!(bool)o[1])
                            continue; // nur concrete
                        Objektart subsource = (Objektart)o[0];
                        string subsourcenm = subsource.GibName().ToLower();
                        // The key is the role name plus the lower-case subclass name, added before
                        // the targets are expanded. A property with the same role met again on the
                        // same subclass, for example an inherited one, therefore emits nothing
                        // more.
                        if (!subsource.IstInstanzierbar() || tripel.Contains(st + ":" + subsourcenm))
                        {
                            continue;
                        }
                        tripel.Add(st + ":" + subsourcenm);
                        IDictionaryEnumerator t = items1.GetEnumerator();
                        while (t.MoveNext())
                        {
                            object[] o1 = (object[])t.Value;
                            if (!(bool)o1[1])
                                continue; // nur concrete
                            Objektart subassoz = (Objektart)o1[0];
                            if (!subassoz.IstInstanzierbar())
                            {
                                continue;
                            }
                            string subassozanm = subassoz.GibName().ToLower();

                            // Example: role r from subclass a1 to targets a1 and b1 emits
                            // (r,a1,a1) and (r,a1,b1). With a historical origin only (r,a1,a1) is
                            // emitted.
                            if (useh && !subsourcenm.Equals(subassozanm))
                            {
                                continue;
                            }
                            defnamen += $"INSERT INTO {schema}_zwtab_typ_(role,source,target) VALUES('{st}','{subsourcenm}','{subassozanm}') ON CONFLICT DO NOTHING;\n";
                        }
                    }
                }
            }
            return defnamen;
        }

        /// <summary>
        /// Returns the create script for the relation table and sets indexDef and indexDrop to
        /// separate index scripts, which are not part of the returned text. Both ref parameters are
        /// always assigned. The suffix follows the same old-format rule as the other table names.
        /// </summary>
        public static string ErzeugeZwischentabellendefinition(
            DBMetadaten meta, Version v, string ENCODING, ref string indexDef, ref string indexDrop)
        {
            string schema = meta != null && meta.DbSchema.Length > 0 ? meta.DbSchema + "." : "";
            string tabname = DBVerbindung.Reltab;
            var suffix = GibTabellensuffix(meta, v);

            var suffix2 = "";
            // With a text pool the indexes go on the _data table, because the relation name then
            // belongs to a view.
            if (meta != null && meta.UseTextPool)
            {
                suffix2 = "_data";
                indexDef = $"CREATE INDEX {tabname}{suffix}_id ON {schema}{tabname}{suffix}{suffix2} USING btree (RTYP,ID,RID);{"\n"}" +
                $"CREATE INDEX zwtab_id ON {schema}{tabname}{suffix}{suffix2} USING btree (ID);{"\n"}" +
                $"CREATE INDEX zwtab_rid ON {schema}{tabname}{suffix}{suffix2} USING btree (RID);" +
                $"CREATE INDEX zwtab_rtyp_id ON {schema}{tabname}{suffix}{suffix2} USING btree (ID);{"\n"}" +
                $"CREATE INDEX zwtab_rtyp_rid ON {schema}{tabname}{suffix}{suffix2} USING btree (RID);";

                indexDrop = $"DROP INDEX IF EXISTS {tabname}{suffix}_id;\n" +
                $"DROP INDEX IF EXISTS zwtab_id;\n" +
                $"DROP INDEX IF EXISTS zwtab_rid;" +
                $"DROP INDEX IF EXISTS zwtab_rtyp_id;\n" +
                $"DROP INDEX IF EXISTS zwtab_rtyp_rid;";
            }
            else
            {
                indexDef = $"CREATE INDEX zwtab_id ON {schema}{tabname}{suffix}{suffix2} USING btree (ID);{"\n"}" +
                $"CREATE INDEX zwtab_rid ON {schema}{tabname}{suffix}{suffix2} USING btree (RID);";
                indexDrop = $"DROP INDEX IF EXISTS zwtab_id;\n" +
                    $"DROP INDEX IF EXISTS zwtab_rid;";
            }

            string defrelationenteil;
            {
                string s1 = "";
                if (ENCODING != null && ENCODING.Length > 0)
                {
                    s1 = $"SET client_encoding = '{ENCODING}';\n";
                }

                // Plain layout: one flat table with the primary key (oid, role). suffix2 stays
                // empty here, so the index scripts target this table.
                if (meta == null || !meta.UseTextPool)
                {
                    defrelationenteil = s1 +
                        $"CREATE TABLE {schema}{tabname}{suffix} ({"\n"}" +
                        $"    OID text NOT NULL,{"\n"}" +
                        $"    ROLE text NOT NULL,{"\n"}" +
                        $"    ID text NOT NULL,{"\n"}" +
                        $"    RID text NOT NULL,{"\n"}" +
                        $"    SEQNR int NOT NULL,{"\n"}" +
                        $"    SOURCE text NOT NULL,{"\n"}" +
                        $"    TARGET text NOT NULL,{"\n"}" +
                        $"    CONSTRAINT {tabname}{suffix}_pk PRIMARY KEY (oid, role){"\n"}" +
                        $");";
                }
                else
                {
                    // Text-pool layout. _zwtab_typ_ holds each distinct (role, source, target)
                    // once under a bigserial id. The _data table stores only that id plus ID, RID
                    // and SEQNR. A view under the plain table's name rebuilds the flat rows, with
                    // OID as ID-RID-SEQNR. Constraint and index names use the schema without its
                    // dot, e.g. schema "okstra." gives "okstra_zwtab_typ_pk".
                    defrelationenteil = s1 +
                    $"create table {schema}_zwtab_typ_ ({"\n"}" +
                    $"   id bigserial /*integer*/ unique,{"\n"}" +
                    $"   role text,{"\n"}" +
                    $"   source text,{"\n"}" +
                    $"   target text,{"\n"}" +
                    $"   constraint {schema.Replace(".", "")}_zwtab_typ_pk PRIMARY KEY (role,source,target){"\n"}" +
                    $");{"\n"}"
                    + $"CREATE INDEX {schema.Replace(".", "")}_zwtab_typ_id_idx ON {schema}_zwtab_typ_ USING btree (id);{"\n"}"
                    + $"CREATE INDEX {schema.Replace(".", "")}_zwtab_typ_source_idx ON {schema}_zwtab_typ_ USING btree (source);{"\n"}"
                    + $"CREATE INDEX {schema.Replace(".", "")}_zwtab_typ_target_idx ON {schema}_zwtab_typ_ USING btree (target);{"\n"}"
                    + $"CREATE TABLE {schema}{tabname}{suffix}{suffix2} ({"\n"}" +
                    $"   RTYP bigint NOT NULL references {schema}_zwtab_typ_(id),{"\n"}" +
                    $"   ID text NOT NULL,{"\n"}" +
                    $"   RID text NOT NULL,{"\n"}" +
                    $"   SEQNR int NOT NULL,{"\n"}" +
                    $"\tCONSTRAINT {tabname}{suffix}_data_pk PRIMARY KEY (rtyp, id, rid, seqnr){"\n"}" +
                    $");{"\n"}"
                    + $"create view {schema}{tabname}{suffix} as{"\n"}" +
                    $"\tselect (d.ID || '-' || d.RID || '-' || d.SEQNR) as OID, t1.role as ROLE, d.ID, d.RID, d.SEQNR, t1.source as SOURCE, t1.target as TARGET from {schema}{tabname}{suffix}{suffix2} d{"\n"}" +
                    $"\tleft join {schema}_zwtab_typ_ t1 on t1.id = d.RTYP;{"\n"}" +
                    $"CREATE OR REPLACE FUNCTION {schema}_zwtab_typ_trigger(){"\n"}" +
                    $"\tRETURNS TRIGGER {"\n"}" +
                    $"\tLANGUAGE 'plpgsql'{"\n"}" +
                    $"AS $BODY${"\n"}" +
                    $"BEGIN{"\n"}" +
                    $"   insert into {schema}_zwtab_typ_(/*id,*/role,source,target) values (/*(select count(id)+1 from {schema}_zwtab_typ_)::integer,*/new.ROLE,new.SOURCE,new.TARGET) ON CONFLICT DO NOTHING;{"\n"}" +
                    $"   insert into {schema}{tabname}{suffix}{suffix2} values ({"\n"}" +
                    $"     (select id from {schema}_zwtab_typ_ t1 where t1.role = new.ROLE AND t1.source = new.SOURCE AND t1.target = new.TARGET),{"\n"}" +
                    $"     new.ID,{"\n"}" +
                    $"     new.RID,{"\n"}" +
                    $"     new.SEQNR);{"\n"}" +
                    $"   return new;{"\n"}" +
                    $"END{"\n"}" +
                    $"$BODY$;{"\n"}" +
                    $"create trigger {schema.Replace(".", "")}_{tabname + suffix}_insert instead of insert on {schema}{tabname + suffix}{"\n"}" +
                    $"for each row execute procedure {schema}{"_zwtab_typ_"}trigger();";
                }
            }
            return defrelationenteil;
        }

        /// <summary>
        /// Converts a name in two directions. With okstra2Db false, "_minus_" first turns back into
        /// "-" and surrounding quotes are stripped from names holding - + * or /. With okstra2Db
        /// true, reserved names (checked in lower case against reservedNames) and names holding
        /// those operators are quoted unless already quoted. Examples: ("a-b", true) gives
        /// "\"a-b\""; ("a_minus_b", false) gives "a-b".
        /// </summary>
        public static string EscapeName(string name, bool okstra2Db)
        {
            if (!okstra2Db && name.Contains("_minus_"))
                return name.Replace("_minus_", "-");
            // Reservierte Namen
            else if (reservedNames.Contains(name.ToLower()))
            {
                if (okstra2Db)
                    return "\"" + name + "\"";
                else
                    return name;
            }
            else if (name.IndexOfAny("-+*/".ToCharArray()) < 0)
                return name;
            else if (okstra2Db)
                return name.StartsWith("\"") && name.EndsWith("\"") ? name : "\"" + name + "\"";
            else
                return name.StartsWith("\"") && name.EndsWith("\"") ? name.Substring(1, name.Length - 2) : name;
        }

        /// <summary>
        /// Names of maxName characters or more keep their first and last maxName/2 characters, with
        /// integer division. For example, with maxName 10 a 12-character name keeps characters 0–4
        /// and its last 5.
        /// </summary>
        private string BehandleNamen(string nm)
        {
            return nm.Length < maxName ? nm : nm.Substring(0, maxName / 2) + nm.Substring(nm.Length - maxName / 2);
        }
    }
}
