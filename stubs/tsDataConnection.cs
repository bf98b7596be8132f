// Stand-in for the host's data connection library: the connection that the host hands a target.
// No connection is made; the address book's data lives in the business-layer stand-in.
namespace tsDataConnection
{
    public interface IDataConnection
    {
    }

    public interface IRequireDataConnection
    {
        IDataConnection DataConnection { get; set; }
    }
}
