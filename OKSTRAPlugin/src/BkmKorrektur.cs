/*
 * Adds a block to every Betriebskilometer object in an OKSTRA data set that has none. It finds the
 * object's street by following references: bei_Strassenpunkt, then auf_Abschnitt_oder_Ast, then
 * the street reference. New blocks are created on demand, one per street InternId, and kept in a
 * Hashtable until the loop ends. Only then are all of them handed to the data set through
 * Verschiebe. Results and errors are reported only through message boxes, so the returned list is
 * always empty. The remaining IPlugin members return fixed menu texts or store simple values.
 */
using System;
using Oklabi_NET;
using OKSTRAWerkzeug;
using System.Collections;
using System.Windows.Forms;

namespace OKSTRAPlugin
{
    /// <summary>
    /// Plugin listed under group "Korrekturen", subgroup "Block defaultieren", that fills in
    /// missing in_Block references.
    /// </summary>
    public class BkmKorrektur : IPlugin
    {
        private bool anzeige = false;
        private bool sichtbarkeit = true;
        private object[] parameter = null;
        private object[] ergebnis = null;

        #region Konstruktoren

        /// <summary>
        /// Sets visible and not displayed through the properties, the same values the field
        /// initializers already give.
        /// </summary>
        public BkmKorrektur()
        {
            this.Sichtbarkeit = true;
            this.Anzeige = false;
        }
        #endregion

        #region Implementierung von IPlugin

