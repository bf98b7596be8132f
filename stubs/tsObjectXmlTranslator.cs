// Stand-in for the host's object-to-XML translator library: finding a type by library and name.
using System;

namespace tsObjectXmlTranslator
{
    public static class TypeFinder
    {
        /// <summary>The type named library + "." + typeName among the loaded assemblies, or null.</summary>
        public static Type FindType(string library, string typeName)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(library + "." + typeName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
