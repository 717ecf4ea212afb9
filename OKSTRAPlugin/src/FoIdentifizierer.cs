/*
 * Pairs a Fachobjekt with its identifiers: an existing id read from its InternId attribute, and a
 * numeric object id taken either from the object itself or from a database sequence. For the first
 * object handled with a given DBMetadaten, NextOid reserves a block of sequence values sized to
 * the object's data set and stores the first one in NächsteKennung. Later objects take
 * InkrementiereKennung from the metadata and do not query the database.
 */
using System;
using System.Windows.Forms;

using Npgsql;
using Oklabi_NET;

namespace OKSTRAPlugin
{
    class FoIdentifizierer
    {
        /// Identifikation des FO

        static private String okstraId = "OKSTRA_ID";
        static private String internId = "InternId";

        #region Attributes

        private Fachobjekt fachObjekt;
        private String gmlId;           // und in DB schon vergebene OKSTRA-"GmlId" (bei Export OKSTRA->OKSTRA nützlich)
        private long objektOid;         // in DB neu vergebene OKSTRA-OID (immer vergeben)
        /// <summary>
        /// True when objektOid came from the Fachobjekt's own identifier rather than the sequence.
        /// </summary>
        private Boolean oklabiOid;

        #endregion

        static public String OkstraId
        {
            get { return okstraId; }
        }
        static public String InternId
        {
            get { return internId; }
        }

        public Fachobjekt FachObjekt
        {
            get { return fachObjekt; }
        }

        public String GmlId
        {
            get { return gmlId; }
        }

        public long ObjektOid
        {
            get { return objektOid; }
        }

        public Boolean OklabiOid
        {
            get { return oklabiOid; }
            set { oklabiOid = value; }
        }

        private FoIdentifizierer()
        {
        }

        public FoIdentifizierer(DBVerbindung verb, DBMetadaten meta, Fachobjekt fObj, string tabname,
            Boolean bGuid, string enc)
        {
            // This overload uses sequence-based ids.
            init(verb, meta, fObj, bGuid, enc, false);
        }
        public FoIdentifizierer(DBVerbindung verb, DBMetadaten meta, Fachobjekt fObj, string tabname,
            Boolean bGuid, string enc, Boolean useInternalId)
        {
            init(verb, meta, fObj, bGuid, enc, useInternalId);
        }

        private void init(DBVerbindung verb, DBMetadaten meta, Fachobjekt fObj, Boolean bGuid, string enc, Boolean useInternalId)
        {
            if (fObj == null)
            {
                throw new Exception("Fachobjekt darf nicht NULL sein.");
            }

            fachObjekt = fObj;

            // ggf. vorhandene OKSTRA-ID beachten
            AnyType at = fObj.Gib(internId);
            // gmlId stays null when the attribute is unset.
            if (!at.IstUnbelegt())
            {
                gmlId = at.Gib<String>();
            }

            // neue OKSTRA-ID erzeugen --> NextOid()
            oklabiOid = useInternalId;
            if (oklabiOid)
                objektOid = (long)fObj.GibIdentifizierer();
            else
            {
                // A negative NächsteKennung means no block has been reserved yet for this
                // metadata.
                if (meta.NächsteKennung < 0)  // Erster Aufruf
                {
                    objektOid = this.NextOid(verb, fObj.GibDatenbestand().GibAnzahl());
                    meta.NächsteKennung = objektOid;
                }
                else
                    objektOid = meta.InkrementiereKennung;
            }
        }

        /// <summary>
        /// Takes one value from the sequence, then moves the sequence past the block with setval;
        /// for example nextval 100 with anzahl 50 sets it to 150, so the next nextval returns 151.
        /// </summary>
        private long NextOid(DBVerbindung verb, int anzahl)
        {
            String sequenz = verb.DBMetadaten.GibTabelle(DBVerbindung.OidSequenz);
            String sql = String.Format("SELECT nextval('{0}');", sequenz);

            // A null encoding leaves out the SET client_encoding prefix.
            NpgsqlDataReader rdr = verb.PGDatenLesen(sql, null);
            int n = 0;
            long oid = 0;
            if (rdr != null && rdr.HasRows)
            {
                while (rdr.Read())
                {
                    if (n == 0) oid = rdr.GetInt64(0);
                    n++;
                }
            }
            if (rdr != null) rdr.Close();
            // Exactly one row is required; no row, a failed query or extra rows all throw.
            if (n != 1)
                throw new Exception("Fehler bei Beschaffung einer neuen Objekt-ID.");

            sql = String.Format("SELECT setval('{0}', {1}, true);", sequenz, oid + anzahl);
            
            n = verb.PGDatenÄndern(sql);
            // setval runs as a SELECT, so on success the -1 row count becomes 0, and only a
            // failure gives -1.
            if (n < 0)
                throw new Exception("Fehler bei Reservierung von neuen Objekt-IDs.");
            return oid;
        }
    }
}
