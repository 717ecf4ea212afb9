// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Oklabi_NET
{
    /// <summary>Drives a WinForms ProgressBar and Label. Every report's number is a percentage and
    /// is mapped onto the bar's Minimum..Maximum; the label shows "n %". A beginning kind (Anfang,
    /// Beginn, START, Initialisiere, haupt, Null, Neue_Phase_Prozent) also makes the label visible
    /// again if LabelSichtbar did not hide it; an ending kind (Ende, ENDE, eEnde, Ende_Phase,
    /// EndeMeldung, Fertig, Beendet, PHASEZ, FTS_BLOCK) clears the label text. All other kinds only
    /// set the value.</summary>
    public partial class ProgressBar : Fortschrittswaechter
    {
        private readonly Label label;
        private bool labelErlaubt = true;

        public ProgressBar(System.Windows.Forms.ProgressBar balken, System.Windows.Forms.Label beschriftung)
        {
            m_Progress = balken;
            label = beschriftung;
        }

        /// <summary>Shows or hides the label; returns whether it was shown before.</summary>
        public bool LabelSichtbar(bool sichtbar)
        {
            bool vorher = labelErlaubt && (label == null || label.Visible);
            labelErlaubt = sichtbar;
            if (label != null) StatusText.Zeige(label, () => label.Visible = sichtbar);
            return vorher;
        }

        public System.Windows.Forms.ProgressBar m_Progress { get; }

        public override void Melde(int prozentwert, eFortTyp typ)
        {
            System.Windows.Forms.ProgressBar bar = m_Progress;
            int prozent = Math.Max(0, Math.Min(100, prozentwert));
            bool ende = IstEnde(typ);
            StatusText.Zeige(bar, () =>
            {
                int min = bar.Minimum, max = bar.Maximum;
                int wert = min + (int)((long)(max - min) * prozent / 100);
                if (bar.Value == wert) return;   // repaint only on change
                bar.Value = wert;
                bar.Refresh();
            });
            if (label != null)
                StatusText.Zeige(label, () =>
                {
                    if (IstAnfang(typ) && labelErlaubt) label.Visible = true;
                    string text = ende ? "" : prozent + " %";
                    if (label.Text == text) return;
                    label.Text = text;
                    label.Refresh();
                });
        }
    }
}
