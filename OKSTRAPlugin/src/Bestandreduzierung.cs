/*
 * Removes from a loaded dataset every domain object whose object type the chosen profile does not
 * admit. FuehreAus takes the dataset, profile and optional tool from the Parameter array and
 * checks that dataset and profile carry the same version text. It then gathers the objects of all
 * rejected types through a filtered enumerator and passes the list to Bereinige, which destroys
 * them one by one. While this runs, a nested Protokollant for the "Fehlende" log type drops
 * messages starting with "Validieren"; it is unregistered in the finally block. Progress and
 * cancellation are checked per object in both passes, and a cancel during gathering deletes
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using Oklabi_NET;

using OKSTRAWerkzeug;

namespace OKSTRAPlugin {
    /// <summary>
    /// Reduziert den Fachobjektbestand um unerwünschte Objektarten.
    /// </summary>
    public class Bestandreduzierung : IPlugin {
        /// <summary>
        /// Erzeuge die Instanz.
        /// </summary>
        public Bestandreduzierung() {
            // Whether the plugin is visible follows the host setting for using the plugin menu,
            // overriding the field default of true.
            Sichtbarkeit = Umgebung.GibEinstellung<bool>(eEinstellung.MenuPluginsNutzen);
            Anzeige = false;
        }

        /// <summary>
        /// Entfernt alle Fachobjekte, deren Objektart vom Profil nicht zugelassen ist.
        /// </summary>
        /// <param name="bs">Der vom Benutzer geladene Bestand. Wird immer mitgeliefert.</param>
        /// <param name="parms">Unbenutzt. Ggf. durch Parameter ersetzt.</param>
        /// <param name="progress">Wird vom Aufruf mitgeliefert. Kann auch null sein.</param>
        /// <param name="cancel">Wird vom Aufruf mitgeliefert. Kann auch null sein.</param>
        /// <returns>Immer null.</returns>
        public ArrayList FuehreAus(Datenbestand bs, string[] parms, Fortschrittswaechter progress, Abbruchsignal cancel) {
            ArrayList ergebnis = null;
            // bs is only the fallback: a Datenbestand in Parameter[1] replaces it, and
            // Parameter[2] is consulted only if the result is still null.
            Datenbestand qbestand = bs; // Provenienzdatenbestand

            // The exact-type test with GetType() rejects instances of classes derived from
            // Datenbestand; the same holds for the profile and tool checks below.
            if (Parameter != null && Parameter.Length > 1 && Parameter[1] != null && Parameter[1].GetType() == typeof(Datenbestand))
                qbestand = (Datenbestand)Parameter[1];
            if (qbestand == null && Parameter != null && Parameter.Length > 2 && Parameter[2] != null && Parameter[2].GetType() == typeof(Datenbestand))
                qbestand = (Datenbestand)Parameter[2];

            if (qbestand == null) {
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Kein Bestand geladen. Der Vorgang wird abgebrochen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.No);
                return ergebnis;
            }

            Profil profil = null;

            if (Parameter != null && Parameter.Length > 3 && Parameter[3] != null && Parameter[3].GetType() == typeof(Profil))
                profil = (Profil)Parameter[3];

            if (profil == null) {
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Kein Profil gewählt. Der Vorgang wird abgebrochen.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.No);
                return ergebnis;
            }

            Oklabi_NET.Version qversion = qbestand.GibVersion();
            Oklabi_NET.Version pversion = profil.GibVersion();
            // Versions are compared by their text form. On a mismatch both Version objects are
            // destroyed before returning; on a match only the profile's is, because qversion is
            // still needed by Objektart.Gib and is destroyed after the try block.
            if (qversion.GibText(true) != pversion.GibText(true)) {
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Datenbestand und Profil besitzen verschiedene Versionen:" + '\n' +
                    "   " + qversion.GibText(true) + '\n' +
                    "   " + pversion.GibText(true) + '\n' +
                    "Die Verschmelzung wird beendet.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                    DialogResult.No);
                qversion.Vernichte();
                pversion.Vernichte();
                return ergebnis;
            }
            pversion.Vernichte();
            pversion = null;

            OKSTRAWerkzeug.OKSTRAWerkzeug owz = null;
            // The tool is optional; without it the reduction still runs, only the Bestand update
            // at the end is skipped.
            if (Parameter != null && Parameter.Length > 4 && Parameter[4] != null && Parameter[4].GetType() == typeof(OKSTRAWerkzeug.OKSTRAWerkzeug))
                owz = (OKSTRAWerkzeug.OKSTRAWerkzeug)Parameter[4];
            Protokollant proto = null;
            try {
                Umgebung.Melde(-1, "Sammle Fachobjekte", eMeldTyp.PlugIn, eProtokollTyp.Arbeit);
                // anz sums the object counts of all rejected types and is used only for progress
                // scaling and the start message.
                int anz = 0; // Gesamtgrößte
                ArrayList objektarten = qbestand.GibObjektarten();
                ArrayList klassen = new ArrayList(); // zu löschende Klassen:
                foreach (string objektart in objektarten) {
                    Objektart oa = Objektart.Gib(objektart, qversion);
                    // Each type name found in the dataset is resolved for the dataset's version,
                    // and every type the profile rejects joins the filter list.
                    if (!profil.IstZugelassen(oa)) {
                        klassen.Add(oa);
                        anz += qbestand.GibAnzahlObjekte(objektart);
                    }
                }
                // Progress step per object, e.g. anz = 400 gives 0.25 per object; anz = 0 uses 1.0
                // to avoid dividing by zero.
                double schritt = 100.0 / (anz > 0 ? anz : 1.0);
                double x = 0.0;
                if (progress != null) progress.Melde(0, eFortTyp.Null);
                bool canceled = false;
                if (klassen.Count > 0) {
                    Umgebung.Melde(-1, string.Format("{0} Starte Bestandsreduzierung: {1} Fachobjekte betroffen.", DateTime.Now.ToString(), anz), eMeldTyp.PlugIn,
                        eProtokollTyp.Fehlende);
                    // The enumerator built from this filter yields only objects of rejected types.
                    Objektartfilter filter = Objektartfilter.Erzeuge(klassen);
                    // Objects are gathered here and destroyed only after the enumeration has
                    // finished, so nothing is destroyed while the enumerator is still walking the
                    // dataset.
                    List<Fachobjekt> zuBeseitigen = new List<Fachobjekt>();
                    Enumerator enu = qbestand.GibEnumerator(filter);
                    // Unterdrücke Validierung beim Löschen
                    proto = new MeinProtokollant();
                    // Casting x to int truncates, so with a step of 0.25 the reported value rises
                    // once every four objects.
                    while (enu.MoveNext()) {
                        x += schritt;
                        if (progress != null) progress.Melde((int)(x), eFortTyp.Zeichen);
                        // canceled is assigned inside the condition, so it stays false when no
                        // cancel signal was supplied.
                        if (cancel != null && (canceled = cancel.Empfange()))
                            break;
                        Fachobjekt fo = (Fachobjekt)enu.Current;
                        zuBeseitigen.Add(fo);
                    }
                    // A cancel while gathering leaves the dataset untouched, since deletion has
                    // not started yet.
                    if (canceled) {
                        Umgebung.Melde(-1, string.Format("{0} Abbruch Bestandsreduzierung: keine Fachobjekte beseitigt.", DateTime.Now.ToString(), anz), eMeldTyp.PlugIn,
                          eProtokollTyp.Fehlende);
                    }
                    else {
                        // groesse is the number gathered; the end message reports it whether or
                        // not Bereinige ran to completion.
                        int groesse = zuBeseitigen.Count;
                        Bereinige(ref zuBeseitigen, progress, cancel);
                        Umgebung.Melde(-1, string.Format("{0} Beende Bestandsreduzierung: {1} Fachobjekte beseitigt.", DateTime.Now.ToString(), groesse), eMeldTyp.PlugIn,
                          eProtokollTyp.Fehlende);
                        // The tool's Bestand is reassigned only when it already equals the reduced
                        // dataset, passing the same object back through its setter.
                        if (owz != null) {
                            if (object.Equals(owz.Bestand, qbestand))
                                owz.Bestand = qbestand;
                        }
                    }
                }
            }
            catch (Exception e) {
                // Any exception is both logged and shown; ergebnis stays null in every path.
                string meldung = DateTime.Now.ToString() + " Fehler bei Bestandreduzierung mit Profil, Meldung lautet: " + Ausnahme.GibAusnahmeText(e);
                Umgebung.Melde(-1, meldung, eMeldTyp.PlugIn, eProtokollTyp.Fehlende);
                OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow(meldung, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
            }
            finally {
                // Runs on success, cancel and error alike: unregisters the filtering log, ends the
                // progress display and clears the status message.
                if (proto != null) proto.Vernichte();
                if (progress != null) progress.Melde(0, eFortTyp.Ende);
                Umgebung.Melde(-1, "", eMeldTyp.PlugIn, eProtokollTyp.Arbeit);
            }
            qversion.Vernichte();
            return ergebnis;
        }

        /// <summary>
        /// Second pass with its own progress run from zero: destroys each listed object via
        /// Vernichte and stops at the first received cancel, leaving earlier objects destroyed and
        /// later ones in place.
        /// </summary>
        private void Bereinige(ref List<Fachobjekt> liste, Fortschrittswaechter progress, Abbruchsignal cancel) {
            Umgebung.Melde(-1, "Lösche Fachobjekte", eMeldTyp.PlugIn, eProtokollTyp.Arbeit);
            int groesse = liste.Count;
            double schritt = 100.0 / (groesse > 0 ? groesse : 1.0);
            double x = 0.0;
            if (progress != null) progress.Melde(0, eFortTyp.Null);
            bool canceled = false;
            Umgebung.Melde(-1, string.Format("{0} Beginne Löschung der Fachobjekte", DateTime.Now.ToString()), eMeldTyp.PlugIn,
                          eProtokollTyp.Fehlende);
            // Progress is advanced and cancel checked before each destruction, so a cancel spares
            // the current object too.
            foreach (Fachobjekt fo in liste) {
                x += schritt;
                if (progress != null) progress.Melde((int)(x), eFortTyp.Zeichen);
                if (cancel != null) {
                    if (canceled = cancel.Empfange())
                        break;
                }
                fo.Vernichte();
            }
            if (progress != null) progress.Melde(0, eFortTyp.Ende);
            if (canceled)
                Umgebung.Melde(-1, string.Format("{0} Löschung der Fachobjekte abgebrochen", DateTime.Now.ToString()), eMeldTyp.PlugIn,
                          eProtokollTyp.Fehlende);
            else
                Umgebung.Melde(-1, string.Format("{0} Löschung der Fachobjekte beendet: {1}", DateTime.Now.ToString(), groesse), eMeldTyp.PlugIn,
                          eProtokollTyp.Fehlende);
        }

        /// <summary>
        /// Registers itself for the "Fehlende" log type and keeps the Protokollant returned by
        /// Umgebung.Registriere as the target for forwarded messages.
        /// </summary>
        public class MeinProtokollant : Protokollant {
            private Protokollant protokoll;

            public MeinProtokollant() {
                protokoll = Umgebung.Registriere(this, eProtokollTyp.Fehlende);
            }

            /// <summary>
            /// Text beginning with "Validieren" is dropped; everything else goes to the stored log,
            /// and with no stored log all messages are dropped.
            /// </summary>
            public override void Melde(int nr, string text, eMeldTyp typ) {
                // Unterdrücke Validierung bei löschen.
                if (protokoll != null && !text.StartsWith("Validieren")) protokoll.Melde(nr, text, typ);
            }

            /// <summary>
            /// Registers the stored log again for the same type; if none was stored, Registriere is
            /// called with null instead.
            /// </summary>
            public override void Vernichte() {
                if (protokoll != null) {
                    Umgebung.Registriere(protokoll, eProtokollTyp.Fehlende);
                    protokoll = null;
                }
                else
                    Umgebung.Registriere((Protokollant)null);
                base.Vernichte();
            }
        }

        #region IPlugin-Elemente

        /// <summary>
        /// Fixed strings the host reads through IPlugin; only the comment below ties Kategorie to
        /// the navigator.
        /// </summary>
        public string Kategorie {
            get {
                return "Plugins"; // Für den Naviagtor!
            }
        }

        public string Beschreibung {
            get {
                return "Datenbestand";
            }
        }

        public string Gruppe {
            get {
                return "Korrekturen";
            }
        }

        public string[] Untergruppen {
            get {
                return new string[] { "mit Profil reduzieren" };
            }
        }

        /// <summary>
        /// Returns false; FuehreAus works on a single dataset.
        /// </summary>
        public bool Multibestand {
            get {
                return false;
            }
        }

        /// <summary>
        /// Set to false by the constructor.
        /// </summary>
        bool anzeige;
        public bool Anzeige {
            get {
                return anzeige;
            }
            set {
                anzeige = value;
            }
        }

        /// <summary>
        /// The default true is replaced in the constructor by the menu setting.
        /// </summary>
        bool sichtbarkeit = true;
        public bool Sichtbarkeit {
            get {
                return sichtbarkeit;
            }
            set {
                sichtbarkeit = value;
            }
        }

        /// <summary>
        /// Filled by the caller before FuehreAus runs: index 1 or 2 the dataset, 3 the profile, 4
        /// the tool; index 0 is not read.
        /// </summary>
        object[] parameter = null;
        public object[] Parameter {
            get {
                return parameter;
            }
            set {
                parameter = value;
            }
        }
        /// <summary>
        /// FuehreAus never writes this field, so it only holds what a caller stores.
        /// </summary>
        object[] ergebnis = null;
        public object[] Ergebnis {
            get {
                return ergebnis;
            }
            set {
                ergebnis = value;
            }
        }

        #endregion
    }
}
