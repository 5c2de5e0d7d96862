/*
 * Tests MNSXMLHeaderReader, MNSFormatCache and MNSPeriodHelper on reports built in memory as
 * windows-1251 bytes. The tests cover reading header fields from a file and from bytes, reusing
 * one reader for two reports, failing on an unknown form or malformed XML, the bounds of reporting
 * periods, and finding the form version valid over a date range. ImportDocsTests also uses the xml
 * and version5Report helpers.
 */
using System.IO;
using System.Text;
using com.rennefen.mns.formatchecker;
using com.rennefen.mns.formatchecker.intf;
using com.rennefen.mns.formatchecker.util;
using com.rennefen.mns.xmlchecker;
using Xunit;

namespace Courier.Tests
{
	/// <summary>Reading a report's header (MNSXMLHeaderReader) with the formats from formats.txt.</summary>
	public class MNSXMLHeaderReaderTests
	{
		/// <summary>
		/// The declaration names windows-1251 and the body is encoded with the same code page, so
		/// the parser decodes the Cyrillic names and values correctly.
		/// </summary>
		internal static byte[] xml(string body)
		{
			return Encoding.GetEncoding(1251).GetBytes("<?xml version=\"1.0\" encoding=\"windows-1251\"?>\r\n" + body);
		}

		/// <summary>
		/// A version 5.08 report for period 21 of 2023 with correction number 0. ImportDocsTests
		/// edits the exact texts НомКорр="0" and " ИННЮЛ=\"7701234567\"", so changing them here
		/// breaks those tests.
		/// </summary>
		internal static string version5Report(string knd)
		{
			return "<Файл ИдФайл=\"NO_NDS_7701_7701_7701234567770101001_20230420_1\" ВерсФорм=\"5.08\">\r\n" +
				"<Документ КНД=\"" + knd + "\" ДатаДок=\"20.04.2023\" Период=\"21\" ОтчетГод=\"2023\" НомКорр=\"0\" КодНО=\"7701\">\r\n" +
				"<СвНП><НПЮЛ НаимОрг=\"ООО &quot;Ромашка&quot;\" ИННЮЛ=\"7701234567\" КПП=\"770101001\"/></СвНП>\r\n" +
				"<Подписант ПрПодп=\"1\"><ФИО Фамилия=\"Иванов\" Имя=\"Иван\" Отчество=\"Иванович\"/></Подписант>\r\n" +
				"<НДС/></Документ></Файл>";
		}

		private static java.util.Date day(string ddMMyyyy)
		{
			return new java.text.SimpleDateFormat("dd.MM.yyyy").parse(ddMMyyyy);
		}

