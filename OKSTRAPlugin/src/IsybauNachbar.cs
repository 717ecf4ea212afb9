/*
 * Three plugins for the same IPlugin host. IsybauNachbar imports a chosen ISYBAU XML file as a
 * foreign data set and links its objects in both directions with those objects of the current data
 * set whose Informationstext refers to that file. Its result is stored on the OKSTRAWerkzeug
 * instance passed in Parameter instead of being returned. Nullpunktorte selects Nullpunktort
 * objects by how they are tied to a street point, a section or branch, and a zero point, according
 * to the mode in parms[0]. Objektsuche selects the objects whose single-valued text Signatur does
 * or does not match the regular expression in Parameter[0], with progress reporting and
 * cancellation.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using OKSTRAWerkzeug;
using Oklabi_NET;

namespace OKSTRAPlugin
{
    public class IsybauNachbar  : IPlugin
    {
        bool anzeige = false;
        bool sichtbarkeit = true;
        object[] parameter = null;
        object[] ergebnis = null;

        public IsybauNachbar()
        {
            Sichtbarkeit = true;
            Anzeige = false;
        }

        /// <summary>
        /// Die eigentliche Arbeit
        /// </summary>
        public ArrayList FuehreAus(Datenbestand bs, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            // retVal is never assigned another value, so this plugin returns null on every path,
            // not an empty list.
            ArrayList retVal = null;

            string aktion = "";
            // Parameter is read by position: [0] action text, [1] or [2] data set, [3] profile,
            // [4] tool instance. The exact GetType() comparison means derived types are not
            // accepted. A data set in [1] overrides bs, and [2] is consulted only when both are
            // null.
            if (this.Parameter != null && this.Parameter.Length > 0 && this.Parameter[0] != null && this.Parameter[0].GetType() == typeof(string)) aktion = (string)this.Parameter[0];

            Datenbestand bestand = bs;
            if (this.Parameter != null && this.Parameter.Length > 1 && this.Parameter[1] != null && this.Parameter[1].GetType() == typeof(Datenbestand))
                bestand = (Datenbestand)this.Parameter[1];
            if (bestand == null && Parameter != null && Parameter.Length > 2 && Parameter[2] != null && Parameter[2].GetType() == typeof(Datenbestand))
                bestand = (Datenbestand)this.Parameter[2];

            Profil profil = null;
            if (this.Parameter != null && this.Parameter.Length > 3 && this.Parameter[3] != null && this.Parameter[3].GetType() == typeof(Profil))    
                profil = (Profil)this.Parameter[3];

            OKSTRAWerkzeug.OKSTRAWerkzeug okstraWerk = null;
            if (this.Parameter != null && this.Parameter.Length > 4 && this.Parameter[4] != null && this.Parameter[4].GetType() == typeof(OKSTRAWerkzeug.OKSTRAWerkzeug))
                okstraWerk = (OKSTRAWerkzeug.OKSTRAWerkzeug)this.Parameter[4];

            // Without any data set, the tool is asked to load an OKSTRA file, and whatever it then
            // holds in Bestand is used.
            if (bestand == null)
            {
                okstraWerk.LadeOkstraDatei(this, null, null);
                bestand = okstraWerk.Bestand;
            }

            if (bestand == null)
            {
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Kein Datenbestand zur Verknüpfung mit Nachbarschema-Daten vorhanden. Der Vorgang wird abgebrochen.", "Information",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.No);
                return retVal;
            }

            // lade Nachbarstandards
            string dateiName = okstraWerk.WähleDateiAus(" (ISYBAU-Daten)", "XML-Dateien (*.xml)|*.xml", "*ISYBAU*", false);
            // A cancelled file choice becomes a placeholder name that fails the Exists check
            // below, so the user gets the "nicht verfügbar" message and the method returns.
            if (dateiName == null) dateiName = "<unbekannt>";
            FileInfo fi = new FileInfo(dateiName);
            if (!fi.Exists)
            {
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Die Datei " + dateiName + " ist nicht verfügbar. Der Vorgang wird abgebrochen.", "Information",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.No);
                return retVal;
            }

            // Builds the prefix that marks references to this file. For example, the file
            // Kanal.xml gives "*kanal.xml*".
            string fn = "*" + fi.Name.ToLower() + "*";

            DateiEingabe ein = DateiEingabe.Erzeuge(dateiName);
            Fremddatenbestand fremdbestand = null;
            int anz = 0;
            try
            {
                try
                {
                    // Load failures are shown as a warning and rethrown, so the outer catch
                    // discards the partial foreign data set.
                    fremdbestand = IsybauObjekt.Importiere(ein);
                    anz = fremdbestand.GibAnzahl();
                }
                catch (System.Exception ex)
                {
                    OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Laden der Daten. Meldung: " + ex.Message, "Warnung",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
                    throw;
                }

                try
                {
                    // anz is reset here and from now on counts the foreign objects found for
                    // linking, not the imported objects.
                    anz = 0;
                    Enumerator e = bestand.GibEnumerator();
                    while (e.MoveNext())
                    {
                        Fachobjekt fob = e.Current as Fachobjekt;
                        if (fob.HatEigenschaft("Informationstext"))
                        {
                            AnyType a = fob.Gib("Informationstext");
                            if (a.GibTyp() == eTyp.text)
                            {
                                Enumerator enuan = a.GibEnumerator();
                                // Matches for one object are collected first, and the links are
                                // created only after its Informationstext values have been fully
                                // enumerated.
                                ArrayList zuVerknuepfen = new ArrayList();
                                while (enuan.MoveNext())
                                {
                                    string itxt = enuan.GibObjekt<string>();
                                    // The prefix must sit at position 0 and is compared in lower
                                    // case, while the identifier is cut from the original text.
                                    // For example, "*Kanal.xml*AB*12" with prefix "*kanal.xml*"
                                    // gives "AB_12".
                                    if (itxt.ToLower().IndexOf(fn) == 0)
                                    {
                                        string kennung = itxt.Substring(fn.Length).Replace("*", "_");
                                        // Identifiers that the foreign data set cannot find are
                                        // ignored without any message.
                                        Fremdobjekt fremdobjekt = fremdbestand.Suche(kennung);
                                        if (fremdobjekt != null)
                                        {
                                            zuVerknuepfen.Add(fremdobjekt);
                                            anz++;
                                        }
                                    }
                                }
                                foreach (Fremdobjekt fremdobjekt in zuVerknuepfen)
                                {
                                    // Links are set on both sides, so each side can navigate to
                                    // the other.
                                    fob.Verknuepfe(fremdobjekt);
                                    fremdobjekt.Verknuepfe(fob);
                                }
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    string meldung = OKSTRAWerkzeug.NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
                    OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler beim Verknüpfen der OKSTRA-Daten mit den ISYBAU-Daten. Meldung: " + meldung, "Warnung",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, DialogResult.No);
                    throw;
                }
            }
            catch (System.Exception ex)
            {
                // Both inner catches rethrow to here. The failure is logged as a hidden warning,
                // and the partial foreign data set is released and set to null.
                Umgebung.Melde(-1, ex.Message, eMeldTyp.warnung, eProtokollTyp.versteckt);
                if (fremdbestand != null)
                {
                    fremdbestand.Vernichte();
                    fremdbestand = null;
                }
            }
            finally
            {
                // The file input is released on every path, whether the import succeeded or
                // failed.
                if (ein != null) ein.Vernichte();
            }
            // On failure fremdbestand is null at this point, so the tool's previous Fremdbestand
            // is replaced with null.
            okstraWerk.Fremdbestand = fremdbestand;

            return retVal;
        }
 
       public string Kategorie
        {
            get { return "Plugins"; }
        }
        public string Beschreibung
        {
            get { return "ISYBAU"; }
        }
        public string Gruppe
        {
            get { return "Nachbarstandards"; }
        }
        public string[] Untergruppen
        {
            get { return new string[] { "laden" }; }
        }
        public bool Multibestand
        {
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
    }
    public class Nullpunktorte : IPlugin
    {
        bool anzeige = false;
        bool sichtbarkeit = true;
        object[] parameter = null;
        object[] ergebnis = null;

        /// <summary>
        /// The plugin starts hidden (Sichtbarkeit false) and with Anzeige set to true.
        /// </summary>
        public Nullpunktorte()
        {
            Sichtbarkeit = false;
            Anzeige = true;
        }

        /// <summary>
        /// Die eigentliche Arbeit
        /// </summary>
        public ArrayList FuehreAus(Datenbestand bestand, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            ArrayList retVal = new ArrayList();
            if (bestand == null) return retVal;

            string auswahl = parms != null && parms.Length > 0? parms[0] : "";

            // Objektartname Nullpunktort/-punktort
            Oklabi_NET.Version version = bestand.GibVersion();
            // The type name depends on the model version. Version 1.13 gives "Nullpunktsort",
            // while 1.14 or 2.0 give "Nullpunktort"; the relation name below is derived from it.
            string opName = (version.GibHauptversion() == 1 && version.GibUnterversion() < 14 ? "Nullpunktsort" : "Nullpunktort");

            // Beziehung An Nullpunktort bzw hat_Nullpunktsort
            string bzopName = "hat_" + opName;

            string messName = "";
            string messSymbolKennung = "";
            int kmWert = 0;
            bool neueRef = false;

            // The filter restricts the enumeration to objects of this single type.
            Objektart oaNp = Objektart.Gib(opName, version);
            // Liste der zurückzugebenden Objekte
            Objektartfilter filter = new Objektartfilter();
            filter.FuegeHinzu(oaNp);
            Enumerator e = bestand.GibEnumerator(filter);
            while (e.MoveNext())
            {
                Fachobjekt fob_Np = e.Current as Fachobjekt;
                // Mode "alle" returns every object of the type without any further checks. The
                // other modes are tested by exact, case-sensitive string comparison, so they must
                // match Untergruppen literally.
                if (auswahl == "alle")
                {
                    // nur alle Nullpunktorte
                    retVal.Add(fob_Np);
                    continue;
                }
                // Each object goes through a chain of checks: street point, then section or
                // branch, then zero point, then the foreign key. The first missing link decides
                // the object's outcome, and the object is skipped for every other mode.
                AnyType a = fob_Np.Gib("bei_Strassenpunkt");
                if (a.IstUnbelegt())
                {
                    // kein Straßenpunkt: auswählen, wenn "nicht verortet" gewünscht ist
                    if (auswahl == "nicht verortet") retVal.Add(fob_Np);
                    continue;
                }
                Fachobjekt fob_Sp = a.Gib<Fachobjekt>();
                a = fob_Sp.Gib("auf_Abschnitt_oder_Ast");
                if (a.IstUnbelegt())
                {
                    // kein Abschnitt/Ast: auswählen, wenn "nicht verortet" gewünscht ist
                    if (auswahl == "nicht verortet") retVal.Add(fob_Np);
                    a = fob_Sp.Gib("Oklabinummer");
                    kmWert = a.Gib<int>();
                    continue;
                }
                // Picks one object from the section or branch relation. An
                // Abschnitt_oder_Ast_Symbol ends the search and sets neueRef from the shape of its
                // Kennung. Otherwise the first object without a recorded successor ends the
                // search, with neueRef true only if it is an Ast. If no object qualifies, fob is
                // the last one visited.
                Enumerator ea = a.GibEnumerator();
                // Es ist okay, wenn genau ein Objekt der Abschnitt_oder_Ast_Symbol-Art vorhanden ist. 
                Fachobjekt fob = null;
                messName = "";
                while (ea.MoveNext())
                {
                    fob = ea.GibObjekt<Fachobjekt>();
                    if (string.Compare(fob.GibObjektartname(), "Abschnitt_oder_Ast_Symbol") == 0)
                    {
                        a = fob.Gib("Kennung");
                        if (!a.IstUnbelegt())
                        {
                            messName = a.Gib<string>();
                            // neueRef holds for a Kennung of length 9, or of length 16 whose first
                            // seven characters repeat at index 9. For example, "1234567AB1234567"
                            // qualifies.
                            neueRef = messName.Length == 9 || (messName.Length == 16  && messName.Substring(0, 7) == messName.Substring(9, 7));
                        }
                        break;
                    }
                    neueRef = string.Compare(fob.GibObjektartname(), "Ast") == 0;
                    a = fob.Gib("hat_Nachfolger_hist_Objekt");
                    if (a.IstUnbelegt())
                    {
                        a = fob.Gib("Fachkennung");
                        if (!a.IstUnbelegt()) messName = a.Gib<string>();
                        break;
                    }
                }
                ea.Vernichte();

                a = fob_Np.Gib("bei_Nullpunkt");
                if (a.IstUnbelegt())
                {
                    // kein Nullpunkt: auswählen, wenn "ohne Nullpunkt" gewünscht ist
                    if (auswahl == "ohne Nullpunkt") retVal.Add(fob_Np);
                    continue;
                }
                // The zero point is chosen with the same rule: a Nullpunkt_Symbol, or else the
                // first object without a successor. Without either, fob_Npkt ends as the last
                // object visited.
                ea = a.GibEnumerator();
                Fachobjekt fob_Npkt = null;
                messSymbolKennung = "";
                // Es ist okay, wenn genau ein Objekt der Nullpunkt_Symbol-Art vorhanden ist. 
                while (ea.MoveNext())
                {
                    fob_Npkt = ea.GibObjekt<Fachobjekt>();
                    if (string.Compare(fob_Npkt.GibObjektartname(), "Nullpunkt_Symbol") == 0)
                    {
                        a = fob_Npkt.Gib("Kennung");
                        if (!a.IstUnbelegt()) messSymbolKennung = a.Gib<string>();
                        break;
                    }
                    a = fob_Npkt.Gib("hat_Nachfolger_hist_Objekt");
                    // wenn noch kein Nachfolger festgehalten ist
                    if (a.IstUnbelegt())
                    {
                        a = fob_Npkt.Gib("Fachkennung");
                        if (!a.IstUnbelegt()) messSymbolKennung = a.Gib<string>();
                        break;
                    }
                }
                ea.Vernichte();
                // fob_Npkt stays null only when the bei_Nullpunkt value yields no element at all.
                if (fob_Npkt == null)
                {
                    // kein Nullpunkt: auswählen, wenn "ohne Nullpunkt" gewünscht ist
                    if (auswahl == "ohne Nullpunkt") retVal.Add(fob_Np);
                    continue;
                }
                // prüfe Fremdschlüssel
                a = fob_Npkt.Gib(bzopName);
                // An object with an empty foreign key is skipped for every mode.
                if (a.IstUnbelegt())
                    // wenn der Nullpunktort/-punkt nicht verknüpft ist -- der hat ihn als Nachfolger, daher OK
                    continue;
                // Exactly one foreign-key value selects the object for "nur bei Nullpunkt". Two or
                // more values select it for "Korrekt verortet", but only when neueRef was set for
                // this object's section or branch.
                if (a.GibAnzahl() == 1)
                {
                    if (auswahl == "nur bei Nullpunkt") retVal.Add(fob_Np);
                }
                else if (neueRef && auswahl == "Korrekt verortet")
                    retVal.Add(fob_Np);
            }
            messSymbolKennung = messSymbolKennung + " " + messName + " " + kmWert.ToString();
            return retVal;
        }
        public string Kategorie
        {
            get { return "Plugins"; }
        }
        public string Beschreibung
        {
            get { return "Nullpunktorte finden"; }
        }
        public string Gruppe
        {
            get { return "Suche"; }
        }
        public string[] Untergruppen
        {
            get { return new string[] { "Korrekt verortet", "nur bei Nullpunkt", "nicht verortet", "ohne Nullpunkt", "alle" }; }
        }
        public bool Anzeige
        {
            get { return anzeige; }
            set { anzeige = value; }
        }
        public bool Multibestand
        {
            get { return false; }
        }
        public bool Sichtbarkeit
        {
            get { return sichtbarkeit; }
            set { sichtbarkeit = value; }
        }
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
    }
    public class Objektsuche : IPlugin
    {
        bool anzeige = false;
        bool sichtbarkeit = true;
        object[] parameter = null;
        object[] ergebnis = null;

        /// <summary>
        /// This search plugin starts visible and with Anzeige set to true.
        /// </summary>
        public Objektsuche()
        {
            Sichtbarkeit = true;
            Anzeige = true;
        }

        /// <summary>
        /// Die eigentliche Arbeit
        /// </summary>
        public ArrayList FuehreAus(Datenbestand bestand, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            ArrayList retVal = new ArrayList();
            if (bestand == null) return retVal;

            // An empty mode, or "positiv" in any letter case, selects matching objects. Any other
            // text, such as "negativ", selects the non-matching ones.
            string auswahl = parms != null && parms.Length > 0 ? parms[0] : "";
            // Sollen die Objekte ausgewählt werden, auf welche die Bedingung passt oder jene, für die das nicht zutrifft?
            bool wennTreffer = auswahl == null || auswahl.Length == 0 || auswahl.ToLower().Equals("positiv") ;

            // The pattern comes from the Parameter property, not from parms. An empty pattern
            // returns the empty list without scanning the data set.
            string suchmuster = parameter != null && parameter.Length > 0 ? (string)parameter[0] : "";
            if (suchmuster.Length == 0) return retVal;

            try
            {
                // An invalid pattern throws when the Regex is constructed; the catch below shows
                // it together with the pattern.
                Regex r = new Regex(suchmuster);
                Enumerator e = bestand.GibEnumerator();
                // Math.Max keeps the divisor in the percentage calculation at 1 or more, even for
                // an empty data set.
                int anzahl = Math.Max(bestand.GibAnzahl(), 1);
                int zaehler = 0;
                // The report interval grows with size: 47 objects up to 10000, 97 up to 100000,
                // and 997 above that.
                int frequenz = 47;
                if (anzahl > 100000)
                    frequenz = 997;
                else if (anzahl> 10000)
                    frequenz = 97;
                while (e.MoveNext())
                {
                    zaehler++;
                    // Data sets under 100 objects report after every object. For example, with 200
                    // objects the first report comes at object 47 and shows (int)(23.5 + 0.5) = 24
                    // percent.
                    if (progress != null && (anzahl < 100 || (zaehler % frequenz) == 0))
                    {
                        int i = (int)(100.0 * zaehler / anzahl + 0.5);
                        progress.Melde(i, eFortTyp.zähler);
                        string s = "Fachobjekt " + zaehler.ToString() + " von "+anzahl.ToString();
                        Umgebung.Melde(-1, s, eMeldTyp.meldung, eProtokollTyp.belastend);
                    }
                    if (cancel != null)
                    {
                        // Cancellation returns the objects matched so far; the finally block still
                        // resets the progress display.
                        if (cancel.Empfange())
                        {
                            return retVal;
                        }
                    }
                    Fachobjekt fob = e.Current as Fachobjekt;
                    AnyType a = fob.Gib("Signatur");
                    // Only objects with exactly one text-typed Signatur value are tested; all
                    // others are excluded in both modes.
                    if (a.IstUnbelegt() || a.IstMehrwertig() || a.GibTyp() != eTyp.text) continue;
                    string s1 = a.Gib<string>();
                    Match m = r.Match(s1);
                    // Since && binds tighter than ||, an object is added exactly when the match
                    // result equals wennTreffer.
                    if (m.Success && wennTreffer || !m.Success && !wennTreffer)
                        retVal.Add(fob);
                }
            }
            catch (System.Exception ex)
            {
                // After an error the objects collected before it are still returned.
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Suche mit Muster " + suchmuster + " Meldung lautet:\n" + ex.Message, "Fehler",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);
            }
            finally
            {
                if (progress != null)
                {
                    // Progress zurücksetzen
                    Umgebung.Melde(-1, "", eMeldTyp.meldung, eProtokollTyp.belastend);
                    // Clears the status text and sends the end signal, so the host's progress
                    // display is reset however the method ended.
                    progress.Melde(0, eFortTyp.EndeMeldung);
                }
            }
            return retVal;
        }
        public string Kategorie
        {
            get { return "Plugins"; }
        }
        public string Beschreibung
        {
            get { return "Objekt per Kennung finden"; }
        }
        public string Gruppe
        {
            get { return "Suche"; }
        }
        public string[] Untergruppen
        {
            get { return new string[] { "positiv", "negativ" }; }
        }
        public bool Multibestand
        {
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
    }

}
