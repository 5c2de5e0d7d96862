// Stand-in for the IKVM runtime (IKVM is not served here), written from its callers:
// only the SAX members that MNSXMLHeaderReader and the stand-in SAX parser use.
namespace org.xml.sax
{
	public interface Attributes
	{
		/// <summary>The value of the attribute with this qualified name, or null.</summary>
		string getValue(string qName);
	}

	public class SAXException : java.lang.Exception
	{
		public SAXException(string message) : base(message) { }

		public SAXException(string message, global::System.Exception e) : base(message, e) { }
	}

	public class SAXParseException : SAXException
	{
		public SAXParseException(string message, global::System.Exception e) : base(message, e) { }
	}
}

namespace org.xml.sax.helpers
{
	/// <summary>Does nothing with any event; a handler overrides those it needs.</summary>
	public class DefaultHandler
	{
		public virtual void startElement(string uri, string localName, string qName, Attributes attributes) { }

		public virtual void endElement(string uri, string localName, string qName) { }

		public virtual void characters(char[] ch, int start, int length) { }

		public virtual void error(SAXParseException e) { }
	}
}
