namespace com.rennefen.mns.formatchecker.util
{
	using global::java.util;
	using DateTime = global::System.DateTime;

	/// <summary>
	/// The days of a report period given as its index (num) among the periods of its length
	/// (type, in months) in the year. A num or type that does not fit the year means the year.
	/// </summary>
	public class MNSPeriodHelper
	{
		public static Date getPeriodStart(int num, int type, int year)
		{
			return new Date(MNSPeriodHelper.firstDay(num, type, year));
		}

		public static Date getPeriodEnd(int num, int type, int year)
		{
			return new Date(MNSPeriodHelper.firstDay(num, type, year).AddMonths(MNSPeriodHelper.fits(num, type) ? type : 12).AddDays(-1));
		}

		private static DateTime firstDay(int num, int type, int year)
		{
			return new DateTime(year, 1, 1).AddMonths(MNSPeriodHelper.fits(num, type) ? (num - 1) * type : 0);
		}

		private static bool fits(int num, int type)
		{
			return num >= 1 && type >= 1 && num * type <= 12;
		}
	}
}
