/*
 * Wraps each setting of the Oklabi_NET library as an editable entry with a data type, an optional
 * list of choices, a label, a tooltip and flags for visibility and write protection. Each entry
 * keeps the current value, the value read at construction and a previous value that the caller
 * manages. The static constructor builds one shared list with an entry per enum value. Each
 * instance constructor classifies its setting, reads the live value through Erfrage and copies it
 * into the baseline and the previous value. Callers change the value through Setting and write it
 * back with Setze, which may read an adjusted value back and raise Update; Zurück restores the
 * baseline, IstVerändert compares against it, and the string properties format values for display.
 */
using System;
using System.Collections.Generic;

using Oklabi_NET;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// One instance per setting. The constructor reads from Umgebung several times, including the
    /// developer-mode setting, so creating any instance, and therefore the shared list, depends on
    /// the library environment answering those queries.
    /// </summary>
    public class Einstellung
    {
        /// <summary>
        /// Overwritten by every constructor run; the initializer only gives the field a value
        /// before the first switch assigns the real setting.
        /// </summary>
        private Oklabi_NET.eEinstellung m_eEinstellung = Oklabi_NET.eEinstellung.pfadXmlSchema;
        /// <summary>
        /// Selects the branch in Erfrage, Setze and the display properties. With unbekannt, Erfrage
        /// stores null, so the entry shows &lt;unbelegt&gt; and Setze writes nothing.
        /// </summary>
        private Oklabi_NET.eTyp m_eTyp = Oklabi_NET.eTyp.unbekannt;
        private string m_strToolTip = "";
        private string m_strText = "";
        /// <summary>
        /// Choices offered for the setting, or null when the value is entered freely. They are
        /// strings even for integer settings such as geometriedimensionExport, while Setze casts
        /// the stored value to int, so a chosen text must be converted before it goes into Setting.
        /// </summary>
        private string[] m_strWerte = null;
        /// <summary>
        /// Write protection as decided at construction. Readonly and Setze both lift it whenever
        /// developer mode is on at the moment they run.
        /// </summary>
        private bool m_bReadonly = false;
        /// <summary>
        /// Visibility fixed at construction. Entries tied to developer mode keep the state the mode
        /// had at that moment.
        /// </summary>
        private bool m_bShow = true;
        /// <summary>
        /// Marks settings that hold a directory or file path, exposed through IstPfad.
        /// </summary>
        private bool m_bPath = false;
        /// <summary>
        /// Raised by Setze when the library replaced a written integer with another value. Nothing
        /// in this class clears it; the caller resets it through Update.
        /// </summary>
        private bool m_bUpdate = false;

        /// <summary>
        /// Current, possibly edited value, boxed as int, double, float, bool or string according to
        /// m_eTyp, or null for an unclassified setting.
        /// </summary>
        private object m_Wert = null;
        /// <summary>
        /// Value read from the library during construction. Zurück returns to it and IstVerändert
        /// compares with it. Setze never moves it, so an entry still counts as changed after a
        /// successful write.
        /// </summary>
        private object m_Vorgabe = null;

        /// <summary>
        /// Previous value for the caller. It starts equal to the construction-time value and
        /// afterwards changes only through WertVorher.
        /// </summary>
        private object m_WertVorher = null;

        /// <summary>
        /// Shared list built once by the static constructor and returned by Setzungen, so every
        /// caller works on the same instances and sees each other's edits.
        /// </summary>
        private static List<Einstellung> m_listProperties = null;

        /// <summary>
        /// Runs once before the class is first used. Enum.GetValues returns the values ordered by
        /// their numeric value, and the loop adds an instance for each in that order, except three
        /// that are held back and appended afterwards. An exception from any instance constructor
        /// here surfaces as a TypeInitializationException, after which the class cannot be used in
        /// that application domain.
        /// </summary>
        static Einstellung()
        {
            m_listProperties = new List<Einstellung>();

            Array einstellungen = Enum.GetValues(typeof(Oklabi_NET.eEinstellung));
            int i = 0;

            Einstellung einstellungGeometrieformat  = null;
            Einstellung einstellungReferenzielleGeometrie = null;
            Einstellung einstellungGeometriemodell = null;

            // Index-based walk over the enum values; i is advanced inside the GetValue call, so
            // each value is visited exactly once.
            while (i < einstellungen.Length)
            {
                Oklabi_NET.eEinstellung aktEinstellung = (Oklabi_NET.eEinstellung)einstellungen.GetValue(i++);

                // Geometrieformat, referenzielle Geometrie und Geometriemodell ans Ende stellen
                switch (aktEinstellung)
                {
                    // Held back instead of added at once, so that whatever their numeric position
                    // they end up last, in the fixed order Geometrieformat, referenzielle
                    // Geometrie, Geometriemodell.
                    case Oklabi_NET.eEinstellung.geometrieformat:
                        einstellungGeometrieformat = new Einstellung(aktEinstellung);
                        break;
                    case Oklabi_NET.eEinstellung.referenzielleGeometrieBerueckichtigen:
                        einstellungReferenzielleGeometrie = new Einstellung(aktEinstellung);
                        break;
                    case Oklabi_NET.eEinstellung.expressModell:
                        einstellungGeometriemodell = new Einstellung(aktEinstellung);
                        break;
                    default:
                        m_listProperties.Add(new Einstellung(aktEinstellung));
                        break;
                }
            }

            if (einstellungGeometrieformat != null)
                m_listProperties.Add(einstellungGeometrieformat);
            if (einstellungReferenzielleGeometrie != null)
                m_listProperties.Add(einstellungReferenzielleGeometrie);
            if (einstellungGeometriemodell != null)
                m_listProperties.Add(einstellungGeometriemodell);
        }

        /// <summary>
        /// Classifies eSetting in two switches around a call to Erfrage. The first sets data type,
        /// choices and write protection; Erfrage needs the type to pick the typed read. The second
        /// sets label, tooltip, visibility and the path flag. Several branches read the
        /// developer-mode setting, so their results reflect that mode at construction time.
        /// </summary>
        public Einstellung(Oklabi_NET.eEinstellung eSetting)
        {
            m_eEinstellung = eSetting;

            // Datentyp?
            switch (eSetting)
            {
                // Plain integer settings with free input and no write protection.
                case Oklabi_NET.eEinstellung.ausgabeGenauigkeit:
                case Oklabi_NET.eEinstellung.aufrufProtokollierungTiefe:
                case Oklabi_NET.eEinstellung.speicherverbrauchTiefe:
                case Oklabi_NET.eEinstellung.faktorDBTimeout:
                case Oklabi_NET.eEinstellung.anzahlNeueVersionen:
                    m_eTyp = Oklabi_NET.eTyp.integer;
                    break;

                // Integer with fixed choices; the choices are strings, and the chosen one must be
                // stored as a boxed int in Setting for Setze to accept it.
                case Oklabi_NET.eEinstellung.geometriedimensionExport:
                    m_strWerte = new string[] { "2", "3" };
                    m_eTyp = Oklabi_NET.eTyp.integer;
                    break;

                case Oklabi_NET.eEinstellung.LogPROJ:
                    m_strWerte = new string[] { "0", "1", "2", "3" };
                    m_eTyp = Oklabi_NET.eTyp.integer;
                    break;

                case Oklabi_NET.eEinstellung.LogGDAL:
                    m_strWerte = new string[] { "0", "1", "2", "3", "4" };
                    m_eTyp = Oklabi_NET.eTyp.integer;
                    break;

                // Integer settings that are editable only in developer mode. Example: with
                // entwicklerModus false, m_bReadonly becomes true, and both Setze and Readonly
                // keep the entry protected until the mode is switched on.
                case Oklabi_NET.eEinstellung.maxAnzahlNeueVersionen:
                case Oklabi_NET.eEinstellung.kanalAnzahl:
                case Oklabi_NET.eEinstellung.kanalStandardnummer:
                case Oklabi_NET.eEinstellung.kanalZeitsperre:
                    m_eTyp = Oklabi_NET.eTyp.integer;
                    m_bReadonly = !Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    break;

                // double-Feld
                case Oklabi_NET.eEinstellung.genauigkeitFliesskommavergleich:
                case Oklabi_NET.eEinstellung.genauigkeitZahlen:
                case Oklabi_NET.eEinstellung.interpolationMaxAbstand:
                    m_eTyp = Oklabi_NET.eTyp.double_;
                    break;

                // The only float setting. Erfrage and Setze use float for it, so Setting must hold
                // a boxed float; a boxed double fails the cast in Setze.
                case Oklabi_NET.eEinstellung.geometriehoeheVorgabeExport:
                    m_eTyp = Oklabi_NET.eTyp.float_;
                    break;

                // Boolean switches that stay editable whatever the developer mode.
                case Oklabi_NET.eEinstellung.xmlValidierung:
                case Oklabi_NET.eEinstellung.schluesselTabelleneinbettung:
                case Oklabi_NET.eEinstellung.symboleVerschmelzen:
                case Oklabi_NET.eEinstellung.fachkennungenKorrigieren:
                case Oklabi_NET.eEinstellung.fachbedeutungslistenPruefen:
                case Oklabi_NET.eEinstellung.schluesseltabellenPruefen:
                case Oklabi_NET.eEinstellung.aufrufProtokollierung:
                case Oklabi_NET.eEinstellung.speicherverbrauch:
                case Oklabi_NET.eEinstellung.fremdDatenVerpacken:
                case Oklabi_NET.eEinstellung.tolerierenXmlFehler:
                case Oklabi_NET.eEinstellung.IconvTranskodierenBenutzen:
                case Oklabi_NET.eEinstellung.unterdrückeDoppelteLinienpunkte:
                case Oklabi_NET.eEinstellung.initPROJ_NETWORK:
                case Oklabi_NET.eEinstellung.verKurzPpVersion:
                case Oklabi_NET.eEinstellung.benutzeIDInDB:
                case Oklabi_NET.eEinstellung.textpoolBenutzen:
                case Oklabi_NET.eEinstellung.infoboxAnzeigen:
                case Oklabi_NET.eEinstellung.epsgCodeAnzeigen:
                case Oklabi_NET.eEinstellung.implizierteGeometrieLokalBerechnen:
                case Oklabi_NET.eEinstellung.SpatiaLiteUebernehmeKoordinatensystem:
                case Oklabi_NET.eEinstellung.SpatiaLiteErzeugeSichten:
                case Oklabi_NET.eEinstellung.SpatiaLiteErzeugeTabellen:
                case Oklabi_NET.eEinstellung.SpatiaLiteErzeugeTrigger:
                case Oklabi_NET.eEinstellung.exportGmlName:
                    m_eTyp = Oklabi_NET.eTyp.bool_;
                    break;

                // Free-text strings without choices and without write protection.
                case Oklabi_NET.eEinstellung.prueferXmlSchemaUri:
                case Oklabi_NET.eEinstellung.pfadRessourcen:
                    m_eTyp = Oklabi_NET.eTyp.string_;
                    break;

                // Offers a fixed list of prefixes but is always write-protected at construction,
                // so the choices take effect only while developer mode is on.
                case Oklabi_NET.eEinstellung.geometrieKoordinatensystemPraefix:
                    m_strWerte = new string[] { "urn:adv:crs:", "EPSG:" };
                    m_eTyp = Oklabi_NET.eTyp.string_;
                    m_bReadonly = true;
                    break;

                // Its choices are written through Setze only in developer mode. The static
                // constructor places this entry among the last three in the list.
                case Oklabi_NET.eEinstellung.geometrieformat:
                    m_strWerte = new string[] { "OKSTRA", "Kompakt" };
                    m_eTyp = Oklabi_NET.eTyp.string_;
                    m_bReadonly = !Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    break;

                case Oklabi_NET.eEinstellung.prueferDebugLevel:
                    m_strWerte = new string[] { "einfach", "einfach:ohneSymbolbedeutung", "einfach:ohneSymbolbedeutung:ohneTextbedeutung", "komplett" };
                    m_eTyp = Oklabi_NET.eTyp.string_;
                    break;

                case Oklabi_NET.eEinstellung.encodingXmlExport:
                    m_strWerte = new string[] { "UTF-8", "Windows-1252" };
                    m_eTyp = Oklabi_NET.eTyp.string_;
                    break;

                case Oklabi_NET.eEinstellung.encodingBinaerdaten:
                    m_strWerte = new string[] { "Base64", "Hexadezimal" };
                    m_eTyp = Oklabi_NET.eTyp.string_;
                    break;

                // Information and path strings that are protected unless developer mode is on.
                case Oklabi_NET.eEinstellung.pfadXmlSchema:
                case Oklabi_NET.eEinstellung.pfadFachbedeutungslisten:
                case Oklabi_NET.eEinstellung.releaseDatum:
                case Oklabi_NET.eEinstellung.releaseVersion:
                case Oklabi_NET.eEinstellung.dbSchemaVersion:
                case Oklabi_NET.eEinstellung.dbName:
                case Oklabi_NET.eEinstellung.pfadProfile:
                case Oklabi_NET.eEinstellung.ausgabeFormat:
                case Oklabi_NET.eEinstellung.pfadProtokolle:
                case Oklabi_NET.eEinstellung.pfadGDAL_DATA:
                case Oklabi_NET.eEinstellung.herstellungDatum:
                case Oklabi_NET.eEinstellung.pfadUmgebung:
                case Oklabi_NET.eEinstellung.pfadDocu:
                case Oklabi_NET.eEinstellung.pfadGitterdateien:
                case Oklabi_NET.eEinstellung.definitionGitterdateien:
                case Oklabi_NET.eEinstellung.bibliothekVersion:
                case Oklabi_NET.eEinstellung.versionOpenSource:
                    m_eTyp = Oklabi_NET.eTyp.string_;
                    m_bReadonly = true;
                    break;

                // Boolean flags that are protected outside developer mode. Two of the three
                // entries moved to the end of the list fall in this group.
                case Oklabi_NET.eEinstellung.multiThreadingAbsichern:
                case Oklabi_NET.eEinstellung.erweiterungenBenutzen:
                case Oklabi_NET.eEinstellung.zeigeAufrufstapelBeiFehlern:
                case Oklabi_NET.eEinstellung.expressModell:
                case Oklabi_NET.eEinstellung.warnmeldungenGeometrie:
                case Oklabi_NET.eEinstellung.implizierteGeometrieFreigeben:
                case Oklabi_NET.eEinstellung.referenzielleGeometrieBerueckichtigen:
                case Oklabi_NET.eEinstellung.formatUmlExport:
                case Oklabi_NET.eEinstellung.istBackend:
                case Oklabi_NET.eEinstellung.istFrontend:
                    m_eTyp = Oklabi_NET.eTyp.bool_;
                    m_bReadonly = true;
                    break;

                // The developer-mode entry protects itself: when the mode is off, m_bReadonly is
                // true and the Setze condition fails, so it can be changed through this entry only
                // while the mode is already on.
                case Oklabi_NET.eEinstellung.entwicklerModus:
                    m_bReadonly = !Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_eTyp = Oklabi_NET.eTyp.bool_;
                    break;

                // Setting not classified: an error is reported and the type stays unbekannt, so
                // Erfrage stores null. A setting missing here is also absent from the second
                // switch and is reported there a second time.
                default:
                    Umgebung.Melde(-1, "Die Einstellung " + Umgebung.GibTextZuWert(Oklabi_NET.eAufzaehlungen.eEinstellung, (int)eSetting) + " wird nicht korrekt behandelt.", Oklabi_NET.eMeldTyp.FEHLER);
                    m_eTyp = Oklabi_NET.eTyp.unbekannt;
                    break;
            }

            // Must come after the first switch, because the typed read depends on m_eTyp.
            Erfrage();

            // Both copies start equal to the live value, so a fresh entry reports IstVerändert as
            // false.
            m_WertVorher = m_Wert;
            m_Vorgabe = m_Wert;

            // Tooltip?
            switch (eSetting)
            {
                case Oklabi_NET.eEinstellung.ausgabeGenauigkeit:
                    m_strToolTip = "Ungefähre Zeilenlänge bei Ausgabe im CTE-Format";
                    m_strText = "CTE-Zeilenlänge";
                    break;

                case Oklabi_NET.eEinstellung.aufrufProtokollierungTiefe:
                    // Hidden from display regardless of developer mode.
                    m_bShow = false;
                    m_strToolTip = "Anzahl Ebenen bei Aufrufprotokollierung";
                    m_strText = "Tiefe Aufrufprotokoll";
                    break;

                case Oklabi_NET.eEinstellung.speicherverbrauchTiefe:
                    m_bShow = false;
                    m_strToolTip = "Anzahl Ebenen bei Speicherverbrauchstatistik";
                    m_strText = "Tiefe Speicherberbrauch";
                    break;

                case Oklabi_NET.eEinstellung.genauigkeitFliesskommavergleich:
                    m_strToolTip = "Vergleichgenauigkeit für Vergleich von Fließkommazahlen";
                    m_strText = "Vergleichsgenauigkeit";
                    break;

                case Oklabi_NET.eEinstellung.genauigkeitZahlen:
                    m_strToolTip = "Genauigkeit für die Ausgabe von Koordinaten";
                    m_strText = "Koordinatengenauigkeit";
                    break;

                case Oklabi_NET.eEinstellung.interpolationMaxAbstand:
                    m_strToolTip = "Toleranz für die Interpolation von Geometrie";
                    m_strText = "Interpolationstoleranz";
                    break;


                case Oklabi_NET.eEinstellung.xmlValidierung:
                    m_strToolTip = "Kontrolliert die Validierung des XML-Schemas beim Lesen von Daten (auf eigene Gefahr)";
                    m_strText = "XML-Validierung";
                    break;

                case Oklabi_NET.eEinstellung.schluesselTabelleneinbettung:
                    m_strToolTip = "Gibt an, ob Schlüsseltabellen bei XML-Ausgabe eingebettet werden";
                    m_strText = "Schlüsseltabelleneinbettung";
                    break;

                case Oklabi_NET.eEinstellung.symboleVerschmelzen:
                    m_strToolTip = "Gibt an, ob nach dem Laden symbolische Objekte verschmolzen werden";
                    m_strText = "Symbole verschmelzen";
                    break;

                case Oklabi_NET.eEinstellung.fachkennungenKorrigieren:
                    m_strToolTip = "Gibt an, ob fachliche Kennungen nach dem Laden korrigiert werden";
                    m_strText = "Fachkennungen korrigieren";
                    break;

                case Oklabi_NET.eEinstellung.fachbedeutungslistenPruefen:
                    m_strToolTip = "Gibt an, ob die Fachbedeutungslisten beim Start geprüft werden";
                    m_strText = "Fachbedeutungslisten prüfen";
                    break;

                case Oklabi_NET.eEinstellung.schluesseltabellenPruefen:
                    m_strToolTip = "Gibt an, ob die Werte von Schlüsseltabellen gegen das Datenschema geprüft werden";
                    m_strText = "Schlüsseltabellen prüfen";
                    break;

                case Oklabi_NET.eEinstellung.multiThreadingAbsichern:
                    m_strToolTip = "Gibt an, ob Schnittstellenaufrufe gegeneinander abgesichert werden";
                    m_strText = "Nebenläufigkeit absichern";
                    break;

                case Oklabi_NET.eEinstellung.erweiterungenBenutzen:
                    // Hidden in all cases, although its write protection still follows developer
                    // mode through Readonly.
                    m_bShow = false;
                    m_strToolTip = "Gibt an, ob Erweiterungen des Datenschemas berücksichtigt werden";
                    m_strText = "Erweiterungen benutzen";
                    break;

                case Oklabi_NET.eEinstellung.zeigeAufrufstapelBeiFehlern:
                    // Shown only if developer mode was on when this entry was built; later changes
                    // of the mode do not affect it.
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_strToolTip = "Anzeige Aufrufstapel bei Fehlern";
                    m_strText = "Aufrufstapel zeigen";
                    break;

                case Oklabi_NET.eEinstellung.aufrufProtokollierung:
                    m_bShow = false;
                    m_strToolTip = "Kontrolliert das Aufrufprotokoll";
                    m_strText = "Aufrufprotokoll";
                    break;

                case Oklabi_NET.eEinstellung.speicherverbrauch:
                    m_bShow = false;
                    m_strToolTip = "Kontrolliert die Speicherverbrauchstatistik";
                    m_strText = "Speicherverbrauch";
                    break;

                // Path entries set m_bPath so they can be told apart through IstPfad. Like the
                // other developer entries, they are visible only when the mode was on at
                // construction.
                case Oklabi_NET.eEinstellung.pfadXmlSchema:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_bPath = true;
                    m_strToolTip = "Pfad zum lokalen XML-Datenschema";
                    m_strText = "Ort XML-Schema";
                    break;

                case Oklabi_NET.eEinstellung.prueferXmlSchemaUri:
                    m_strToolTip = "Präfix für externe XML-Referenzen";
                    m_strText = "Präfix XML-Referenzen";
                    break;

                case Oklabi_NET.eEinstellung.geometrieKoordinatensystemPraefix:
                    m_strToolTip = "Präfix für den Namen des Koordinatenreferenzsystems";
                    m_strText = "Koordinatensystem-Präfix";
                    break;

                case Oklabi_NET.eEinstellung.pfadProfile:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_bPath = true;
                    m_strToolTip = "Pfad zu den Profilen";
                    m_strText = "Profilpfad";
                    break;

                case Oklabi_NET.eEinstellung.pfadGDAL_DATA:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_bPath = true;
                    m_strToolTip = "Pfad zu den GDAL-Ressourcen";
                    m_strText = "GDAL_DATA";
                    break;

                case Oklabi_NET.eEinstellung.pfadFachbedeutungslisten:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_bPath = true;
                    m_strToolTip = "Pfad zu den Faqchbedeutungslisten";
                    m_strText = "Ort Fachbedeutungslisten";
                    break;

                case Oklabi_NET.eEinstellung.pfadRessourcen:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_bPath = true;
                    m_strToolTip = "Pfad zum OKLABI-Ressourcenverzeichnis";
                    m_strText = "Ressourcenpfad";
                    break;

                case Oklabi_NET.eEinstellung.geometrieformat:
                    m_bShow = true;
                    m_strToolTip = "Benutztes Geometrieformat";
                    m_strText = "Geometrieformat";
                    break;

                case Oklabi_NET.eEinstellung.prueferDebugLevel:
                    m_strToolTip = "Behandlung von Fachbedeutungsfehlern bei Prüfung";
                    m_strText = "Prüfmodus Fachbedeutungen";
                    break;

                case Oklabi_NET.eEinstellung.herstellungDatum:
                    m_bShow = false;
                    m_strToolTip = "Herstellungs-Datum der OKLABI";
                    m_strText = "Herstellung-Datum";
                    break;

                case Oklabi_NET.eEinstellung.releaseDatum:
                    m_bShow = false;
                    m_strToolTip = "Release-Datum der OKLABI";
                    m_strText = "Release-Datum";
                    break;

                case Oklabi_NET.eEinstellung.releaseVersion:
                    m_bShow = false;
                    m_strToolTip = "Release-Version der OKLABI";
                    m_strText = "Release-Version";
                    break;

                case Oklabi_NET.eEinstellung.bibliothekVersion:
                    m_bShow = false;
                    m_strToolTip = "Bibliotheks-Version der OKLABI";
                    m_strText = "Bibliotheks-Version";
                    break;

                case Oklabi_NET.eEinstellung.dbSchemaVersion:
                    m_bShow = false;
                    m_strToolTip = "Version der Schemadatenbank";
                    m_strText = "Schemadatenbank-Version";
                    break;

                case Oklabi_NET.eEinstellung.dbName:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_strToolTip = "Name der Schemadatenbank";
                    m_strText = "Schemadatenbankname";
                    break;

                case Oklabi_NET.eEinstellung.ausgabeFormat:
                    m_bShow = false;
                    m_strToolTip = "Textformat";
                    m_strText = "Textformat";
                    break;
                
                case Oklabi_NET.eEinstellung.expressModell:
                    m_bShow = true;
                    m_strToolTip = "Nutzung des Geometriemodells aus dem EXPRESS-Format";
                    m_strText = "Geometrie-Kompatibilitätsmodus";
                    break;

                // Never shown, although its write protection follows the mode as set in the first
                // switch.
                case Oklabi_NET.eEinstellung.entwicklerModus:
                    m_bShow = false;
                    m_strToolTip = "Entwickler-Modus";
                    m_strText = "Entwickler-Modus";
                    break;

                case Oklabi_NET.eEinstellung.pfadProtokolle:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_bPath = true;
                    m_strToolTip = "Pfad zu den Protokollen";
                    m_strText = "Protokollpfad";
                    break;

                case Oklabi_NET.eEinstellung.warnmeldungenGeometrie:
                    m_strToolTip = "Meldungen zur Geometrieproblemen ausgeben";
                    m_strText = "Geometrie-Meldungen";
                    break;

                case Oklabi_NET.eEinstellung.implizierteGeometrieFreigeben:
                    m_strToolTip = "Implizite Geometrie freigeben";
                    m_strText = "Geometriefreigabe";
                    break;

                case Oklabi_NET.eEinstellung.referenzielleGeometrieBerueckichtigen:
                    m_strToolTip = "Referenzielle Geometrie berücksichtigen";
                    m_strText = "Referenzielle Geometrie";
                    break;

                case Oklabi_NET.eEinstellung.pfadUmgebung:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_bPath = true;
                    m_strToolTip = "Pfad zur Benutzerkonfiguration";
                    m_strText = "Benutzerkonfiguration";
                    break;

                case Oklabi_NET.eEinstellung.pfadDocu:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_bPath = true;
                    m_strToolTip = "Pfad zur Dokumentation";
                    m_strText = "Dokumentation";
                    break;

                case Oklabi_NET.eEinstellung.fremdDatenVerpacken:
                    m_strToolTip = "Fremddaten beim Export mit verpacken";
                    m_strText = "Fremddaten verpacken";
                    break;

                case Oklabi_NET.eEinstellung.tolerierenXmlFehler:
                    m_strToolTip = "Gibt an, ob bei XML-Schemafehlern trotzdem weiter gelesen wird";
                    m_strText = "XML-Schemafehler tolerieren";
                    break;

                case Oklabi_NET.eEinstellung.encodingXmlExport:
                    m_strToolTip = "Legt die Kodierung für den XML-Export fest";
                    m_strText = "Kodierung XML-Export";
                    break;

                case Oklabi_NET.eEinstellung.encodingBinaerdaten:
                    m_strToolTip = "Legt die Umwandlungsform von Binärdaten für den XML-Export fest";
                    m_strText = "Wandlung Binärdaten XML-Export";
                    break;

                case Oklabi_NET.eEinstellung.formatUmlExport:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_strToolTip = "Legt Exportformat fest";
                    m_strText = "UML-Exportformat";
                    break;

                case Oklabi_NET.eEinstellung.faktorDBTimeout:
                    m_strToolTip = "Legt Faktor für Datenbank-Timeout fest";
                    m_strText = "Faktor für Datenbank-Timeout";
                    break;

                case Oklabi_NET.eEinstellung.IconvTranskodierenBenutzen:
                    m_strToolTip = "Gibt an, ob der Iconv-Transkodierer benutzt werden soll";
                    m_strText = "Benutzung Iconv-Transkodierer";
                    break;

                case Oklabi_NET.eEinstellung.unterdrückeDoppelteLinienpunkte:
                    m_strToolTip = "Gibt an, ob doppelte Punkte in Linien unterdrückt werden sollen";
                    m_strText = "Unterdrücke doppelte Punkte in Linien";
                    break;

                case Oklabi_NET.eEinstellung.initPROJ_NETWORK:
                    m_strToolTip = "Gibt an, ob unbelegte Koordinatenreferenzsysteme belegt werden sollen";
                    m_strText = "Initialiere Koordinatenreferenzsystem";
                    break;

                case Oklabi_NET.eEinstellung.pfadGitterdateien:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_bPath = true;
                    m_strToolTip = "Pfad zu den Gitterdateien";
                    m_strText = "Ordner für Gitterdateien";
                    break;

                case Oklabi_NET.eEinstellung.definitionGitterdateien:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_strToolTip = "Defintion für Gitterdateien";
                    m_strText = "Gitterdateien";
                    break;

                // The label embeds the maximum read at construction. Example: with a maximum of 8
                // the label reads "Anzahl der Threads, maximal 8". A later change of
                // maxAnzahlNeueVersionen does not update this text.
                case Oklabi_NET.eEinstellung.anzahlNeueVersionen:
                    m_strToolTip = "Legt Anzahl der Threads fest (-1:deaktiviert 0:CPU-abhängig sonst:N)";
                    m_strText = "Anzahl der Threads, maximal " + Umgebung.GibEinstellung<int>(Oklabi_NET.eEinstellung.maxAnzahlNeueVersionen);
                    break;

                case Oklabi_NET.eEinstellung.maxAnzahlNeueVersionen:
                    m_strToolTip = "Gibt die maximale Anzahl von Threads an";
                    m_strText = "Maximale Thread-Anzahl";
                    break;

                case Oklabi_NET.eEinstellung.verKurzPpVersion:
                    m_strToolTip = "Gibt an, ob in den XML-Metadaten eine kurze oder ausführliche Angabe im Feld \"preprocessor_version\" erscheinen soll";
                    m_strText = "Verkürzte Version im Feld \"preprocessor_version\"";
                    break;

                case Oklabi_NET.eEinstellung.kanalAnzahl:
                    m_strToolTip = "Gibt die maximale Anzahl von Kanälen an";
                    m_strText = "Maximale Kanal-Anzahl";
                    break;

                case Oklabi_NET.eEinstellung.kanalStandardnummer:
                    m_strToolTip = "Gibt die Nummer des Standardkanals an";
                    m_strText = "Standardkanal";
                    break;

                case Oklabi_NET.eEinstellung.kanalZeitsperre:
                    m_strToolTip = "Gibt den Standard-Timeout für Kanäle an";
                    m_strText = "Vorgabe Kanal-Timeout";
                    break;

                case Oklabi_NET.eEinstellung.istBackend:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_strToolTip = "Legt Anwendung als Backend fest";
                    m_strText = "Backend";
                    break;

                case Oklabi_NET.eEinstellung.istFrontend:
                    m_bShow = Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus);
                    m_strToolTip = "Legt Anwendung als Frontend fest";
                    m_strText = "Frontend";
                    break;

                case Oklabi_NET.eEinstellung.geometriedimensionExport:
                    m_strToolTip = "Gibt die Dimension der Geometrie beim Export an";
                    m_strText = "Geometrie-Dimension für Export";
                    break;

                case Oklabi_NET.eEinstellung.geometriehoeheVorgabeExport:
                    m_strToolTip = "Vorgabe für fehlernden Höhenwert der Geometrie beim Export";
                    m_strText = "Vorgabe Geometrie-Höhenwert für Export";
                    break;

                case Oklabi_NET.eEinstellung.benutzeIDInDB:
                    m_strToolTip = "Legt die Verwendung der internen ID bei SQL-Übertragung fest";
                    m_strText = "Interne ID benutzen";
                    break;

                case Oklabi_NET.eEinstellung.textpoolBenutzen:
                    m_strToolTip = "Gibt an ob ein Text-Pool in der Datenbank benutzt werden soll";
                    m_strText = "Text-Pool benutzen";
                    break;

                case Oklabi_NET.eEinstellung.infoboxAnzeigen:
                    m_strToolTip = "Steuert die Anzeige der Infobox im OKSTRA-Werkzeug";
                    m_strText = "Infobox anzeigen";
                    break;

                case Oklabi_NET.eEinstellung.epsgCodeAnzeigen:
                    m_strToolTip = "Steuert die Anzeige des EPSG-Codes in Menüs im OKSTRA-Werkzeug";
                    m_strText = "EPSG-Code anzeigen";
                    break;

                case Oklabi_NET.eEinstellung.LogPROJ:
                    m_strToolTip = "Gibt Log-Level für PROJ an";
                    m_strText = "Log-Level für PROJ";
                    break;

                case Oklabi_NET.eEinstellung.LogGDAL:
                    m_strToolTip = "Gibt Log-Level für GDAL an";
                    m_strText = "Log-Level für GDAL";
                    break;

                case Oklabi_NET.eEinstellung.versionOpenSource:
                    m_bShow = false;
                    m_strToolTip = "Open Source Versionen genutzt von der OKLABI";
                    m_strText = "Open Source-Versionen";
                    break;

                case Oklabi_NET.eEinstellung.implizierteGeometrieLokalBerechnen:
                    m_strToolTip = "Gibt an, ob implizite Geometrie übernommen oder neu berechnet wird";
                    m_strText = "Implizite Geometrie berechnen";
                    break;

                case Oklabi_NET.eEinstellung.SpatiaLiteUebernehmeKoordinatensystem:
                    m_strToolTip = "Legt die Verwendung der Koordinatenreferenzsystems bei SpatiaLite-Übertragung fest";
                    m_strText = "SpatiaLite: Lagesystem übernehmen";
                    break;

                case Oklabi_NET.eEinstellung.SpatiaLiteErzeugeSichten:
                    m_strToolTip = "Legt bei SpatiaLite-Übertragung fest, ob Sichten angelegt werden";
                    m_strText = "SpatiaLite: Sichten anlegen";
                    break;

                case Oklabi_NET.eEinstellung.SpatiaLiteErzeugeTabellen:
                    m_strToolTip = "Legt bei SpatiaLite-Übertragung fest, ob Tabellen dupliziert werden";
                    m_strText = "SpatiaLite: Tabellen anlegen";
                    break;

                case Oklabi_NET.eEinstellung.SpatiaLiteErzeugeTrigger:
                    m_strToolTip = "Legt bei SpatiaLite-Übertragung fest, ob Trigger angelegt werden";
                    m_strText = "SpatiaLite: Trigger anlegen";
                    break;

                case Oklabi_NET.eEinstellung.exportGmlName:
                    m_strToolTip = "Legt fest, ob beim XML-Export gml:name geschrieben wird";
                    m_strText = "XML-Export: gml:name ausgeben";
                    break;

                // Reached for any setting absent from this switch: label and tooltip get
                // placeholder text, and an error is reported.
                default:
                    m_strToolTip = "?";
                    m_strText = "<unbekannt>";
                    Umgebung.Melde(-1, "Die Einstellung " + Umgebung.GibTextZuWert(Oklabi_NET.eAufzaehlungen.eEinstellung, (int)eSetting) + " wird nicht korrekt behandelt.", Oklabi_NET.eMeldTyp.FEHLER);
                    break;
            }
        }

        /// <summary>
        /// Writes the current value to the library when the entry is writable now, that is, not
        /// protected at construction or developer mode on at call time. A null value writes
        /// nothing. Any exception, including an invalid cast when Setting holds a boxed type other
        /// than m_eTyp, is caught and shown as a warning, and m_Wert is left as it was.
        /// </summary>
        public void Setze()
        {
            try
            {
                bool bExperimentell = Umgebung.GibEinstellung<bool>(eEinstellung.entwicklerModus);

                // Example: a protected entry is skipped silently while developer mode is off, with
                // no warning.
                if (!m_bReadonly || bExperimentell)
                {
                    if (m_Wert != null)
                    {
                        switch (m_eTyp)
                        {
                            // The unboxing cast needs exactly a boxed int; a boxed long or string
                            // throws InvalidCastException, which lands in the catch below.
                            case eTyp.integer:
                                Umgebung.SetzeEinstellung(m_eEinstellung, (int)m_Wert);

                                // Von der Bibliothek angepasste Werte übernehmen und Aktualisierung des Feldwertes anfordern
                                if (m_eEinstellung.Equals(eEinstellung.anzahlNeueVersionen))
                                {
                                    int iAnzahl = Umgebung.GibEinstellung<int>(eEinstellung.anzahlNeueVersionen);

                                    // m_Wert.Equals boxes iAnzahl and compares it as an int.
                                    // Example: if 5 is written and 4 is read back, m_Wert becomes
                                    // 4 and Update is raised; if 5 is read back, neither changes.
                                    if (!m_Wert.Equals(iAnzahl))
                                    {
                                        m_Wert = iAnzahl;
                                        m_bUpdate = true;
                                    }
                                }

                                // Same read-back for the export dimension: a value that differs
                                // from the one written replaces m_Wert and raises Update.
                                if (m_eEinstellung.Equals(eEinstellung.geometriedimensionExport))
                                {
                                    int iDimension = Umgebung.GibEinstellung<int>(eEinstellung.geometriedimensionExport);

                                    if (!m_Wert.Equals(iDimension))
                                    {
                                        m_Wert = iDimension;
                                        m_bUpdate = true;
                                    }
                                }

                                break;

                            case eTyp.bool_:
                                Umgebung.SetzeEinstellung(m_eEinstellung, (bool)m_Wert);
                                break;

                            case eTyp.double_:
                                Umgebung.SetzeEinstellung(m_eEinstellung, (double)m_Wert);

                                // Among doubles, only the interpolation tolerance is read back. A
                                // differing value triggers a warning and replaces m_Wert, but
                                // unlike the integer cases it does not raise Update.
                                if (m_eEinstellung.Equals(eEinstellung.interpolationMaxAbstand))
                                {
                                    double interpol = Umgebung.GibEinstellung<double>(m_eEinstellung);

                                    // double.Equals(object) is true only for a boxed double with
                                    // the same value, so the comparison is exact and uses no
                                    // tolerance.
                                    if (!interpol.Equals(m_Wert))
                                    {
                                        Fehlermeldung.Warnung(string.Format("Der angegebene Wert {0} für die Interpolationsgenauigkeit wurde nicht akzeptiert, die aktuelle Setzung ist {1}", m_Wert, interpol));
                                        m_Wert = interpol;
                                    }
                                }

                                break;

                            case eTyp.float_:
                                Umgebung.SetzeEinstellung(m_eEinstellung, (float)m_Wert);
                                break;

                            case eTyp.string_:
                                Umgebung.SetzeEinstellung(m_eEinstellung, (string)m_Wert);
                                break;
                        }
                    }
                }
            }
            catch (System.Exception ausn)
            {
                // Library exceptions of type Oklabi_NET.Ausnahme supply their own message text;
                // any other exception contributes its Message.
                string strMeldung = NavigatorObjekt.PrüfeTyp(ausn, typeof(Oklabi_NET.Ausnahme)) ? (ausn as Oklabi_NET.Ausnahme).GibMeldungstext() : ausn.Message;

                Fehlermeldung.Warnung("Fehler beim Setzen der Einstellung " + Umgebung.GibTextZuWert(Oklabi_NET.eAufzaehlungen.eEinstellung, (int)m_eEinstellung) + ", Meldung: " + strMeldung);
            }
        }

        /// <summary>
        /// Reloads m_Wert with the typed read that matches m_eTyp and returns the result formatted
        /// through Wert; an unbekannt type yields null and so &lt;unbelegt&gt;. Calling it after
        /// construction discards any unsaved edit but leaves the baseline and the previous value
        /// untouched.
        /// </summary>
        public string Erfrage()
        {
            switch(m_eTyp)
            {
                case eTyp.integer:
                    m_Wert = Umgebung.GibEinstellung<int>(m_eEinstellung);
                    break;

                case eTyp.double_:
                    m_Wert = Umgebung.GibEinstellung<double>(m_eEinstellung);
                    break;

                case eTyp.float_:
                    m_Wert = Umgebung.GibEinstellung<float>(m_eEinstellung);
                    break;

                case eTyp.bool_:
                    m_Wert = Umgebung.GibEinstellung<bool>(m_eEinstellung);
                    break;

                case eTyp.string_:
                    m_Wert = Umgebung.GibEinstellung<string>(m_eEinstellung);
                    break;
                default:
                    m_Wert = null;
                    break;
            }

            return Wert;
        }

        /// <summary>
        /// Restores the construction-time value in memory only; the library keeps what Setze last
        /// wrote until Setze runs again.
        /// </summary>
        public void Zurück()
        {
            m_Wert = m_Vorgabe;
        }

        /// <summary>
        /// object.Equals treats two nulls as equal and compares boxed values by value. Example:
        /// boxed int 3 against boxed int 3 counts as unchanged, while boxed int 3 against boxed
        /// long 3 counts as changed.
        /// </summary>
        public bool IstVerändert
        {
            get { return !object.Equals(m_Wert, m_Vorgabe); }
        }

        /// <summary>
        /// Raw access without a type check. The stored value must match the boxed type for m_eTyp,
        /// or Setze fails its cast and the bool formatting in Wert throws.
        /// </summary>
        public object Setting
        {
            get { return m_Wert; }
            set { m_Wert = value; }
        }

        /// <summary>
        /// Display text: &lt;unbelegt&gt; for null, Ja or Nein for booleans, otherwise ToString,
        /// which formats doubles and floats in the current culture.
        /// </summary>
        public string Wert
        {
            get
            {
                if (m_Wert == null)
                    return "<unbelegt>";

                switch (m_eTyp)
                {
                    case eTyp.bool_:
                        return (bool)m_Wert ? "Ja" : "Nein";
                }

                return m_Wert.ToString();
            }
        }

        public string Text
        {
            get { return m_strText; }
        }

        public string ToolTip
        {
            get { return m_strToolTip; }
        }

        /// <summary>
        /// Caller-managed copy; nothing in this class changes it after construction.
        /// </summary>
        public object WertVorher
        {
            get { return m_WertVorher; }
            set { m_WertVorher = value; }
        }

        /// <summary>
        /// Formats WertVorher with the same rules as Wert.
        /// </summary>
        public string Vorher
        {
            get
            {
                if (m_WertVorher == null)
                    return "<unbelegt>";

                switch (m_eTyp)
                {
                    case eTyp.bool_:
                        return (bool)m_WertVorher ? "Ja" : "Nein";
                }

                return m_WertVorher.ToString();
            }
        }

        /// <summary>
        /// Returns the construction-time baseline that Zurück restores and IstVerändert compares
        /// against.
        /// </summary>
        public object Default
        {
            get { return m_Vorgabe; }
        }

        /// <summary>
        /// Formats that baseline with the same rules as Wert.
        /// </summary>
        public string Vorgabe
        {
            get
            {
                if (m_Vorgabe == null)
                    return "<unbelegt>";

                switch (m_eTyp)
                {
                    case eTyp.bool_:
                        return (bool)m_Vorgabe ? "Ja" : "Nein";
                }
                
                return m_Vorgabe.ToString();
            }
        }

        /// <summary>
        /// Combines the protection decided at construction with the current developer mode.
        /// Example: geometrieKoordinatensystemPraefix is always protected at construction, yet
        /// reports false here while the mode is on.
        /// </summary>
        public bool Readonly
        {
            get { return m_bReadonly && !Umgebung.GibEinstellung<bool>(Oklabi_NET.eEinstellung.entwicklerModus); }
        }

        /// <summary>
        /// Fixed at construction and not recomputed when developer mode changes, unlike Readonly.
        /// </summary>
        public bool Sichtbar
        {
            get { return m_bShow; }
        }

        /// <summary>
        /// Raised only by Setze; the setter lets the caller clear it once it has handled the
        /// adjusted value.
        /// </summary>
        public bool Update
        {
            get { return m_bUpdate; }
            set { m_bUpdate = value; }
        }

        public bool IstPfad
        {
            get { return m_bPath; }
        }

        /// <summary>
        /// The library setting this entry wraps.
        /// </summary>
        public Oklabi_NET.eEinstellung Setzung { get { return m_eEinstellung; } }

        public Oklabi_NET.eTyp Typ { get { return m_eTyp; } }

        /// <summary>
        /// The array built in the constructor, or null when the value is entered freely.
        /// </summary>
        public string[] Werte { get { return m_strWerte; } }

        /// <summary>
        /// Shared list from the static constructor, in enum order with the three held-back entries
        /// last.
        /// </summary>
        public static List<Einstellung> Setzungen { get { return m_listProperties; } }
    }
}
