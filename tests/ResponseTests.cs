/*
 * FormatError turns a plain message into an UnknownError node and an exception into an Error node
 * that carries its HResult. Succeed strips the XML declaration and wraps the root element in a
 * MessageResponse whose TargetId is the class name and whose Status is succeeded.
 */
using System.Runtime.InteropServices;
using System.Xml;
using Xunit;

public class ResponseTests
{
    private static XmlElement Parse(string xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc.DocumentElement;
    }

    [Fact]
    public void ErrorStringOfAMessageIsAnUnknownErrorNode()
    {
        XmlElement error = Parse(new TestTarget().FormatError("Disk full"));
        Assert.Equal("UnknownError", error.Name);
        Assert.Equal("Disk full", error.GetAttribute("Message"));
    }

    [Fact]
    public void ErrorStringOfAnExceptionCarriesItsHResult()
    {
        // 0x80004005 read as an int is -2147467259, and the Code attribute is that signed decimal.
        XmlElement error = Parse(new TestTarget().FormatError(new COMException("Failed", unchecked((int)0x80004005))));
        Assert.Equal("Error", error.Name);
        Assert.Equal(unchecked((int)0x80004005).ToString(), error.GetAttribute("Code"));
        Assert.Equal("Failed", error.GetAttribute("Message"));
    }

    [Fact]
    public void SuccessResponseWrapsTheRootElement()
    {
        string response = new TestTarget().Succeed("<?xml version=\"1.0\"?><Result>ok</Result>");
        Assert.DoesNotContain("<?xml", response);
        XmlElement root = Parse(response);
        Assert.Equal("MessageResponse", root.Name);
        // TargetId follows the runtime class, so it is TestTarget here and ABTarget in
        // ReceiveMessageTests.
        Assert.Equal("TestTarget", root.GetAttribute("TargetId"));
        Assert.Equal("succeeded", root.GetAttribute("Status"));
        Assert.Equal("<Result>ok</Result>", root.InnerXml);
    }
}
