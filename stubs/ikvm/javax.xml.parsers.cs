// Stand-in for the IKVM runtime (IKVM is not served here), written from its callers:
// a SAX parser that hands on to System.Xml.XmlReader. It never loads a DTD or an external
// entity (DtdProcessing.Ignore, no XmlResolver), so the features that turn those off are
// accepted and have nothing more to do.
namespace javax.xml.parsers
{
	using System.Collections.Generic;
	using System.Xml;
	using java.io;
	using org.xml.sax;
	using org.xml.sax.helpers;

	public class SAXParserFactory
	{
		private bool namespaceAware;

		public static SAXParserFactory newInstance() { return new SAXParserFactory(); }

		public virtual void setNamespaceAware(bool awareness) { this.namespaceAware = awareness; }

		public virtual void setFeature(string name, bool value) { }

		public virtual SAXParser newSAXParser() { return new SAXParser(this.namespaceAware); }
	}

	public class SAXParser
	{
		private readonly bool namespaceAware;

		internal SAXParser(bool namespaceAware) { this.namespaceAware = namespaceAware; }

		/// <summary>The parser keeps no state between documents.</summary>
		public virtual void reset() { }

		/// <summary>
		/// Reads the document (in the encoding its declaration names) and reports elements and
		/// character data to the handler. An exception from the handler goes out unchanged; a
		/// malformed document raises SAXParseException with the XmlReader's message.
		/// </summary>
		public virtual void parse(InputStream @is, DefaultHandler dh)
		{
			var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
			try
			{
				using (XmlReader reader = XmlReader.Create(@is.stream, settings))
				{
					while (reader.Read())
					{
						switch (reader.NodeType)
						{
							case XmlNodeType.Element:
								string uri = this.namespaceAware ? reader.NamespaceURI : "";
								string localName = this.namespaceAware ? reader.LocalName : "";
								string qName = reader.Name;
								bool empty = reader.IsEmptyElement;
								dh.startElement(uri, localName, qName, new AttributeList(reader));
								if (empty)
								{
									dh.endElement(uri, localName, qName);
								}
								break;
							case XmlNodeType.EndElement:
								dh.endElement(this.namespaceAware ? reader.NamespaceURI : "", this.namespaceAware ? reader.LocalName : "", reader.Name);
								break;
							case XmlNodeType.Text:
							case XmlNodeType.CDATA:
							case XmlNodeType.Whitespace:
							case XmlNodeType.SignificantWhitespace:
								if (reader.Depth > 0)
								{
									char[] text = reader.Value.ToCharArray();
									dh.characters(text, 0, text.Length);
								}
								break;
						}
					}
				}
			}
			catch (XmlException e)
			{
				throw new SAXParseException(e.Message, e);
			}
		}

		/// <summary>The attributes of the current element, the xmlns ones left out.</summary>
		private sealed class AttributeList : Attributes
		{
			private readonly Dictionary<string, string> values = new Dictionary<string, string>();

			internal AttributeList(XmlReader reader)
			{
				if (reader.MoveToFirstAttribute())
				{
					do
					{
						if (reader.Name != "xmlns" && reader.Prefix != "xmlns")
						{
							this.values[reader.Name] = reader.Value;
						}
					}
					while (reader.MoveToNextAttribute());
					reader.MoveToElement();
				}
			}

			public string getValue(string qName)
			{
				string value;
				return this.values.TryGetValue(qName, out value) ? value : null;
			}
		}
	}
}
