// Stand-in for the address book's XML translator: it writes a contact as
// <Object><Property Name="ID">P1</Property>...</Object>, one Property a readable property, and
// transforms that with the stylesheet text that it is given.
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using ABBusinessLayer;

namespace ABToXMLTranslator
{
    public class TranslateToXML
    {
        public string PersonToXML(Person person, string styleSheet)
        {
            return Translate(person, styleSheet);
        }

        public string CompanyToXML(Company company, string styleSheet)
        {
            return Translate(company, styleSheet);
        }

        /// <summary>The result has no XML declaration where the stylesheet's output omits it.</summary>
        private static string Translate(object contact, string styleSheet)
        {
            XmlDocument objectXml = new XmlDocument();
            XmlElement root = objectXml.CreateElement("Object");
            objectXml.AppendChild(root);
            foreach (PropertyInfo p in contact.GetType().GetProperties())
            {
                if (p.CanRead)
                {
                    XmlElement property = objectXml.CreateElement("Property");
                    property.SetAttribute("Name", p.Name);
                    property.InnerText = Convert.ToString(p.GetValue(contact));
                    root.AppendChild(property);
                }
            }

            XslCompiledTransform transform = new XslCompiledTransform();
            transform.Load(XmlReader.Create(new StringReader(styleSheet)));
            StringWriter result = new StringWriter();
            transform.Transform(objectXml, null, result);
            return result.ToString();
        }
    }
}
