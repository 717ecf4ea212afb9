using System.Reflection;

namespace OKSTRAPlugin
{
	/// <summary>
	/// Summary description for PluginBeschreibung
	/// </summary>
	public class PluginDescription
	{
		private System.Reflection.MemberInfo pd_mi;
		private IPlugin pd_plugin;

		// Create an instance of PluginBeschreibung by storing new member information
		public PluginDescription(System.Reflection.MemberInfo mi, IPlugin p)
		{
			pd_mi = mi;
			pd_plugin = p;
		} // PluginBeschreibung ()

		public string Name
		{
			get {return pd_mi.Name;}
		}

		public System.Reflection.MemberInfo Member
		{
			get {return pd_mi;}
		}

		public IPlugin Objekt
		{
			get { return pd_plugin;}
		}
	}
} // OKSTRAPlugin
