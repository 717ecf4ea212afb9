/*
 * Dialog form that builds WFS GetCapabilities and GetFeature requests from its fields, hands them
 * to HttpEingabe objects and loads the returned files into the tool. The Capabilities getter
 * fetches the capabilities. getCapabilities turns that file into the Objektartliste from which the
 * user picks feature types. The Datei getter assembles the GetFeature request for those types and
 * runs the GET download on backgroundWorker1 while the UI thread pumps messages. Both HttpEingabe
 * objects are cached in fields and dropped through their setters when URL, protocol, count, model
 * version or parameter text change, so the next access rebuilds them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Oklabi_NET;
using Oklabi_NET_Forms;

namespace OKSTRAWerkzeug
{
    /// <summary>
    /// Diese Klasse realisiert Dialoge zur WFS-Adaption (Datenbezug über WFS).
    /// </summary>
    public class WFSAnbindung : NavigatorForm
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxURL;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBoxParameter;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Button buttonCapabilities;
        private System.Windows.Forms.Button buttonLesen;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton radioButtonSOAP;
        private System.Windows.Forms.RadioButton radioButtonPOST;
        private System.Windows.Forms.RadioButton radioButtonGet;
        private System.Windows.Forms.Button buttonShowCaps;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.ComboBox comboBoxVersion;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.CheckBox checkBoxAuthent;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Button buttonGetData;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Button buttonClose;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label labelVsn;
        private System.Windows.Forms.Label labelService;
        private System.Windows.Forms.ComboBox comboBoxVsn;
        private System.Windows.Forms.ComboBox comboBoxService;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.TextBox textBoxHint;

        /// <summary>
        /// Cached data request built by the Datei getter; its setter calls Vernichte on the old
        /// object before replacing it.
        /// </summary>
        private HttpEingabe eingabe = null;
        /// <summary>
        /// Cached capabilities request built by the Capabilities getter and dropped through its
        /// setter in the same way.
        /// </summary>
        private HttpEingabe capabilities = null;

        private OKSTRAWerkzeug werkzeug = null;
        private Oklabi_NET.Version version = null;
        /// <summary>
        /// Feature types read from the capabilities file; the OaListe getter fills it lazily
        /// through getCapabilities.
        /// </summary>
        private Objektartliste oaliste = null;

        /// <summary>
        /// Type string of the last Datei access; when OaListe.Typen differs from it, the cached
        /// data request is rebuilt.
        /// </summary>
        private String lastTypes = "";
        /// <summary>
        /// Message text written by backgroundWorker1_DoWork on the worker thread, then prefixed by
        /// the completion handler and reported by the Datei getter.
        /// </summary>
        private String meldung = "";
        /// <summary>
        /// Set by the worker's completion handler when the download was cancelled;
        /// buttonLesen_Click uses it to decide whether to close the form.
        /// </summary>
        private Boolean cancelled = false;

        /// <summary>
        /// Index restored by buttonReset_Click; while it is -1 the reset falls back to the last
        /// model version.
        /// </summary>
        private Int32 selectedVersion = -1;

        /// <summary>
        /// GET key names for type list and feature count; comboBoxVsn_SelectedIndexChanged switches
        /// them between the 1.x and 2.0.0 spellings.
        /// </summary>
        private string typename = "TYPENAMES";
        private string featcount = "COUNT=";

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Erzeugt das WFS-Anbindung-Formular. Zum Aufruf übergeben wird das Werkzeug, dessen Versionen des
        /// Fachdatenmodells zur Wertung der Objektarten/Attribute im Dokument angeboten werden.
        /// </summary>
        /// <param name="wrkzg"></param>
        public WFSAnbindung(OKSTRAWerkzeug wrkzg)
        {
            // All controls must exist before the lines below set their values and fire their
            // change handlers.
            InitializeComponent();

            werkzeug = wrkzg;
            textBoxURL.Text = "";
            comboBoxService.SelectedIndex = 0; // WFS
            // Setting the index to 2 raises comboBoxVsn_SelectedIndexChanged, which sets the 2.0.0
            // key names before the parameter text below is built.
            comboBoxVsn.SelectedIndex = 2;     // 2.0.0
            // An empty type list yields a template ending in an empty type parameter, which the
            // Datei getter later fills with the selected types.
            textBoxParameter.Text = getParameter("GetFeature", new ArrayList());

            if (wrkzg != null)
            {
                version = wrkzg.GewählteVersion;
                comboBoxVersion.Items.Clear();
                // The Tag keeps the version table so getParameter and getCapabilities can map the
                // selected key back to its Version object.
                comboBoxVersion.Tag = wrkzg.Versionen;
                IDictionaryEnumerator versions = wrkzg.Versionen.GetEnumerator();
                int found = -1;
                while (versions.MoveNext())
                {
                    comboBoxVersion.Items.Add(versions.Key);
                    // The key "OKSTRA-2.020" is preferred; its position is remembered while all
                    // keys are added in enumeration order.
                    if ("OKSTRA-2.020".Equals(versions.Key)) found = comboBoxVersion.Items.Count - 1;
                }
                // Without the preferred key the last entry is selected; with no versions at all
                // nothing is selected.
                if (comboBoxVersion.Items.Count > 0) comboBoxVersion.SelectedIndex = (found != -1 ? found : comboBoxVersion.Items.Count - 1);
            }
            textBoxHint.Lines = new string[] {
                "Die WFS-Anbindung ist experimentell wird gegenwärtig überarbeitet.",
                "Bitte melden Sie Pobleme gern an die Pflegestelle.",
                "Das Laden von Daten erfolgt direkt in das OKSTRA-Werkzeug.",
                "Zurzeit wird ausschließlich das HTTP-GET-Protokoll unterstützt.",
                "",
                "Zurzeit unterstützte Operationen: GetCapabilities, GetFeature",
                "Weitere Operationen sind in Vorbereitung.",
                "",
                "Bitte wählen Sie bei GetFeature nur einen einzelnen Feature-Type aus."
            };
        }

        /// <summary>
        /// Erzeugt die Parameter (kodiert als String) für eine WFS-Anfrage. Generiert sowohl GET- als
        /// auch POST-Request-Parameter.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        private string getParameter(String request, ArrayList types)
        {
            // GET yields a query string; POST yields an XML body, and only for GetFeature and
            // GetCapabilities. Any other request gives an empty string.
            bool doGet  = radioButtonGet.Checked;
            String parameter = "";

            if (doGet)
            {
                String tns = "";

                if (types != null)
                {
                    foreach (Objektart type in types)
                    {
                        // Names are collected with a leading comma, which is cut off below: types
                        // A and B give ",A,B" and then "A,B".
                        tns = tns + "," + type.GibName();
                    }
                }

                // A missing combo selection adds nothing after the key, and an empty or blank
                // request leaves out the REQUEST pair.
                parameter = "SERVICE=" + comboBoxService.SelectedItem?.ToString() + "&VERSION=" + comboBoxVsn.SelectedItem?.ToString()
                    + (request == null || request.Trim().Length == 0 ? "" : "&REQUEST=" + request);
                // A count of 0 means unlimited, so no count pair is added.
                if (request.ToLower() == "getfeature" && numericUpDown1.Value > 0)
                    parameter = parameter + '&' + featcount + "=" + numericUpDown1.Value.ToString();
                // A null list (GetCapabilities) adds no type pair; an empty list adds the key with
                // an empty value.
                if (types != null) parameter = parameter + '&' + typename + "=" + (tns.Length > 0 ? tns.Substring(1) : tns);
            }
            else
            {
                if (request.ToLower() == "getfeature")
                {
                    string version = comboBoxVsn.SelectedItem?.ToString() ?? comboBoxVsn.Text ?? "";
                    string wfsns = wfsNamespace(version);
                    // The selected model version supplies the default XML namespace, so the type
                    // names in the queries resolve against that model.
                    Oklabi_NET.Version v = (Oklabi_NET.Version)((SortedList)comboBoxVersion.Tag)[comboBoxVersion.Items[comboBoxVersion.SelectedIndex]];
                    string vns = v.GibFachdatenmodell().GibEigenschaft(eModelleigenschaft.Namensraum, v);
                    string max = "";
                    if (numericUpDown1.Value > 0)
                    {
                        // WFS 2.0.0 names the limit "count" and the 1.x versions "maxFeatures";
                        // with 5 selected this gives count="5" followed by a space.
                        if (version == "2.0.0")
                            max = "count";
                        else
                            max = "maxFeatures";
                        max = max + "=\"" + numericUpDown1.Value.ToString() + "\" ";
                    }
                    parameter = "<wfs:GetFeature version=\"" + version + "\" service=\"WFS\" " + max + "xmlns:wfs=\"" + wfsns + "\" xmlns=\"" + vns + "\">";
                    // Tracks key tables already queried, so a table used by several selected types
                    // is requested once.
                    HashSet<string> keyTables = new HashSet<string>();
                    foreach (Objektart oa in types)
                    {
                        foreach (Eigenschaft prop in oa.GibEigenschaften(true))
                        {
                            // Associations that point to extensible key tables get their own Query
                            // ahead of the selected types, so their entries come with the
                            // response.
                            if (eTyp.Assoziation.Equals(prop.GibTyp()))
                            {
                                Objektart assoc = prop.GibAssoziation();
                                string assocName = assoc.GibName();
                                if (assoc.IstSchluesseltabelle() && assoc.IstErweiterbar() && !keyTables.Contains(assocName))
                                {
                                    parameter = parameter + "<wfs:Query " + (version == "2.0.0" ? "typeNames" : "typeName") + "=\"" + assocName + "\"/>";
                                    keyTables.Add(assocName);
                                }
                            }
                        }
                    }
                    foreach (Objektart type in types)
                    {
                        parameter = parameter + "<wfs:Query " + (version == "2.0.0" ? "typeNames" : "typeName") + "=\"" + type.GibName() + "\"/>";
                    }
                    // Without selected types a single Query with an empty type name is still
                    // written.
                    if (types.Count == 0)
                    {
                        parameter = parameter + "<wfs:Query " + (version == "2.0.0" ? "typeNames" : "typeName") + "=\"\"/>";
                    }
                    const string closer = "</wfs:GetFeature>";
                    parameter = parameter + closer;
                }
                else if (request.ToLower() == "getcapabilities")
                {
                    string version = comboBoxVsn.SelectedItem?.ToString() ?? comboBoxVsn.Text ?? "";
                    string wfsns = wfsNamespace(version);
                    parameter = "<GetCapabilities service=\"WFS\" xmlns=\"" + wfsns + "\"/>";
                }
            }

            return parameter;
        }

        /// <summary>
        /// 2.0.0 maps to the versioned WFS namespace; every other version string, including an
        /// empty one, maps to the plain one.
        /// </summary>
        private static String wfsNamespace(String version)
        {
            return version == "2.0.0" ? "http://www.opengis.net/wfs/2.0" : "http://www.opengis.net/wfs";
        }

        /// <summary>
        /// Liefert die abgerufenen Oobjektarten der Capabilities. Abruf der Capabilities ggf.
        /// falls noch nicht gezogen wurden.
        /// </summary>
        [DefaultValue(null)]
        public Objektartliste OaListe
        {
            get
            {
                // Reading the property fetches the capabilities on first access, so the list can
                // still be unfilled if that fetch finds no file.
                if (oaliste == null) getCapabilities();
                return oaliste;
            }
            set
            {
                oaliste = value;
            }
        }

        /// <summary>
        /// Liefert eine HTTP-Eingabe für Fachdaten-Bezug.
        /// </summary>
        [DefaultValue(null)]
        public HttpEingabe Datei
        {
            get
            {
                // Reading OaListe may itself trigger the capabilities request before the data
                // request is built.
                string types = OaListe.Typen;

                if (types != lastTypes && eingabe != null) // Neu holen, wenn Anfrage sich geändert hat
                {
                    eingabe.Vernichte();
                    eingabe = null;
                }
                if (eingabe == null)
                {
                    eingabe = HttpEingabe.Erzeuge();
                    eingabe.SetzeURL(textBoxURL.Text);
                    String parameters = "";
                    if (radioButtonGet.Checked)
                    {
                        // A separator is added unless the URL already ends with "?"; the parameter
                        // text is appended after it.
                        if (!textBoxURL.Text.EndsWith("?")) parameters = "?";
                        // When checked, the credentials go URL-escaped into the query string and
                        // the header credentials are cleared; otherwise they are sent as header
                        // credentials only.
                        if (checkBoxAuthent.Checked) // Auth. als GET-Parameter
                        {
                            eingabe.SetzeUser("");
                            eingabe.SetzePassword("");
                            parameters = parameters + "USER=" + Uri.EscapeDataString(textBoxUser.Text) + "&PASSWORD=" + Uri.EscapeDataString(textBoxPassword.Text) + "&";
                        }
                        else // Auth. per Header
                        {
                            eingabe.SetzeUser(textBoxUser.Text);
                            eingabe.SetzePassword(textBoxPassword.Text);
                        }
                        parameters = parameters + textBoxParameter.Text;

                        // The type key from the template is searched case-insensitively and its
                        // value replaced by OaListe.Typen. "?SERVICE=WFS&...&TYPENAMES=" with
                        // types "X" ends as "...&TYPENAMES=X". A pair in the middle keeps what
                        // follows its "&". A match at position 0 is left untouched.
                        int i = parameters.ToLower().IndexOf(typename.ToLower() + "=");
                        if (i > 0)
                        {
                            int j = parameters.Substring(i).IndexOf("&");
                            if (j > 0)
                                parameters = parameters.Substring(0, i) + typename + "=" + types + "&" + parameters.Substring(i + j + 1);
                            else
                                parameters = parameters.Substring(0, i) + typename + "=" + types;
                        }
                        // The request string always ends with "&".
                        if (!parameters.EndsWith("&")) parameters = parameters + "&";

                        eingabe.SetzeRequest(parameters);
                        meldung = "";
                        // The download runs on the worker. cancelled is cleared right after start;
                        // the completion handler runs through DoEvents on this thread, so it can
                        // still set the flag afterwards.
                        backgroundWorker1.RunWorkerAsync();
                        cancelled = false;
                        // The input groups are locked while waiting, so the request fields cannot
                        // change mid-download; the loop pumps messages so Abbrechen and the
                        // completion handler can run.
                        groupBox1.Enabled = groupBox2.Enabled = groupBox3.Enabled = groupBox4.Enabled = groupBox5.Enabled = groupBox6.Enabled = groupBox7.Enabled = groupBox8.Enabled = false;
                        while (backgroundWorker1.IsBusy)
                        {
                            Application.DoEvents();
                        }
                        groupBox1.Enabled = groupBox2.Enabled = groupBox3.Enabled = groupBox4.Enabled = groupBox5.Enabled = groupBox6.Enabled = groupBox7.Enabled = groupBox8.Enabled = true;
                        // Any message from the service is reported. The password is masked first
                        // so it never appears in the log or the dialog, also in its URL-encoded form.
                        if (meldung.Length > 0)
                        {
                            if (textBoxPassword.Text.Trim().Length > 0 && meldung.Contains(textBoxPassword.Text))
                                meldung = meldung.Replace(textBoxPassword.Text, "****");
                            if (textBoxPassword.Text.Trim().Length > 0)
                                meldung = meldung.Replace(Uri.EscapeDataString(textBoxPassword.Text), "****");
                            string meld = "Beim Zugriff auf den Dienst per HTTP GET ist folgende Meldung aufgetreten:\n" + meldung;
                            Umgebung.Melde(-1, meld, eMeldTyp.Fehler, eProtokollTyp.keins);
                            Fehlermeldung.Warnung(meld);
                        }
                        // A cancelled download discards the request, so the getter returns null.
                        if (cancelled)
                        {
                            eingabe.Vernichte();
                            eingabe = null; // Abgebrochen, keine Eingabe zuweisen
                        }
                    }
                    else if (radioButtonPOST.Checked)
                    {
                        // For POST the request string stays empty and the GetFeature XML for the
                        // chosen types goes into the payload; no background worker or message
                        // check is used here.
                        eingabe.SetzeRequest(parameters);
                        eingabe.SetzePayload(getParameter("GetFeature", OaListe.Liste));
                        eingabe.SetzePostRequest(true);
                    }
                }
                // Remembered even when the request was discarded, so the next call compares
                // against these types.
                lastTypes = types;
                return eingabe;
            }
            set
            {
                // The old request is released before the new value, usually null from the change
                // handlers, takes its place.
                if (eingabe != null) eingabe.Vernichte();
                eingabe = value;
            }
        }

        /// <summary>
        /// Liefert die Capabilities des WFS-Dienstes.
        /// </summary>
        [DefaultValue(null)]
        public HttpEingabe Capabilities
        {
            get
            {
                // Built once and reused until the setter clears it; SetzePostRequest is true for
                // every protocol except GET.
                if (capabilities == null)
                {
                    capabilities = HttpEingabe.Erzeuge();
                    capabilities.SetzeURL(textBoxURL.Text);
                    capabilities.SetzePostRequest(!radioButtonGet.Checked);
                    if (radioButtonGet.Checked) // HTTP-GET = GetCapabilities
                    {
                        String parameters = "";
                        if (!textBoxURL.Text.EndsWith("?")) parameters = "?";
                        if (checkBoxAuthent.Checked) // Auth. als GET-Parameter
                        {
                            capabilities.SetzeUser("");
                            capabilities.SetzePassword("");
                            string u = textBoxUser.Text.Trim();
                            string p = textBoxPassword.Text.Trim();
                            // With parameter authentication, USER and PASSWORD are only added when
                            // at least one of the trimmed values is non-empty.
                            if (u.Length > 0 || p.Length > 0)
                                parameters = parameters + "USER=" + Uri.EscapeDataString(u) + "&PASSWORD=" + Uri.EscapeDataString(p) + "&";
                        }
                        else // Auth. per Header
                        {
                            capabilities.SetzeUser(textBoxUser.Text.Trim());
                            capabilities.SetzePassword(textBoxPassword.Text.Trim());
                        }
                        // getParameter with a null type list gives the pure GetCapabilities query
                        // without a type pair.
                        parameters = parameters + getParameter("GetCapabilities", null);
                        capabilities.SetzeRequest(parameters);
                        // The action buttons stay disabled during the synchronous request; the
                        // finally block re-enables them even if it throws.
                        buttonCapabilities.Enabled = buttonGetData.Enabled = buttonReset.Enabled = buttonLesen.Enabled = buttonShowCaps.Enabled = buttonClose.Enabled = false;
                        try
                        {
                            string meld = capabilities.GibFehlermeldung();
                            if (meld.Length > 0)
                            {
                                // The password is masked in its raw form and, URL-escaped and
                                // trimmed, as it appears in the query string.
                                if (textBoxPassword.Text.Trim().Length > 0 && meld.Contains(textBoxPassword.Text))
                                    meld = meld.Replace(textBoxPassword.Text, "****");
                                if (textBoxPassword.Text.Trim().Length > 0)
                                    meld = meld.Replace(Uri.EscapeDataString(textBoxPassword.Text.Trim()), "****");
                                Fehlermeldung.Information("Beim Zugriff auf den Dienst per HTTP GET ist folgende Meldung aufgetreten:\n" + meld);
                            }
                        }
                        finally { buttonCapabilities.Enabled = buttonGetData.Enabled = buttonReset.Enabled = buttonLesen.Enabled = buttonShowCaps.Enabled = buttonClose.Enabled = true; }
                    }
                    else if (radioButtonSOAP.Checked) // SOAP = GetCapabilities
                    {
                        // SOAP sends a fixed GetCapabilities element wrapped in an envelope
                        // without login header.
                        string req = "<m:GetCapabilities xmlns:m=\"http://www.opengis.net/wfs/\"/>";
                        capabilities.SetzePayload(createSoapWrapper(req, false, ""));
                        String meld = capabilities.GibFehlermeldung();
                        if (meld.Length > 0)
                        {
                            if (textBoxPassword.Text.Trim().Length > 0 && meld.Contains(textBoxPassword.Text))
                                meld = meld.Replace(textBoxPassword.Text, "****");
                            Fehlermeldung.Information("Beim Zugriff auf den Dienst per SOAP ist folgende Meldung aufgetreten:\n" + meld);
                        }
                    }
                    else if (radioButtonPOST.Checked) // HTTP POST = GetCapabilities
                    {
                        capabilities.SetzePayload(getParameter("GetCapabilities", null));
                        String meld = capabilities.GibFehlermeldung();
                        if (meld.Length > 0)
                        {
                            if (textBoxPassword.Text.Trim().Length > 0 && meld.Contains(textBoxPassword.Text))
                                meld = meld.Replace(textBoxPassword.Text, "****");
                            Fehlermeldung.Information("Beim Zugriff auf den Dienst per POST ist folgende Meldung aufgetreten:\n" + meld);
                        }
                    }
                }
                return capabilities;
            }
            set
            {
                if (capabilities != null) capabilities.Vernichte();
                capabilities = value;
            }
        }

        /// <summary>
        /// Builds a SOAP envelope around the request XML; with credentials true a login header in
        /// the namespace xmlns is added before the body.
        /// </summary>
        private String createSoapWrapper(String request, Boolean credentials, String xmlns)
        {
            String s = "<?xml version=\"1.0\" encoding=\"utf-8\"?> " +
                "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                "xmlns:SOAPENC=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchemainstance\" " +
                "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">";
            if (credentials)
            {
                s = s + "<SOAP-ENV:Header> <m:LoginHeader xmlns:m=\"" + xmlns +
                    "\"> <m:Login>" + textBoxUser.Text + "</m:Login><m:Password>" +
                    textBoxPassword?.ToString() + "</m:Password></m:LoginHeader></SOAP-ENV:Header>";
            }
            s = s +
                "<SOAP-ENV:Body> " + request + "</SOAP-ENV:Body> " +
                "</SOAP-ENV:Envelope>";
            return s;
        }

        /// <summary>
        /// Bezieht die Capabilities des WFS-Dienstes, entweder per Datenanfrage an den Dienst oder aus
        /// einer gespeicherten Datei, die über einen aktuellen Dialog gewählt werden kann, wenn die Shift-
        /// Strg-Tasten während des Dialogaufrufs gedrückt waren.
        /// </summary>
        private void getCapabilities()
        {
            try
            {
                // On first use an empty list is created; later, if the cached capabilities were
                // dropped, the existing list is refilled from a null Datenbestand before the new
                // fill.
                if (oaliste == null) oaliste = new Objektartliste(null);
                else if (capabilities == null) oaliste.Fülle((Datenbestand)null);

                string pfad;
                // Only exactly Shift+Ctrl, with no other modifier, switches to picking a stored
                // capabilities file instead of querying the service.
                Boolean dokBzg = Control.ModifierKeys == (Keys.Shift | Keys.Control);

                if (dokBzg)
                {
                    pfad = werkzeug.WähleDateiAus("(WFS-Capabilities)", "XML-Dateien (*.xml)|*.xml", ".xml", false);
                }
                else
                {
                    pfad = Capabilities.GibPfadname();
                }
                // A missing file, including a cancelled file choice, only produces a message; with
                // no model version selected an existing file is silently not read.
                if (File.Exists(pfad))
                {
                    if (comboBoxVersion.SelectedIndex >= 0)
                    {
                        Oklabi_NET.Version v = (Oklabi_NET.Version)((SortedList)comboBoxVersion.Tag)[comboBoxVersion.Items[comboBoxVersion.SelectedIndex]];
                        oaliste.Fülle(pfad, v); // Objektarten füllen
                    }
                }
                else
                {
                    Fehlermeldung.Information("Die Capabilities konnten nicht ermittelt werden.");
                }
            }
            finally { }
        }

        /// <summary>
        /// Zeigt die Objektarten des Dienstes an (Fragt ggf. die Capabilities ab).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCapabilities_Click(object sender, EventArgs e)
        {
            // The capabilities are fetched only if no list exists yet; otherwise the existing list
            // is shown again.
            if (oaliste == null) getCapabilities();
            oaliste.ZeigeAn();
        }

        /// <summary>
        /// Bezieht die GMLDaten, Liest diese ein und schließt den Dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonLesen_Click(object sender, EventArgs e)
        {
            // Both flags start as cancelled and are cleared only once a data file exists and the
            // form is still open.
            Abgebrochen = true;
            cancelled = true;
            if (OaListe != null && OaListe.AnzahlObjektarten > 0) // Auswahl prüfen
            {
                OaListe.Abgebrochen = false;
                OaListe.ZeigeAn();
                if (!OaListe.Abgebrochen) // Wenn nicht Abgebrochen wurde...
                {
                    if (OaListe.Liste.Count > 0)
                    {
                        // GET carries a single type name, so a selection of several types is
                        // refused here.
                        if (radioButtonGet.Checked && OaListe.Liste.Count > 1)
                            Fehlermeldung.Information("Multiple FeatureType-Namen werden nur mit dem POST-Protokoll unterstützt.");
                        else
                        {
                            // Reading Datei performs the download and may also change cancelled.
                            string pfad = Datei?.GibPfadname();
                            if (!File.Exists(pfad))
                                Fehlermeldung.Information("Es wurden keine Daten zum Einlesen gefunden.");
                            else if (!Geschlossen) // A dialog closed during the download stays cancelled.
                            {
                                cancelled = false;
                                Abgebrochen = false;
                            }
                        }
                    }
                    else
                    {
                        Fehlermeldung.Information("Es wurde keine Auswahl von Objektarten vorgenommen.");
                    }
                }
                else
                {
                    Fehlermeldung.Information("Abbruch, es wurden keine Daten gelesen.");
                }

            }
            else
            {
                Fehlermeldung.Information("Es wurde keine Auswahl von Objektarten vorgenommen.");
            }
            // The form closes only when cancelled ends up false; the flag is then reset for the
            // next click.
            if (!cancelled) Schließe(sender, e);
            cancelled = false;
        }

        /// <summary>
        /// Zeigt die Capabilities-Datei des WFS-Dienstes an (Fragt ggf. die Capabilities ab).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonShowCaps_Click(object sender, EventArgs e)
        {
            try
            {
                // Reading Capabilities fetches the document if it is not cached yet.
                string pfad = Capabilities.GibPfadname();
                if (File.Exists(pfad))
                    werkzeug.ZeigeDateiAn(pfad, "URL");
                else
                    Fehlermeldung.Information("Die Capabilities konnten nicht ermittelt werden.");
            }
            finally { }
        }

        private void radioButtonGet_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both radio buttons of a switch, so each handler drops the
            // cached requests; choosing GET also turns on parameter authentication.
            Capabilities = null;
            Datei = null;
            if (radioButtonGet.Checked) checkBoxAuthent.Checked = true;
        }
        private void radioButtonPOST_CheckedChanged(object sender, EventArgs e)
        {
            Capabilities = null;
            Datei = null;
            // The parameter template is rebuilt for the new protocol.
            textBoxParameter.Text = getParameter("GetFeature", new ArrayList());
        }
        private void radioButtonSOAP_CheckedChanged(object sender, EventArgs e)
        {
            Capabilities = null;
            Datei = null;
        }
        private void textBoxURL_TextChanged(object sender, EventArgs e)
        {
            // A new URL also drops the feature type list, so the next access reloads the
            // capabilities.
            Capabilities = null;
            OaListe = null;
            Datei = null;
        }
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // The new count is written into the template, whose TextChanged handler drops the data
            // request again.
            Datei = null;
            textBoxParameter.Text = getParameter("GetFeature", new ArrayList());
        }
        private void comboBoxVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A model version change rebuilds the template, which matters for POST where the model
            // namespace is embedded.
            Datei = null;
            textBoxParameter.Text = getParameter("GetFeature", new ArrayList());
        }
        private void textBoxParameter_TextChanged(object sender, EventArgs e)
        {
            // Edited parameters, also those a WFS version change writes, make a new data request.
            Datei = null;
        }

        /// <summary>
        /// Setzt die Dialogfelder auf Ausgangszustand des Dialogaufrufs zurück.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonReset_Click(object sender, EventArgs e)
        {
            // The field changes fire their own handlers; the explicit resets at the end make sure
            // all three caches end up empty.
            textBoxURL.Text = "";
            textBoxParameter.Text = getParameter("GetFeature", new ArrayList());
            textBoxUser.Text = "";
            textBoxPassword.Text = "";
            numericUpDown1.Value = 0;
            radioButtonGet.Checked = true;
            checkBoxAuthent.Checked = false;
            if (comboBoxVersion.Items.Count > 0) comboBoxVersion.SelectedIndex = (selectedVersion != -1 ? selectedVersion : comboBoxVersion.Items.Count - 1);
            Capabilities = null;
            OaListe = null;
            Datei = null;
        }

        /// <summary>
        /// Bezieht die Daten über den WFS-Dienst per Anfrage und zeigt sie in einem im Werkzeug geöffnetem Dokumenten-Fenster an.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonGetData_Click(object sender, EventArgs e)
        {
            try
            {
                // The type list is shown first so the user can pick the types before the data
                // request is built.
                OaListe.ZeigeAn();
                string pfad = Datei?.GibPfadname();
                if (File.Exists(pfad))
                    werkzeug.ZeigeDateiAn(pfad, "URL");
                else
                    Fehlermeldung.Information("Die Datei konnte nicht ermittelt werden.");
            }
            finally { }
        }

        /// <summary>
        /// Schließt den Dialog ab.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // While a download runs the button acts as Abbrechen and only requests cancellation;
            // otherwise it closes through BrichAb.
            if (backgroundWorker1.IsBusy)
                backgroundWorker1.CancelAsync();
            else
                BrichAb(sender, e);
        }

        /// <summary>
        /// Arbeitsprozedur des Daten-Download-Thread. Download wird vor der eigentlichen
        /// Opperation ausgeführt damit das Fortschrittsanzeige noch nutzbar für die Operation ist.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Control changes are marshalled to the UI thread through Invoke because DoWork runs
            // on the worker thread.
            Invoke((MethodInvoker)delegate
            {
                ZeigeWarteCursor(this, true);
                buttonCapabilities.Enabled = buttonGetData.Enabled = buttonReset.Enabled = buttonLesen.Enabled = buttonShowCaps.Enabled = false;
                buttonClose.Text = "Abbrechen";
                navigatorFormTip.SetToolTip(buttonClose, "Download abbrechen");
                if (werkzeug != null)
                {
                    werkzeug.Fortschritt.Minimum = 0;
                    werkzeug.Fortschritt.Maximum = 100;
                    werkzeug.Fortschritt.Value = 0;
                }
            });

            // GibFehlermeldung runs on the worker thread; its text becomes meldung and is reported
            // by the Datei getter after completion.
            meldung = eingabe.GibFehlermeldung();
            // The library call cannot be interrupted. A cancel pressed meanwhile discards its result.
            e.Cancel = backgroundWorker1.CancellationPending;
        }

        /// <summary>
        /// Beendet den Vorgang, wenn die Arbeitsprozedur beendet wird.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed or cancelled worker prefixes the message; cancellation also sets cancelled
            // so the Datei getter discards the request.
            if (e.Error != null) meldung = "Fehler beim Laden der Daten. " + meldung;
            if (e.Cancelled)
            {
                cancelled = true;
                meldung = "Abbruch der Aktion. " + meldung;
            }
            if (werkzeug != null) werkzeug.Fortschritt.Value = 0;
            // The button state changed in DoWork is restored here.
            buttonCapabilities.Enabled = buttonGetData.Enabled = buttonReset.Enabled = buttonLesen.Enabled = buttonShowCaps.Enabled = true;
            buttonClose.Text = "Schließen";
            navigatorFormTip.SetToolTip(buttonClose, "Dialog schließen, keine weiteren Aktionen");
            ZeigeWarteCursor(this, false);
        }

        /// <summary>
        /// Meldet den Fortschritt der ArbeitsprozedurBackground-Thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // With a progress bar present, Increment(1) is used only when Maximum is below Value;
            // otherwise Value is set to 1.
            if (werkzeug != null)
            {
                if (werkzeug.Fortschritt.Maximum < werkzeug.Fortschritt.Value)
                    werkzeug.Fortschritt.Increment(1);
                else
                    werkzeug.Fortschritt.Value = 1;
            }
        }

        private void WFSAnbindung_Resize(object sender, EventArgs e)
        {
            // Widths follow the form width minus 35. At width 460 the full groups get 425 and the
            // user and password groups share the row: (460-35)/2 = 212, so password starts at x
            // 221 and both are 209 wide. The lower groups keep fixed distances to the bottom edge.
            groupBox1.Size = new System.Drawing.Size(Size.Width - 35, 44);
            groupBox2.Size = new System.Drawing.Size(Size.Width - 35, Size.Height - 474);
            groupBox5.Location = new System.Drawing.Point(9 + (Size.Width - 35) / 2, 55); 
            groupBox5.Size = new System.Drawing.Size(3 + (Size.Width - 35) / 2 - 6, 44); 
            groupBox4.Size = new System.Drawing.Size(3 + (Size.Width - 35) / 2 - 6, 44); 
            groupBox9.Location = new System.Drawing.Point(9, Size.Height - 276);
            groupBox10.Location = new System.Drawing.Point(9, Size.Height - 195);
            groupBox10.Size = new System.Drawing.Size(Size.Width - 35, 150);
        }

        private void comboBoxVsn_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indices 0 and 1 (1.0.0, 1.1.0), and -1 for typed text, use the 1.x names; index 2
            // (2.0.0) uses the 2.0.0 names. The template is then rebuilt with them.
            if (comboBoxVsn.SelectedIndex < 2)
            {
                typename = "TYPENAME";
                featcount = "MAXFEATURES";
            }
            else
            {
                typename = "TYPENAMES";
                featcount = "COUNT";
            }
            textBoxParameter.Text = getParameter("GetFeature", new ArrayList());
        }

        /// <summary>
        /// Gibt die verwendeten Ressourcen frei.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer components before the base form disposes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Creates and places the controls. The count starts at 2 with a maximum of 1000, GET and
        /// parameter authentication start checked, and the SOAP option is disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxURL = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBoxParameter = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.buttonCapabilities = new System.Windows.Forms.Button();
            this.buttonLesen = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.radioButtonSOAP = new System.Windows.Forms.RadioButton();
            this.radioButtonPOST = new System.Windows.Forms.RadioButton();
            this.radioButtonGet = new System.Windows.Forms.RadioButton();
            this.buttonShowCaps = new System.Windows.Forms.Button();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.comboBoxVersion = new System.Windows.Forms.ComboBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.labelVsn = new System.Windows.Forms.Label();
            this.labelService = new System.Windows.Forms.Label();
            this.comboBoxVsn = new System.Windows.Forms.ComboBox();
            this.comboBoxService = new System.Windows.Forms.ComboBox();
            this.checkBoxAuthent = new System.Windows.Forms.CheckBox();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonGetData = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.textBoxHint = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxURL);
            this.groupBox1.Location = new System.Drawing.Point(9, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(428, 51);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "URL des Dienstes";
            // 
            // textBoxURL
            // 
            this.textBoxURL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxURL.Location = new System.Drawing.Point(3, 19);
            this.textBoxURL.Name = "textBoxURL";
            this.textBoxURL.Size = new System.Drawing.Size(422, 23);
            this.textBoxURL.TabIndex = 0;
            this.navigatorFormTip.SetToolTip(this.textBoxURL, "Adresse des Dienstes");
            this.textBoxURL.TextChanged += new System.EventHandler(this.textBoxURL_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textBoxParameter);
            this.groupBox2.Location = new System.Drawing.Point(9, 227);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(428, 138);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Parameter für die Anfrage";
            // 
            // textBoxParameter
            // 
            this.textBoxParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxParameter.Location = new System.Drawing.Point(3, 19);
            this.textBoxParameter.Multiline = true;
            this.textBoxParameter.Name = "textBoxParameter";
            this.textBoxParameter.Size = new System.Drawing.Size(422, 116);
            this.textBoxParameter.TabIndex = 0;
            this.textBoxParameter.TextChanged += new System.EventHandler(this.textBoxParameter_TextChanged);
            this.navigatorFormTip.SetToolTip(this.textBoxParameter, "Parameter für Anfrage an den Dienst");
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.numericUpDown1);
            this.groupBox3.Location = new System.Drawing.Point(12, 115);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(149, 51);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Max. Objektzahl";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numericUpDown1.Location = new System.Drawing.Point(3, 19);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(143, 23);
            this.numericUpDown1.TabIndex = 0;
            this.numericUpDown1.Maximum = new decimal(1000);
            this.navigatorFormTip.SetToolTip(this.numericUpDown1, "Maximale Anzahl von Objekten, unbeschränkt wenn < 1");
            this.numericUpDown1.Value = new decimal(2);
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // buttonCapabilities
            // 
            this.buttonCapabilities.Location = new System.Drawing.Point(4, 22);
            this.buttonCapabilities.Name = "buttonCapabilities";
            this.buttonCapabilities.Size = new System.Drawing.Size(137, 24);
            this.buttonCapabilities.TabIndex = 3;
            this.buttonCapabilities.Text = "Eigenschaften...";
            this.navigatorFormTip.SetToolTip(this.buttonCapabilities, "Führt GetCapabilities-Request aus");
            this.buttonCapabilities.UseVisualStyleBackColor = true;
            this.buttonCapabilities.Click += new System.EventHandler(this.buttonCapabilities_Click);
            // 
            // buttonLesen
            // 
            this.buttonLesen.Location = new System.Drawing.Point(145, 22);
            this.buttonLesen.Name = "buttonLesen";
            this.buttonLesen.Size = new System.Drawing.Size(137, 24);
            this.buttonLesen.TabIndex = 4;
            this.buttonLesen.Text = "Daten lesen...";
            this.navigatorFormTip.SetToolTip(this.buttonLesen, "Sendet Anfrage ab, lädt Daten, beendet Dialog");
            this.buttonLesen.UseVisualStyleBackColor = true;
            this.buttonLesen.Click += new System.EventHandler(this.buttonLesen_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.textBoxUser);
            this.groupBox4.Location = new System.Drawing.Point(9, 63);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(201, 51);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Benutzername";
            // 
            // textBoxUser
            // 
            this.textBoxUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxUser.Location = new System.Drawing.Point(3, 19);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(195, 23);
            this.textBoxUser.TabIndex = 0;
            this.navigatorFormTip.SetToolTip(this.textBoxUser, "Benutzername (abhängig vom Dienst)");
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.textBoxPassword);
            this.groupBox5.Location = new System.Drawing.Point(219, 63);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(216, 51);
            this.groupBox5.TabIndex = 6;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Passwort";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxPassword.Location = new System.Drawing.Point(3, 19);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(210, 23);
            this.textBoxPassword.TabIndex = 0;
            this.navigatorFormTip.SetToolTip(this.textBoxPassword, "Passwort (abhängig vom Dienst)");
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.radioButtonSOAP);
            this.groupBox6.Controls.Add(this.radioButtonPOST);
            this.groupBox6.Controls.Add(this.radioButtonGet);
            this.groupBox6.Location = new System.Drawing.Point(171, 115);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(108, 105);
            this.groupBox6.TabIndex = 7;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Protokoll";
            // 
            // radioButtonSOAP
            // 
            this.radioButtonSOAP.AutoSize = true;
            this.radioButtonSOAP.Enabled = false;
            this.radioButtonSOAP.Location = new System.Drawing.Point(6, 74);
            this.radioButtonSOAP.Name = "radioButtonSOAP";
            this.radioButtonSOAP.Size = new System.Drawing.Size(55, 19);
            this.radioButtonSOAP.TabIndex = 2;
            this.radioButtonSOAP.Text = "SOAP";
            this.navigatorFormTip.SetToolTip(this.radioButtonSOAP, "Anfrage per SOAP (Simple Open Access Protocol) senden");
            this.radioButtonSOAP.UseVisualStyleBackColor = true;
            this.radioButtonSOAP.CheckedChanged += new System.EventHandler(this.radioButtonSOAP_CheckedChanged);
            // 
            // radioButtonPOST
            // 
            this.radioButtonPOST.AutoSize = true;
            this.radioButtonPOST.Enabled = true;
            this.radioButtonPOST.Location = new System.Drawing.Point(6, 44);
            this.radioButtonPOST.Name = "radioButtonPOST";
            this.radioButtonPOST.Size = new System.Drawing.Size(53, 19);
            this.radioButtonPOST.TabIndex = 1;
            this.radioButtonPOST.Text = "POST";
            this.navigatorFormTip.SetToolTip(this.radioButtonPOST, "Anfrage per HTTP POST senden");
            this.radioButtonPOST.UseVisualStyleBackColor = true;
            this.radioButtonPOST.CheckedChanged += new System.EventHandler(this.radioButtonPOST_CheckedChanged);
            // 
            // radioButtonGet
            // 
            this.radioButtonGet.AutoSize = true;
            this.radioButtonGet.Checked = true;
            this.radioButtonGet.Location = new System.Drawing.Point(6, 17);
            this.radioButtonGet.Name = "radioButtonGet";
            this.radioButtonGet.Size = new System.Drawing.Size(45, 19);
            this.radioButtonGet.TabIndex = 0;
            this.radioButtonGet.TabStop = true;
            this.radioButtonGet.Text = "GET";
            this.navigatorFormTip.SetToolTip(this.radioButtonGet, "Anfrage per HTTP GET senden");
            this.radioButtonGet.UseVisualStyleBackColor = true;
            this.radioButtonGet.CheckedChanged += new System.EventHandler(this.radioButtonGet_CheckedChanged);
            // 
            // buttonShowCaps
            // 
            this.buttonShowCaps.Location = new System.Drawing.Point(4, 52);
            this.buttonShowCaps.Name = "buttonShowCaps";
            this.buttonShowCaps.Size = new System.Drawing.Size(137, 24);
            this.buttonShowCaps.TabIndex = 8;
            this.buttonShowCaps.Text = "Zeigen...";
            this.navigatorFormTip.SetToolTip(this.buttonShowCaps, "Eigenschaften anzeigen");
            this.buttonShowCaps.UseVisualStyleBackColor = true;
            this.buttonShowCaps.Click += new System.EventHandler(this.buttonShowCaps_Click);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.comboBoxVersion);
            this.groupBox7.Location = new System.Drawing.Point(9, 170);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(149, 51);
            this.groupBox7.TabIndex = 9;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Modell-Version";
            // 
            // comboBoxVersion
            // 
            this.comboBoxVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVersion.FormattingEnabled = true;
            this.comboBoxVersion.Location = new System.Drawing.Point(3, 19);
            this.comboBoxVersion.Name = "comboBoxVersion";
            this.comboBoxVersion.Size = new System.Drawing.Size(143, 23);
            this.comboBoxVersion.TabIndex = 0;
            this.navigatorFormTip.SetToolTip(this.comboBoxVersion, "Fachdatenmodell-Version in der die Daten zu interpretieren sind");
            this.comboBoxVersion.SelectedIndexChanged += new System.EventHandler(this.comboBoxVersion_SelectedIndexChanged);
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.labelVsn);
            this.groupBox8.Controls.Add(this.labelService);
            this.groupBox8.Controls.Add(this.comboBoxVsn);
            this.groupBox8.Controls.Add(this.comboBoxService);
            this.groupBox8.Controls.Add(this.checkBoxAuthent);
            this.groupBox8.Location = new System.Drawing.Point(289, 115);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(145, 105);
            this.groupBox8.TabIndex = 10;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Parameter";
            // 
            // labelVsn
            // 
            this.labelVsn.AutoSize = true;
            this.labelVsn.Location = new System.Drawing.Point(91, 77);
            this.labelVsn.Name = "labelVsn";
            this.labelVsn.Size = new System.Drawing.Size(45, 15);
            this.labelVsn.TabIndex = 4;
            this.labelVsn.Text = "Version";
            // 
            // labelService
            // 
            this.labelService.AutoSize = true;
            this.labelService.Location = new System.Drawing.Point(92, 47);
            this.labelService.Name = "labelService";
            this.labelService.Size = new System.Drawing.Size(44, 15);
            this.labelService.TabIndex = 3;
            this.labelService.Text = "Service";
            // 
            // comboBoxVsn
            // 
            this.comboBoxVsn.FormattingEnabled = true;
            this.comboBoxVsn.Items.AddRange(new object[] {
            "1.0.0",
            "1.1.0",
            "2.0.0"});
            this.comboBoxVsn.Location = new System.Drawing.Point(4, 74);
            this.comboBoxVsn.Name = "comboBoxVsn";
            this.comboBoxVsn.Size = new System.Drawing.Size(82, 23);
            this.comboBoxVsn.TabIndex = 2;
            this.comboBoxVsn.SelectedIndexChanged += new System.EventHandler(this.comboBoxVsn_SelectedIndexChanged);
            // 
            // comboBoxService
            // 
            this.comboBoxService.FormattingEnabled = true;
            this.comboBoxService.Items.AddRange(new object[] {
            "WFS"});
            this.comboBoxService.Location = new System.Drawing.Point(4, 42);
            this.comboBoxService.Name = "comboBoxService";
            this.comboBoxService.Size = new System.Drawing.Size(82, 23);
            this.comboBoxService.TabIndex = 1;
            // 
            // checkBoxAuthent
            // 
            this.checkBoxAuthent.AutoSize = true;
            this.checkBoxAuthent.Checked = true;
            this.checkBoxAuthent.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAuthent.Location = new System.Drawing.Point(9, 18);
            this.checkBoxAuthent.Name = "checkBoxAuthent";
            this.checkBoxAuthent.Size = new System.Drawing.Size(72, 19);
            this.checkBoxAuthent.TabIndex = 0;
            this.checkBoxAuthent.Text = "Benutzer";
            this.navigatorFormTip.SetToolTip(this.checkBoxAuthent, "Kodiert Benutzernamen und Passwort als Parameter wenn markiert, sonst als Http-Header");
            this.checkBoxAuthent.UseVisualStyleBackColor = true;
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.buttonClose);
            this.groupBox9.Controls.Add(this.buttonReset);
            this.groupBox9.Controls.Add(this.buttonGetData);
            this.groupBox9.Controls.Add(this.buttonCapabilities);
            this.groupBox9.Controls.Add(this.buttonShowCaps);
            this.groupBox9.Controls.Add(this.buttonLesen);
            this.groupBox9.Location = new System.Drawing.Point(9, 367);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(428, 91);
            this.groupBox9.TabIndex = 11;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Aktionen";
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(286, 52);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(137, 24);
            this.buttonClose.TabIndex = 11;
            this.buttonClose.Text = "Schließen";
            this.navigatorFormTip.SetToolTip(this.buttonClose, "Dialog schließen, keine weiteren Aktionen");
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(286, 22);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(137, 24);
            this.buttonReset.TabIndex = 10;
            this.buttonReset.Text = "Reset";
            this.navigatorFormTip.SetToolTip(this.buttonReset, "Dialogfelder zurücksetzen");
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // buttonGetData
            // 
            this.buttonGetData.Location = new System.Drawing.Point(145, 52);
            this.buttonGetData.Name = "buttonGetData";
            this.buttonGetData.Size = new System.Drawing.Size(137, 24);
            this.buttonGetData.TabIndex = 9;
            this.buttonGetData.Text = "Daten zeigen...";
            this.navigatorFormTip.SetToolTip(this.buttonGetData, "Lädt und zeigt die Daten im XML-Format an");
            this.buttonGetData.UseVisualStyleBackColor = true;
            this.buttonGetData.Click += new System.EventHandler(this.buttonGetData_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.textBoxHint);
            this.groupBox10.Location = new System.Drawing.Point(9, 462);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(428, 173);
            this.groupBox10.TabIndex = 12;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Hinweise";
            // 
            // textBoxHint
            // 
            this.textBoxHint.BackColor = System.Drawing.Color.PeachPuff;
            this.textBoxHint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxHint.Location = new System.Drawing.Point(3, 19);
            this.textBoxHint.Multiline = true;
            this.textBoxHint.Name = "textBoxHint";
            this.textBoxHint.ReadOnly = true;
            this.textBoxHint.Size = new System.Drawing.Size(422, 151);
            this.textBoxHint.TabIndex = 0;
            // 
            // WFSAnbindung
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 642);
            this.Controls.Add(this.groupBox10);
            this.Controls.Add(this.groupBox9);
            this.Controls.Add(this.groupBox8);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximumSize = new System.Drawing.Size(3840, 2160);
            this.MinimumSize = new System.Drawing.Size(460, 681);
            this.Name = "WFSAnbindung";
            this.Text = "OKSTRA-WFS Anbindung";
            this.Resize += new System.EventHandler(this.WFSAnbindung_Resize);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
