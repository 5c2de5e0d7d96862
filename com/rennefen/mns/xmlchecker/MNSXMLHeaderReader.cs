/*
 * Reads only the opening part of an XML document with a SAX parser and stops once the wanted
 * details are collected: the root element, format version, КНД code, reporting period, correction
 * number, КодНО code, taxpayer INN, KPP and name, signer, and file id and date. parseHeaders
 * clears the shared fields, then the parser calls startElement, characters and endElement on this
 * object; attributes are read when an element opens and element text when it closes. Reaching the
 * current stop tag makes a handler throw a SAXException with the message STOPPED_OK, which
 * parseHeaders counts as success. For format 5.x or unversioned documents the schema is chosen
 * from the format cache by КНД and reporting period, and for 4.x by КНД and version. The getters
 * then expose what the latest parse found.
 */
namespace com.rennefen.mns.xmlchecker
{
	using System;
	using System.Runtime.CompilerServices;
	using global::com.rennefen.mns.formatchecker;
	using global::com.rennefen.mns.formatchecker.intf;
	using global::com.rennefen.mns.formatchecker.util;
	using global::java.io;
	using global::java.lang;
	using global::java.text;
	using global::java.util;
	using global::javax.xml.parsers;
	using global::org.xml.sax;
	using global::org.xml.sax.helpers;
	using Exception = global::System.Exception;
	
