/*
 * Lists the visible entries of Einstellung.Setzungen in a three-column table (name, current value,
 * default), lets the user edit a value in place by double-click, and then applies or reverts the
 * changes. When the dialog opens, each Einstellung's Setting is copied into WertVorher; Übernimm
 * compares the two to decide which entries to commit with Setze or to restore. A static event,
 * OnEinstellungGeändert, lets any code report a changed setting, and each subscribed dialog then
 * refreshes its rows. The save-and-close, cancel and form-closing paths share bCleanup, so the
 * commit or revert runs once per showing, and ZeigeAn resets that flag.
 */
using Oklabi_NET;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OKSTRAWerkzeug
{
    public partial class EinstellungenDialog : NavigatorForm
    {
        /// <summary>
        /// Owning tool; when null, Übernimm skips the protocol and info-box side effects.
        /// </summary>
        OKSTRAWerkzeug tool = null;
        /// <summary>
        /// True while the current showing is still open; the first close path clears it, so any
        /// later close path, such as FormClosing after a save, finds it false and neither applies
        /// nor reverts again.
        /// </summary>
        bool bCleanup = true;
        /// <summary>
        /// In-place editor currently open over a row, or null when none is open.
        /// </summary>
        EditierFeld editBox = null;
        public EinstellungenDialog(OKSTRAWerkzeug werkzeug)
        {
            tool = werkzeug;
            InitializeComponent();
            Fülle();
            // Activating the dialog closes any open editor, because the sender is then not an
            // EditierFeld.
            OnDialogAktiviert += SchließeEditierfeld;
            OnEinstellungGeändert += RegistriereÄnderung;
        }
        public void Fülle()
        {
            listViewEinstellungen.Items.Clear();
            // Two passes run, with phase 1 and then phase 2: the first adds only editable entries
            // and the second only read-only ones, so editable rows always come first.
            int phase = 0;
            while (phase++ < 2)
            {
                foreach (Einstellung einstellung in Einstellung.Setzungen)
                {
                    if (einstellung.Sichtbar)
                    {
                        bool bReadonly = einstellung.Readonly;
                        if (bReadonly)
                        {
                            if (phase == 1)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (phase == 2)
                            {
                                continue;
                            }
                        }
                        // Read-only entries show an empty current-value column.
                        ListViewItem lte = new ListViewItem(new string[] { einstellung.Text, bReadonly ? "" : einstellung.Wert, einstellung.Vorgabe });
                        lte.Tag = einstellung;
                        lte.ToolTipText = einstellung.ToolTip;
                        listViewEinstellungen.Items.Add(lte);
                        // Without this, the ListView ignores the per-column colours set below.
                        lte.UseItemStyleForSubItems = false;
                        // Greys every column of a read-only row by copying the first column's
                        // colours to the rest.
                        if (lte.SubItems.Count > 0 & bReadonly)
                        {
                            lte.SubItems[0].ForeColor = System.Drawing.SystemColors.GrayText;
                            for (int i = 1; i < lte.SubItems.Count; i++ )
                            {
                                lte.SubItems[i].ForeColor = lte.SubItems[0].ForeColor;
                                lte.SubItems[i].BackColor = lte.SubItems[0].BackColor;
                            }
                        }
                    }
                }
            }
            Abgebrochen = true;
        }
        /// <summary>
        /// Rewrites each row's texts and colours from its Einstellung. With bOpen true it first
        /// copies Setting into WertVorher, so every value is drawn regular. Afterwards, a value
        /// that differs from that copy is drawn bold: open with Setting 5, edit to 7, and the next
        /// Aktualisiere(false) shows 7 in bold.
        /// </summary>
        public void Aktualisiere(bool bOpen)
        {
            foreach (ListViewItem lte in listViewEinstellungen.Items)
            {
                if (NavigatorObjekt.PrüfeTyp(lte.Tag, typeof(Einstellung)))
                {
                    Einstellung einstellung = lte.Tag as Einstellung;
                    if (bOpen)
                        einstellung.WertVorher = einstellung.Setting;
                    bool bReadonly = einstellung.Readonly;
                    if (lte.SubItems.Count > 0)
                    {
                        lte.SubItems[0].Text = einstellung.Text;
                        lte.SubItems[0].ForeColor = bReadonly ? System.Drawing.SystemColors.GrayText : System.Drawing.SystemColors.WindowText;
                    }
                    if (lte.SubItems.Count > 1)
                    {
                        lte.SubItems[1].Text = bReadonly ? "" : einstellung.Wert;
                        lte.SubItems[1].ForeColor = lte.SubItems[0].ForeColor;
                        lte.SubItems[1].BackColor = lte.SubItems[0].BackColor;
                        // Builds a new Font on every refresh, bold only when Setting differs from
                        // WertVorher by object.Equals.
                        lte.SubItems[1].Font = new Font(lte.Font, object.Equals(einstellung.Setting, einstellung.WertVorher) ? FontStyle.Regular : FontStyle.Bold);
                    }
                    if (lte.SubItems.Count > 2)
                    {
                        lte.SubItems[2].Text = einstellung.Vorgabe;
                        lte.SubItems[2].ForeColor = lte.SubItems[0].ForeColor;
                        lte.SubItems[2].BackColor = lte.SubItems[0].BackColor;
                    }
                }
            }
        }
        /// <summary>
        /// Row count, including read-only rows.
        /// </summary>
        public int AnzahlEinstellungen
        { // Fuer Selbsttest
            get { return listViewEinstellungen.Items.Count; }
        }
        /// <summary>
        /// Takes a fresh snapshot, clears the closed and cancelled flags and re-arms bCleanup
        /// before showing the dialog modally.
        /// </summary>
        public void ZeigeAn()
        {
            Aktualisiere(true);
            Abgebrochen = false;
            Geschlossen = false;
            bCleanup = true;
            ShowDialog();
        }
        /// <summary>
        /// Closes from code along the same path as the save-and-close button, so pending changes
        /// are applied.
        /// </summary>
        public void Beende()
        {
            buttonSchliessen_Click(this, new EventArgs());
        }
        /// <summary>
        /// Visits only entries whose Setting differs from WertVorher. With bRevert true, Setting is
        /// set back to the snapshot without calling Setze. Otherwise the value is applied, the
        /// snapshot is moved forward, tool-specific actions run, and an entry flagged Update
        /// triggers a refresh of every row.
        /// </summary>
        private void Übernimm(bool bRevert)
        {
            foreach (ListViewItem lte in listViewEinstellungen.Items)
            {
                if (NavigatorObjekt.PrüfeTyp(lte.Tag, typeof(Einstellung)))
                {
                    Einstellung einstellung = lte.Tag as Einstellung;
                    if (!object.Equals(einstellung.Setting, einstellung.WertVorher))
                    {
                        if (bRevert)
                            einstellung.Setting = einstellung.WertVorher;
                        else
                        {
                            einstellung.Setze();
                            // Moving the snapshot forward keeps a later revert or commit from
                            // touching this entry again.
                            einstellung.WertVorher = einstellung.Setting;
                            if (tool != null)
                            {
                                if (einstellung.Setzung == eEinstellung.Protokoll)
                                {
                                    tool.SetzeProtokoll(true);
                                }
                                else if (einstellung.Setzung == eEinstellung.infoboxAnzeigen)
                                {
                                    tool.ZeigeInfoBox();
                                }
                            }
                            if (einstellung.Update)
                            {
                                // Clears the flag first, so the refresh happens once per flagged
                                // entry.
                                einstellung.Update = false;
                                Aktualisiere(false);
                            }
                        }
                    }
                }
            }
        }
        private void buttonSchliessen_Click(object sender, EventArgs e)
        {
            SchließeEditierfeld(sender, e); // Mono meldet den Klick vor der Aktivierung des Dialogs
            if (bCleanup)
            {
                bCleanup = false;
                Übernimm(false);
                Abgebrochen = true;
                Schließe(sender, e);
            }
        }
        /// <summary>
        /// Applies the changes but keeps the dialog open; the new snapshot removes the bold marking
        /// from the applied values.
        /// </summary>
        private void buttonÜbernehmen_Click(object sender, EventArgs e)
        {
            SchließeEditierfeld(sender, e); // Mono meldet den Klick vor der Aktivierung des Dialogs
            Übernimm(false);
            Aktualisiere(true);
        }
        private void buttonAbbrechen_Click(object sender, EventArgs e)
        {
            SchließeEditierfeld(sender, e); // Mono meldet den Klick vor der Aktivierung des Dialogs
            if (bCleanup)
            {
                bCleanup = false;
                Übernimm(true);
                Abgebrochen = true;
                Schließe(sender, e);
            }
        }
        /// <summary>
        /// Closing the window any other way is treated as cancel, so unapplied edits are reverted,
        /// unless a button has already cleared bCleanup.
        /// </summary>
        private void EinstellungenDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            buttonAbbrechen_Click(sender, new EventArgs());
        }
        /// <summary>
        /// Carries the Einstellung that changed to handlers of OnEinstellungGeändert.
        /// </summary>
        public class EinstellungGeändertEventArgs : EventArgs
        {
            private Einstellung geänderteEinstellung;
            public EinstellungGeändertEventArgs(Einstellung setting)
            {
                geänderteEinstellung = setting;
            }
            public Einstellung Setzung
            {
                get { return geänderteEinstellung; }
            }
        }
        public delegate void EinstellungGeändert(object sender, EinstellungGeändertEventArgs e);
        /// <summary>
        /// Static, so an event raised from anywhere reaches every dialog instance that has
        /// subscribed.
        /// </summary>
        public static event EinstellungGeändert OnEinstellungGeändert;
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public static void SendeEinstellungEreignis(object o, Einstellung setting)
        {
            if (OnEinstellungGeändert != null)
                OnEinstellungGeändert(o, new EinstellungGeändertEventArgs(setting));
        }
        /// <summary>
        /// Refreshes the rows after a reported change and turns any failure into an error box
        /// instead of letting it propagate out of the event.
        /// </summary>
        private void RegistriereÄnderung(object o, EinstellungGeändertEventArgs e)
        {
            try
            {
                Aktualisiere(false);
            }
            catch (Exception a)
            {
                // Uses the library's own message text when the exception is an
                // Oklabi_NET.Ausnahme, and the plain Message otherwise.
                string meldung = NavigatorObjekt.PrüfeTyp(a, typeof(Oklabi_NET.Ausnahme)) ? (a as Oklabi_NET.Ausnahme).GibMeldungstext() : a.Message;
                OKSTRAWerkzeug.MessageBoxShow("Fehler bei Änderung der Einstellung " + e.Setzung.Text +" Meldung lautet:\n" + meldung, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.No);
            }
        }
        /// <summary>
        /// Runs on double-click only when the list has focus and exactly one row is selected. Any
        /// editor that is already open is closed first, then a new one is opened over the value
        /// column unless the entry is read-only.
        /// </summary>
        private void EditiereWert(object sender, EventArgs e)
        {
            if (listViewEinstellungen.Focused
                && listViewEinstellungen.SelectedItems.Count == 1)
            {
                ListViewItem item = listViewEinstellungen.SelectedItems[0];
                if (item != null)
                {
                    if (NavigatorObjekt.PrüfeTyp(item.Tag, typeof(Einstellung)))
                    {
                        item.EnsureVisible(); // Wir wollen den Ort kennen, wo wir uns befinden. Sonst flackert der Bildschirm
                        Einstellung einstellung = (Einstellung)item.Tag;
                        if (editBox != null)
                        {
                            editBox.Schließe();
                            editBox = null;
                        }
                        if (!einstellung.Readonly)
                        {
                            eTyp typ = einstellung.Typ;
                            // Liste von Stringoptionen auswahlbar...
                            if (einstellung.Werte != null)
                            {
                                // An entry with a list of allowed values is always edited with a
                                // drop-down, whatever its declared type.
                                typ = eTyp.Kolben;
                            }
                            switch (typ)
                            {
                                case eTyp.Kolben:
                                    editBox = new Klappbox();
                                    break;
                                case eTyp.TextLang:
                                case eTyp.TextWähler:
                                case eTyp.Uri: // schwierig
                                case eTyp.Guid: // schwierig
                                    editBox = new Textfeld();
                                    break;
                                // Other types get no editor, so editBox stays null and nothing
                                // opens.
                                default:
                                    Fehlermeldung.Information("Wert kann nicht editiert werden.");
                                    break;
                            }
                            if (editBox != null)
                            {
                                editBox.Knoten = null;
                                editBox.Feld = item;
                                editBox.Position = 1; // ab hier editieren (Spalte Wert in Tabelle)
                                editBox.Objekt = null;
                                editBox.Attributschema = null;
                                editBox.Setting = einstellung;
                                editBox.IstLangtext = false;
                                editBox.IstSchlüssel = false;
                                editBox.Öffne(!einstellung.Readonly);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Ignores calls whose sender is an EditierFeld or one of its subclasses, so the editor's
        /// own events do not close it. The editor is kept if its Schließe returns false.
        /// </summary>
        private void SchließeEditierfeld(object sender, EventArgs e)
        {
            if (editBox != null)
            {
                Type senderTyp = sender.GetType();
                if (senderTyp != typeof(EditierFeld)
                  && !senderTyp.IsSubclassOf(typeof(EditierFeld)))
                {
                    if (editBox.Schließe())
                    {
                        editBox = null;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the selected entry to its default and applies it at once with Setze, then raises
        /// the change event so every subscribed dialog refreshes. The row turns bold when the
        /// default differs from the snapshot.
        /// </summary>
        private void buttonVorgabe_Click(object sender, EventArgs e)
        {
            SchließeEditierfeld(sender, e); // Mono meldet den Klick vor der Aktivierung des Dialogs
            if (listViewEinstellungen.SelectedItems != null && listViewEinstellungen.SelectedItems.Count > 0)
            {
                ListViewItem item = listViewEinstellungen.SelectedItems[0];
                if (NavigatorObjekt.PrüfeTyp(item.Tag, typeof(Einstellung)))
                {
                    Einstellung einstellung = item.Tag as Einstellung;
                    einstellung.Setting = einstellung.Default;
                    item.SubItems[1].Text = einstellung.Wert;
                    einstellung.Setze();
                    SendeEinstellungEreignis(sender, einstellung);
                }
            }
        }

        /// <summary>
        /// The restore-default button is enabled only while the selected row holds an editable
        /// Einstellung.
        /// </summary>
        private void listViewEinstellungen_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewEinstellungen.SelectedItems != null && listViewEinstellungen.SelectedItems.Count > 0)
            {
                ListViewItem item = listViewEinstellungen.SelectedItems[0];
                if (NavigatorObjekt.PrüfeTyp(item.Tag, typeof(Einstellung)))
                {
                    Einstellung einstellung = item.Tag as Einstellung;
                    buttonVorgabe.Enabled = !einstellung.Readonly;
                }
                else
                	buttonVorgabe.Enabled = false;
            }
            else
                buttonVorgabe.Enabled = false;
        }
    }
}
