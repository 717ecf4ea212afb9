/*
 * Merges two datasets by calling Vereinige on the first with the second, and also carries helpers
 * that pair and compare the objects of two datasets. FuehreAus takes its datasets from the
 * Parameter array or, when a tool instance is passed, asks the user to load and pick two, checks
 * that both give the same version text, then merges them and reports progress to the log and
 * status bar. The pairing helpers group objects by object type name and by a text signature from
 * Signatur into Paar entries held in sListFobj, using the user attribute value 4711 as a "taken"
 * mark that Initialisiere resets to 0. Vergleiche decides deep equivalence of two objects by
 * walking their properties recursively and caches results in mapEqual.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Oklabi_NET;
using OKSTRAWerkzeug;

namespace OKSTRAPlugin
{
	/// <summary>
	/// Plugin state lives in instance fields, so the caches sListFobj and mapEqual keep their
	/// contents for the lifetime of the instance unless reassigned.
	/// </summary>
	public class Bestandverschmelzung : IPlugin
	{
		#region Paarung, Mitarbeiter
		/// <summary>
		/// Collects objects that share one signature: von holds those from the first dataset, nach
		/// those from the second, each keyed by the object's identifier.
		/// </summary>
		private sealed class Paar
		{
			/// <summary>
			/// Both tables stay null until the first non-null object is added, so callers of Von
			/// and Nach must expect null.
			/// </summary>
			private Hashtable von = null;
			private Hashtable nach = null;
			
			/// <summary>
			/// Either argument may be null, which gives a one-sided pair such as an object found
			/// only in the second dataset.
			/// </summary>
			public Paar( Fachobjekt v, Fachobjekt n )
			{
				AddVon( v );
				AddNach( n );
			}
			
			public Hashtable Von 
			{
				get
				{
					return von;
				}
			}
			
			public Hashtable Nach
			{
				get
				{
					return nach;
				}
			}
			
			/// <summary>
			/// Creates the table on first use; a null object is ignored and an identifier already
			/// present is not added again, so adding the same object twice keeps one entry.
			/// </summary>
			public void AddVon( Fachobjekt v )
			{
				if ( v != null )
				{
					ulong identifizier = v.GibIdentifizierer();
					if ( von == null )
					{
						von = new Hashtable();
						von.Add( identifizier, v );
					}
					else
					{
						if ( !von.Contains ( identifizier ) )
							von.Add( identifizier, v );
					}
				}
			}
			
			/// <summary>
			/// Same rules as AddVon, applied to the second-dataset side.
			/// </summary>
			public void AddNach( Fachobjekt n )
			{
				if ( n != null )
				{
					ulong identifizier = n.GibIdentifizierer();
					if ( nach == null )
					{
						nach = new Hashtable();
						nach.Add( identifizier, n );
					}
					else
					{
						if ( !nach.Contains( identifizier ) )
							nach.Add( identifizier, n );
					}
				}
			}
		}
		#endregion
		#region Variablen
		private bool anzeige = false;
		private bool sichtbarkeit = true;
		private object[] parameter = null;
		private object[] ergebnis = null;
		/// <summary>
		/// Two levels: the outer key is pass plus the object type name (pass "x" and type "PUNKT"
		/// give "xPUNKT"), the inner key is an object signature mapping to its Paar; Sortiere
		/// requires this field to be non-null before it runs.
		/// </summary>
		private SortedList<string, SortedList<string, Paar>> sListFobj = null;
		/// <summary>
		/// Caches comparison results as first identifier to a table of second identifier to bool;
		/// created lazily by VergleichErgebnis.
		/// </summary>
		private Hashtable mapEqual = null;
		#endregion
		#region Konstruktor und Finalisierer
		
		/// <summary>
		/// Sets the same values the field initializers already give, through the public properties.
		/// </summary>
		public Bestandverschmelzung()
		{
			Sichtbarkeit = true;
			Anzeige = false;
		}
		#endregion
		#region Methoden
		
		/// <summary>
		/// Returns a new ArrayList to which nothing is ever added, so every path ends with an empty
		/// list; the outcome shows only as the merged first dataset and as log, status bar and
		/// message box output.
		/// </summary>
		public ArrayList FuehreAus(Datenbestand bs, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
		{
			ArrayList resultate = new ArrayList();
			
			// Parameter slots are read by position and used only when the runtime type matches
			// exactly: 0 is a string, 1 and 2 are the two datasets, 3 is a Profil, 4 is the tool
			// instance.
			string pass = "";
			if ( Parameter != null && Parameter.Length > 0 && Parameter[0] != null && Parameter[0].GetType() == typeof( System.String ) )
				pass = (String)Parameter[0];
            // bs is used as the first dataset unless slot 1 or the user's selection replaces it.
            Datenbestand bestand1 = bs;
			Datenbestand bestand2 = null;
			if ( Parameter != null && Parameter.Length > 1 && Parameter[1] != null && Parameter[1].GetType() == typeof( Datenbestand ) )
				bestand1 = (Datenbestand)Parameter[1];
			if ( Parameter != null && Parameter.Length > 2 && Parameter[2] != null && Parameter[2].GetType() == typeof( Datenbestand ) )
				bestand2 = (Datenbestand)Parameter[2];
			Profil p = null;
			if ( Parameter != null && Parameter.Length > 3 && Parameter[3] != null && Parameter[3].GetType() == typeof( Profil ) )
				p = (Profil)Parameter[3];
			OKSTRAWerkzeug.OKSTRAWerkzeug werkzeug = null;
			if ( Parameter != null && Parameter.Length > 4 && Parameter[4] != null && Parameter[4].GetType() == typeof( OKSTRAWerkzeug.OKSTRAWerkzeug ) )
				werkzeug = (OKSTRAWerkzeug.OKSTRAWerkzeug)Parameter[4];
			
			try
			{
				Datenquelle srcLeft = null;
				Datenquelle srcRight = null;
                
                // With a tool instance the datasets are chosen interactively; without one only the
                // Parameter values count.
                if ( werkzeug != null )
				{
                    werkzeug.MultiBestand = true;
				    // Keeps offering to load another file until at least two datasets are loaded;
				    // answering No ends the loop with fewer than two.
				    while ( werkzeug.BestandListe == null || werkzeug.BestandListe.Count < 2 )
				    {
                        if ( OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow( "Es sind keine zwei Datenbestände geladen. Wollen Sie einen weiteren Datenbestand laden?", "Datenbestand laden?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.DialogResult.No) == System.Windows.Forms.DialogResult.No )
                            break;
				        werkzeug.LadeOkstraDatei( this, null, null );
				    }
				
				    if ( werkzeug.BestandListe != null && werkzeug.BestandListe.Count > 1 )
				    {
						// zu vereinigende Datenbestände auswählen
						ArrayList daten = werkzeug.WähleBestände(false, false, true);
						// Only the first two entries of the selection are used; with fewer than
						// two both sources stay null and the Parameter datasets remain in effect.
						if ( daten != null && daten.Count > 1 )
						{
							srcLeft = (Datenquelle)daten[0];
							srcRight = (Datenquelle)daten[1];
						}
				    }
				}
				
				// A user selection overrides what came from Parameter or bs.
				if ( srcLeft != null )
					bestand1 = srcLeft.Bestand;
				if ( srcRight != null )
					bestand2 = srcRight.Bestand;
				
				// Either dataset missing ends the run before any change is made.
				if ( bestand1 == null || bestand2 == null ) 
				{
                    OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Keine zwei Datenbestände für Verschmelzung vorhanden. Der Vorgang wird abgebrochen." , "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
					return resultate;
				}
				
				// Vergleich nur bei gleicher Version sinnvoll
				Oklabi_NET.Version v1 = bestand1.GibVersion();
				Oklabi_NET.Version v2 = bestand2.GibVersion();
				// Versions are compared by their text form; any difference stops the run, because
				// property-by-property merging only makes sense for one schema version.
				if ( v1.GibText(true)!= v2.GibText(true) )
				{
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(	"Die gewählten Datenbestände besitzen verschiedene Versionen:\n   " 
				                                                   	+ v1.GibText(true) + "\n   " + v2.GibText(true) 
				                                                   	+ "\nDie Verschmelzung wird beendet."
				                                                   	, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);				                                     
					return resultate;
				}
				
				try
				{
					// The labels are empty when the datasets came from Parameter rather than from
					// the selection.
					string beschriftungLinks = srcLeft != null ? srcLeft.Beschriftung : "";
					string beschriftungRechts = srcRight != null ? srcRight.Beschriftung : "";
					Umgebung.Melde(-1, "Verschmelze Datenbestände \"" + beschriftungLinks + "\" und \"" + beschriftungRechts + "\"", eMeldTyp.Protokoll, eProtokollTyp.protokollInNotizblock);
					Umgebung.Melde(-1, System.DateTime.Now.ToString() + " Start der Verschmelzung", eMeldTyp.Protokoll, eProtokollTyp.protokollInNotizblock);
					Umgebung.Melde(-1, "Verschmelze Datenbestände... bitte warten", eMeldTyp.Protokoll, eProtokollTyp.statusleiste);
					
					// The second dataset is merged into the first, so bestand1 is the one changed.
					bestand1.Vereinige(bestand2);

					Umgebung.Melde(-1, System.DateTime.Now.ToString() + " Verschmelzung beendet", eMeldTyp.Protokoll, eProtokollTyp.protokollInNotizblock);
					
					// Bestand festlegen
					if ( werkzeug != null )
					{					               
						// Reassigns the tool's current dataset only when it equals one of the two
						// merged datasets; otherwise it is left unchanged.
						if ( object.Equals ( werkzeug.Bestand, bestand1 ) )
		                    werkzeug.Bestand = bestand1;
		                else if ( object.Equals ( werkzeug.Bestand, bestand2 ) )
		                    werkzeug.Bestand = bestand2;					               
		            } // if ( werkzeug != null )							
				}
				catch ( Exception exc )
				{
					// A failure inside the merge is logged as a warning and shown to the user, and
					// the empty result list is returned.
					string ausnahmeText = Oklabi_NET.Ausnahme.GibAusnahmeText(exc);
					Umgebung.Melde(-1, System.DateTime.Now.ToString() + " Verschmelzung beendet mit Fehler: " + ausnahmeText, eMeldTyp.Warnung, eProtokollTyp.protokollInNotizblock);
					OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Es gab einen Fehler bei der Verschmelzung der Datenbestände:\n   " + ausnahmeText , "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.No);
					return resultate;
				}
			}
			catch (System.Exception e)
			{
				// Any other exception, including one from the dialogs or the version check, is
				// caught here and the run ends with the empty result list.
				string text = e.Message;
			}
			finally
			{
				// Clears the status bar text on every exit path, including the early returns.
				Umgebung.Melde(-1, "", eMeldTyp.Protokoll, eProtokollTyp.statusleiste);
			}
			return resultate;
		}
		
		#region Allgemein
		/// <summary>
		/// Sets the user attribute of every object in the dataset to 0, which the second pass of
		/// Sortiere reads as "not yet placed in a pair"; a null dataset is ignored.
		/// </summary>
		private void Initialisiere ( Datenbestand bestand )
		{
			if ( bestand != null )
			{
				Enumerator it = bestand.GibEnumerator();
				while ( it.MoveNext() )
				{
	            	Fachobjekt zw = (Fachobjekt)it.Current;
					zw.SetzeBenutzerattribut(0L);
				}
			}					
		}
		
		/// <summary>
		/// Returns true for object types that pairing and caching treat specially: a null type, and
		/// types whose schema name contains "Geometrieschema" or "direct_position"; key tables are
		/// checked first and are never suppressed.
		/// </summary>
		private bool Unterdrückt( Objektart oa )
		{
			if ( oa == null )
				return true;
				
			// Schlüsseltabellen werden nicht unterdrückt
			if ( oa.IstSchluesseltabelle() )
				return false;
			
			string s = oa.GibSchemaname();
			
			// Geometrien und Lage werden unterdrückt
			if ( s.IndexOf("Geometrieschema") >= 0 || s.IndexOf("direct_position") >= 0 )
				return true;
				
			return false;		
		}
		
		/// <summary>
		/// oaNamenListe holds object type names with the marker gap in between: names before it are
		/// read from bestand1 and matched against bestand2, names after it are read from bestand2
		/// alone. With ["A","B",gap,"C"], the first pass pairs A and B objects of bestand1 with
		/// bestand2 and files C objects of bestand2 as one-sided pairs, and the second pass adds
		/// the still-unmarked A and B objects of bestand2.
		/// </summary>
		private void Sortiere ( string pass, List<string> oaNamenListe, string gap, Oklabi_NET.Version v1, Datenbestand bestand1, Datenbestand bestand2 )
		{			
			// Links-Paarung und Rest-Alt (von) bearbeiten
			bool bLeft = true;
	    	foreach (string zwOAName in oaNamenListe)
			{				
				// wenn Gap, von nun an Elemente aus Bestand2 bearbeiten
				if ( zwOAName == gap )
				{
					bLeft = false;
					continue;
				}
				
				// pass acts as a prefix so that separate runs can keep separate groups in the same
				// sListFobj.
				string keyStr = pass + zwOAName;
							
				// Types are resolved against the first dataset's version, which FuehreAus checks
				// is equal for both.
				Objektart zwOA = Objektart.Gib(zwOAName, v1);
				if ( Unterdrückt ( zwOA ) )
					continue;
					
				Umgebung.Melde(-1, "Sortiere Fachobjekte... (" + zwOAName + ")", eMeldTyp.Protokoll, eProtokollTyp.statusleiste);
				
			    ArrayList filter = new ArrayList();
				filter.Add(zwOA);
				Objektartfilter oaf = Objektartfilter.Erzeuge( filter );
				// Before the gap the objects come from bestand1, after it from bestand2.
				Enumerator enum1 = bLeft ? bestand1.GibEnumerator( oaf ) : bestand2.GibEnumerator( oaf );
				while ( enum1.MoveNext() )
				{
					Fachobjekt f = (Fachobjekt)enum1.Current;
					string sig = Signatur( f );
					
					// versucht man bei fehlender Signatur nicht zu verschmelzen, weil
					// es zu viele potentielle Treffer gäbe
					if ( sig.Length < 1 )
						continue;

				    SortedList<string, Paar> sList = null; // Zuordnung der Fachobjekte über ihre Signatur
					if ( this.sListFobj.ContainsKey( keyStr ) )
					{
				    	sList = this.sListFobj[keyStr];
				    }
				    else
				    {
				    	sList = new SortedList<string, Paar>();
				    	this.sListFobj.Add( keyStr, sList );
				    }

				    Paar p = null; // Paar Alt und Neu Objekt
			    	if ( bLeft )
			    	{
			    	    // Links-Paarung und Rest-Alt (von)
				    	bool foundSig = false;
						// Scans bestand2 for the first object of the same type with an identical
						// signature; every bestand1 object with that signature therefore meets the
						// same partner, and Paar drops the repeated identifiers.
						Enumerator enum2 = bestand2.GibEnumerator( oaf );
						while ( enum2.MoveNext() )
						{
							Fachobjekt fneu = (Fachobjekt)enum2.Current;
							string sigNeu = Signatur( fneu );
							if ( sig == sigNeu ) // die Objekte haben die gleiche Signatur
							{
								if ( sList.ContainsKey( sig ) )
        						{
        							p = sList[sig];
								    p.AddVon( f );
    							    p.AddNach( fneu );
    							}
								else
								{
							        p = new Paar( f, fneu );
							        sList.Add( sig, p );
								}
								
								// beide Objekte sind gepaart
								f.SetzeBenutzerattribut( 4711 );
								fneu.SetzeBenutzerattribut( 4711 );
								foundSig = true;
								break;
							}
						}
						// Without a partner the bestand1 object still gets a pair, with an empty
						// second side unless an earlier object already filled it.
						if ( !foundSig )
						{
    					    if ( sList.ContainsKey( sig ) )
    					    {
    					        p = sList[sig];
							    p.AddVon( f );
    						}
    						else
    						{
        						p = new Paar( f, null );
        						sList.Add( sig, p );
    					    }
    					    
							// nur  Bestand1 Objekt ist gepaart
							f.SetzeBenutzerattribut( 4711 );
						}
					}
			    	else
			    	{       	    
				    	// Rest-Neu
				        if ( sList.ContainsKey( sig ) )
				        {
				    	    p = sList[sig];
						    p.AddNach( f );
				        }
						else
						{
			    			p = new Paar( null, f );
						    sList.Add( sig, p );
						}
						
						// nur Bestand2 Objekt ist gepaart
						f.SetzeBenutzerattribut( 4711 );
					}
				}
			}
			
	    	// Rest hinzufügen		
			bLeft = true;
	    	// Only the types before the gap are revisited; reaching the gap ends the loop.
	    	foreach (string zwOAName in oaNamenListe)
			{				
				if ( zwOAName == gap )
				{
					bLeft = false;
					break;
				}
				
				string keyStr = pass + zwOAName;
			
				Objektart zwOA = Objektart.Gib(zwOAName, v1);
				if ( Unterdrückt ( zwOA ) )
					continue;
					
				Umgebung.Melde(-1, "Sortiere Fachobjekte... (" + zwOAName + ")", eMeldTyp.Protokoll, eProtokollTyp.statusleiste);
				
			    ArrayList filter = new ArrayList();
				filter.Add(zwOA);
				Objektartfilter oaf = Objektartfilter.Erzeuge( filter );
				if ( bLeft )
				{
					Enumerator enum2 = bestand2.GibEnumerator( oaf );
					while ( enum2.MoveNext() )
					{
						Fachobjekt fneu = (Fachobjekt)enum2.Current;
						// noch nicht aufgenommene Objekte
						if ( fneu.GibBenutzerattribut() != 0 )
							continue;
							
						// Unlike the first pass, an empty signature is not skipped here, so all
						// such objects gather under the empty key.
						string sigNeu = Signatur( fneu );
						
					    SortedList<string, Paar> sList = null; // Zuordnung der Fachobjekte über ihre Signatur
						if ( this.sListFobj.ContainsKey( keyStr ) )
						{
					    	sList = this.sListFobj[keyStr];
					    }
					    else
					    {
					    	sList = new SortedList<string, Paar>();
					    	this.sListFobj.Add( keyStr, sList );
					    }
					    
					    Paar p = null; // Paar Alt und Neu Objekt
						if ( sList.ContainsKey( sigNeu ) )
						{
		    				p = sList[sigNeu];
						    p.AddNach( fneu );
				        }
        				else
        				{
	        				p = new Paar( null, fneu );
        				    sList.Add( sigNeu, p );
				        }
				        				
						// nur Bestand2 Objekt ist gepaart
						fneu.SetzeBenutzerattribut( 4711 );
					}
				}
			}
		}

		/// <summary>
		/// Looks up a cached result for the ordered pair (ident1, ident2) and copies it to bRes;
		/// the reversed pair is a separate entry, so (b, a) misses when only (a, b) was stored.
		/// </summary>
		private bool VergleichErfolgt(ulong ident1, ulong ident2, ref bool bRes)
		{
			Hashtable mapInner = null;
			
			if ( mapEqual != null && mapEqual.ContainsKey(ident1))
			{
				mapInner = (Hashtable)mapEqual[ident1];
				if ( mapInner.ContainsKey ( ident2 ) )
				{
		    		bRes = (bool)mapInner[ident2];
		    		return true;
				}
			}			
			
			return false;		
		}
		
		/// <summary>
		/// Stores a result for the ordered pair; an existing entry is never overwritten, so the
		/// first stored value stays.
		/// </summary>
		private void VergleichErgebnis(ulong ident1, ulong ident2, bool bRes)
		{
			if ( mapEqual == null )
				mapEqual = new Hashtable();
			
			Hashtable mapInner = null;
			
			if ( mapEqual.ContainsKey(ident1))
			{
				mapInner = (Hashtable)mapEqual[ident1];
			}
			else
			{
				mapInner = new Hashtable();
				mapEqual.Add( ident1, mapInner );
			}
			
			if ( !mapInner.ContainsKey ( ident2 ) )
			    mapInner.Add( ident2, bRes );
		}
		
		/// <summary>
		/// Entry point of the deep comparison: null objects or different object types give false,
		/// CompareTo equal to 0 gives true, then the cache is tried before a recursive walk with a
		/// fresh visited table, and the outcome is cached for this ordered pair.
		/// </summary>
		private bool Vergleiche ( Fachobjekt f1, Fachobjekt f2 )
		{
			// wegen Rekursion muss negatives Ergebnis ursprünglich gesetzt werden
			if ( !(f1 != null && f2 != null) || f1.GibObjektart().CompareTo(f2.GibObjektart()) != 0)
				return false;
			
			// bei gleichem Identifizierer handelt es sich um das gleiche Fachobjekt
			if ( f1.CompareTo(f2) == 0 )
				return true;
			
			// ist bereits bekannt ob beide äquivalent sind
			bool bRes = false;
			ulong id1 = f1.GibIdentifizierer();
			ulong id2 = f2.GibIdentifizierer();
			if ( VergleichErfolgt(id1, id2, ref bRes ) )
			{
				return bRes;
			}
			
			Vergleiche ( f1, f2, new System.Collections.Hashtable(), ref bRes, 0 );
			
			VergleichErgebnis( id1, id2, bRes );
			
			return bRes;
		}

		
		// je besser man jetzt im Vergleich zurecht kommt wird man auch mit den unterschiedlichen "Bestände" zurecht kommen müssen
		private void Vergleiche ( Fachobjekt f1, Fachobjekt f2, Hashtable visited, ref bool bRes, int depth )
		{
			// wegen Rekursion muss negatives Ergebnis ursprünglich gesetzt werden
			bRes = false;
			
			// bei zu hoher Schachtelungstiefe für diesen Zweig abbrechen
			if ( depth > 100 )
				return;
			
			// wegen Rekursion muss negatives Ergebnis ursprünglich gesetzt werden
			if ( !(f1 != null && f2 != null) || f1.GibObjektart().CompareTo(f2.GibObjektart()) != 0)
				return;
			
			// bei gleichem Identifizierer handelt es sich um das gleiche Fachobjekt
			if ( f1.CompareTo(f2) == 0 )
			{
				bRes = true;
				return;
			}
			
			// Vermeide Rekursionen über implizite bzw. künstliche Eigenschaften wie z. B. VORGAENGER, NACHFOLGER
			ulong id1 = f1.GibIdentifizierer();
			ulong id2 = f2.GibIdentifizierer();
			// visited holds the ids of objects being compared on the current path in both
			// directions; meeting an id again means a cycle, and this call then returns false,
			// while the caller's element loop counts two ids that are both already present as
			// equal.
			if ( visited.ContainsKey(id1) )
				return;
			else
				visited.Add(id1, id2);
			if ( visited.ContainsKey(id2) )
				return;
			else
				visited.Add(id2, id1);

			try
			{			
				// durchlaufe die Eigenschaften
				Objektart oa = f1.GibObjektart();
				
				// wenn im Bestand1 eine Fachkennung vorhanden ist und mit der von Fachobjekt2 übereinstimmt ist der Fall klar
				if ( depth > 0 && oa.HatFachkennung() )
				{
					// Below the top level, equal single-valued text identifiers decide equivalence
					// at once; the top-level pair is always compared property by property.
					AnyType fk1 = f1.Gib("Fachkennung");
					if ( !fk1.IstUnbelegt() && fk1.GibTyp() == eTyp.Text && !fk1.IstMehrwertig() )
					{
						AnyType fk2 = f2.Gib("Fachkennung");
						if ( !fk2.IstUnbelegt() && fk2.GibTyp() == eTyp.Text && !fk2.IstMehrwertig() )
						{
							string FK1 = fk1.Gib<string>();
							string FK2 = fk2.Gib<string>();
							if ( FK1 == FK2 )
							{
								bRes = true;
								return;
							}
						}
					}
				}
				
				foreach ( string eigenschaftsname in f1.GibEigenschaftsnamen() )
				{
					Eigenschaft eigenschaft = Eigenschaft.Gib( eigenschaftsname, oa );
					// Artificial, implicit and inverse properties are skipped, which keeps
					// back-references such as predecessor and successor from driving the
					// recursion.
					if ( eigenschaft.IstKuenstlich() || eigenschaft.IstImplizit() || eigenschaft.IstInvers() )
						continue;
						
		            AnyType v1 = f1.Gib(eigenschaftsname);
		            AnyType v2 = f2.Gib(eigenschaftsname);

					eTyp tV1 = v1.GibTyp();
					eTyp tV2 = v2.GibTyp();
					
					// Any mismatch in type, multiplicity, ordering or count ends the comparison
					// with false; values of type C are not compared.
					if ( tV1 != tV2 )
		            	return;
					
					if ( tV1 == eTyp.C )
						continue;   
					
					bool mV1 = v1.IstMehrwertig();	
					bool mV2 = v2.IstMehrwertig();
				    bool gV1 = v1.IstGeordnet();	
					bool gV2 = v2.IstGeordnet();					
					
					if ( mV1 )
					{
						if ( !mV2 || (gV1 != gV2) )
			            	return;
					}
					else
					{
						if ( mV2 )
			            	return;
					}
					
					if ( v1.GibAnzahl() != v2.GibAnzahl() )
		            	return;

					// Unordered object lists: each element of v1 needs an equivalent element of v2
					// that has not yet matched another one, tracked in idChecked; with v1 = [a, b]
					// and v2 = [y, x] where a≈x and b≈y, a skips y and matches x, then b matches
					// y.
					if ( mV1 && !gV1 && tV1 == eTyp.Objekt )
					{
						Enumerator it1 = v1.GibEnumerator();
						System.Collections.Generic.List<ulong> idChecked = new System.Collections.Generic.List<ulong>();
						while ( !it1.IstBeendet() )
						{
							Fachobjekt f1Ele = it1.GibObjekt<Fachobjekt>();
							ulong eid1 = f1Ele.GibIdentifizierer();
							
							Enumerator it2 = v2.GibEnumerator();
							bool foundEqual = false;
							while ( !it2.IstBeendet() )
							{
								Fachobjekt f2Ele = it2.GibObjekt<Fachobjekt>();
								ulong eid2 = f2Ele.GibIdentifizierer();
								
								// wir vergleichen jedes einzelne Element nur einmal
								if ( !idChecked.Contains ( eid2 ) )
								{
									bool subEqual = false;
									if ( visited.ContainsKey(eid1) && visited.ContainsKey(eid2) )
										subEqual = true;
									else
									{
										if ( !VergleichErfolgt(eid1, eid2, ref subEqual ) )
										{
											Vergleiche ( f1Ele, f2Ele, visited, ref subEqual,  depth+1 );
											// Results of nested comparisons are cached only for
											// element types that Unterdrückt reports, such as
											// geometry.
											if ( Unterdrückt ( f1Ele.GibObjektart() ) )
												VergleichErgebnis ( eid1, eid2, subEqual );
										}
									}
									if ( subEqual )
									{
										idChecked.Add(f2Ele.GibIdentifizierer());
										foundEqual = true;
										break;
									}
								}
								
								it2.Weiter();
							}
							// für jedes Element von v1 muss es ein äquivalentes in v2 geben - ist das nicht der Fall können wir zurück
							if ( !foundEqual )
			            		return;

							it1.Weiter();
						}	
					}
					else
					{
				        // Ordered lists, single values and plain values are walked in lockstep,
				        // which relies on the counts being equal as checked above.
				        Enumerator it1 = v1.GibEnumerator();
				        Enumerator it2 = v2.GibEnumerator();
				        
					    bool vgl = false;   
					    // Numbers count as equal when they differ by less than this tolerance;
					    // with a tolerance of 0.001, 1.0004 and 1.0 are equal and 1.002 and 1.0
					    // are not.
					    double dblFuzzy = Umgebung.GibVergleichsgenauigkeit();
				        while ( !it1.IstBeendet() )
				        {
				        	if ( tV1 == eTyp.Objekt )
				        	{
				        		Fachobjekt f1Ele = it1.GibObjekt<Fachobjekt>();
				        		Fachobjekt f2Ele = it2.GibObjekt<Fachobjekt>();
				        		
								ulong eid1 = f1Ele.GibIdentifizierer();
								ulong eid2 = f2Ele.GibIdentifizierer();
								
								bool subEqual = false;
								if ( visited.ContainsKey(eid1) && visited.ContainsKey(eid2) )
									subEqual = true;
								else
								{
									if ( !VergleichErfolgt( eid1, eid2, ref subEqual ) )
				        			{
										Vergleiche ( f1Ele, f2Ele, visited, ref subEqual,  depth+1 );
										
										if ( Unterdrückt ( f1Ele.GibObjektart() ) )
											VergleichErgebnis ( eid1, eid2, subEqual );
									}
								}
								if ( !subEqual )
								{
			                    	vgl = true;
				                    break;
								}
							}
				        	else
				        	{
				        		switch ( tV1 )
				        		{
				        			case eTyp.N:
				        			{
				        				// N values are read as float and widened to double before
				        				// the difference is taken.
				        				double s1 = it1.GibObjekt<float>();
				        				double s2 = it2.GibObjekt<float>();
				        				if ( Math.Abs(s2 - s1) >= dblFuzzy )
				        				{
						                	vgl = true;
				        					// This break only leaves the switch, so the walk goes
				        					// on, but vgl stays true and causes the return after
				        					// the loop.
				        					break;
				        				}
										break;
				        			}
				        			case eTyp.R:
				        			{
				        				double d1 = it1.GibObjekt<double>();
				        				double d2 = it2.GibObjekt<double>();
				        				if ( Math.Abs(d2 - d1) >= dblFuzzy )
				        				{
						                	vgl = true;
				        					break;
				        				}
										break;
				        			}
				        			default:
				        			{
										// Other types are compared by the text of the whole value
										// rather than of the current element.
										string ts1 = v1.GibText();
										string ts2 = v2.GibText();
										// String mit Boolean, Charakter oder AufzählungsTyp 
										if ( ts1 != ts2 )
										{
						                	vgl = true;
				        					break;
				                        }
				                    }
				                    break;
							    }
							}
							
			                it1.Weiter();
			                it2.Weiter();
			            }
				        
				        if ( vgl )
				        	return;
			        }
				}
				
				// kein Unterschied aufgefallen
				bRes = true;
			}
			finally
			{
				// Removes this call's entries once its properties have been walked, so sibling
				// branches can compare the same objects again.
				if ( visited.ContainsKey(id1) )
					visited.Remove(id1);
				if (visited.ContainsKey(id2) )
					visited.Remove(id2);
			}
		}
		
		/// <summary>
        /// Die Signatur ist eine komprimierte Signatur des Fachobjekts, die folgenden Zweck hat: 	
        /// Kommen für ein von der Hautpunktdatei2 geliefertes Fachobjekt mehrere Anwärter für ein Paar aus Hauptpunktdatei1 in Frage,
        /// wird die Signatur zum Paaren herangezogen. Die Signatur ist wie folgt aufgebaut (Beispiele):
        ///		1) LAGEANGABEN							hat Fachkennung
		///		-	SYMBOLABSTAND		=	15				hat nicht Fachkennung, kein Objekt, Z-Wert
		///		-	BEZIEHT_SICH_AUF	=	PUNKT			hat nicht Fachkennung, Objekt PUNKT (impliziter Wert wird ausgewertet)
		///		-	BEZIEHT_SICH_AUF	=	Nurname			hat nicht Fachkennung, Objekt LAGEBEZEICHNUNGOHNEHNR (impliziter Wert wird ausgewertet)
		///		-	INHALT				=	"xxx"			hat nicht Fachkennung, Text
		///    2) PUNKT
		///		-	"{x~y~z}"											hat Fachkennung
		///		-	{x~y~z}|NACHKOMMASTELLEN_X	=	2				hat nicht Fachkennung, R- bzw. N-Wert
		///		-	{x~y~z}|VERMARKUNGSART		=	{x~y}|TX8			hat nicht Fachkennung, zusätzlich impliziter Wert
		///		-	{x~y~z}|SIMULATION			=	J					hat nicht Fachkennung und boolsche Eigenschaft, Text
        /// </summary>
		private string Signatur( Fachobjekt f )
		{
			// Starts a fresh cycle table for each top-level signature.
			if ( f == null )
				return "";
			
			return Signatur ( f, new Hashtable() );
		}
		
		
		private string Signatur( Fachobjekt f, Hashtable cntrlMap )
		{
			// An object already met in this signature contributes an empty string, which stops
			// cycles and also means an object reached twice counts only once.
			if ( f == null || cntrlMap.ContainsKey(f) )
				return "";
				
			cntrlMap.Add(f, true);
			
			Objektart oa = f.GibObjektart();
			string sEigenschaften = "";
			
			// kann zwar leer sein, wenn Fachkennung als "Signatur" aber nicht ausreicht wird weitergemacht
			string sFachkennung = "";					
			if ( oa.HatFachkennung() )
			{
				AnyType fk = f.Gib("Fachkennung");
				if ( fk.GibTyp() == eTyp.Text && fk.GibAnzahl() == 1 && !fk.IstMehrwertig() )
					sFachkennung = fk.Gib<string>();
				// An identifier containing "?" is discarded, and the signature then falls back to
				// the property text below.
				if ( sFachkennung.IndexOf("?") >= 0 )
					sFachkennung = "";
			}
			
			// Schlüsseltabellen Signatur aus Kennung bzw. Langtext
			else if ( oa.IstSchluesseltabelle() || oa.IstAufzaehlung() )
			{
				// Ordne Kennungen und Langtexte nach vorne
				System.Collections.Generic.List<Eigenschaft> lEig = new System.Collections.Generic.List<Eigenschaft>();
				foreach ( string eigenschaftsname in f.GibEigenschaftsnamen() )
				{
					// Eigenschaften holen
					Eigenschaft eigenschaft = Eigenschaft.Gib( eigenschaftsname, oa );
					// Key tables and enumerations take their signature from identifier and
					// long-text properties: an integer code 3 and a text "Asphalt" give
					// 3,"Asphalt".
					if ( eigenschaft.IstKennung() || eigenschaft.IstLangtext() )
						lEig.Add ( eigenschaft );
				}
				
				foreach ( Eigenschaft eig in lEig )
				{
					// Eigenschaften holen
					AnyType v = f.Gib( eig.GibName() );
					
					if ( !v.IstUnbelegt() )
					{
						if ( sFachkennung.Length > 0 )
							sFachkennung += ",";
							
						switch ( v.GibTyp() )
						{
							case eTyp.Z : sFachkennung += v.Gib<int>().ToString(); break;
							case eTyp.Text : sFachkennung += "\"" + v.Gib<string>() + "\""; break;
							default: break;
						}
					}
				}
			}
			
			// A non-empty identifier or key text is the whole signature; otherwise it is built
			// from the properties.
			if ( sFachkennung.Length > 0 )
				return sFachkennung;
				
			foreach ( string eigenschaftsname in f.GibEigenschaftsnamen() )
			{
				// Eigenschaften holen
				Eigenschaft eigenschaft = Eigenschaft.Gib( eigenschaftsname, oa );
				if ( eigenschaft.IstKuenstlich() || eigenschaft.IstImplizit() || eigenschaft.IstInvers() )
					continue;
					
	            AnyType v = f.Gib(eigenschaftsname);

	            if ( !v.IstUnbelegt() )
	            {
		            // The separator is added before the value is known, so an empty nested
		            // signature still leaves it, as in "A||B".
		            if ( sEigenschaften.Length > 0 )
		            	sEigenschaften += "|";
		            	
					if ( v.GibTyp() == eTyp.Objekt )
					{
						int iAnz = v.GibAnzahl();
						// A single referenced object contributes its own signature recursively;
						// several references contribute only their count and association name,
						// such as "(3*X)".
						if ( iAnz == 1 )
						{
							Enumerator it = v.GibEnumerator();
					        while ( it.MoveNext() )
					        {
				            	Fachobjekt fVal = it.GibObjekt<Fachobjekt>();
				            	string s = Signatur( fVal, cntrlMap );
				            	// Liste rekursiver Eigenschaften, somit nur eine Signatur auswerten ... Void unterdücken
				            	if ( s.Length > 0 )
				            	{
				            		sEigenschaften += s;
				    	        }
				            }
				        }
				        else
				        {
					        sEigenschaften += "(" + iAnz.ToString() + "*" + eigenschaft.GibAssoziation().GibName() + ")";
				        }
					}
					else
					{
						// Non-object values contribute their text form, so two text properties "A"
						// and "B" give "A|B".
						sEigenschaften += v.GibText();
					}
			    }
			}
			
			return sEigenschaften;
		}

		#endregion
		#endregion
		#region Schnittstelleneigenschaften
		public string Kategorie
		{
			get {
				return "Plugins";
			}
		}

		public string Beschreibung
		{
			get 
			{
				return "Datenbestände verschmelzen";
			}
		}
		
		public string Gruppe
		{
			get
			{
				return "Verschmelzung";
			}
		}
		
		/// <summary>
		/// Returns a new empty array on each call.
		/// </summary>
		public string[] Untergruppen
		{
			get
			{
				string[] liste = new string[] { 
				};
				return liste;
			}
		}
		
		public bool Multibestand 
		{
			get
			{
				// Wichtig, da das Plugin mit einem Bestand gestartet werden muss und dann versucht weitere Bestände hinzuzufügen
				return false;
			}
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
		/// Positions and expected types are those read at the start of FuehreAus; slots of another
		/// type are ignored there.
		/// </summary>
		public object[] Parameter
		{
			get { return parameter; }
			set
			{
				parameter = value;
			}
		}

		public object[] Ergebnis
		{
			get { return ergebnis; }
			set { ergebnis = value; }
		}
		#endregion
	}
}
