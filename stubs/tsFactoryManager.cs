// Stand-in for the host's factory manager interfaces: object initializers, and the interface by
// which the host hands a target its factory.
namespace tsFactoryManager
{
    public interface IObjectInitializer
    {
    }

    public interface IFactoryManager
    {
        void AddInitializer(string progId, IObjectInitializer initializer);
    }

    public interface IRequireFactoryManager
    {
        void SetFactoryManager(tsObjectFactory.Factory pFactoryManager);
    }
}
