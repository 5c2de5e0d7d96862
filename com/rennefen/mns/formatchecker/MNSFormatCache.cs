/*
 * Reads formats.txt once, in the constructor, into a list of MNSDocSchema, then answers two
 * lookups by linear search. One finds the versions of a form that cover a whole period; the other
 * finds a single form version. A date that does not parse makes parse throw, and the constructor
 * fails with it.
 */
namespace com.rennefen.mns.formatchecker
{
	using System.Text;
	using System.Windows.Forms;
	using global::com.rennefen.mns.formatchecker.intf;
	using global::java.text;
	using global::java.util;

	/// <summary>
	/// The formats of tax report forms, from formats.txt beside the program. One line a format:
	/// КНД;version;first valid day;last valid day;XSD file name (days as dd.MM.yyyy).
	/// </summary>
	public class MNSFormatCache
	{
		public MNSFormatCache()
		{
			this.formats = new ArrayList();
			SimpleDateFormat simpleDateFormat = new SimpleDateFormat("dd.MM.yyyy");
			string path = global::System.IO.Path.Combine(Application.StartupPath, "formats.txt");
			foreach (string line in global::System.IO.File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] fields = line.Split(';');
				// A line without exactly five ';'-separated fields, such as an empty line, is
				// ignored. The fields are trimmed, so spaces around ';' do not matter.
				if (fields.Length == 5)
				{
					this.formats.add(new MNSDocSchema(fields[0].Trim(), fields[1].Trim(), simpleDateFormat.parse(fields[2].Trim()), simpleDateFormat.parse(fields[3].Trim()), fields[4].Trim()));
				}
			}
		}

		/// <summary>The formats of this КНД that are valid on every day from start to end.</summary>
		public virtual List findSuitableFormatVersionForPeriod(string knd, Date start, Date end)
		{
			ArrayList result = new ArrayList();
			for (int i = 0; i < this.formats.size(); i++)
			{
				MNSDocSchema schema = (MNSDocSchema)this.formats.get(i);
				// A format valid from 01.01.2020 to 31.12.2021 suits a period from 01.04.2021 to
				// 30.06.2021, but not one from 01.10.2021 to 31.03.2022, because its validTo is
				// before that end. The result keeps file order and is empty when nothing matches.
				if (schema.knd.Equals(knd) && schema.validFrom.compareTo(start) <= 0 && schema.validTo.compareTo(end) >= 0)
				{
					result.add(schema);
				}
			}
			return result;
		}

		public virtual IMNSDocSchema getSchema(string knd, string version)
		{
			for (int i = 0; i < this.formats.size(); i++)
			{
				MNSDocSchema schema = (MNSDocSchema)this.formats.get(i);
				// If several lines repeat a КНД and version, the first in file order wins.
				if (schema.knd.Equals(knd) && schema.version.Equals(version))
				{
					return schema;
				}
			}
			// An unknown КНД or version throws instead of returning null.
			throw new global::java.lang.Exception("Не найден формат документа КНД " + knd + " версии " + version);
		}

		protected internal ArrayList formats;
	}

	public class MNSDocSchema : IMNSDocSchema
	{
		public MNSDocSchema(string knd, string version, Date validFrom, Date validTo, string xsdSchemaName)
		{
			this.knd = knd;
			this.version = version;
			this.validFrom = validFrom;
			this.validTo = validTo;
			this.xsdSchemaName = xsdSchemaName;
		}

		public virtual string getVersion()
		{
			return this.version;
		}

		public virtual string getXsdSchemaName()
		{
			return this.xsdSchemaName;
		}

		protected internal string knd;

		protected internal string version;

		protected internal Date validFrom;

		protected internal Date validTo;

		protected internal string xsdSchemaName;
	}
}
