using System;
using System.Reflection;
using System.Collections;

using OKSTRAPlugin;

namespace OKSTRAWerkzeug
{
	/// <summary>
	/// Summary description for PluginFinder.
	/// </summary>
	public class PluginFinder
	{
		#region Eigenschaften
		private ArrayList assemblies = null;
		#endregion

		public PluginFinder()
		{
			assemblies =  new ArrayList();
			// Zu durchsuchende Assemblies aus aktueller Application Domain abrufen
			foreach (System.Reflection.Assembly a in
			System.AppDomain.CurrentDomain.GetAssemblies())
			{
				assemblies.Add(a);
			}
		}
		
		public PluginFinder(ArrayList liste)
		{
			// Zu durchsuchende Assemblies übernehmen
			assemblies =  new ArrayList();
			if ((liste != null)
				&& (liste.Count > 0))
			{
				foreach (Object ao in liste)
				{
					// Entries that are not assemblies are dropped. A null or empty list searches
					// nothing.
					if (NavigatorObjekt.PrüfeTyp(ao, typeof(System.Reflection.Assembly)))
						assemblies.Add(ao);
				}
			}
		}

		/// <summary>
		/// Returns Gruppe mapped to an ArrayList of PluginDescription. There is one entry for each
		/// member named name on each type that implements IPlugin, and each entry gets its own new
		/// instance.
		/// </summary>
		public Hashtable GibPlugins(string name)
		{
			Hashtable hsTable = new Hashtable();
			// Typ schaffen, der das Suchkriterium widerspiegelt
			Type typeObj = typeof(IPlugin);

			// Alle Assemblies und deren öffentliche Typen durchsuchen
			foreach (System.Reflection.Assembly a in assemblies)
			{
				foreach (System.Type t in a.GetTypes())
				{
					// Alle Interfaces des öffentlichen Typs durchsuchen
					TypeFilter TypeFilter = new TypeFilter(InterfaceFilter);
					Type[] typeInterfaces = t.FindInterfaces(TypeFilter, typeObj);

					// Wird das gesuchte Interface entdeckt ...
					if (typeInterfaces.Length > 0)
					{
						foreach (MemberInfo miPlugin in t.GetMember(name))
						{
							// Any exception from constructing the plug-in or reading Gruppe is
							// swallowed, and only that member is skipped.
							try
							{
								IPlugin ipPlugin = null;
								// Types without a parameterless constructor are skipped.
								System.Reflection.ConstructorInfo c = t.GetConstructor(new System.Type[0]);
								if (c != (System.Reflection.ConstructorInfo)null)
									ipPlugin = (IPlugin)c.Invoke(new object[0]);
								if (ipPlugin != null)
								{
									// ... den Typ der Auswahlliste hinzufügen.
									ArrayList liste = (ArrayList)hsTable[ipPlugin.Gruppe];
									if (liste == null)
									{
										liste = new ArrayList();
										hsTable.Add(ipPlugin.Gruppe, liste);
									}
									liste.Add(new PluginDescription(miPlugin, ipPlugin));
								}
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
			return hsTable;
		}

		/// <summary>
		/// Class Filter zum Betreiben der Typensuche
		/// </summary>  
		public static bool InterfaceFilter(Type typeObj, Object criteriaObj)
		{
			// FindInterfaces calls this once for each interface of the type. criteriaObj must be a
			// Type.
			if (NavigatorObjekt.PrüfeTyp(typeObj, (Type)criteriaObj)) 
				return true;
			else 
				return false;
		}
	}
}
