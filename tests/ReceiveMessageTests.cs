/*
 * ReceiveMessage fails with code 55 when the descriptor has no licence node and with -30012 when
 * the licence ID does not match. Connect sits past that gate, so the tests reach it directly. With
 * a factory and a security manager set, it registers a developer ID with the factory and an
 * initializer under the target's ProgID. It gives the security manager the encoded form of that ID
 * as the client ID. A security manager without IClientID makes it answer failed.
 */
using System.Xml;
using abMessageTargetBase;
using ABBusinessLayer;
using Sage.Messaging;
using Sage.Security;
using tsAuthInterfaces;
using tsObjectFactory;
using Xunit;

public class ReceiveMessageTests
{
    private static XmlElement Answer(string descriptor)
    {
        // No factory or security manager is set on this target, and these descriptors still get a
        // failed response with an Error element.
        string response = ((IMessageTargetWithReturn)new ABTarget()).ReceiveMessage(descriptor, 0L);
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(response);
        XmlElement messageResponse = (XmlElement)doc.SelectSingleNode("/MessageResponses/MessageResponse");
        Assert.Equal("ABTarget", messageResponse.GetAttribute("TargetId"));
        Assert.Equal("failed", messageResponse.GetAttribute("Status"));
        return (XmlElement)messageResponse.SelectSingleNode("Error");
    }

    [Fact]
    public void NoLicenceNodeAnswersInvalidCommand()
    {
        Assert.Equal("55", Answer("<Message MessageId=\"GetContacts\"/>").GetAttribute("Code"));
    }

    [Fact]
    public void WrongLicenceIdAnswersNotLicensed()
    {
        string descriptor = "<Message MessageId=\"GetContacts\"><LibraryLicense Name=\"AddressBookTarget\" ID=\"00000000-0000-0000-0000-000000000000\"/></Message>";
        Assert.Equal("-30012", Answer(descriptor).GetAttribute("Code"));
    }

    [Fact]
    public void ConnectRegistersWithTheFactoryAndTheSecurityManager()
    {
        TestTarget target = new TestTarget();
        FactoryClass factory = new FactoryClass();
        SecurityClass security = new SecurityClass();
        target.SetFactoryManager(factory);
        target.SetSecurityManager(security);

        Assert.Equal("", target.Connect());
        Assert.False(string.IsNullOrEmpty(factory.DeveloperID));
        // The client ID is the developer ID after encoding, not the key itself.
        Assert.Equal(StringEncoder.EncodeKey(factory.DeveloperID), security.ClientID);
        Assert.False(string.IsNullOrEmpty(((IABInitializer)factory.Initializers[target.InitializerProgId]).Client));
    }

    /// <summary>
    /// This class implements ISecurity but not IClientID, so Connect has nowhere to put a client
    /// ID.
    /// </summary>
    private class PlainSecurity : ISecurity
    {
    }

    [Fact]
    public void ConnectWithoutAClientIdAnswersAnError()
    {
        TestTarget target = new TestTarget();
        target.SetFactoryManager(new FactoryClass());
        target.SetSecurityManager(new PlainSecurity());

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(target.Connect());
        Assert.Equal("failed", ((XmlElement)doc.SelectSingleNode("/MessageResponses/MessageResponse")).GetAttribute("Status"));
        Assert.NotNull(doc.SelectSingleNode("/MessageResponses/MessageResponse/Error"));
    }
}
