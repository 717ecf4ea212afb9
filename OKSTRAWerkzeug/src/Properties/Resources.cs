/*
 * Hands out the info dialog's logo bitmaps, read by name from the assembly's embedded resources
 * through one ResourceManager that the first access creates and later accesses reuse.
 */
using System.Drawing;
using System.Resources;

namespace OKSTRAWerkzeug.Properties
{
	/// <summary>
	/// Zugriff auf die Bilder in Resources.resx (Logos des Info-Dialogs).
	/// </summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("OKSTRAWerkzeug.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		/// <summary>
		/// A name missing from the resources makes GetObject return null, and the cast passes that
		/// null on.
		/// </summary>
		internal static Bitmap Logo_64 { get { return (Bitmap)ResourceManager.GetObject("Logo_64"); } }

		internal static Bitmap bast_logo_20230210 { get { return (Bitmap)ResourceManager.GetObject("bast_logo_20230210"); } }
	}
}