		[Fact]
		public void readsVersion5ReportFromFile()
		{
			string path = Path.GetTempFileName();
			try
			{
				File.WriteAllBytes(path, xml(version5Report("1151001")));
				var reader = new MNSXMLHeaderReader(new MNSFormatCache());
				// The reader's error text is used as the assertion message, so a failure shows why
				// parsing failed.
				Assert.True(reader.parseHeaders(new java.io.File(path)), reader.getErrorMsg());
				Assert.Equal("1151001", reader.getKnd());
				Assert.Equal("7701234567", reader.getTaxpayerINN());
				Assert.Equal("770101001", reader.getTaxpayerKPP());
				// The parser turns &quot; into plain quotes.
				Assert.Equal("ООО \"Ромашка\"", reader.getTaxpayerName());
				Assert.Equal("21", reader.getPeriodCode());
				Assert.Equal("2023", reader.getPeriodYear());
				Assert.Equal("0", reader.getCorrNum());
				Assert.Equal("7701", reader.getTaxcode());
				// The signer's surname, first name and patronymic are joined with commas and no
				// spaces.
				Assert.Equal("Иванов,Иван,Иванович", reader.getSignerFIO());
				Assert.Equal("NO_NDS_5_08.xsd", reader.getDefaultSchemaFileName());
				Assert.Equal("5.08", reader.getFormatVersion());
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void aReaderReadsEachReportAnew()
		{
			var reader = new MNSXMLHeaderReader(new MNSFormatCache());
			// The second report has no INN and no НомКорр, so the checks below prove that fields
			// from the first report are not carried over: a missing INN gives null, while a
			// missing correction number gives an empty string.
			Assert.True(reader.parseHeaders(xml(version5Report("1151001"))), reader.getErrorMsg());
			// A payer without an INN, signed by the payer himself.
			Assert.True(reader.parseHeaders(xml("<Файл ВерсФорм=\"5.07\"><Документ КНД=\"1151001\" Период=\"24\" ОтчетГод=\"2021\">" +
				"<СвНП><НПФЛ><ФИОФЛ Фамилия=\"Петров\" Имя=\"Пётр\"/></НПФЛ></СвНП><Подписант ДокПредст=\"1\"/><НДС/></Документ></Файл>")), reader.getErrorMsg());
			// For a person (НПФЛ) the name is built from the surname and first name, separated by
			// a space.
			Assert.Equal("Петров Пётр", reader.getTaxpayerName());
			Assert.Null(reader.getTaxpayerINN());
			Assert.Equal("24", reader.getPeriodCode());
			Assert.Equal("", reader.getCorrNum());
			Assert.Equal("NO_NDS_5_07.xsd", reader.getDefaultSchemaFileName());
		}

		[Fact]
		public void failsWithoutSchemaOrOnMalformedXml()
		{
			var reader = new MNSXMLHeaderReader(new MNSFormatCache());
			// KND 1152017 has no form for period 21 of 2023; the error names that period as
			// 01.01.2023 to 31.03.2023.
			Assert.False(reader.parseHeaders(xml(version5Report("1152017"))));
			// The reader wraps what guessSchemaName throws with the name of the element.
			Assert.StartsWith("Ошибка при разборе реквизита (открытие тэга) Документ: Не удалось найти схему для документа КНД 1152017 и периодом отчетности с 01.01.2023 по 31.03.2023", reader.getErrorMsg());

			reader = new MNSXMLHeaderReader(new MNSFormatCache());
			Assert.False(reader.parseHeaders(xml("<Файл ВерсФорм=\"5.08\"><Документ КНД=1151001></Документ></Файл>")));
			Assert.False(string.IsNullOrEmpty(reader.getErrorMsg()));
			// A malformed document must fail with a real error text, not with the STOPPED_OK
			// value.
			Assert.NotEqual(MNSXMLHeaderReader.STOPPED_OK, reader.getErrorMsg());
		}

		/// <summary>
		/// In these cases type reads as a length in months: (2,3) is the second quarter, April to
		/// June; (1,6) is the first half-year; (1,12) is the whole year.
		/// </summary>
		[Theory]
		[InlineData(2, 3, "01.04.2023", "30.06.2023")]
		[InlineData(1, 6, "01.01.2023", "30.06.2023")]
		[InlineData(1, 12, "01.01.2023", "31.12.2023")]
		public void periodBounds(int num, int type, string start, string end)
		{
			var format = new java.text.SimpleDateFormat("dd.MM.yyyy");
			Assert.Equal(start, format.format(MNSPeriodHelper.getPeriodStart(num, type, 2023)));
			Assert.Equal(end, format.format(MNSPeriodHelper.getPeriodEnd(num, type, 2023)));
		}

		[Theory]
		[InlineData("01.07.2021", "30.09.2021", "5.07")]
		[InlineData("01.01.2023", "31.03.2023", "5.08")]
		[InlineData("01.10.2021", "31.03.2022", null)]
		public void findsFormatValidOverWholePeriod(string start, string end, string version)
		{
			// A format is found only if it is valid over the whole range: October 2021 to March
			// 2022 matches none, while a quarter inside the range of 5.07 or 5.08 matches exactly
			// one.
			java.util.List list = new MNSFormatCache().findSuitableFormatVersionForPeriod("1151001", day(start), day(end));
			Assert.Equal(version == null ? 0 : 1, list.size());
			if (version != null)
			{
				Assert.Equal(version, ((IMNSDocSchema)list.get(0)).getVersion());
			}
		}

		[Theory]
		[InlineData("4.02", "NO_NDS_4_02.xsd")]
		[InlineData("4.10", null)]
		public void version4TakesSchemaOfItsVersion(string version, string schema)
		{
			var reader = new MNSXMLHeaderReader(new MNSFormatCache());
			// This version 4 report has no period fields, so the schema is picked by ВерсФорм
			// alone: 4.02 has one, 4.10 does not.
			bool ok = reader.parseHeaders(xml("<Файл ИдФайл=\"1\" ВерсФорм=\"" + version + "\"><Документ КНД=\"1151001\" ВидДок=\"1\">" +
				"<ОписПерСвед/><Подписант/></Документ></Файл>"));
			Assert.Equal(schema != null, ok);
			if (ok)
			{
				Assert.Equal(schema, reader.getDefaultSchemaFileName());
			}
			else
			{
				// For a missing version, the error names both the KND and the version.
				Assert.Contains("КНД 1151001 версии " + version, reader.getErrorMsg());
			}
		}
	}
}
