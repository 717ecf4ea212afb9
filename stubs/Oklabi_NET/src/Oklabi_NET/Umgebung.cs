// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Oklabi_NET
{
    /// <summary>
    /// The environment: settings (kept in a plain "name=value" file beside the data folder),
    /// message routing to the registered Protokollanten, the registered progress watcher and
    /// cancel signal.
    /// </summary>
    public partial class Umgebung
    {
        // ------------------------------------------------------------------ settings

        private static readonly object sperre = new object();
        private static readonly Dictionary<eEinstellung, object> vorgaben = new Dictionary<eEinstellung, object>();
        private static readonly Dictionary<eEinstellung, object> werte = new Dictionary<eEinstellung, object>();

        /// <summary>Folder of the stand-in assembly (the program folder).</summary>
        internal static readonly string Programmordner = Path.GetDirectoryName(typeof(Umgebung).Assembly.Location);
        /// <summary>The stand-in's data folder (profiles, code lists, schema), copied there by the build.</summary>
        internal static readonly string Datenordner = Path.Combine(Programmordner, "oklabi");
        /// <summary>The settings file beside the data folder.</summary>
        internal static readonly string Einstellungsdatei = Path.Combine(Programmordner, "oklabi-einstellungen.ini");

        static Umgebung()
        {
            LegeVorgabenFest();
            foreach (KeyValuePair<eEinstellung, object> v in vorgaben) werte[v.Key] = v.Value;
            LiesEinstellungsdatei();
        }

        private static void Vorgabe(object wert, params eEinstellung[] namen)
        {
            foreach (eEinstellung e in namen) vorgaben[e] = wert;
        }

        private static void LegeVorgabenFest()
        {
            Assembly asm = typeof(Umgebung).Assembly;
            string version = asm.GetName().Version.ToString();
            string datum = Datumstext(asm.Location);
            Assembly prog = Assembly.GetEntryAssembly() ?? asm;
            string temp = Path.GetTempPath();

            // Every setting not named below is a text with an empty default.
            foreach (eEinstellung e in Enum.GetValues(typeof(eEinstellung))) vorgaben[e] = "";

            Vorgabe(false, eEinstellung.DBExportInterneId, eEinstellung.DBExportTextpool, eEinstellung.ExpressGeometrieZugelassen,
                eEinstellung.PoolVolltexteinschränkungen,
                eEinstellung.ProfilMitCTEDefaults, eEinstellung.WennMöglichCTE, eEinstellung.SUPPRESS_CTE,
                eEinstellung.VerbindungZurDatenbankAktiv, eEinstellung.amtlicher_EPSG_Bezeichner, eEinstellung.bLokaleId,
                eEinstellung.bTextPool, eEinstellung.bearbeiteProfile, eEinstellung.configExpliziteModellierung,
                eEinstellung.dbLadeZip, eEinstellung.entwicklerModus, eEinstellung.epsgAlsCode,
                eEinstellung.nr_DBKompakteErzeugung, eEinstellung.specialFlächenModell, eEinstellung.zeigeTestmenue,
                eEinstellung.TESTE_KOORDINATEN, eEinstellung.kompatibilitätsmodus, eEinstellung.warnungenAlsFehlerBehandeln,
                eEinstellung.schluesselTabelleneinbettung, eEinstellung.symboleVerschmelzen, eEinstellung.fachkennungenKorrigieren,
                eEinstellung.aufrufProtokollierung, eEinstellung.speicherverbrauch, eEinstellung.fremdDatenVerpacken,
                eEinstellung.tolerierenXmlFehler, eEinstellung.IconvTranskodierenBenutzen, eEinstellung.unterdrückeDoppelteLinienpunkte,
                eEinstellung.initPROJ_NETWORK, eEinstellung.verKurzPpVersion, eEinstellung.benutzeIDInDB,
                eEinstellung.textpoolBenutzen, eEinstellung.implizierteGeometrieLokalBerechnen, eEinstellung.SpatiaLiteErzeugeSichten,
                eEinstellung.SpatiaLiteErzeugeTrigger, eEinstellung.exportGmlName, eEinstellung.erweiterungenBenutzen,
                eEinstellung.zeigeAufrufstapelBeiFehlern, eEinstellung.expressModell, eEinstellung.implizierteGeometrieFreigeben,
                eEinstellung.referenzielleGeometrieBerueckichtigen, eEinstellung.formatUmlExport, eEinstellung.istBackend,
                eEinstellung.Informationsbox, eEinstellung.Protokoll);
            Vorgabe(true, eEinstellung.BenutzeLokaleObjektIdentifikatoren, eEinstellung.GrafikAktiv, eEinstellung.MenuPluginsNutzen,
                eEinstellung.PROFIL_PRUEFEN, eEinstellung.UndoAktiv, eEinstellung.xmlValidierung,
                eEinstellung.fachbedeutungslistenPruefen, eEinstellung.schluesseltabellenPruefen, eEinstellung.infoboxAnzeigen,
                eEinstellung.epsgCodeAnzeigen, eEinstellung.SpatiaLiteUebernehmeKoordinatensystem,
                eEinstellung.SpatiaLiteErzeugeTabellen, eEinstellung.multiThreadingAbsichern, eEinstellung.warnmeldungenGeometrie,
                eEinstellung.istFrontend);

            int kerne = Math.Max(1, Environment.ProcessorCount);
            Vorgabe(1, eEinstellung.FaktorDbServerZeitlimit, eEinstellung.anzahlNeueVersionen, eEinstellung.nr_DBZeitfaktor,
                eEinstellung.nr_DbToOKSTRA_threads, eEinstellung.faktorDBTimeout, eEinstellung.kanalAnzahl);
            Vorgabe(kerne, eEinstellung.MaximaleAnzahlThreads, eEinstellung.maxAnzahlNeueVersionen);
            Vorgabe(0, eEinstellung.iThreadZahl, eEinstellung.aufrufProtokollierungTiefe, eEinstellung.speicherverbrauchTiefe,
                eEinstellung.LogPROJ, eEinstellung.LogGDAL, eEinstellung.kanalStandardnummer);
            Vorgabe(3, eEinstellung.geometriedimensionExport, eEinstellung.ausgabeGenauigkeit);
            Vorgabe(30, eEinstellung.kanalZeitsperre);

            Vorgabe(0.001, eEinstellung.REELLE_TOLERANZ, eEinstellung.genauigkeitFliesskommavergleich, eEinstellung.genauigkeitZahlen);
            Vorgabe(1e-6, eEinstellung.epsilonUnicode);
            Vorgabe(1.0, eEinstellung.eInterpolationsdistanz, eEinstellung.interpolationMaxAbstand);
            Vorgabe(0.0, eEinstellung.metrMindestLaengeDerZuLadendenLiniengeometrie);
            Vorgabe(0.0f, eEinstellung.geometriehoeheVorgabeExport);

            Vorgabe(Path.Combine(Datenordner, "profile"), eEinstellung.pfadProfile, eEinstellung.Profilordner);
            Vorgabe(Path.Combine(Datenordner, "fb"), eEinstellung.pfadFachbedeutungslisten);
            Vorgabe(Path.Combine(Datenordner, "schema"), eEinstellung.pfadXmlSchema);
            Vorgabe(Path.Combine(Datenordner, "gitter"), eEinstellung.pfadGitterdateien);
            Vorgabe(Datenordner, eEinstellung.pfadRessourcen, eEinstellung.pfadUmgebung);
            Vorgabe(Programmordner, eEinstellung.InstallDirOKSTRA);
            Vorgabe(temp, eEinstellung.pfadProtokolle);
            Vorgabe(Path.Combine(temp, "oklabi-protokoll.log"), eEinstellung.protokolldatei);
            Vorgabe(Path.Combine(temp, "oklabi-pruefung.log"), eEinstellung.xPruefLogDatei);
            Vorgabe(Path.Combine(temp, "oklabi-ausnahmen.log"), eEinstellung.nr_Ausnahmedatei);

            Vorgabe("EPSG:", eEinstellung.geometrieKoordinatensystemPraefix);
            Vorgabe("OKSTRA", eEinstellung.geometrieformat);
            Vorgabe("einfach", eEinstellung.prueferDebugLevel);
            Vorgabe("UTF-8", eEinstellung.encodingXmlExport);
            Vorgabe("Base64", eEinstellung.encodingBinaerdaten);
            Vorgabe("XML", eEinstellung.ausgabeFormat);

            // Version texts describe the stand-in assembly itself.
            string standin = "Stand-in " + version;
            Vorgabe(standin, eEinstellung.releaseVersion, eEinstellung.bibliothekVersion, eEinstellung.oklabiVersionNr,
                eEinstellung.Titel2, eEinstellung.OKSTRA_Programm_Kommentar);
            Vorgabe(version, eEinstellung.dbSchemaVersion, eEinstellung.oklabiSchemaNr);
            Vorgabe(datum, eEinstellung.releaseDatum, eEinstellung.herstellungDatum, eEinstellung.oklabiRevDatum, eEinstellung.AENDERUNGSDATUM);
            Vorgabe(Datumstext(prog.Location), eEinstellung.OKSTRA_Programm_Datum);
            Vorgabe("ProjNET (Koordinatentransformation)\nMono.Data.Sqlite (SQLite-Zugriff)\n", eEinstellung.OPENSOURCE);
        }

        private static string Datumstext(string datei)
        {
            try { return File.GetLastWriteTime(datei).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture); }
            catch (Exception) { return ""; }
        }

        private static string Text(object wert)
        {
            return Convert.ToString(wert, CultureInfo.InvariantCulture);
        }

        /// <summary>Converts a value to the declared type of the setting (the type of its default).</summary>
        private static object Wandle(eEinstellung e, object wert, Type ziel)
        {
            try
            {
                if (wert == null)
                {
                    if (ziel == typeof(string)) return "";
                    throw new ArgumentNullException();
                }
                if (ziel.IsInstanceOfType(wert)) return wert;
                return Convert.ChangeType(wert, ziel, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Ausnahme("Die Einstellung " + e + " hat den Typ " + vorgaben[e].GetType().Name + "; der Wert \""
                    + Text(wert) + "\" lässt sich nicht in " + ziel.Name + " umwandeln.", eMeldTyp.Fehler, ex);
            }
        }

        private static void LiesEinstellungsdatei()
        {
            if (!File.Exists(Einstellungsdatei)) return;
            try
            {
                foreach (string zeile in File.ReadAllLines(Einstellungsdatei, Encoding.UTF8))
                {
                    string z = zeile.Trim();
                    int gl = z.IndexOf('=');
                    if (z.Length == 0 || z.StartsWith("#") || gl <= 0) continue;
                    eEinstellung e;
                    if (!Enum.TryParse(z.Substring(0, gl).Trim(), false, out e) || !Enum.IsDefined(typeof(eEinstellung), e)) continue;
                    string w = z.Substring(gl + 1).Trim().Replace("\\n", "\n");
                    try { werte[e] = Wandle(e, w, vorgaben[e].GetType()); }
                    catch (Ausnahme) { /* unreadable entry: the default stays */ }
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>Writes every setting that differs from its default; the file stays unchanged if it is not writable.</summary>
        private static void SchreibeEinstellungsdatei()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("# Einstellungen des Stand-ins der OKSTRA-Klassenbibliothek (Name=Wert, nur Abweichungen von der Vorgabe)\n");
            foreach (KeyValuePair<eEinstellung, object> w in werte)
                if (!Equals(w.Value, vorgaben[w.Key]))
                    sb.Append(w.Key).Append('=').Append(Text(w.Value).Replace("\r", "").Replace("\n", "\\n")).Append('\n');
            try { File.WriteAllText(Einstellungsdatei, sb.ToString(), new UTF8Encoding(false)); }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        public static T GibEinstellung<T>(eEinstellung einstellung)
        {
            object w;
            lock (sperre)
            {
                if (!werte.TryGetValue(einstellung, out w))
                    throw new Ausnahme("Unbekannte Einstellung " + (int)einstellung, eMeldTyp.Fehler);
            }
            return (T)Wandle(einstellung, w, typeof(T));
        }

        public static void SetzeEinstellung<T>(eEinstellung einstellung, T wert)
        {
            lock (sperre)
            {
                if (!vorgaben.ContainsKey(einstellung))
                    throw new Ausnahme("Unbekannte Einstellung " + (int)einstellung, eMeldTyp.Fehler);
                object neu = Wandle(einstellung, wert, vorgaben[einstellung].GetType());
                // Values the settings cannot take are limited or refused; the caller reads back.
                switch (einstellung)
                {
                    case eEinstellung.anzahlNeueVersionen:
                        neu = Math.Max(1, Math.Min((int)neu, (int)werte[eEinstellung.maxAnzahlNeueVersionen]));
                        break;
                    case eEinstellung.geometriedimensionExport:
                        if ((int)neu != 2 && (int)neu != 3) neu = werte[einstellung];
                        break;
                    case eEinstellung.interpolationMaxAbstand:
                    case eEinstellung.eInterpolationsdistanz:
                        if (!((double)neu > 0)) neu = werte[einstellung];
                        break;
                    case eEinstellung.iThreadZahl:
                        neu = Math.Max(0, (int)neu);
                        break;
                }
                if (Equals(werte[einstellung], neu)) return;
                werte[einstellung] = neu;
                SchreibeEinstellungsdatei();
            }
        }

        public static string GibFbVerzeichnis() { return GibEinstellung<string>(eEinstellung.pfadFachbedeutungslisten); }
        public static string GibRessourcenVerzeichnis() { return GibEinstellung<string>(eEinstellung.pfadRessourcen); }
        public static double GibVergleichsgenauigkeit() { return GibEinstellung<double>(eEinstellung.genauigkeitFliesskommavergleich); }

        public static string GibOKLABIReleaseVersion() { return GibEinstellung<string>(eEinstellung.releaseVersion); }
        public static string GibOKLABIReleaseDatum() { return GibEinstellung<string>(eEinstellung.releaseDatum); }
        public static string GibOKLABIReleaseVersionURL()
        {
            return GibOKLABIReleaseVersion() + " vom " + GibOKLABIReleaseDatum();
        }
        public static string GibSchemaDBVersion() { return GibEinstellung<string>(eEinstellung.dbSchemaVersion); }
        /// <summary>The stand-in carries no EXPRESS schema.</summary>
        public static string GibExpressVersion() { return "keines"; }

        /// <summary>Name of the enum value for the int; "&lt;n&gt;" if the enum has no such value.</summary>
        public static string GibTextZuWert(eAufzaehlungen aufzaehlung, int wert)
        {
            Type t;
            switch (aufzaehlung)
            {
                case eAufzaehlungen.eBundesland: t = typeof(eBundesland); break;
                case eAufzaehlungen.eEinstellung: t = typeof(eEinstellung); break;
                case eAufzaehlungen.eTyp:
                case eAufzaehlungen.tDatentyp:
                case eAufzaehlungen.Typ:
                case eAufzaehlungen.TYP: t = typeof(eTyp); break;
                case eAufzaehlungen.tEinheit: t = typeof(eEinheitTyp); break;
                default: t = typeof(eKoordRefSys); break;
            }
            if (!Enum.IsDefined(t, wert)) return "<" + wert + ">";
            // eKoordRefSys and eTyp have aliases: the name declared first is shown
            return t == typeof(eKoordRefSys) || t == typeof(eTyp) ? t.GetFields(BindingFlags.Public | BindingFlags.Static).First(f => (int)f.GetValue(null) == wert).Name : Enum.GetName(t, wert);
        }

        internal static bool ErweiterungenAktiv;
        internal static bool Nebenlaeufig;

        public static void AktiviereErweiterungen() { ErweiterungenAktiv = true; }
        public static void SetzeNebenlaeufigkeit(bool aktiv) { Nebenlaeufig = aktiv; }

        public static Transformierer GibTransformierer() { return Transformierer.Erzeuge(); }

        /// <summary>Maps '\' to the platform separator, since the callers build Windows paths.</summary>
        internal static string Pfad(string pfad)
        {
            if (pfad == null || Path.DirectorySeparatorChar == '\\') return pfad;
            return pfad.Replace('\\', Path.DirectorySeparatorChar);
        }

        // ------------------------------------------------------------------ messages

        /// <summary>Registered Protokollanten, one per eProtokollTyp; the key -1 holds the one registered without a type.</summary>
        private static readonly List<KeyValuePair<int, Protokollant>> protokollanten = new List<KeyValuePair<int, Protokollant>>();
        /// <summary>Listeners that hear every message besides the registered ones (KopierProtokollant).</summary>
        private static readonly List<Protokollant> mithoerer = new List<Protokollant>();
        [ThreadStatic] private static bool imMelden;

        internal const int SchwereInfo = 1, SchwereWarnung = 2, SchwereFehler = 3;

        /// <summary>Maps the many message kinds onto three severities: Fehler, Warnung, Info.</summary>
        internal static int Schwere(eMeldTyp typ)
        {
            switch (typ)
            {
                case eMeldTyp.Fehler: case eMeldTyp.FEHLER: case eMeldTyp.fehler: case eMeldTyp.FEHLER2:
                case eMeldTyp.eFehler: case eMeldTyp.Error: case eMeldTyp.DbFehler:
                case eMeldTyp.Alarm: case eMeldTyp.ALARM: case eMeldTyp.Dramatisch:
                    return SchwereFehler;
                case eMeldTyp.Warnung: case eMeldTyp.WARNUNG: case eMeldTyp.warnung: case eMeldTyp.eWarnung:
                case eMeldTyp.Warning: case eMeldTyp.MT_WARNUNG:
                    return SchwereWarnung;
                default:
                    return SchwereInfo;
            }
        }

        /// <summary>German word for the severity of a message kind ("Fehler", "Warnung", "Hinweis").</summary>
        internal static string Schwerewort(eMeldTyp typ)
        {
            int s = Schwere(typ);
            return s == SchwereFehler ? "Fehler" : s == SchwereWarnung ? "Warnung" : "Hinweis";
        }

        public static void Melde(int nummer, string text) { Melde(nummer, text, eMeldTyp.Info, eProtokollTyp.Standard); }
        public static void Melde(int nummer, string text, eMeldTyp typ) { Melde(nummer, text, typ, eProtokollTyp.Standard); }

        /// <summary>Passes the message to every registered Protokollant and every listener. A message
        /// sent while one is being passed on (from inside a Protokollant) is dropped, so that no
        /// Protokollant can loop.</summary>
        public static void Melde(int nummer, string text, eMeldTyp typ, eProtokollTyp protokollTyp)
        {
            if (imMelden) return;
            List<Protokollant> ziele = new List<Protokollant>();
            lock (sperre)
            {
                foreach (KeyValuePair<int, Protokollant> p in protokollanten)
                    if (!ziele.Contains(p.Value)) ziele.Add(p.Value);
                foreach (Protokollant p in mithoerer)
                    if (!ziele.Contains(p)) ziele.Add(p);
            }
            imMelden = true;
            try
            {
                foreach (Protokollant p in ziele)
                {
                    try { p.Melde(nummer, text ?? "", typ); }
                    catch (Exception) { /* a failing Protokollant must not stop the others or the caller */ }
                }
            }
            finally { imMelden = false; }
        }

        private static Protokollant Setze(int schluessel, Protokollant p)
        {
            lock (sperre)
            {
                Protokollant vorher = null;
                int i = protokollanten.FindIndex(kv => kv.Key == schluessel);
                if (i >= 0) { vorher = protokollanten[i].Value; protokollanten.RemoveAt(i); }
                if (p != null) protokollanten.Add(new KeyValuePair<int, Protokollant>(schluessel, p));
                return vorher;
            }
        }

        /// <summary>Registers protokollant as the Protokollant without a type (null removes it); returns the one it replaces.</summary>
        public static Protokollant Registriere(Protokollant protokollant) { return Setze(-1, protokollant); }

        /// <summary>Registers protokollant for the type (null removes it); returns the one it replaces.</summary>
        public static Protokollant Registriere(Protokollant protokollant, eProtokollTyp protokollTyp) { return Setze((int)protokollTyp, protokollant); }

        /// <summary>Removes p from every registration and from the listeners (used by Protokollant.Vernichte).</summary>
        internal static void Entferne(Protokollant p)
        {
            lock (sperre)
            {
                protokollanten.RemoveAll(kv => kv.Value == p);
                mithoerer.Remove(p);
            }
        }

        /// <summary>Adds a listener that hears every message without taking a registration slot.</summary>
        internal static void Abonniere(Protokollant p)
        {
            lock (sperre) { if (!mithoerer.Contains(p)) mithoerer.Add(p); }
        }

        // ------------------------------------------------------------------ progress and cancel

        private static Fortschrittswaechter waechter;
        private static Abbruchsignal abbruchsignal;

        /// <summary>Sets the current progress watcher (null removes it); returns the previous one.</summary>
        public static Fortschrittswaechter Registriere(Fortschrittswaechter fortschrittswaechter)
        {
            lock (sperre) { Fortschrittswaechter vorher = waechter; waechter = fortschrittswaechter; return vorher; }
        }

        /// <summary>Sets the current cancel signal (null removes it).</summary>
        public static void Registriere(Abbruchsignal signal) { lock (sperre) abbruchsignal = signal; }

        internal static Fortschrittswaechter GibFortschrittswaechter() { lock (sperre) return waechter; }
        internal static Abbruchsignal GibAbbruchsignal() { lock (sperre) return abbruchsignal; }

        internal static void Entferne(Fortschrittswaechter f) { lock (sperre) if (waechter == f) waechter = null; }

        /// <summary>Forwards a progress report to the registered watcher. Stand-in code reports a phase
        /// as Neue_Phase_Prozent(0), then Neue_Phase_Einheit(percent), then Ende_Phase(0).</summary>
        internal static void Fortschritt(int wert, eFortTyp typ)
        {
            Fortschrittswaechter f = GibFortschrittswaechter();
            if (f == null) return;
            try { f.Melde(wert, typ); }
            catch (Exception) { /* a failing display must not stop the work */ }
        }

        /// <summary>Reports "erledigt of gesamt" as a percentage (Neue_Phase_Einheit).</summary>
        internal static void Fortschritt(long erledigt, long gesamt)
        {
            int prozent = gesamt > 0 ? (int)Math.Max(0, Math.Min(100, 100 * erledigt / gesamt)) : 100;
            Fortschritt(prozent, eFortTyp.Neue_Phase_Einheit);
        }

        /// <summary>True once the registered cancel signal has been given.</summary>
        internal static bool IstAbgebrochen()
        {
            Abbruchsignal a = GibAbbruchsignal();
            return a != null && a.Empfange();
        }
    }
}
