// Stand-in for the outside OKSTRA class library (not the real library): see stubs/Oklabi_NET/README.md.
using System;
using System.Collections;

namespace Oklabi_NET
{
    /// <summary>A cancel request: Empfange is true once the signal was given.</summary>
    public partial class Abbruchsignal
    {
        private volatile bool abgebrochen;

        public bool Empfange()
        {
            if (!abgebrochen) Pumpe();
            return abgebrochen;
        }
        protected Abbruchsignal() { }

        /// <summary>Gives the signal.</summary>
        internal void Gib() { abgebrochen = true; }

        /// <summary>Lets a user interface process its input before the signal is read.</summary>
        internal virtual void Pumpe() { }
    }
}