	/// <summary>
	/// The object is both the owner of the parser and its callback handler, so one instance holds
	/// the results of one parse at a time.
	/// </summary>
	public class MNSXMLHeaderReader : DefaultHandler
	{
		public MNSXMLHeaderReader(MNSFormatCache formatCache)
		{
			this.rootElement = null;
			this.defaultSchemaFileName = null;
			this.idFile = "";
			this.fileDate = null;
			this.docTypeInfo = "";
			this.knd = "";
			this.typeInfo = "";
			this.formatVersion = "";
			this.formatVersionAttr = "";
			this.taxcode = "";
			this.periodCode = "";
			this.periodYear = "";
			this.corrNum = "";
			this.inn = "";
			this.kpp = "";
			this.payerName = "";
			this.signerFIO = "";
			this.docPredst = "";
			this.valueBuilder = new StringBuilder();
			this.stopTag = "Файл";
			this.currentDoc = null;
			this.ignoreSPPDFErrors = false;
			this.NDFL2011Mode = false;
			this.formatCache = formatCache;
			try
			{
				SAXParserFactory parserFactory = SAXParserFactory.newInstance();
				// Namespace awareness makes the parser pass local names as sName, which every
				// handler compares against; external entities and external DTD loading are turned
				// off so only the given stream is read.
				parserFactory.setNamespaceAware(true);
				parserFactory.setFeature("http://xml.org/sax/features/external-general-entities", false);
				parserFactory.setFeature("http://xml.org/sax/features/external-parameter-entities", false);
				parserFactory.setFeature("http://apache.org/xml/features/nonvalidating/load-external-dtd", false);
				this.saxParser = parserFactory.newSAXParser();
			}
			catch (Exception ex)
			{
				// saxParser then stays null, and every later parseHeaders call returns false at
				// once.
				System.err.println("Не удалось создать парсер заголовка: " + Throwable.instancehelper_getMessage(ex));
				Throwable.instancehelper_printStackTrace(ex);
			}
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual bool parseHeaders(File file)
		{
			FileInputStream fileInputStream;
			try
			{
				fileInputStream = new FileInputStream(file);
			}
			catch (Exception)
			{
				// A file that cannot be opened gives false and leaves errorMsg as the previous
				// parse left it.
				return false;
			}
			return this.parseHeaders(fileInputStream);
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual bool parseHeaders(byte[] content)
		{
			return this.parseHeaders(new ByteArrayInputStream(content));
		}
		
		public virtual string getRootElement()
		{
			return this.rootElement;
		}
		
		public virtual string getFormatVersion()
		{
			return this.formatVersion;
		}
		
		public virtual string getDefaultSchemaFileName()
		{
			return this.defaultSchemaFileName;
		}
		
		public virtual string getFormatVersionAttr()
		{
			return this.formatVersionAttr;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual bool parseHeaders(InputStream inputStream)
		{
			if (this.saxParser == null)
			{
				return false;
			}
			try
			{
				// The same parser instance is reused for every call, so it is reset before each
				// parse, and so is what the previous parse read (the root element sets the rest anew).
				// The Synchronized attribute keeps concurrent calls from sharing this state.
				this.saxParser.reset();
				this.rootElement = null;
				this.defaultSchemaFileName = null;
				this.fileDate = null;
				this.docTypeInfo = "";
				this.knd = "";
				this.taxcode = "";
				this.periodCode = "";
				this.periodYear = "";
				this.corrNum = "";
				this.inn = "";
				this.kpp = "";
				this.payerName = "";
				this.signerFIO = "";
				this.docPredst = "";
				this.stopTag = "Файл";
				this.currentDoc = null;
				this.errorMsg = null;
				// A parse normally ends through an exception thrown from a handler, not at the end
				// of the document.
				this.saxParser.parse(inputStream, this);
			}
			catch (Exception ex)
			{
				if (ex != null)
				{
					this.errorMsg = Throwable.instancehelper_getLocalizedMessage(ex);
				}
				else
				{
					this.errorMsg = "Фатальная ошибка XML-парсера.";
				}
				if (this.errorMsg == null)
				{
					this.errorMsg = "Общая ошибка (null) XML-парсера.";
				}
				// Only the STOPPED_OK message counts as success; errorMsg then holds STOPPED_OK,
				// while a parse that reaches the end of the document leaves it null.
				bool result = this.errorMsg.Equals(STOPPED_OK);
				if (!result)
				{
					java.lang.System.@out.println(this.errorMsg);
				}
				try
				{
					inputStream.close();
				}
				catch (Exception)
				{
				}
				return result;
			}
			try
			{
				// The stream is closed here on both paths, including streams the caller passed in,
				// and errors from close are ignored.
				inputStream.close();
			}
			catch (Exception)
			{
			}
			return true;
		}
		
		/// <summary>
		/// Returns "" for a missing attribute, so callers can use Length and Equals on the result.
		/// </summary>
		protected internal static string getAttrValue(Attributes attrs, string attrName)
		{
			string text = attrs.getValue(attrName);
			if (text == null)
			{
				text = "";
			}
			return text;
		}
		
		public virtual void guessSchemaName(string knd, Date start, Date end)
		{
			// The period end is passed as both bounds. In the loop each candidate whose version
			// starts with '4' or a higher character replaces the last pick, so the last one in
			// list order wins; for example [3.00, 5.01, 5.03] gives 5.03.
			List list = this.formatCache.findSuitableFormatVersionForPeriod(knd, end, end);
			if (list.size() > 0)
			{
				for (int i = 0; i < list.size(); i++)
				{
					string version = ((IMNSDocSchema)list.get(i)).getVersion();
					if (version.Length != 0 && version[0] >= '4')
					{
						this.formatVersion = version;
						this.defaultSchemaFileName = ((IMNSDocSchema)list.get(i)).getXsdSchemaName();
					}
				}
				// A 1151020 document chosen as 5.02 with no ВерсФорм attribute gets
				// formatVersionAttr filled, so getFormatVersionAttr reports the chosen version.
				if (knd.Equals("1151020") && this.formatVersion.Equals("5.02") && this.formatVersionAttr.Length == 0)
				{
					this.formatVersionAttr = this.formatVersion;
				}
				// The root element sets defaultSchemaFileName to "", so it is still empty when no
				// candidate qualified; ignoreSPPDFErrors then decides between returning quietly
				// and failing.
				if (this.defaultSchemaFileName.Length == 0)
				{
					if (this.ignoreSPPDFErrors)
					{
						return;
					}
					SimpleDateFormat simpleDateFormat = new SimpleDateFormat("dd.MM.yyyy");
					throw new SAXException("Не удалось найти схему для документа КНД " + knd + " и периодом отчетности с " + simpleDateFormat.format(start) + " по " + simpleDateFormat.format(end) + ".");
				}
			}
			else
			{
				if (this.ignoreSPPDFErrors)
				{
					return;
				}
				SimpleDateFormat simpleDateFormat = new SimpleDateFormat("dd.MM.yyyy");
				throw new SAXException("Не удалось найти схему для документа КНД " + knd + " и периодом отчетности с " + simpleDateFormat.format(start) + " по " + simpleDateFormat.format(end));
			}
		}
		
		public override void startElement(string namespaceURI, string sName, string qName, Attributes attrs)
		{
			string text;
			try
			{
				// Clearing here means the text endElement reads is only what came after the latest
				// opening tag.
				this.valueBuilder.setLength(0);
				// The first element seen is the root; parseHeaders clears rootElement before each
				// parse.
				if (this.rootElement == null)
				{
					this.rootElement = sName;
					if (this.defaultSchemaFileName == null)
					{
						this.defaultSchemaFileName = "";
					}
					this.typeInfo = attrs.getValue("ТипИнфо");
					if (this.typeInfo == null || this.typeInfo.Length == 0)
					{
						this.typeInfo = attrs.getValue("ТипИнф");
					}
					this.formatVersionAttr = attrs.getValue("ВерсФорм");
					if (this.formatVersionAttr == null)
					{
						this.formatVersionAttr = "";
					}
					this.formatVersion = this.formatVersionAttr;
					// Stop tag by root version: empty or 5.x stops after Подписант, 4.x at
					// ОписПерСвед, and any other version keeps "Файл", so a root named Файл with
					// ВерсФорм="3.00" ends the parse right after its attributes are read.
					if (!this.NDFL2011Mode)
					{
						if (this.formatVersion.Length == 0 || this.formatVersion.StartsWith("5"))
						{
							this.stopTag = "Подписант";
						}
						else if (this.formatVersion.StartsWith("4"))
						{
							this.stopTag = "ОписПерСвед";
						}
					}
					// НДФЛ2 roots and NDFL2011Mode override that choice: ФизЛицо without a version
					// attribute, ПолучДох with one.
					if (this.rootElement.Equals("НДФЛ2") || this.NDFL2011Mode)
					{
						if (this.formatVersionAttr.Length == 0)
						{
							this.stopTag = "ФизЛицо";
						}
						else
						{
							this.stopTag = "ПолучДох";
						}
					}
					this.idFile = attrs.getValue("ИдФайл");
				}
				else if (sName.Equals("НПЮЛ") || sName.Equals("СвНАЮЛ"))
				{
					this.inn = attrs.getValue("ИННЮЛ");
					this.kpp = attrs.getValue("КПП");
					this.payerName = attrs.getValue("НаимОрг");
				}
				else if (sName.Equals("НПФЛ") || sName.Equals("СведФЛ1") || sName.Equals("СвНАФЛ"))
				{
					this.inn = attrs.getValue("ИННФЛ");
					// KPP is cleared because these elements carry only a personal INN.
					this.kpp = "";
				}
				else if (sName.Equals("НПИП"))
				{
					this.inn = attrs.getValue("ИННИП");
					this.kpp = "";
				}
				else if (sName.Equals("ФИОФЛ") && this.payerName.Length == 0)
				{
					// Missing name parts become "", and Trim removes the trailing blanks they
					// leave; for example only Фамилия="Иванов" gives "Иванов".
					this.payerName = MNSXMLHeaderReader.getAttrValue(attrs, "Фамилия") + " " + MNSXMLHeaderReader.getAttrValue(attrs, "Имя") + " " + MNSXMLHeaderReader.getAttrValue(attrs, "Отчество");
					this.payerName = this.payerName.Trim();
				}
				else if (sName.Equals("Документ") || sName.Equals("ОписПерСвед"))
				{
					text = attrs.getValue("КНД");
					if (text != null)
					{
						this.knd = text;
					}
					text = attrs.getValue("ГодПериодОтч");
					if (text != null)
					{
						this.periodYear = text;
					}
					text = attrs.getValue("ОтчетГод");
					if (text != null)
					{
						this.periodYear = text;
					}
					// With no КНД and no year, periodYear falls back to the year before the
					// current calendar year; with КНД 1176004 and no year it falls back to the
					// current year.
					if (this.knd == null || (this.knd.Length == 0 && (this.periodYear == null || this.periodYear.Length == 0)))
					{
						GregorianCalendar gregorianCalendar = new GregorianCalendar();
						gregorianCalendar.add(Calendar.YEAR, -1);
						this.periodYear = "" + gregorianCalendar.get(Calendar.YEAR);
					}
					else if (this.knd.Equals("1176004"))
					{
						if (this.periodYear == null || this.periodYear.Length == 0)
						{
							GregorianCalendar gregorianCalendar = new GregorianCalendar();
							this.periodYear = "" + gregorianCalendar.get(Calendar.YEAR);
						}
					}
					// When both attributes are present, the later one (Период, like ОтчетГод
					// above) wins.
					text = attrs.getValue("ПериодОтч");
					if (text != null)
					{
						this.periodCode = text;
					}
					text = attrs.getValue("Период");
					if (text != null)
					{
						this.periodCode = text;
					}
					// Format 4.x keeps the correction number in ВидДок, other versions in НомКорр.
					if (this.formatVersionAttr.StartsWith("4"))
					{
						text = attrs.getValue("ВидДок");
					}
					else
					{
						text = attrs.getValue("НомКорр");
					}
					if (text != null)
					{
						this.corrNum = text;
					}
					text = MNSXMLHeaderReader.getAttrValue(attrs, "КодНО");
					if (text.Length > 0)
					{
						this.taxcode = text;
					}
					// Outside a Файл root, a missing КНД is taken from the root's ТипИнфо or
					// ТипИнф value.
					if (this.knd == null || this.knd.Length == 0)
					{
						if (!this.rootElement.Equals("Файл"))
						{
							if (this.typeInfo != null)
							{
								this.knd = this.typeInfo;
							}
						}
					}
					// Runs only while no schema has been chosen, so a second Документ element does
					// not repeat the lookup.
					if (this.knd != null && this.knd.Length != 0 && ((this.formatVersionAttr.Equals("") || this.formatVersionAttr.StartsWith("5")) && this.defaultSchemaFileName.Length == 0))
					{
						MNSXML40DocHeader docHeader = new MNSXML40DocHeader();
						docHeader.setDocParams(attrs);
						int year;
						try
						{
							// The year comes from the header built from this element's attributes,
							// not from periodYear above; a non-numeric year ends the parse through
							// the outer catch with this tag's name.
							year = Integer.parseInt(docHeader.periodYear);
						}
						catch (Exception)
						{
							throw new RuntimeException("Ошибка в годе отчетного периода [" + docHeader.periodYear + "] (должен быть целым числом)");
						}
						Date periodStart = MNSPeriodHelper.getPeriodStart(docHeader.getPeriodNum(), docHeader.getPeriodType(), year);
						Date periodEnd = MNSPeriodHelper.getPeriodEnd(docHeader.getPeriodNum(), docHeader.getPeriodType(), year);
						this.currentDoc = docHeader;
						this.guessSchemaName(this.knd, periodStart, periodEnd);
						if (this.knd.Equals("1151020"))
						{
							// For 1151020 the parse goes on to НДФЛ3 so its correction number and
							// КодНО can be read.
							this.stopTag = "НДФЛ3";
						}
					}
					else if (this.knd != null && this.knd.Length != 0 && this.formatVersionAttr.StartsWith("4"))
					{
						try
						{
							this.defaultSchemaFileName = this.formatCache.getSchema(this.knd, this.formatVersion).getXsdSchemaName();
						}
						catch (Exception ex)
						{
							// Exceptions that do not map to Java exceptions propagate as they are;
							// schema lookup failures become SAXExceptions unless ignoreSPPDFErrors
							// is set.
							java.lang.Exception schemaError = global::ikvm.runtime.Util.mapException(ex) as java.lang.Exception;
							if (schemaError == null)
							{
								throw;
							}
							if (!this.ignoreSPPDFErrors)
							{
								throw new SAXException(schemaError.getMessage(), schemaError);
							}
						}
					}
				}
				else if (sName.Equals("НДФЛ3"))
				{
					text = attrs.getValue("НомКорр");
					if (text != null)
					{
						this.corrNum = text;
						// The header stores the correction number plus one; for example
						// НомКорр="0" gives setCorrNum(1).
						this.currentDoc.setCorrNum(Integer.parseInt(this.corrNum) + 1);
					}
					text = attrs.getValue("КодНО");
					if (text != null)
					{
						this.taxcode = text;
					}
				}
				else if (sName.Equals("ФИО") && this.stopTag.Equals("NEXTTAG"))
				{
					// Taken only after Подписант has been passed; missing parts leave empty
					// fields, as in "Иванов,Иван,".
					this.signerFIO = MNSXMLHeaderReader.getAttrValue(attrs, "Фамилия") + "," + MNSXMLHeaderReader.getAttrValue(attrs, "Имя") + "," + MNSXMLHeaderReader.getAttrValue(attrs, "Отчество");
				}
			}
			catch (Exception ex)
			{
				// Any failure while reading attributes, including a missing-schema SAXException,
				// is rethrown with the tag name and the first stack frame. The stop exception
				// below is thrown outside this try so it keeps its STOPPED_OK message.
				java.lang.Exception cause = global::ikvm.runtime.Util.mapException(ex) as java.lang.Exception;
				if (cause == null)
				{
					throw;
				}
				StackTraceElement[] stackTrace = cause.getStackTrace();
				throw new SAXException("Ошибка при разборе реквизита (открытие тэга) " + sName + ": " + cause.getMessage() + " в " + stackTrace[0].toString(), cause);
			}
			// NEXTTAG matches any element, so the first element opened after Подписант ends the
			// parse once its own attributes (for example ФИО) have been read above.
			if (sName.Equals(this.stopTag) || this.stopTag.Equals("NEXTTAG"))
			{
				if (this.stopTag.Equals("Подписант"))
				{
					this.docPredst = MNSXMLHeaderReader.getAttrValue(attrs, "ДокПредст");
					// With ДокПредст="1" and a 12-character INN the payer name is used as the
					// signer; a following ФИО element overwrites it.
					if (this.docPredst.Equals("1") && this.inn != null && this.inn.Length == 12)
					{
						this.signerFIO = this.payerName;
					}
					this.stopTag = "NEXTTAG";
				}
				else
				{
					// currentDoc exists only after the 5.x or unversioned lookup, so the 4.x path
					// never receives INN and KPP here.
					if (this.currentDoc != null)
					{
						this.currentDoc.setPayerINN(this.inn);
						this.currentDoc.setPayerKPP(this.kpp);
					}
					throw new SAXException(STOPPED_OK);
				}
			}
		}
		
		public override void characters(char[] buf, int offset, int len)
		{
			// SAX may deliver one text node in several chunks, so they are appended.
			this.valueBuilder.append(buf, offset, len);
		}
		
		public override void error(SAXParseException e)
		{
			// DefaultHandler ignores recoverable errors; rethrowing makes them end the parse and
			// show up in errorMsg.
			throw e;
		}
		
		public override void endElement(string namespaceURI, string sName, string qName)
		{
			string text;
			try
			{
				text = this.valueBuilder.toString();
				this.valueBuilder.setLength(0);
				if (sName.Equals("СлЧаст"))
				{
					// Closing СлЧаст ends the parse whatever the stop tag is.
					throw new SAXException(STOPPED_OK);
				}
				if (sName.Equals("GUID") || sName.Equals("НомФайл"))
				{
					this.idFile = text;
				}
				else if (sName.Equals("Дата") || sName.Equals("ДатаФайл"))
				{
					try
					{
						// An unparseable date is ignored and fileDate keeps its earlier value,
						// null after the reset.
						this.fileDate = new SimpleDateFormat("dd.MM.yyyy").parse(text);
					}
					catch (Exception)
					{
					}
				}
				else if (sName.Equals("ТипИнф"))
				{
					this.docTypeInfo = text;
				}
				else if (sName.Equals("ВерсФорм"))
				{
					// Changes formatVersion only; formatVersionAttr and the stop tag chosen from
					// it stay as set at the root.
					this.formatVersion = text;
				}
				else if (sName.Equals("ИдПол"))
				{
					this.taxcode = text;
				}
				else if (sName.Equals("ИННФЛ") || sName.Equals("ИННЮЛ"))
				{
					// These element values are used only if the attributes read on element start
					// left the field empty.
					if (this.inn == null || this.inn.Length == 0)
					{
						this.inn = text;
					}
				}
				else if (sName.Equals("КПП"))
				{
					if (this.kpp == null || this.kpp.Length == 0)
					{
						this.kpp = text;
					}
				}
				else if (sName.Equals("НаимОрг"))
				{
					if (this.payerName == null || this.payerName.Length == 0)
					{
						this.payerName = text;
					}
				}
			}
			catch (Exception ex)
			{
				java.lang.Exception cause = global::ikvm.runtime.Util.mapException(ex) as java.lang.Exception;
				if (cause == null)
				{
					throw;
				}
				// The stop signal is rethrown with its bare message so parseHeaders recognizes it;
				// other errors get the tag name added.
				if (STOPPED_OK.Equals(cause.getMessage()))
				{
					throw new SAXException(STOPPED_OK);
				}
				StackTraceElement[] stackTrace = cause.getStackTrace();
				throw new SAXException("Ошибка при разборе реквизита (закрытие тэга) " + sName + ": " + cause.getMessage() + " в " + stackTrace[0].toString(), cause);
			}
		}
		
		public virtual string getIdFile()
		{
			return this.idFile;
		}
		
		public virtual Date getFileDate()
		{
			return this.fileDate;
		}
		
		public virtual string getDocTypeInfo()
		{
			return this.docTypeInfo;
		}
		
		public virtual string getTaxcode()
		{
			return this.taxcode;
		}
		
		/// <summary>
		/// Null after a parse that reached the end of the document, STOPPED_OK after an early stop,
		/// otherwise the parser's message.
		/// </summary>
		public virtual string getErrorMsg()
		{
			return this.errorMsg;
		}
		
		public virtual void setFormatVersionAttr(string formatVersionAttr)
		{
			// The root element overwrites this during a parse, so it mostly matters for direct
			// guessSchemaName calls.
			this.formatVersionAttr = formatVersionAttr;
		}
		
		public virtual string getStopTag()
		{
			return this.stopTag;
		}
		
		/// <summary>
		/// parseHeaders resets the stop tag before parsing, so a value set here beforehand is not
		/// used; afterwards getStopTag shows the tag that ended the parse, or NEXTTAG.
		/// </summary>
		public virtual void setStopTag(string stopTag)
		{
			this.stopTag = stopTag;
		}
		
		public virtual string getKnd()
		{
			return this.knd;
		}
		
		public virtual string getCorrNum()
		{
			return this.corrNum;
		}
		
		public virtual string getTaxpayerINN()
		{
			return this.inn;
		}
		
		public virtual string getTaxpayerKPP()
		{
			return this.kpp;
		}
		
		public virtual string getTaxpayerName()
		{
			return this.payerName;
		}
		
		public virtual void setKnd(string knd)
		{
			this.knd = knd;
		}
		
		public virtual string getPeriodCode()
		{
			return this.periodCode;
		}
		
		public virtual void setPeriodCode(string periodCode)
		{
			this.periodCode = periodCode;
		}
		
		public virtual string getPeriodYear()
		{
			return this.periodYear;
		}
		
		public virtual void setPeriodYear(string periodYear)
		{
			this.periodYear = periodYear;
		}
		
		public virtual bool isIgnoreSPPDFErrors()
		{
			return this.ignoreSPPDFErrors;
		}
		
		public virtual void setIgnoreSPPDFErrors(bool ignoreSPPDFErrors)
		{
			this.ignoreSPPDFErrors = ignoreSPPDFErrors;
		}
		
		public virtual string getTypeInfo()
		{
			return this.typeInfo;
		}
		
		public virtual void setTypeInfo(string typeInfo)
		{
			this.typeInfo = typeInfo;
		}
		
		public virtual string getSignerFIO()
		{
			return this.signerFIO;
		}
		
		protected internal string rootElement;
		
		protected internal string defaultSchemaFileName;
		
		protected internal string idFile;
		
		protected internal java.util.Date fileDate;
		
		protected internal string docTypeInfo;
		
		protected internal string knd;
		
		protected internal string typeInfo;
		
		protected internal string formatVersion;
		
		protected internal string formatVersionAttr;
		
		protected internal string taxcode;
		
		protected internal string periodCode;
		
		protected internal string periodYear;
		
		protected internal string corrNum;
		
		protected internal string inn;
		
		protected internal string kpp;
		
		protected internal string payerName;
		
		protected internal string signerFIO;
		
		protected internal string docPredst;
		
		protected internal StringBuilder valueBuilder;
		
		protected internal string stopTag;
		
		protected internal MNSFormatCache formatCache;
		
		/// <summary>
		/// Set only on the 5.x or unversioned path; НДФЛ3 handling calls it without a null check.
		/// </summary>
		internal MNSXML40DocHeader currentDoc;
		
		protected internal bool ignoreSPPDFErrors;
		
		/// <summary>
		/// Not cleared by parseHeaders, so it applies to every later parse until changed.
		/// </summary>
		public bool NDFL2011Mode;
		
		protected internal SAXParser saxParser;
		
		protected internal string errorMsg;
		
		/// <summary>
		/// Message of the exception used to end a parse early; parseHeaders compares errorMsg with
		/// this exact text.
		/// </summary>
		public const string STOPPED_OK = "STOPPED ОК";
	}
}