        /// <summary>
        /// Returns an empty ArrayList in every case. A null data set returns at once without
        /// showing any message.
        /// </summary>
        public ArrayList FuehreAus(Datenbestand bestand, string[] parms,
            Fortschrittswaechter progress, Abbruchsignal cancel)
        {
            ArrayList argumentrückgabe = new ArrayList();
            if (bestand != null)
            {

                // This outer try catches failures in reading the version, the model or its name,
                // which the inner try does not cover.
                try
                {
                    Oklabi_NET.Version ver = bestand.GibVersion();           // Version of the specified collection
                    Fachmodell modell = ver.GibFachdatenmodell(); // Fachdatenmodell

                    // Das Plugin unterstützt nur das Fachdatenmodell OKSTRA
                    if (modell.GibName() == "OKSTRA")
                    {
                        try
                        {
                            // The filter limits the enumeration to Betriebskilometer objects. The
                            // Block object type is looked up once here and reused for every block
                            // created in the loop.
                            Objektartfilter filter = new Objektartfilter();
                            filter.FuegeHinzu(Objektart.Gib("Betriebskilometer", ver));
                            Objektart blockObjektart = Objektart.Gib("Block",ver);

                            // The major version picks the street attribute name further down:
                            // version 1 reads gehoert_zu_Strasse, any other version reads
                            // zu_Strasse.
                            int hauptversion = ver.GibHauptversion();

                            Enumerator enumerator = bestand.GibEnumerator(filter);
                            int anzahl = 0;
                            int gesamt = 0;
                            // Maps a street's InternId to the block created for it, so all
                            // kilometre objects on one street share a single new block. Example:
                            // three objects on street A and one on street B create two blocks and
                            // make anzahl 4.
                            Hashtable blöcke = new Hashtable();
                            while (enumerator.MoveNext())
                            {
                                // gesamt counts every object visited, including skipped ones.
                                // anzahl counts only objects that received a block.
                                gesamt++;
                                Fachobjekt fo = (Fachobjekt)enumerator.Current;
                                AnyType blockAttribut = fo.Gib("in_Block");
                                // An object that already has any in_Block value is left unchanged.
                                if (blockAttribut.GibAnzahl() > 0)
                                {
                                    // Block zugeordnet -> weiter
                                    continue;
                                }
                                else
                                {
                                    AnyType standortAttribut = fo.Gib("bei_Strassenpunkt");
                                    // Each step of the chain is skipped silently if the attribute
                                    // is unset or is not an object reference (Fachtypanfang). The
                                    // object then keeps no block.
                                    if (standortAttribut.IstUnbelegt() || standortAttribut.GibTyp() != eTyp.Fachtypanfang)
                                    {
                                        continue;
                                    }
                                    Enumerator referenzEnum = standortAttribut.GibEnumerator();
                                    Fachobjekt standort = null;
                                    // The loop with break takes only the first referenced object.
                                    // Any further references are ignored.
                                    while (referenzEnum.MoveNext())
                                    {
                                        standort = (Fachobjekt)referenzEnum.Current;
                                        break;
                                    }
                                    if (standort == null)
                                    {
                                        continue;
                                    }
                                    standortAttribut = standort.Gib("auf_Abschnitt_oder_Ast");
                                    if (standortAttribut.IstUnbelegt() || standortAttribut.GibTyp() != eTyp.Fachtypanfang)
                                    {
                                        continue;
                                    }
                                    referenzEnum = standortAttribut.GibEnumerator();
                                    Fachobjekt abschnittOderAst = null;
                                    while (referenzEnum.MoveNext())
                                    {
                                        abschnittOderAst = (Fachobjekt)referenzEnum.Current;
                                        break;
                                    }
                                    if (abschnittOderAst == null)
                                    {
                                        continue;
                                    }
                                    // Reads the name chosen by hauptversion, so the same walk
                                    // works for both model versions.
                                    standortAttribut = abschnittOderAst.Gib((hauptversion == 1 ? "gehoert_zu_Strasse" : "zu_Strasse"));
                                    if (standortAttribut.IstUnbelegt() || standortAttribut.GibTyp() != eTyp.Fachtypanfang)
                                    {
                                        continue;
                                    }
                                    referenzEnum = standortAttribut.GibEnumerator();
                                    Fachobjekt strasse = null;
                                    while (referenzEnum.MoveNext())
                                    {
                                        strasse = (Fachobjekt)referenzEnum.Current;
                                        break;
                                    }
                                    if (strasse == null)
                                    {
                                        continue;
                                    }
                                    standortAttribut = strasse.Gib("InternId");
                                    // The street's InternId is the cache key. Kilometre objects
                                    // reaching the same street by different sections or branches
                                    // therefore share one block.
                                    string intern = standortAttribut.Gib<string>();
                                    Fachobjekt block = null;
                                    if(blöcke.ContainsKey(intern))
                                    {
                                        block = (Fachobjekt)blöcke[intern];
                                    }
                                    else
                                    {
                                        // The new block exists only in memory until Verschiebe
                                        // runs after the loop. Its Blocknummer is the fixed text
                                        // "00000000", and its auf_Strasse points to the street
                                        // found.
                                        block = blockObjektart.GibInstanz();
                                        AnyType blocknummer = AnyType.Erzeuge("00000000");
                                        block.Setze("Blocknummer", blocknummer);
                                        // The temporary AnyType is released right after use, the
                                        // same pattern followed at each Erzeuge in this loop.
                                        blocknummer.Vernichte();
                                        AnyType strasseWert = AnyType.Erzeuge(strasse);
                                        block.FuegeHinzu("auf_Strasse", strasseWert);
                                        strasseWert.Vernichte();
                                        // Block verbuchen
                                        blöcke[intern] = block;
                                    }
                                    // Links the kilometre object to its block, whether the block
                                    // was just created or taken from the cache.
                                    AnyType blockWert = AnyType.Erzeuge(block);
                                    fo.FuegeHinzu("in_Block",blockWert);
                                    blockWert.Vernichte();
                                    anzahl++;
                                }
                            }
                            // Blocks are handed over only once every object has been processed. If
                            // an exception stops the loop, the blocks created so far do not reach
                            // this step, while the in_Block values already added stay in place.
                            IDictionaryEnumerator blockenum = blöcke.GetEnumerator();
                            while (blockenum.MoveNext())
                            {
                                Fachobjekt block = (Fachobjekt)blockenum.Value;
                                bestand.Verschiebe(block);
                            }
                            // Reports how many objects received a block out of all
                            // Betriebskilometer objects visited.
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Korrektur der Blockzuordnung " +
                                " für " + anzahl.ToString() + " (von "+gesamt.ToString()+") ausgeführt",
                                "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.No);
                        }
                        catch (Exception ex2)
                        {
                            // Errors during the correction show only the exception's Message.
                            OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Korrektur der Blockzuordnung " +
                                " Meldung lautet:\n" + ex2.Message,
                                "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                        }
                    }
                    else
                    {
                        OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Plugin kann nur mit OKSTRA-Daten benutzt werden",
                            "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                    }
                }
                catch (Exception ex)
                {
                    // Errors of type Ausnahme show their GibMeldungstext; any other exception
                    // shows its Message.
                    string meldung = (NavigatorObjekt.PrüfeTyp(ex, typeof(Ausnahme)))
                        ? (ex as Ausnahme).GibMeldungstext()
                        : ex.Message;
                    OKSTRAWerkzeug.OKSTRAWerkzeug.MessageBoxShow("Fehler bei Bestimmung der Bestandsversion, Meldung lautet:\n" +
                        meldung,
                        "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
                }
            }
            // Nothing is ever added to this list, so callers always get zero entries.
            return argumentrückgabe;
        }

        /// <summary>
        /// Top-level menu category under which the host lists this plugin.
        /// </summary>
        public string Kategorie
        {
            get
            {
                return "Plugins";
            }
        }
        /// <summary>
        /// Short description of the plugin's action, shown by the host.
        /// </summary>
        public string Beschreibung
        {
            get
            {
                return "Betriebskilometer korrigieren";
            }
        }
        public string Gruppe
        {
            get
            {
                return "Korrekturen";
            }
        }
        /// <summary>
        /// One subgroup, naming the default-block correction.
        /// </summary>
        public string[] Untergruppen
        {
            get
            {
                return new string[] { "Block defaultieren" };
            }
        }
        /// <summary>
        /// False means the plugin works on a single data set, the one passed to FuehreAus.
        /// </summary>
        public bool Multibestand
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Plain stored flag, false from construction. FuehreAus does not read it.
        /// </summary>
        public bool Anzeige
        {
            get
            {
                return this.anzeige;
            }
            set
            {
                this.anzeige = value;
            }
        }
        /// <summary>
        /// Plain stored flag, true from construction.
        /// </summary>
        public bool Sichtbarkeit
        {
            get
            {
                return this.sichtbarkeit;
            }
            set
            {
                this.sichtbarkeit = value;
            }
        }
        /// <summary>
        /// Stores whatever the caller assigns. It starts as null.
        /// </summary>
        public object[] Parameter
        {
            get
            {
                return this.parameter;
            }
            set
            {
                this.parameter = value;
            }
        }
        /// <summary>
        /// Stores whatever the caller assigns. It starts as null and FuehreAus does not set it.
        /// </summary>
        public object[] Ergebnis
        {
            get
            {
                return this.ergebnis;
            }
            set
            {
                this.ergebnis = value;
            }
        }
    }

        #endregion
}
