// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Oklabi_NET
{
    /// <summary>Shows messages in two text boxes: the first collects every non-empty message as a
    /// line (the newest at the end), the second shows the latest message alone; an empty message
    /// clears the second box.</summary>
    public partial class StatusText : Protokollant
    {
        private const int MaxLaenge = 30000;
        private readonly TextBox meldungen;
        private readonly TextBox status;

        public StatusText(System.Windows.Forms.TextBox meldungsfeld, System.Windows.Forms.TextBox statusfeld)
        {
            meldungen = meldungsfeld;
            status = statusfeld;
        }

        public override void Melde(int nummer, string text, eMeldTyp typ)
        {
            text = text ?? "";
            string zeile = Umgebung.Schwere(typ) > Umgebung.SchwereInfo ? Umgebung.Schwerewort(typ) + ": " + text : text;
            Zeige(meldungen, () =>
            {
                if (text.Length == 0) return;
                if (meldungen.TextLength > MaxLaenge)
                    meldungen.Text = meldungen.Text.Substring(meldungen.TextLength - MaxLaenge / 2);
                if (meldungen.TextLength > 0) meldungen.AppendText(Environment.NewLine);
                meldungen.AppendText(zeile.Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
            });
            Zeige(status, () =>
            {
                status.Text = zeile.Replace("\r", " ").Replace("\n", " ").Trim();
                status.Refresh();
            });
        }

        /// <summary>Runs the update on the control's thread (synchronously if already there).</summary>
        internal static void Zeige(Control c, Action a)
        {
            if (c == null || c.IsDisposed) return;
            try
            {
                if (c.IsHandleCreated && c.InvokeRequired) c.BeginInvoke(a);
                else a();
            }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }
    }
}
