// Stand-in for the IKVM runtime (IKVM is not served here), written from its callers:
// SimpleDateFormat with .NET's own DateTime; the pattern the callers use, dd.MM.yyyy,
// means the same to .NET, so the pattern is passed on as it is (invariant culture).
namespace java.text
{
	using java.util;
	using CultureInfo = global::System.Globalization.CultureInfo;

	public class SimpleDateFormat
	{
		private readonly string pattern;

		public SimpleDateFormat(string pattern) { this.pattern = pattern; }

		public virtual string format(Date date) { return date.value.ToString(this.pattern, CultureInfo.InvariantCulture); }

		public virtual Date parse(string text)
		{
			return new Date(global::System.DateTime.ParseExact(text, this.pattern, CultureInfo.InvariantCulture));
		}
	}
}
