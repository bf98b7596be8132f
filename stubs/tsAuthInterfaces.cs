// Stand-in for the host's authorization interfaces: the security manager that the host hands a
// target, and the client ID that the target registers with it.
namespace tsAuthInterfaces
{
    public interface ISecurity
    {
    }

    public interface IClientID
    {
        string ClientID { get; set; }
    }

    public interface IRequireSecurity
    {
        void SetSecurityManager(ISecurity security);
    }

    /// <summary>The host's security manager: it keeps the client ID that it is given.</summary>
    public class SecurityClass : ISecurity, IClientID
    {
        public string ClientID { get; set; }
    }
}
