/*
 * Base class for navigator objects, plus static helpers that name types and test type
 * relationships. Instances can read and write their own public properties by name through
 * reflection.
 */
using System;
using System.Reflection;

namespace OKSTRAWerkzeug
{
    public abstract class NavigatorObjekt
    {
        // Gibt Typ als String.
        public virtual String TypName
        {
            // Virtual, so a subclass can report a name other than its class name.
            get { return this.GetType().Name; }
        }

        // Gibt Typ aus String
        public static Type GibTyp(String t)
        {
            // Resolves only the short name inside the OKSTRAWerkzeug namespace; without an
            // assembly-qualified name, Type.GetType returns null when the type is not found.
            return Type.GetType("OKSTRAWerkzeug." + t);
        }

        // Gibt Oklabi-Typ aus Objekt. 
        public static String GibOklabiTyp(Object o)
        {
            // Navigator objects report their TypName; any other object reports its bare class
            // name.
            return PrüfeTyp(o, typeof(NavigatorObjekt)) ? ((NavigatorObjekt)o).TypName : o.GetType().Name;
        }

        // Gibt Oklabi-Typ aus System.Type. 
        public static String GibOklabiTyp(Type t)
        {
            // Example: a NavigatorObjekt subclass yields its short name, while String yields
            // "System.String".
            if (t == typeof(NavigatorObjekt) || t.IsSubclassOf(typeof(NavigatorObjekt)))
            {
                return t.Name;
            }
            else
                return t.FullName;
        }

        // gibt true, falls das Objekt vom Typ typ oder einem davon abgeleiteten Typ ist
        public static Boolean PrüfeTyp(Object o, Type typ)
        {
            if (o != null && typ != null)
            {
                Type t = o.GetType();
                // IsSubclassOf follows base classes only, so an interface that a class implements
                // does not count as its type.
                if (t == typ || t.IsSubclassOf(typ))
                    return true;
            }

            return false;
        }

        // gibt true, falls testTyp gleich typ oder davon abgeleitet ist
        public static Boolean PrüfeTyp(Type testTyp, Type typ)
        {
            if (testTyp != null && typ != null)
            {
                if (testTyp == typ || testTyp.IsSubclassOf(typ))
                    return true;
            }

            return false;
        }

        public Boolean PrüfeTyp(Type typ)
        {
            return PrüfeTyp(this, typ);
        }

        public Boolean Setze(PropertyInfo eigenschaft, Object obj)
        {
            // Returns false and leaves the property unchanged when it has no setter.
            Boolean canWrite = eigenschaft.CanWrite;
            if (canWrite)
                eigenschaft.SetValue(this, obj, null);

            return canWrite;
        }

        public Boolean Setze(String eigenschaft, Object obj)
        {
            PropertyInfo eigInfo = this.GetType().GetProperty(eigenschaft);
            Boolean canWrite = eigInfo.CanWrite;
            if (canWrite)
                eigInfo.SetValue(this, obj, null);      // Kann write-only sein!

            return canWrite;
        }

        public Object Gib(String eigenschaft)
        {
            PropertyInfo eigInfo = this.GetType().GetProperty(eigenschaft);
            if (eigInfo is null)
            {
                OKSTRAWerkzeug.MessageBoxShow("NavigatorObjekt: Gib(string ): Eigenschaft '" + eigenschaft +
                        "' in Objekt '" + this.GetType().Name + "' existiert nicht!"); // Systemgenerierter Fehler
                return null;
            }

            // A write-only property returns Type.Missing, so callers can tell it apart from a
            // property whose value is null.
            return eigInfo.CanRead ? this.GetType().GetProperty(eigenschaft).GetValue(this, null) : Type.Missing;
        }
    }
}
