/*
 * Turns property values of OKSTRA objects into SQL value text for a PostGIS export, collects the
 * objects of one object type for sequential reading, and provides a separate plugin that sets or
 * deletes OKSTRA_ID values. Each value method of PropertyValue writes SQL NULL as "\\N" when copy
 * is true and as "null" otherwise. Key tables and enumerations become quoted keys or ARRAY
 * literals. Other associations are handed to the instance's relation list instead of producing
 * text. Geometries may be interpolated, transformed and flattened before they become WKT, EWKT or
 * WKB text. Objektinformation keeps the objects sorted and reads them once, in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using OKSTRAWerkzeug;
using Oklabi_NET;
using Npgsql;

namespace OKSTRAPlugin
{
#region class Okstra2Db
/// <summary>
/// Klasse für das Plugin ok_okstra_datenbank - Export von XML-Daten i.O.S.S.T.R.A.-Fachdatenmodell-Schnittstelle
/// nach PostGIS
/// </summary>
public partial class Okstra2Db : IPlugin
{
   #region Klasse PropertyValue
   /// <summary>
   /// Klasse für die Generierung der text- bzw. binary-Werte aller Eigenschaften der Objektart bzw.
   /// der Inline-Aufzählungen eines Datenbestands.
   /// </summary>
   sealed partial class PropertyValue
   {
      /// <summary>
      /// liefert den SQL-Text für den Wert als Referenz auf eine Assoziation.
      /// Relationen auf Klassen werden in die Liste der Relationen des Objects geschrieben.
      /// Relationen auf Schlüsseltabellen und Aufzählungen liefern die eintsprechenden Werte.
      /// </summary>
      /// <param name="o2db">Komponente für die Datenbankanbindung</param>
      /// <param name="verb">für den Datenbankzugriff</param>
      /// <param name="copy">Ausgabeverfahren der Werte (für COPY statt INSERT)</param>
      /// <returns>der Text des Wertes</returns>
      private string relation_value( Okstra2Db o2db, DBVerbindung verb, bool copy )
      {
         // Without an associated object type the property yields no value text at all.
         Objektart oa = property.GibAssoziation();
         if (oa == null) return null;
         if (oa.IstSchluesseltabelle() || oa.IstAufzaehlung())
         {
            // An unset key-table or enumeration value becomes SQL NULL.
            if (any==null || any.IstUnbelegt())
               return copy? "\\N": "null";

            // With no profile every key table is allowed; a key table the profile rejects is
            // written as NULL further down.
            if (o2db.profil == null || o2db.profil.IstZugelassen(oa))
            {
               string val = ""; string sSchema = oa.GibName();
               bool mehrwertig = property.IstMehrwertig();
               // Multi-valued properties build an ARRAY literal: keys K1 and K2 give "ARRAY['K1'",
               // then ",'K2'", then "]", so ARRAY['K1','K2']; single-valued ones give just 'K1'.
               string concat = mehrwertig? "ARRAY[": "";
               int count = 0; 
               Enumerator it = any.GibEnumerator();
               while (! it.IstBeendet())
               {
                  Fachobjekt in_any = it.GibObjekt<Fachobjekt>();
                  AnyType id = in_any.Gib("InternId");
                  string sKey = "";
                  // Only a single-valued text InternId is looked up; any other form leaves sKey
                  // empty, and the check below throws.
                  if (id.GibTyp()== eTyp.eText && ! id.IstMehrwertig() )
                  {
                     string s_id = id.Gib<string>();
                     string key="";
                     // The column list registered under the key table's name in keytableSpalten is
                     // passed if there is one, otherwise null; the ref key is not used afterwards.
                     sKey = o2db.IstVorhanden(verb, in_any, oa, s_id, o2db.keytableSpalten.ContainsKey(sSchema)? (Eigenschaft[])o2db.keytableSpalten[sSchema]: null, ref key);
                  }

                  // A missing key aborts the whole value.
                  if (sKey.Length == 0)
                     throw new Exception("Schlüsseltabelleneintrag fehlt.");

                  val += concat + "'" + sKey + "'";
                  if (mehrwertig)
                  {
                     concat = ",";
                  }
                  else if (count > 0)
                  {
                     // The iterator is released before throwing.
                     it.Vernichte();
                     // Fehler: einwertiges Attribut bekommt mehr als einen Wert - am ehesten wohl dann nicht korrekt
                     // wenn wir Annahme zur Modellierung hier einhalten, daß ein mehrfach auftretender
                     // Schlüsseltabelleneintrag mit konzeptionell einwertiger Property immer nur gleich
                     // belegt sein darf...
                     throw new Exception("Konzeptionell einwertiger Schlüsseltabelleneintrag kommt mehrfach vor.");
                  }
                  count++;
                  it.Weiter();
               }
               // The iterator is also released after a normal end of the loop.
               it.Vernichte();
               // If the loop yielded no entry, val stays empty and an empty string is returned.
               if (mehrwertig && count > 0)
               {
                  val += "]";
               }
               return val;
            }
            return copy? "\\N": "null";
         }
         // Associations to ordinary classes produce no column text; a non-empty, non-artificial
         // one is recorded on the instance through add_relation.
         if (any.GibAnzahl() > 0 && ! property.IstKuenstlich())
            instanz.add_relation( o2db, property, any);
         return null;
      }

      /// <summary>
      /// liefert den SQL-Text für einen BOOLEAN-, LONG-, DOUBLE- oder TEXT-Wert.
      /// </summary>
      /// <param name="typ">der Typ des Anyvalues</param>
      /// <returns>der Text des Wertes</returns>
      private string integral_value( eTyp typ )
      {
         // The text form of the value is the starting point for every type.
         string val = any.GibText();
         // An empty value becomes an empty string literal for text columns and NULL for every
         // other type.
         if (val.Length == 0)
            val = typ == eTyp.eText? "''": "null";
         else if 
            (property.IstMehrwertig() && val.IndexOf( "[" ) > 0)
         {
            if (typ == eTyp.eText)
            {
               // Text arrays are rebuilt element by element so that single quotes can be doubled:
               // it's becomes 'it''s'.
               string concat = "ARRAY[";
               val = "";
               Enumerator it = any.GibEnumerator();
               while (! it.IstBeendet())
               {
                  string s = it.GibObjekt<string>();
                  val += concat + "'" + s.Replace("'", "''") + "'";
                  concat = ",";
                  it.Weiter();
               }
               val += "]";
            }
            else if (typ == eTyp.eBoolean)
            {
               // The text before the first "[" is replaced by ARRAY, and the words Ja and Nein
               // become true and false.
               val = val.Replace( val.Substring(0, val.IndexOf("[")), "ARRAY" ).Replace("Ja", "true").Replace("Nein", "false");
            }
            else
            {
               // Numeric arrays keep their element text and only get the ARRAY prefix: if the text
               // form were X[1,2], the result would be ARRAY[1,2].
               val = val.Replace( val.Substring(0, val.IndexOf("[")), "ARRAY" );
            }
         }
         else if (typ == eTyp.eText)
         {
            // A single text value is quoted with its single quotes doubled.
            val = "'" + any.Gib<string>().Replace("'", "''") + "'";
            // OKSTRA_ID values are upper-cased; the surrounding quotes are unaffected.
            if (property.GibName().Equals( FoIdentifizierer.OkstraId ))
               val = val.ToUpper();
         }
         else if (typ == eTyp.eBoolean)
            val = any.Gib<bool>()? "true": "false";
         // Single LONG and DOUBLE values are returned exactly as the text form.
         return val;
      }
      /// <summary>
      /// liefert den SQL-Text für den Datums- bzw. Zeitwert.
      /// </summary>
      /// <returns>der Text des Wertes</returns>
      private string date_value()
      {
         // The unit decides whether the date part or the time part is written.
         Datum d = any.Gib<Datum>();
         if (property.GibEinheit() == eEinheitTyp.eDatum)
         {
            // Date values become a DateTime at midnight of that day.
            System.DateTime pgd = new System.DateTime( d.Jahr(), d.Monat(), d.Tag() );
            // DateTime.ToString() without arguments formats with the current culture, so the
            // quoted text follows the machine settings.
            return "'" + pgd.ToString() + "'";
         }
         else
         {
            // Time values are placed on 1 January of year 1, so only hours, minutes and seconds
            // carry information.
            System.DateTime pgd = new System.DateTime( 1, 1, 1, d.Stunde(), d.Minute(), d.Sekunde() );
            return "'" + pgd.ToString() + "'";
         }
      }
      /// <summary>
      /// liefert den SQL-Text für den Geometrie-Wert.
      /// </summary>
      /// <param name="o2db">Komponente für den Aufruf der Datenbankanbindung</param>
      /// <param name="metadata">für die Metadaten der Datenbankgeometrien</param>
      /// <param name="copy">Ausgabeverfahren der Werte (für COPY statt INSERT)</param>
      /// <returns>der Text des Wertes</returns>
      private string geometry_value(Okstra2Db o2db, DBMetadaten metadata, bool copy)
      {
         string val = null;
         Geometrie g = o2db.GibGeometrie( property, any );
         Geometrie kurve = null;

         // l acts as a write guard: only a positive value lets a WKT or WKB text be produced
         // below, so a zero-length curve ends up as NULL.
         double l = 0.0;
         try 
         {
            eGeoTyp gt = g.GibGeometrietyp();
            if (gt==eGeoTyp.eGeoKurve)
            {
               l = g.GibLaenge();
               try
               {
                  if (l > 0.0)
                  {
                     // A curve with positive length is interpolated at the configured
                     // interpolation distance.
                     kurve = g.Interpoliere( Umgebung.GibEinstellung<double>(eEinstellung.eInterpolationsdistanz) );
                     // The interpolated curve replaces the original only when it has positive
                     // length.
                     if (kurve!=null && kurve.GibLaenge() > 0.0)
                        g = kurve;
                  }
               }
               catch(Exception ex) { string s = ex.Message; kurve = null; }
            }
            else l = 1.0;
         }
         catch(Ausnahme a) { string s = a.Message; }
            
         int iepsg = (int)g.GibKoordRefSys();
         // A geometry without a reference system is assumed to be in the export's target system.
         if (iepsg==0) iepsg = o2db.SRS;
         
         string ewkt = "";   // WKT mit EPSG
         if(l>0)
         {
            Geometrie transformiert = null;
            Geometrie d2 = null;
            // The geometry is transformed in the client only for COPY or when TRANSFORM is set,
            // and only if the source differs from a non-zero target system.
            if ((copy || o2db.TRANSFORM) && iepsg != o2db.SRS && o2db.SRS!= 0)
            {
               transformiert = g.Transformiere((eKoordRefSys)o2db.SRS);
            }
            // For 2D geometry columns the geometry is flattened; the transformed intermediate is
            // destroyed once its 2D copy exists.
            if (metadata.Dimension == 2)
            {
               if (transformiert != null)
               {
                  d2 = transformiert.Wandle2D();
                  transformiert.Vernichte();
               }
               else
                  d2 = g.Wandle2D();
            }
            else if(transformiert!=null)
            { 
               // Ownership of the transformed geometry moves to d2, which is destroyed after its
               // text has been taken.
               d2 = transformiert;
               transformiert = null;
            }

            if(d2!=null)
            { 
               // COPY receives WKB, INSERT receives WKT.
               ewkt = copy? d2.GibWKB(): d2.GibWKT();
               d2.Vernichte();
            }
            else 
               ewkt = copy? g.GibWKB(): g.GibWKT();
         }

         // Empty text or an EMPTY geometry becomes NULL.
         if (ewkt.Length > 0 && ewkt.ToUpper().IndexOf("EMPTY") < 0)
         {
            if (! o2db.GEOMGENERIC)
            {
               // Without GEOMGENERIC, single geometries are wrapped as multi geometries: POINT(1
               // 2) becomes MULTIPOINT((1 2)). Only text that begins with one of these three tags
               // is changed.
               if (ewkt.StartsWith("LINESTRING" ))
                  ewkt = "MULTILINESTRING(" + ewkt.Substring("LINESTRING".Length) + ")";
               else if (ewkt.StartsWith("POINT" ))
                  ewkt = "MULTIPOINT(" + ewkt.Substring("POINT".Length) + ")";
               else if (ewkt.StartsWith("POLYGON" ))
                  ewkt = "MULTIPOLYGON(" + ewkt.Substring("POLYGON".Length) + ")";
            }
            if (! o2db.TRANSFORM && ! copy)
            {
               // For INSERT without client-side transformation the SRID of the source is embedded,
               // and st_transform converts on the server when the target differs.
               val = "ST_GeomFromEWKT('SRID=" + GibSRS(iepsg).ToString() + ";" + ewkt + "')";
               if (iepsg != o2db.SRS && o2db.SRS != 0)
                  val = "st_transform(" + val + "," + GibSRS( o2db.SRS ).ToString() + ")";
            }
            else if (! copy)
            {
               // Here the geometry has already been transformed in the client, so it is tagged
               // with the target SRID.
               val = "ST_GeomFromEWKT('SRID=" + GibSRS( o2db.SRS ).ToString() + ";" + ewkt + "')";
            }
            else
               val = ewkt;
         }
         else
            val = copy? "\\N": "null";

         return val;
      }
   }// end of class PropertyValue
   #endregion class PropertyValue

   #region Klasse Objektinformation
   /// <summary>
   /// Klasse für die Sammlung der Fachobjekte einer Objektart mit ihren Objekt-Ids.
   /// </summary>
   private sealed class Objektinformation
   {
      /// <summary>
      /// der Enumerator für das Lesen der Objektliste
      /// </summary>
      private IEnumerator<KeyValuePair<Fachobjekt, string>> enumer;
      /// <summary>
      /// die Datenbankverbindung
      /// </summary>
      private DBVerbindung verb = null;
      /// <summary>
      /// Set only by the constructor and exposed read-only through Reset.
      /// </summary>
      private bool bReset = false;
      /// <summary>
      /// A flag the class itself never reads; it is only stored and exposed through Transaction.
      /// </summary>
      private bool bTransaction = false;
      /// <summary>
      /// die Fachobjekte mit ihren Objekt-Ids
      /// </summary>
      private SortedList<Fachobjekt, string> objektliste = new SortedList<Fachobjekt, string>(Okstra2Db.InfoCapacity);
      /// <summary>
      /// Becomes true on the first read of Fobj and never goes back, so the list can be read only
      /// once.
      /// </summary>
      private bool reading = false;
      /// <summary>
      /// die Objektart
      /// </summary>
      private Objektart oArt = null;

      /// <summary>
      /// When fO is null the list starts empty.
      /// </summary>
      public Objektinformation( DBVerbindung v, bool r, Fachobjekt fO, Objektart oa, string objId )
      {
         verb = v;
         bReset = r;
         oArt = oa;
         if (fO != null)
            objektliste.Add( fO, objId );
      }

      public DBVerbindung Verbindung
      {
         get
         {
            return verb;
         }
         set
         {
            verb = value;
         }
      }

      public bool Reset
      {
         get
         {
            return bReset;
         }
      }

      public bool Transaction
      {
         get
         {
            return bTransaction;
         }
         set
         {
            bTransaction = value;
         }
      }

      public int Count
      {
         get
         {
            return objektliste.Count;
         }
      }

      /// <summary>
      /// liefert bei jedem Aufruf das nächste Fachobjekt der Liste bzw. null am Ende
      /// </summary>
      public Fachobjekt Fobj
      {
         get
         {
            // The first read creates the enumerator; each later read advances it. Adding objects
            // after reading has started invalidates the enumerator, and the next read then throws.
            if (! reading)
            {
               reading = true;
               enumer = objektliste.GetEnumerator();
            }
            if (! enumer.MoveNext())
               return null;
            return enumer.Current.Key;
         }
      }

      public void Add( Fachobjekt fObj, string oid )
      {
         objektliste.Add( fObj, oid );
      }

      public Objektart OA
      {
         get
         {
            return oArt;
         }
      }

      /// <summary>
      /// liefert die Objekt-Id des zuletzt gelesenen Fachobjekts
      /// </summary>
      public string ObjId
      {
         get
         {
            // Before the first read of Fobj this returns null; afterwards it returns the id that
            // belongs to the object most recently returned by Fobj.
            if (reading)
               return enumer.Current.Value;
            return null;
         }
      }
   }// end of class Objektinformation
   #endregion class Objektinformation

   public delegate void _Worker();
}// end of class Okstra2Db
#endregion class Okstra2Db

#region class OKSTRA_ID
/// <summary>
/// Plugin that sets missing OKSTRA_ID values on every object of an OKSTRA dataset, or deletes
/// existing ones, and reports the outcome in message boxes.
/// </summary>
public class OKSTRA_ID: IPlugin
{
   private bool anzeige = false;
   private bool sichtbarkeit = true;
   private object[] parameter = null;
   private object[] ergebnis = null;

   public OKSTRA_ID()
   {
      Sichtbarkeit = true;
      Anzeige = false;
   }

   /// <summary>
   /// Always returns an empty list; all results and errors are shown only in message boxes.
   /// </summary>
   public ArrayList FuehreAus( Datenbestand bestand, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel )
   {
      ArrayList result = new ArrayList();

      if(bestand != null)
      {
         string operation = parms!=null && parms.Length > 0? parms[0]: "";
         // With no operation both flags are true, and since setting is checked first, a call
         // without parameters sets IDs. Any unknown word makes both flags false.
         bool bSetzen  = operation!=null && operation.Length > 0? operation.ToLower().Equals( "setzen"): true;
         bool bLoeschen= operation!=null && operation.Length > 0? operation.ToLower().Equals( "löschen"): true;
         string defaultoption = parameter != null && parameter.Length > 0? (string)parameter[0]: "";

         if (! bSetzen && ! bLoeschen)
         {
            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow( "Nur die Operationen Setzen und Löschen werden unterstützt.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
            return result;
         }
   
         try 
         {
            Oklabi_NET.Version v = bestand.GibVersion();
            Fachmodell f = v.GibFachdatenmodell();
            // Only datasets whose data model is named OKSTRA are processed.
            if (f.GibName()=="OKSTRA")
            {
               try 
               {
                  Enumerator fo = bestand.GibEnumerator();
                  int anz_dummy = 0;
                  int anz_total = 0;
                  int anz_changed = 0;
                  string aktuelle_objektart = "";
                  bool hatOkstraId = false;
                  while(fo.MoveNext())
                  {
                     anz_total++;
                     Fachobjekt o = (Fachobjekt)fo.Current;
                     string s = o.GibObjektartname();
                     // The property list is scanned only when the type name changes from the
                     // previous object, so a run of same-type objects shares one lookup.
                     if (s != aktuelle_objektart)
                     {
                        aktuelle_objektart = s;
                        Objektart oa = o.GibObjektart();
                        ArrayList eigenschaften = oa.GibEigenschaften(true);
                        hatOkstraId = false;
                        foreach (Eigenschaft ef in eigenschaften)
                        {
                           if (ef.GibName().Equals( "OKSTRA_ID" ))
                           {
                              hatOkstraId = true;
                              break;
                           }
                        }
                     }
                     
                     // Objects whose type has no OKSTRA_ID property are skipped, but they are
                     // still counted in the total.
                     if (! hatOkstraId)
                        continue;
                     AnyType t = o.Gib( "OKSTRA_ID" );
                     if (bSetzen)
                     { 
                        // Only objects without an ID receive one, so objects that already have an
                        // ID are left unchanged and are not counted.
                        if (t.IstUnbelegt())
                        {
                           o.SetzeOKSTRAID();
                           anz_changed++;
                        }
                     }
                     else if (bLoeschen)
                     { 
                        if (! t.IstUnbelegt())
                        {
                           o.Loesche( "OKSTRA_ID" );
                           anz_changed++;
                        }
                     }
                     else 
                        anz_dummy++;
                  }
                  // Reports the number of changed objects out of all objects visited.
                  OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow( "OKSTRA_ID für " + anz_changed.ToString() + " Fachobjekte (von " + anz_total.ToString() + ") " + (bSetzen? "gesetzt": (bLoeschen? "gelöscht": "bearbeitet")),
                     "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
               }
               catch(Exception ex)
               {
                  // Changes made before the error stay in the dataset.
                  OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow( "Fehler bei Bearbeitung der OKSTRA_ID. Meldung lautet:\n" + ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
               }
            }
            else
            {
               OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow( "Plugin kann nur mit OKSTRA-Daten benutzt werden", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
            }
         }
         catch(Exception e)
         {
            // An Ausnahme supplies its own message text; other exceptions use Message.
            string msg = OKSTRAWerkzeug.NavigatorObjekt.PrüfeTyp( e, typeof( Ausnahme ) ) ? (e as Ausnahme).GibMeldungstext() : e.Message;

            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow( "Fehler bei Bestimmung der Bestandsversion, Meldung lautet:\n" + msg, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
         }
      }
      return result;
   }
   public string Kategorie
   {
      get
      {
         return "Plugins";
      }
   }
   public string Beschreibung
   {
      get
      {
         return "OKSTRA_ID";
      }
   }
   public string Gruppe
   {
      get
      {
         return "Korrekturen";
      }
   }

   public string[] Untergruppen
   {
      get
      {
         // Names the two operations that FuehreAus accepts as its first parameter.
         return (new string[]{"setzen","löschen"});
      }
   }


   public bool Multibestand
   {
      get
      {
         return false;
      }
   }
   public bool Anzeige
   {
      get
      {
         return anzeige;
      }
      set
      {
         anzeige = value;
      }
   }
   public bool Sichtbarkeit
   {
      get
      {
         return sichtbarkeit;
      }
      set
      {
         sichtbarkeit = value;
      }
   }
   /// <summary>
   /// Element 0, when present, is cast to string at the start of FuehreAus, outside its try blocks,
   /// so a non-string value there makes FuehreAus throw.
   /// </summary>
   public object[] Parameter
   {
      get
      {
         return parameter;
      }
      set
      {
         parameter = value;
      }
   }
   public object[] Ergebnis
   {
      get
      {
         return ergebnis;
      }
      set
      {
         ergebnis = value;
      }
   }
}
#endregion class OKSTRA_ID
}// end of namespace OKSTRAPlugin
