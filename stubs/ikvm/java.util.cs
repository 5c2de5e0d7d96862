// Stand-in for the IKVM runtime (IKVM is not served here), written from its callers:
// only the java.util members that MNSXMLHeaderReader and the format checker use.
// Dates are .NET's own DateTime.
namespace java.util
{
	using DateTime = global::System.DateTime;

	public class Date
	{
		internal readonly DateTime value;

		/// <summary>Not in Java: the stand-in's way to make a date from .NET's own.</summary>
		public Date(DateTime value) { this.value = value; }

		public virtual int compareTo(Date other) { return this.value.CompareTo(other.value); }
	}

	public abstract class Calendar
	{
		public const int YEAR = 1;

		internal DateTime value;

		/// <summary>Only the YEAR field is kept up.</summary>
		public virtual void add(int field, int amount)
		{
			if (field != YEAR)
			{
				throw new global::System.ArgumentException("field " + field);
			}
			this.value = this.value.AddYears(amount);
		}

		public virtual int get(int field)
		{
			if (field != YEAR)
			{
				throw new global::System.ArgumentException("field " + field);
			}
			return this.value.Year;
		}
	}

	public class GregorianCalendar : Calendar
	{
		public GregorianCalendar() { this.value = DateTime.Now; }
	}

	public interface List
	{
		int size();

		object get(int index);
	}

	public class ArrayList : List
	{
		private readonly global::System.Collections.Generic.List<object> items = new global::System.Collections.Generic.List<object>();

		public virtual bool add(object item)
		{
			this.items.Add(item);
			return true;
		}

		public virtual int size() { return this.items.Count; }

		public virtual object get(int index) { return this.items[index]; }
	}
}
