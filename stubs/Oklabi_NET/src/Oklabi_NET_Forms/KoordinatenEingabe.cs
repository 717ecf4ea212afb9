// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Oklabi_NET;

namespace Oklabi_NET_Forms
{
    /// <summary>Small dialog to enter a point (x, y and optionally z) or, for a line, several points
    /// (one per line, values separated by blanks, tabs or ';', decimal point or comma) in a chosen
    /// coordinate reference system. After ShowDialog, Validiere is true if the user confirmed and the
    /// input is numeric and complete (a point may be left entirely empty: Lage is then null; a line
    /// needs at least two points). Invalid input is refused on OK: the dialog stays open and names the fault.</summary>
    public partial class KoordinatenEingabe
    {
        private readonly string titel;
        private readonly bool linie;
        private bool bestaetigt;
        private string eingabeX = "", eingabeY = "", eingabeZ = "", eingabeVerlauf = "";
        private eKoordRefSys system = eKoordRefSys.ETRS89_UTM32;

        public KoordinatenEingabe(string name, bool istLinie)
        {
            titel = name ?? "";
            linie = istLinie;
        }

        public void ShowDialog(System.Windows.Forms.IWin32Window besitzer)
        {
            using (Form f = BaueDialog(out TextBox x, out TextBox y, out TextBox z, out TextBox verlauf, out ComboBox krs, out Button ok, out Label meldung))
            {
                ok.Click += (s, e) =>
                {
                    Uebernimm(x, y, z, verlauf, krs);
                    string fehler;
                    bool gut;
                    try { gut = Lies(out fehler); }
                    catch (Exception ex) { gut = false; fehler = Ausnahme.GibAusnahmeText(ex); }
                    if (gut) { f.DialogResult = DialogResult.OK; f.Close(); }
                    else meldung.Text = fehler;
                };
                bestaetigt = f.ShowDialog(besitzer) == DialogResult.OK;
                Uebernimm(x, y, z, verlauf, krs);
            }
        }

        public bool Validiere()
        {
            string fehler;
            try { return bestaetigt && Lies(out fehler); }
            catch (Exception) { return false; }
        }

        public Koordinate Lage { get; private set; }
        public ArrayList Verlauf { get; private set; } = new ArrayList();

        private void Uebernimm(TextBox x, TextBox y, TextBox z, TextBox verlauf, ComboBox krs)
        {
            if (x != null) { eingabeX = x.Text; eingabeY = y.Text; eingabeZ = z.Text; }
            if (verlauf != null) eingabeVerlauf = verlauf.Text;
            if (krs.SelectedItem is eKoordRefSys k) system = k;
        }

        /// <summary>Parses the input into Lage / Verlauf; false with a message if it is not numeric or not complete.</summary>
        private bool Lies(out string fehler)
        {
            fehler = null;
            Lage = null;
            Verlauf = new ArrayList();
            if (!linie)
            {
                if (eingabeX.Trim().Length == 0 && eingabeY.Trim().Length == 0 && eingabeZ.Trim().Length == 0) return true;
                double[] w = new double[3];
                string[] feld = { eingabeX, eingabeY, eingabeZ };
                for (int i = 0; i < 3; i++)
                {
                    if (i == 2 && feld[i].Trim().Length == 0) { Lage = Koordinate.Erzeuge(w[0], w[1], system); return true; }
                    if (!Zahl(feld[i], out w[i])) { fehler = "Der Wert für " + "XYZ"[i] + " ist keine Zahl: \"" + feld[i] + "\""; return false; }
                }
                Lage = Koordinate.Erzeuge(w[0], w[1], w[2], system);
                return true;
            }
            int nr = 0;
            foreach (string roh in eingabeVerlauf.Split('\n'))
            {
                nr++;
                string[] teile = roh.Split(new[] { ' ', '\t', ';', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (teile.Length == 0) continue;
                if (teile.Length < 2 || teile.Length > 3) { fehler = "Zeile " + nr + ": zwei oder drei Werte erwartet (x y [z])."; return false; }
                double[] w = new double[teile.Length];
                for (int i = 0; i < teile.Length; i++)
                    if (!Zahl(teile[i], out w[i])) { fehler = "Zeile " + nr + ": \"" + teile[i] + "\" ist keine Zahl."; return false; }
                Verlauf.Add(w.Length == 2 ? Koordinate.Erzeuge(w[0], w[1], system) : Koordinate.Erzeuge(w[0], w[1], w[2], system));
            }
            if (Verlauf.Count < 2) { fehler = "Eine Linie braucht mindestens zwei Punkte."; Verlauf = new ArrayList(); return false; }
            return true;
        }

        private static bool Zahl(string s, out double d)
        {
            string t = (s ?? "").Trim();
            if (t.IndexOf(',') >= 0 && t.IndexOf('.') < 0) t = t.Replace(',', '.');
            return double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsNaN(d) && !double.IsInfinity(d);
        }

        private Form BaueDialog(out TextBox x, out TextBox y, out TextBox z, out TextBox verlauf, out ComboBox krs, out Button ok, out Label meldung)
        {
            Form f = new Form
            {
                Text = (linie ? "Linie" : "Punkt") + (titel.Length > 0 ? ": " + titel : ""),
                FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false,
                StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false,
                ClientSize = new Size(360, linie ? 330 : 200)
            };
            int oben = 10;
            x = y = z = verlauf = null;
            if (linie)
            {
                f.Controls.Add(new Label { Text = "Punkte, einer je Zeile: x y [z]", Location = new Point(10, oben), AutoSize = true });
                verlauf = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true,
                    Location = new Point(10, oben + 20), Size = new Size(340, 180), Text = eingabeVerlauf };
                f.Controls.Add(verlauf);
                oben += 210;
            }
            else
            {
                TextBox[] boxen = new TextBox[3];
                string[] werte = { eingabeX, eingabeY, eingabeZ };
                for (int i = 0; i < 3; i++)
                {
                    f.Controls.Add(new Label { Text = "XYZ"[i] + (i == 2 ? " (optional)" : ""), Location = new Point(10, oben + 3), AutoSize = true });
                    boxen[i] = new TextBox { Location = new Point(100, oben), Size = new Size(250, 20), Text = werte[i] };
                    f.Controls.Add(boxen[i]);
                    oben += 26;
                }
                x = boxen[0]; y = boxen[1]; z = boxen[2];
                oben += 4;
            }
            f.Controls.Add(new Label { Text = "System", Location = new Point(10, oben + 3), AutoSize = true });
            krs = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, oben), Size = new Size(250, 21) };
            List<int> codes = new List<int>();
            foreach (eKoordRefSys k in Transformierer.Unterstuetzte())
            {
                int code = Transformierer.GibEpsg(k);
                if (codes.Contains(code)) continue;   // one entry per system
                codes.Add(code);
                krs.Items.Add(k);
            }
            krs.Items.Add(eKoordRefSys.undefiniert);
            krs.SelectedItem = krs.Items.Contains(system) ? (object)system : eKoordRefSys.undefiniert;
            f.Controls.Add(krs);
            oben += 34;
            ok = new Button { Text = "OK", Location = new Point(190, oben), Size = new Size(75, 25) };
            Button abbruch = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(275, oben), Size = new Size(75, 25) };
            meldung = new Label { Name = "meldung", ForeColor = Color.Red, Location = new Point(10, oben + 32), Size = new Size(340, 26) };
            f.Controls.Add(ok);
            f.Controls.Add(abbruch);
            f.Controls.Add(meldung);
            if (!linie) f.AcceptButton = ok;
            f.CancelButton = abbruch;
            return f;
        }
    }
}
