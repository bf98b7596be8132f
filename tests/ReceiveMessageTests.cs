using System.Xml;
using abMessageTargetBase;
using Sage.Messaging;
using Xunit;

public class ReceiveMessageTests
{
    private static XmlElement Answer(string descriptor)
    {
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
}
