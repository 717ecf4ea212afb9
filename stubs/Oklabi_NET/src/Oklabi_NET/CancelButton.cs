// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

namespace Oklabi_NET
{
    /// <summary>Cancel signal belonging to a stop button. Klick gives the signal; the project's own
    /// Click handler of the button asks the user and then calls Klick, so the button's Click is not
    /// hooked here (that would cancel even when the user answers No). While work runs on the
    /// button's thread, Empfange lets the window process pending input (at most every 200 ms) so
    /// that a click on the button can arrive.</summary>
    public partial class CancelButton : Abbruchsignal
    {
        private readonly Button knopf;
        private readonly Stopwatch uhr = Stopwatch.StartNew();

        public CancelButton(System.Windows.Forms.Button schaltflaeche) { knopf = schaltflaeche; }

        public void Klick() { Gib(); }

        internal override void Pumpe()
        {
            if (knopf == null || knopf.IsDisposed || !knopf.IsHandleCreated || knopf.InvokeRequired) return;
            if (uhr.ElapsedMilliseconds < 200) return;
            uhr.Restart();
            Application.DoEvents();
        }
    }
}
