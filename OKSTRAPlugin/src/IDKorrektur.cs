/*
 * Fills the empty ID of each non-reference object in an IDMVU data set from its single-valued text
 * InternId, then reports how many of all enumerated objects were changed. FuehreAus first reads
 * the name of the data set's data model. OKSTRA data only gets an information box, IDMVU data is
 * corrected, and any other model is left alone without a message. Errors are caught and shown in
 * message boxes rather than passed to the caller, and the returned list is always empty.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using OKSTRAWerkzeug;
using Oklabi_NET;

namespace OKSTRAPlugin
{
    /// <summary>
    /// Ergänzt in IDMVU-Daten die fehlende ID aus der InternId
    /// </summary>
    public class IDKorrektur : IPlugin
    {
        /// <summary>
        /// Backing fields for the host-facing Anzeige, Sichtbarkeit, Parameter and Ergebnis
        /// properties.
        /// </summary>
        bool anzeige = false;
        bool sichtbarkeit = true;
        object[] parameter = null;
        object[] ergebnis = null;

        public IDKorrektur()
        {
            // The plugin's visibility follows the zeigeTestmenue setting, read once when the
            // plugin is constructed.
            Sichtbarkeit = Umgebung.GibEinstellung<bool>(eEinstellung.zeigeTestmenue);
            Anzeige = false;
        }

        /// <summary>
        /// Die eigentliche Arbeit
        /// </summary>
        public ArrayList FuehreAus(Datenbestand bestand, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            ArrayList retVal = new ArrayList();
            if (bestand != null)
            {
                // Only the first parms entry is read; a null or empty parms array yields the empty
                // string.
                string auswahl = parms != null && parms.Length > 0 ? parms[0] : "";
                bool id_setzen = auswahl == null || auswahl.Length==0 || auswahl.ToLower().Equals("ID erzeugen");
                try
                {
                    // The version and model lookup sits in the outer try, so a failure here ends
                    // in the "Bestandsversion" error box rather than the correction error box.
                    Oklabi_NET.Version version = bestand.GibVersion();
                    Fachmodell m = version.GibFachdatenmodell();
                    if (m.GibName() == "OKSTRA")
                    {
                        try 
                        {
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Die Korrektur der ID ist für OKSTRA-Daten nicht vorgesehen", "Information", 
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.No);
                        }
                        catch (System.Exception ex)
                        {
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei ID-Korrektur, Meldung lautet:\n" + ex.Message, "Fehler", 
                                MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);

                        }
                    }
                    else if (m.GibName() == "IDMVU")
                    {
                        try
                        {
                            // Objects are visited in enumerator order, and the ID-property check
                            // is cached per type name. For a sequence of types A, A, B, A the
                            // properties are inspected three times, not four.
                            Enumerator e = bestand.GibEnumerator();
                            int anzGesetzt = 0;
                            int anzGesamt = 0;
                            string objektartname = "";
                            bool ohneIdFeld = true;
                            // A single AnyType buffer is filled again for every assignment and
                            // released after the summary box.
                            AnyType any = AnyType.Erzeuge("");
                            while (e.MoveNext())
                            {
                                // Every enumerated object is counted, including references and
                                // objects whose type has no ID property, so the summary reads e.g.
                                // "5 (von 120)".
                                anzGesamt++;
                                Fachobjekt fob = e.Current as Fachobjekt;
                                string name = fob.GibObjektartname();
                                if (name != objektartname)
                                {
                                    // neuer Objektartname: prüfe, ob ID-Feld vorhanden
                                    objektartname = name;
                                    ohneIdFeld = true;
                                    foreach (Eigenschaft e1 in fob.GibObjektart().GibEigenschaften(true))
                                    {
                                        if (e1.GibName() != "ID" || e1.GibTyp() != eTyp.text) continue;
                                        // ohneIdFeld becomes false only when the type has a
                                        // text-typed property named ID; objects of any other type
                                        // are skipped.
                                        ohneIdFeld = false;
                                        break;
                                    }
                                }
                                // Reference objects are skipped, and only an unset ID is filled,
                                // so existing ID values are never overwritten.
                                if (!ohneIdFeld && !fob.IstReferenz())
                                {
                                    AnyType wert = fob.Gib("ID");
                                    if (wert.IstUnbelegt())
                                    {
                                        wert = fob.Gib("InternId");
                                        // InternId is copied only if it holds exactly one value of
                                        // text type; multi-valued or non-text InternIds leave the
                                        // ID empty.
                                        if (wert.GibAnzahl() == 1 && wert.GibTyp() == eTyp.text)
                                        {
                                            try
                                            {
                                                any.Setze<string>(wert.Gib<string>());
                                                fob.Setze("ID", any);
                                                anzGesetzt++;
                                            }
                                            catch (NurLesen nl)
                                            {
                                                // A NurLesen whose text contains this phrase is
                                                // swallowed and the object is not counted. Any other
                                                // NurLesen is rethrown, which ends the loop in the
                                                // catch below, so no summary box appears.
                                                string text = nl.GibMeldungstext();
                                                if (text.IndexOf("Bei Objektreferenzen darf die Eigenschaft") < 0) throw;
                                            }
                                        }
                                    }
                                }
                            }
                            // The summary is reached only when the whole enumeration finished
                            // without an uncaught exception.
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Korrektur der ID für " + anzGesetzt.ToString() + " (von " + anzGesamt.ToString() + ") ausgeführt", "Information", 
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.No);
                            any.Vernichte();
                        }
                        catch (System.Exception ex)
                        {
                            // For the library's own Ausnahme type its message text is preferred
                            // over the generic exception message.
                            string meldung = OKSTRAWerkzeug.NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Korrektur der ID, Meldung lautet:\n" + meldung, "Fehler", 
                                MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);

                        }

                    }
                }
                catch (System.Exception ex)
                {
                    string meldung = OKSTRAWerkzeug.NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)) ? (ex as Ausnahme).GibMeldungstext() : ex.Message;
                    OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Bestimmung der Bestandsversion, Meldung lautet:\n" + meldung, "Fehler", 
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.No);

                }
            }
            // Nothing is ever added to retVal, so the host receives an empty list on every path.
            return retVal;
        }

        public string Kategorie
        {
            get { return "Plugins"; }
        }
        public string Beschreibung
        {
            get { return "Kennung korrigieren"; }
        }
        public string Gruppe
        {
            get { return "Korrekturen"; }
        }
        public string[] Untergruppen
        {
            get { return new string[] {"ID erzeugen (nur für IDMVU-Daten)"}; }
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
