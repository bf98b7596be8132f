// Stand-in for the host's object factory: it creates the stand-in classes of this library by
// class GUID and checks that they implement the interface asked for, and it keeps the object
// initializers that a target adds.
using System;
using System.Collections.Generic;
using System.Linq;
using tsFactoryManager;

namespace tsObjectFactory
{
    public interface IObjectFactory
    {
        string DeveloperID { get; set; }
        object CreateObjectEx(Guid clsid, Guid iid);
    }

    public interface Factory : IObjectFactory
    {
    }

    public class FactoryClass : Factory, IFactoryManager
    {
        /// <summary>Each initializer added, under its ProgID, where the host can read it.</summary>
        public readonly Dictionary<string, IObjectInitializer> Initializers = new Dictionary<string, IObjectInitializer>();

        public string DeveloperID { get; set; }

        /// <summary>
        /// Creates the class whose Type.GUID is clsid; throws where there is none, or where it
        /// implements no interface whose GUID is iid.
        /// </summary>
        public object CreateObjectEx(Guid clsid, Guid iid)
        {
            Type type = typeof(FactoryClass).Assembly.GetTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract && t.GUID == clsid);
            if (type == null)
            {
                throw new ArgumentException("No class has the GUID " + clsid + ".");
            }
            if (!type.GetInterfaces().Any(i => i.GUID == iid))
            {
                throw new InvalidCastException(type.Name + " implements no interface with the GUID " + iid + ".");
            }
            return Activator.CreateInstance(type);
        }

        public void AddInitializer(string progId, IObjectInitializer initializer)
        {
            Initializers[progId] = initializer;
        }
    }
}
