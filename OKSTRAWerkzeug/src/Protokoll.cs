/*
 * Writes timestamped messages to a single log file shared through static state. A message is
 * written only if its level is no higher than the global level. The file is opened lazily on a
 * Schreibe call once ÖffneDatei has set a path. Until then, messages are kept in a buffer and are
 * written in front of the next message that succeeds. Open and write failures are counted, and
 * once the count reaches ten, no further open attempts are made.
 */
using System;
using System.IO;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Schreibt Meldungen abhängig von der eingestellten Ebene in eine Protokolldatei.
	/// </summary>
	public class Protokoll : NavigatorObjekt
	{
		#region Öffentliche Enumerations

		/// <summary>
		/// Comparisons use the declared order, so a message is written when its level is at or
		/// below the global one. Example: with the global level at Info, Warnung is written and
		/// Debug is dropped.
		/// </summary>
		public enum Ebene
		{
			Implementierungsfehler,
		    KritischerFehler,
		    Fehler,
		    Warnung,
		    Info,
		    Meldung,
		    Debug,
		    DebugExtrem,
		    DebugExtrem2,
		    DebugExtrem3,
		    DebugKonsole
		}

		#endregion


		#region private members

		private static StreamWriter protokoll;
		private static string logdatei;
		/// <summary>
		/// Set only while the size notice is shown; an Öffne call during that time opens nothing
		/// and returns false.
		/// </summary>
		private static bool logdateiGröße;
		private static bool logdateiReset;
		/// <summary>
		/// Holds messages written while no file was open, each preceded by the marker string used
		/// in Schreibe.
		/// </summary>
		private static string meldungen;
		private static Ebene ebene;
		/// <summary>
		/// Counts both failed opens and failed writes; Schreibe stops trying to open once it
		/// reaches maximaleFehleranzahl.
		/// </summary>
		private static int fehleranzahl;
		private const int maximaleFehleranzahl = 10;
		#endregion


		#region Eigenschaften

		/// <summary>
		/// Stellt die aktuelle Protokolldatei bereit.
		/// Leer, falls noch nicht gesetzt.    
		/// </summary>
		public static string Datei
		{
			get
			{
				return logdatei != null ? logdatei : "";
			}
		}

		/// <summary>
		/// Stellt die eingestellte Protokollebene bereit.    
		/// </summary>
		public static Ebene GlobaleEbene
		{
			get
			{
				return Protokoll.ebene;
			}
		}

		#endregion

		#region Public Member

		/// <summary>
		/// Setzt die Ausgabe auf eine bestimmte Ebene
		/// Diagnoseausgaben einer höheren Ebene werden maskiert.
		/// </summary>
		/// <param name="ebene">Die Ebene.</param>
		public static void SetzeEbene(Ebene ebene)
		{
			// The change is logged at KritischerFehler level, so it is dropped when the new level
			// is Implementierungsfehler. Example: the static level starts at the enum default
			// Implementierungsfehler, so `new Protokoll()` changes it to Info and logs the change.
			if (Protokoll.ebene != ebene)
			{
				Protokoll.ebene = ebene;
				Protokoll.Schreibe("Der 'Loglevel' (für Ausgaben) wurde gesetzt auf '" + ebene.ToString() + "'.");
			}
		}
		#endregion

		#region Konstruktor

		/// <summary>
		/// Konstruktor, setzt die Ebene auf Info.
		/// </summary>
		public Protokoll()
		{
			// Although this is an instance constructor, it changes the level for every user,
			// because the level is static.
			Protokoll.SetzeEbene(Ebene.Info);
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="ebene">Die Ebene.</param>
		public Protokoll(Ebene ebene)
		{
			Protokoll.SetzeEbene(ebene);
		}

		//Klassen-Konstruktor (synchronisiert)
		static Protokoll()
		{
			Protokoll.logdatei = "";
			Protokoll.logdateiGröße = false;
			Protokoll.logdateiReset = true;
			Protokoll.meldungen = "";
			Protokoll.fehleranzahl = 0;
			protokoll = null;
		}

		~Protokoll()
		{
			// Closes the shared writer, so finalizing any instance ends file output for all
			// callers until the next Schreibe reopens the file.
			SchließeDatei();
		}
		#endregion

		#region Öffentliche Member

		public static bool ÖffneDatei(string datei)
		{
			// The path is stored before opening, so even after a failure later Schreibe calls
			// retry with this path.
			Protokoll.logdatei = datei;
			string meldung = "";
			if (!Öffne(ref meldung))
			{
				Fehlermeldung.Warnung("Die Protokolldatei konnte nicht geöffnet werden!\n" +
					meldung);
				return false;
			}
			return true;
		}

		/// <summary>
		/// SchließeDatei - Protokoll/Logdatei schließen.
		/// </summary>
		public static void SchließeDatei()
		{
			if (protokoll != null)
				try
				{
					protokoll.Flush();
					protokoll.Close();
				}
				catch(Exception)
				{
				}
				finally
				{
					// Clearing the writer lets the next Schreibe reopen the file while the error
					// count is below the limit.
					protokoll = null;
				}
		}

		//-----------------------------------------------------

		public static void Schreibe(string meldung, Ebene ebene, object objekt  
			)
		{
			// Ausgabe unterdrücken, da Nachricht höhere Ebene als gewünscht hat.
			if (ebene > Protokoll.GlobaleEbene) return;

			// The description is the type name, plus the type GUID at DebugExtrem3 or above, plus
			// the value of a readable OID property if one exists. It ends with NeueZeile so the
			// message starts on an indented line.
			string szObjektBeschreibung = "";
			if (objekt != null)
			{
				System.Type ot = objekt.GetType();
				szObjektBeschreibung = ot.Name;

				// GUID des Objekttypen nur bei extremen Debug-Meldungen protokollieren.
				if (ebene >= Protokoll.Ebene.DebugExtrem3)
					szObjektBeschreibung = szObjektBeschreibung + ", GUID=" + ot.GUID.ToString();
				
				// OID protokollieren, falls schon vorhanden.
				PropertyInfo oiProperty = ot.GetProperty("OID");
				if (oiProperty != null && oiProperty.CanRead)
				{
					szObjektBeschreibung = szObjektBeschreibung + ", OID=" + oiProperty.GetValue(objekt, null);
				}
				szObjektBeschreibung = szObjektBeschreibung + ":" + Protokoll.NeueZeile;
			}

			// Kritische Fehler und Konsolenmeldungen zusätzlich auf der Konsole ausgeben.
			if (ebene == Ebene.DebugKonsole
				|| ebene == Ebene.KritischerFehler)
			{
				System.Console.WriteLine(meldung + szObjektBeschreibung);
			}

			string time = "[" + System.DateTime.Now.ToString() + "]\t";
			time = time + szObjektBeschreibung;
			time = time + meldung;

			// Protokolldatei öffnen, falls noch nicht geschehen
			if (protokoll == null
				&& fehleranzahl < Protokoll.maximaleFehleranzahl)
			{
				string meldungd = "";
				Protokoll.Öffne(ref meldungd); //Versuch, die Datei zu öffnen.
			}

			// Buffered entries and the new line are joined by this marker, which is then replaced
			// with the writer's NewLine. Example: buffer marker+"A" plus new text "B" gives
			// newline, "A", newline, "B".
			string sz = "&%$$%&";
			if (protokoll != null)
			{
				try
				{
					// Protokolmeldung zusammenbasteln
					time = (meldungen + (meldungen.Length > 0 ? sz : "") + time).Replace(sz,
						Protokoll.protokoll.NewLine);
					protokoll.WriteLine(time);
					protokoll.Flush();
					// The buffer is emptied only after a successful write and flush, so on failure
					// it is kept for the next attempt.
					meldungen = "";
				}
				catch(Exception e)
				{
					// Exception als Fallback in die Konsole ausgeben
					System.Console.WriteLine("Fehler beim Schreiben in die Protokolldatei: " + e.ToString());
					System.Console.WriteLine("Die Fehlermeldung lautete: ");
					System.Console.WriteLine(time);
					++fehleranzahl;
					if (Protokoll.fehleranzahl == Protokoll.maximaleFehleranzahl)
					{
						System.Console.WriteLine("Es wurde die maximale Anzahl von Fehlern "
							+ " beim Versuch in die Protokolldatei zu schreiben erreicht. Es erfolgen"
							+ " ab jetzt keine Ausgaben mehr in die Protokolldatei.");
						// From here on the count equals the limit, so no reopen is attempted and
						// later messages only build up in meldungen.
						protokoll = null;
					}
				}
			}
			else meldungen = meldungen + sz + time;
		}
		//-----------------------------------------------------

		public static void Schreibe(string meldung, Ebene ebene)
		{
			Schreibe(meldung, ebene, null);
		}

		//-----------------------------------------------------

		public static void Schreibe(string meldung)
		{
			// Messages without a level count as KritischerFehler and so are also printed to the
			// console.
			Schreibe(meldung, Ebene.KritischerFehler);
		}
		//-----------------------------------------------------
		#endregion


		#region Private Member

		public static string NeueZeile
		{
			get
			{
				// Three tabs indent continuation lines under the timestamp column.
				return protokoll != null ? protokoll.NewLine + "\t\t\t" : "\r\n\t\t\t";
			}
		}

		#endregion

		/// <summary>
		/// Setzt den Loglevel beim Start der Anwendung über das Setup.
		/// </summary>
		/// <param name="level">Der globale Loglevel für alle Objekte.</param>
		public static void SetzeLoglevel(int level)
		{
			// Values 0 to 10 map in declared order; any other value leaves the level unchanged.
			switch (level)
			{
				case 0:
					Protokoll.SetzeEbene(Ebene.Implementierungsfehler);
					break;
				case 1:
					Protokoll.SetzeEbene(Ebene.KritischerFehler);
					break;
				case 2:
					Protokoll.SetzeEbene(Ebene.Fehler);
					break;
				case 3:
					Protokoll.SetzeEbene(Ebene.Warnung);
					break;
				case 4:
					Protokoll.SetzeEbene(Ebene.Info);
					break;
				case 5:
					Protokoll.SetzeEbene(Ebene.Meldung);
					break;
				case 6:
					Protokoll.SetzeEbene(Ebene.Debug);
					break;
				case 7:
					Protokoll.SetzeEbene(Ebene.DebugExtrem);
					break;
				case 8:
					Protokoll.SetzeEbene(Ebene.DebugExtrem2);
					break;
				case 9:
					Protokoll.SetzeEbene(Ebene.DebugExtrem3);
					break;
				case 10:
					Protokoll.SetzeEbene(Ebene.DebugKonsole);
					break;
			}
		}

		// Returns configured loglevel
		public static int HoleLoglevel()
		{
			switch (Protokoll.GlobaleEbene)
			{
				case Protokoll.Ebene.Implementierungsfehler:
					return 0;
				case Protokoll.Ebene.KritischerFehler:
					return 1;
				case Protokoll.Ebene.Fehler:
					return 2;
				case Protokoll.Ebene.Warnung:
					return 3;
				case Protokoll.Ebene.Info:
					return 4;
				case Protokoll.Ebene.Meldung:
					return 5;
				case Protokoll.Ebene.Debug:
					return 6;
				case Protokoll.Ebene.DebugExtrem:
					return 7;
				case Protokoll.Ebene.DebugExtrem2:
					return 8;
				case Protokoll.Ebene.DebugExtrem3:
					return 9;
				case Protokoll.Ebene.DebugKonsole:
					return 10;
				default:
					// Unreachable for declared levels; an undefined enum value reports 4, the Info
					// position.
					return 4;
			}
		}

		#region Hilfsroutinen

		//-----------------------------------------------------
		private static bool Öffne(ref string meldung)
		{
			meldung = "";
			protokoll = null;
			// An empty path returns false without increasing the error count, so each Schreibe
			// call tries again and keeps buffering.
			if (logdatei.Length > 0)
			{
				try
				{
					if (logdateiGröße == false)
					{
						bool logdateiAnhängen = true;
						if (System.IO.File.Exists(logdatei) == true)
						{
							// FileInfo.Length is in bytes. Because the static constructor sets
							// logdateiReset to true, a larger file is overwritten rather than
							// appended to.
							long lmax = 200000;
							if (new System.IO.FileInfo(logdatei).Length > lmax)
							{
								if (logdateiReset == false)
								{
									logdateiGröße = true;
									Fehlermeldung.Information("Die Fehlerprotokolldatei ist mehr als "
										+ lmax.ToString()
										+ " Zeichen groß. "
										+ "Es wird empfohlen, vor dem nächsten Start der Anwendung die Datei\n"
										+ logdatei
										+ "\nzu sichern und dann zu löschen oder mit einem anderen Namen zu "
										+ "versehen.");
									logdateiGröße = false;
								}
								else logdateiAnhängen = false;
							}
						}
						protokoll = new StreamWriter(logdatei, logdateiAnhängen);
						protokoll.WriteLine(
							protokoll.NewLine + "********************************************************************");
						// The writer is already set, so this nested Schreibe writes the open
						// notice together with any buffered messages, unless the global level is
						// Implementierungsfehler.
						Schreibe("[" + System.DateTime.Now.ToString() + "]\tFehlerprotokoll geöffnet.");
						return true;
					}
				}
				catch(Exception e)
				{
					// Failed opens count toward the same limit as failed writes.
					fehleranzahl++;
					meldung = e.Message;
					return false;
				}
			}
			return false;
		}
		#endregion
	}
}
