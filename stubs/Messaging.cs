// Stand-in for the host's messaging library: the target interface that the host calls, and a
// reader of the XML message descriptor that the host sends with each message.
using System.Collections;
using System.Xml;

namespace Sage.Messaging
{
    public interface IMessageTargetWithReturn
    {
        string ReceiveMessage(string xmlMsgTypeDescriptor, object pUnkObj);
    }

    public interface IMessageTypeDescriptorReader
    {
        string MessageId { get; }
        IMessageTypeDescriptorIterator Select(string xpath);
    }

    public interface IMessageTypeDescriptorIterator
    {
        bool MoveNext();
        string GetAttribute(string name);
    }

    /// <summary>
    /// Parses the descriptor as XML, with no resolver. MessageId is the MessageId attribute of the
    /// root element.
    /// </summary>
    public class MessageTypeDescriptorReader : IMessageTypeDescriptorReader
    {
        private readonly XmlDocument document = new XmlDocument();

        public MessageTypeDescriptorReader(string xmlMsgTypeDescriptor)
        {
            document.XmlResolver = null;
            document.LoadXml(xmlMsgTypeDescriptor);
        }

        public string MessageId
        {
            get { return document.DocumentElement.GetAttribute("MessageId"); }
        }

        public IMessageTypeDescriptorIterator Select(string xpath)
        {
            return new MessageTypeDescriptorIterator(document.SelectNodes(xpath).GetEnumerator());
        }

        private class MessageTypeDescriptorIterator : IMessageTypeDescriptorIterator
        {
            private readonly IEnumerator nodes;

            public MessageTypeDescriptorIterator(IEnumerator nodes)
            {
                this.nodes = nodes;
            }

            public bool MoveNext()
            {
                return nodes.MoveNext();
            }

            /// <summary>The current node's attribute, "" where it is absent.</summary>
            public string GetAttribute(string name)
            {
                XmlElement element = nodes.Current as XmlElement;
                return element == null ? "" : element.GetAttribute(name);
            }
        }
    }
}
