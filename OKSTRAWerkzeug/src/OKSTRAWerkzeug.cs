/*
 * Declares the state of the main window of the OKSTRA toolbox, a form derived from NavigatorForm.
 * The fields hold menu entries and panels, the loaded data sets, progress and cancel objects,
 * batch input, the chosen profile, WFS settings and a set of flags that record mode and which
 * errors were already reported. All three constructors pass two flags, profile editor and batch
 * mode, to the same Initialisiere call, with false filling in for any flag a constructor leaves
 * out. Apart from the declarations, the only logic in this part is that constructor routing.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Oklabi_NET;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Das Hauptprogramm des OKSTRA-Werkzeugbox
	/// </summary>
	public partial class OKSTRAWerkzeug : NavigatorForm
	{
		//Meldekanal
		static Melder kanal;

		//Oberflächenelemente
		MenuStrip menuStrip1;
		/// <summary>
		/// None of the user interface fields from here down has an initializer, so each stays null
		/// until the class assigns it.
		/// </summary>
		ToolStripMenuItem dateiToolStripMenuItem;
		ToolStripMenuItem beendenToolStripMenuItem;
		ToolStripMenuItem bearbeitenToolStripMenuItem;
		ToolStripMenuItem ansichtToolStripMenuItem;
		ToolStripMenuItem hilfeToolStripMenuItem;
		ToolStripMenuItem ladenToolStripMenuItem;
		ToolStripMenuItem dateiToolStripMenuItem1;
		ToolStripMenuItem wFSToolStripMenuItem;
		ToolStripMenuItem navigierenToolStripMenuItem;
		ToolStripMenuItem prüfenToolStripMenuItem;
		ToolStripMenuItem grafischDarstellenToolStripMenuItem;
		ToolStripMenuItem ausgebenToolStripMenuItem;
		ToolStripSeparator toolStripSeparator1;
		ToolStripMenuItem migrierenToolStripMenuItem;
		Panel panelDialog;
		Panel panelOben;
		Panel panelUnten;
		TextBox textBoxMeldungen;
		Panel panelStatus;
		/// <summary>
		/// The full namespace is needed because Oklabi_NET also declares a ProgressBar, as the
		/// fortschritt field shows, and both namespaces are imported, so the short name would be
		/// ambiguous.
		/// </summary>
		System.Windows.Forms.ProgressBar progressBar1;
		TextBox textBoxStatus;
		Panel panelStatusLeft;
		Button buttonStop;
		ToolStripMenuItem navigatorToolStripMenuItem;
		ToolStripMenuItem herkunftAnzeigenToolStripMenuItem;
		ToolStripMenuItem impliziteAttributeToolStripMenuItem;
		ToolStripMenuItem protokollToolStripMenuItem;
		ToolStripMenuItem infoToolStripMenuItem;
		ToolStripMenuItem oKSTRAImWebToolStripMenuItem;
		ToolStripMenuItem fachbedeutungenToolStripMenuItem;
		ToolStripMenuItem version16ToolStripMenuItem;
		ToolStripMenuItem version15ToolStripMenuItem;
		ToolStripMenuItem version14ToolStripMenuItem;
		ToolStripMenuItem version13ToolStripMenuItem;
		ToolStripMenuItem ohneToolStripMenuItem;
		ToolStripMenuItem okstraVersionToolStripMenuItem;
		ToolStripMenuItem bekannteFehlerUnterdrückenToolStripMenuItem;
		ToolStripMenuItem prüfungToolStripMenuItem;
		ToolStripMenuItem fBAusDateiToolStripMenuItem;
		ToolStripMenuItem schlüsseltabellenPrüfenToolStripMenuItem;
		ToolStripMenuItem fehlendeReferenzenInXMLToolStripMenuItem;
		ToolStripMenuItem immerMeldenToolStripMenuItem;
		ToolStripMenuItem meldenWennPflichtangabeToolStripMenuItem;
		ToolStripMenuItem nichtMeldenToolStripMenuItem;
		ToolStripMenuItem datenbestandToolStripMenuItem;
		ToolStripMenuItem sVGDateiToolStripMenuItem;
		ToolStripMenuItem pNGDateiToolStripMenuItem;
		ToolStripMenuItem statistikToolStripMenuItem;
		ToolStripMenuItem datenbestandLeerenToolStripMenuItem;
		ToolStripMenuItem xMLFormatToolStripMenuItem;
		ToolStripMenuItem cTEFormatToolStripMenuItem;
		ToolStripMenuItem relationenRekursivVerfolgenToolStripMenuItem;
		ToolStripMenuItem fürDateiToolStripMenuItem;
		ToolStripTextBox versionToolStripTextBox;
		ToolStripMenuItem leereRelationenImBaumZeigenToolStripMenuItem;
		ToolStripMenuItem leereRelationenInListeZeigenToolStripMenuItem;
		ToolStripMenuItem komprimierenXMLToolStripMenuItem;
		ToolStripMenuItem komprimierenCTEToolStripMenuItem;
		ToolStripTextBox toolStripBlockTextBox;
		ToolStripMenuItem protokolldateiWählenToolStripMenuItem;
		ToolStripMenuItem fürDatenbestandToolStripMenuItem;
		ToolStripMenuItem hilfeAnzeigenToolStripMenuItem;
		ToolStripSeparator toolStripSeparator2;
		ToolStripSeparator toolStripSeparator3;
		ToolStripMenuItem ausgabeToolStripMenuItem;
		ToolStripMenuItem normiertToolStripMenuItem;
		ToolStripMenuItem chronologischToolStripMenuItem;
		ToolStripMenuItem grafischeAnzeigeToolStripMenuItem;
		ToolStripMenuItem standardBrowserToolStripMenuItem;
		ToolStripMenuItem internetExplorerToolStripMenuItem;
		ToolStripMenuItem imWerkzeugToolStripMenuItem;
		ToolStripMenuItem pluginsToolStripMenuItem;
		ToolStripTextBox patternToolStripTextBox;
		ToolStripMenuItem profileToolStripMenuItem;
		TextBox textBoxProfil;
		ToolStripMenuItem profilBeiEinUndAusgabeVerwendenToolStripMenuItem;
		Label labelProgress;
		ToolStripMenuItem profilZeigenToolStripMenuItem;
		ToolStripMenuItem koordinatensystemToolStripMenuItem;
		ToolStripMenuItem geometrieToolStripMenuItem;
		ToolStripMenuItem ausEingabeToolStripMenuItem;
		TextBox textBoxBestand;
		ToolStripMenuItem standardprofilToolStripMenuItem;
		ToolStripMenuItem transformierenToolStripMenuItem;
		ToolStripMenuItem srsMenuItem;
		ToolStripMenuItem fbvMenuItem;
		ToolStripMenuItem inverseRelationenAnzeigenToolStripMenuItem;
		ToolStripMenuItem ohneSortierungToolStripMenuItem;
		ToolStripMenuItem umgebungToolStripMenuItem;
		ComboBox comboBoxBestände;
		ToolStripMenuItem mehrereDatenbeständeToolStripMenuItem;
		ToolStripMenuItem bestandAuswählenToolStripMenuItem;
		ToolStripMenuItem profilEditierenToolStripMenuItem;
		ToolStripMenuItem profileOpenToolStripMenuItem;
		ToolStripMenuItem gitterdateiToolStripMenuItem;
		ToolStripMenuItem sQLiteLoad;
		ToolStripMenuItem sQLiteUnload;
		ToolStripMenuItem sQLite;
		ToolStripMenuItem loadSpatiaLiteDB;
		ToolStripMenuItem loadSpatiaLiteDBMitProtokoll;
		ToolStripMenuItem unloadSpatiaLiteDB;
		ToolStripMenuItem unloadSpatiaLiteDBMitProtokoll;
		ToolStripMenuItem tabellenFürProfilAnlegen;
		ToolStripMenuItem tabellenFürProfilAnlegenMitProtokoll;
		Panel panelInfoBox;
		Button buttonInfoDropOut;
		Panel panelInfoBoxUnten;
		Panel panelInfoBoxOben;
		ListView listViewInfoBox;
		ColumnHeader infoBoxEigenschaft;
		ColumnHeader infoBoxWert;
		ToolStripMenuItem checkToolStripMenuItem;
		ToolStripMenuItem checkFileToolStripMenuItem;
		ToolStripMenuItem hoehenToolStripMenuItem;
		ToolStripMenuItem openProfilEditor;
		ToolStripMenuItem wFSFormatToolStripMenuItem;
		ToolStripMenuItem vorgabeHöhenwertToolStripMenuItem;
		ToolStripMenuItem anwendenToolStripMenuItem;
		ToolStripMenuItem kompatibilitätsmodusToolStripMenuItem;
		ToolStripMenuItem gMLIDToolStripMenuItem;

		//Versionen der OKSTRA-Daten
		SortedList listeVersionen = new SortedList();

		//Protokoll-Klasse
		DateiAusgabe log                = null;
		/// <summary>
		/// The log output and the file logger are separate objects, and both start null.
		/// </summary>
		DateiProtokollant proto			= null;
		
		// Geladene Datenbestände
		Datenbestand bestand1			= null;
		/// <summary>
		/// bestandListe is a non-generic ArrayList, so its elements come back as object and must be
		/// cast to the data set type before use.
		/// </summary>
		Datenbestand bestand2			= null;
		ArrayList bestandListe			= null;
		Fremddatenbestand fremdbestand	= null;

		//Einstellungsform
		EinstellungenDialog settings	= null;

		//Fortschrittanzeige
		Oklabi_NET.ProgressBar fortschritt	= null;
		/// <summary>
		/// Like fortschritt, the cancel and status helpers start null. The abbruch flag below
		/// starts false, so a new form begins with no cancel request pending.
		/// </summary>
		Oklabi_NET.CancelButton cancel      = null;
		StatusText status               = null;
		bool        abbruch				= false;

		//Statusvariablen
		bool        migrierend          = false;
		/// <summary>
		/// profileLesen is the only flag in this status group that starts true. The other flags,
		/// including the profile editor flag, start false.
		/// </summary>
		bool        profileLesen		= true;
		bool		kannOKSTRA			= false;
		bool		kannCTE				= false;
		bool        istProfilEditor     = false;

		//Datenbankimport und -export
		ToolStripMenuItem dbimport		= null;
		/// <summary>
		/// The database import and export entries and the two correction entries are plain fields
		/// with null initializers, separate from the interface block above.
		/// </summary>
		ToolStripMenuItem dbexport		= null;
		ToolStripMenuItem statKorrekturM = null;
		ToolStripMenuItem statKorrekturKM = null;

		//Eingangsparameter
		static bool istBatch			= false;
		/// <summary>
		/// Batch input starts empty. istBatch above is static, so it is one value for the whole
		/// class and not one per window.
		/// </summary>
		string batchParameters			= null;
		Profil batchProfil				= null;
		Fortschrittswaechter batchProgress = null;

		bool checkThis					= false; // im Batchmodus: nach Eingangsdatenprüfung nicht schließen

		//Baum und Liste
		NavigatorForm.EintragGewählt profil_choice = null; // derzeit am Navigator gewählter oberster Knoten

		//Datei
		string datei					= "";
		/// <summary>
		/// basename and filepart start as empty strings, while strProfilDatei and strProfilName
		/// below start null, so a test for "not yet set" must suit the field it reads.
		/// </summary>
		string basename                 = "";
		string filepart                 = "";

		//Für den Menübefehl zur Anzeige der Fachbedeutungen
		Objektartliste oaliste			= null;
		// Für den Auswahldialog des Datenbestands
		Bestandauswahl bsliste          = null;
		bool bDepending					= false; // während der Auswahl des abhängigen Verdeckungsdatenbestands
		/// <summary>
		/// bAllowProfileEdit is a separate field from istProfilEditor, and both start false.
		/// </summary>
		bool bAllowProfileEdit = false;

		//Protokolldatei
		ToolStripMenuItem fehlerMarkierenToolStripMenuItem;

		//Profile
		string strProfilDatei			= null;
		string strProfilName			= null;

		//Aufräumen nach der Prüfung
		bool bCleanup					= true;

		// OKSTRA-WFS-Konfiguration
		WFSAnbindung wfs				= null;
		/// <summary>
		/// WFS support starts enabled even though the wfs connection object itself is still null.
		/// </summary>
		bool		 wfsEnabled			= true;
		/// <summary>
		/// bWechsleBestand starts false, and knotenCaption holds a fixed German caption text.
		/// </summary>
		bool		 bWechsleBestand		= false;
		string       knotenCaption		= "weitere Elemente zeigen";

		int blockung					= 25;

		// Diese Exceptions treten bei der Konversion geometrischer Ausgabeformate auf
		bool schemaFehlerGemeldet		= false;
		/// <summary>
		/// Each of these flags starts false, so a new form counts no error of its kind as already
		/// reported.
		/// </summary>
		bool profilFehlerGemeldet		= false;
		bool ladeFehlerGemeldet			= false;

		/// <summary>
		/// transFehlerGemeldet sits apart from the three flags above but also starts false.
		/// </summary>
		bool transFehlerGemeldet		= false;
		
		//Navigator unten
		bool bRefreshNavigator			= true;

		/// <summary>
		/// bestandFirst starts false, and bRefreshNavigator above starts true.
		/// </summary>
		bool bestandFirst = false;

		/// <summary>
		/// The IContainer type comes from System.ComponentModel. The field starts null.
		/// </summary>
		IContainer components = null;

        /// <summary>
        /// Der Konstruktor des Oberflächenobjekts für Werkzeugaktionen.
        /// </summary>
        public OKSTRAWerkzeug()
		{
			// The parameterless constructor sets up a normal interactive window: both the profile
			// editor flag and the batch flag are false.
			Initialisiere(false, false);
		}


		/// <summary>
		/// Der Konstruktor des Oberflächenobjekts für Werkzeugaktionen.
		/// </summary>
		public OKSTRAWerkzeug(bool bProfEdit)
		{
			// This constructor lets the caller choose profile editor mode, while batch mode stays
			// false.
			Initialisiere(bProfEdit, false);
		}


		/// <summary>
		/// Der Konstruktor des Oberflächenobjekts für Werkzeugaktionen.
		/// </summary>
		public OKSTRAWerkzeug(bool bProfEdit, bool bBatch)
		{
			// All three constructors share this single setup path. Any change to how the form is
			// set up belongs in Initialisiere, and from there it reaches every constructor.
			Initialisiere(bProfEdit, bBatch);
		}
	}
}
