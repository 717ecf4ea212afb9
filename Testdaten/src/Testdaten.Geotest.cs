/*
 * Turns a comma-separated coordinate list into a distance/height profile, and walks such a profile
 * to add up its height gains; the profile's "km h" pair format is what links the two methods. Both
 * parse numbers with a fixed en-US culture.
 */
using System;
using System.Windows.Forms;

namespace Testdaten
{
    public partial class Testdaten : OKSTRAPlugin.IPlugin
    {
        /// <summary>
        /// Reads "x y h" triples and returns "km h" pairs, where km is the running planar distance
        /// and h is scaled by maxH. For example, "0 0 1,3 4 2" gives "0 100,5 200".
        /// </summary>
        private string MakeProfile(string koo)
        {
            string result = "";
            string[] pt = koo.Split(',');
            int maxPt = pt.Length;
            int npt = 0;
            string sep = "";
            double x0 = -1, y0 = -1;
            double maxH = 100;
            double newKm = 0;
            // Fixed culture so that '.' is always read as the decimal separator, whatever the
            // system locale.
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

            while (npt < maxPt)
            {
                string[] xyz = pt[npt++].Split(' ');
                double x = double.Parse(xyz[0], System.Globalization.NumberStyles.Float, culture);
                double y = double.Parse(xyz[1], System.Globalization.NumberStyles.Float, culture);
                double h = double.Parse(xyz[2], System.Globalization.NumberStyles.Float, culture);

                xyz[2] = (h * maxH).ToString(culture);

                // The first point adds no distance, because x0 still holds its start value of -1.
                newKm += (x0 < 0 ? 0 : Math.Sqrt((x0 - x) * (x0 - x) + (y0 - y) * (y0 - y)));
                result += sep + newKm.ToString(culture) + ' ' + xyz[2];
                sep = ",";
                x0 = x;
                y0 = y;
            }
            return result;
        }
        /// <summary>
        /// Sums only the rises between consecutive heights into newKm. For example, heights 10, 15,
        /// 12, 20 give 5 + 8 = 13.
        /// </summary>
        private void GeoTest(string koo)
        {
            string[] pt = koo.Split(',');
            int maxPt = pt.Length;
            int npt = 0;
            double h0 = -1;
            double newKm = -1;
            double newH = -1;
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

            while (npt < maxPt)
            {
                string[] xyz = pt[npt++].Split(' ');
                double km = double.Parse(xyz[0], System.Globalization.NumberStyles.Float, culture);
                double h = double.Parse(xyz[1], System.Globalization.NumberStyles.Float, culture);

                // newKm of -1 marks the first pair, which only sets the baseline.
                if (newKm < 0)
                {
                    newKm = 0;
                    h0 = h;
                }
                else if (h>newH)
                {
                    newKm += (h - newH);
                }
                newH = h;
            }
            h0 += 0;
        }
    }
    public enum Datenumfang
    {
        klein,
        mittel,
        groß
    }
}
