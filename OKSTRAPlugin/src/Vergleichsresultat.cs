/*
 * Shows the comparison of two data sets as a non-modal list, one row per object with its
 * description, a value from each source and a comparison text. Callers add rows through Fülle and
 * then open the window with ZeigeAn. Each row's tag holds either its marked flag as a bool or an
 * Objektart for a type heading. The next-difference button walks to the next row tagged true, and
 * closing by button or window frame goes through the same cancel handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using OKSTRAWerkzeug;
using Oklabi_NET;

namespace OKSTRAPlugin
{
	public partial class Vergleichsresultat : NavigatorForm
    {
        /// <summary>
        /// Stays true until the first marked row has been added and selected.
        /// </summary>
        private bool bFirstDiff = true;

		public Vergleichsresultat() : base()
        {
            InitializeComponent();
        }

        public void Fülle(string obj, string anz1, string anz2, string diag, bool bMark, Oklabi_NET.Objektart oa)
        {
			System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem(new string[] { obj, anz1, anz2, diag });
			// Needed so the per-column colours set below take effect.
			lvi.UseItemStyleForSubItems = false;
			// Type headings get bold control-text colour in the first column, other marked rows
			// gray text; colours, not the font, are copied to the remaining columns.
			if (lvi.SubItems.Count > 0  &&  (bMark  ||  oa != null))
			{
				if (oa != null)
				{
					lvi.SubItems[0].ForeColor = System.Drawing.SystemColors.ControlText;
					lvi.SubItems[0].Font = new System.Drawing.Font(lvi.Font, System.Drawing.FontStyle.Bold);
				}
				else
					lvi.SubItems[0].ForeColor = System.Drawing.SystemColors.GrayText;
				for (int i = 1; i < lvi.SubItems.Count; ++i)
				{
					lvi.SubItems[i].ForeColor = lvi.SubItems[0].ForeColor;
					lvi.SubItems[i].BackColor = lvi.SubItems[0].BackColor;
				}
			}
            if (oa != null)
                lvi.Tag = oa;
            else
                lvi.Tag = bMark;
            this.listViewVergleich.Items.Add(lvi);
			if (bFirstDiff & bMark)
			{
                lvi.Selected = true;
                bFirstDiff = false;
			}
            // Each added row sets the aborted flag; ZeigeAn clears it again.
            base.Abgebrochen = true;
        }

        public void ZeigeAn()
        {
            base.Abgebrochen = false;
            base.Geschlossen = false;
			// With no marked row, the second row is preselected.
			if (bFirstDiff  &&  this.listViewVergleich.Items.Count > 1)
				this.listViewVergleich.Items[1].Selected = true;
            base.Show();
        }

        private void buttonWeiter_Click(object sender, System.EventArgs e)
        {
			int n = 0;
			if (listViewVergleich.SelectedIndices != null  &&  listViewVergleich.SelectedIndices.Count > 0)
				n = listViewVergleich.SelectedIndices[0];
			// Die Suche beginnt hinter der gewählten Zeile.
			if (listViewVergleich.Items.Count > n  &&  listViewVergleich.Items[n].Selected)
			{
				listViewVergleich.Items[n].Selected = false;
				// The search starts one row after the selection, unless the selection is already
				// the last row.
				if (n < listViewVergleich.Items.Count - 1) ++n;
			}
			// Only rows tagged true stop the search; without one it ends at the last row.
			while (n < listViewVergleich.Items.Count - 1)
			{
				// Rows tagged with an Objektart or false are skipped.
				if (NavigatorObjekt.PrüfeTyp(listViewVergleich.Items[n].Tag, typeof (bool))  &&  (bool)listViewVergleich.Items[n].Tag)
				{
					break;
				}
				else
					++n;
			}
			listViewVergleich.Items[n].EnsureVisible();
			listViewVergleich.Items[n].Selected = true;
		}

		private void buttonAbbrechen_Click(object sender, System.EventArgs e)
		{
			base.Abgebrochen = true;
            Schließe(sender, e);
		}

        private void Vergleichsresultat_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by the window frame goes through the same handler, so it also sets the
            // aborted flag.
            buttonAbbrechen_Click(sender, new EventArgs());
        }
	}
}
