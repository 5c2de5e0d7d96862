// Stand-in for the IKVM runtime (IKVM is not served here), written from its callers:
// only the java.lang members that MNSXMLHeaderReader and the format checker use.
// Inside this namespace "System" is java.lang.System, so .NET is reached through global::System.
namespace java.lang
{
	public sealed class System
	{
		public static readonly java.io.PrintStream @out = new java.io.PrintStream(false);
		public static readonly java.io.PrintStream err = new java.io.PrintStream(true);
	}

	public class Throwable : global::System.Exception
	{
		public Throwable(string message, global::System.Exception cause) : base(message, cause) { }

		public virtual string getMessage() { return this.Message; }

		/// <summary>The frames that the exception went through, the innermost first, as Java gives them.</summary>
		public virtual StackTraceElement[] getStackTrace()
		{
			var trace = new global::System.Diagnostics.StackTrace(this, true);
			if (trace.FrameCount == 0)
			{
				// When the exception was never thrown, this stub returns the stack of the caller
				// of getStackTrace, unlike Java, which keeps the stack captured when the exception
				// was created.
				trace = new global::System.Diagnostics.StackTrace(1, true);
			}
			var result = new StackTraceElement[trace.FrameCount];
			for (int i = 0; i < result.Length; i++)
			{
				var frame = trace.GetFrame(i);
				var method = frame.GetMethod();
				string file = frame.GetFileName();
				result[i] = new StackTraceElement(method?.DeclaringType?.FullName, method?.Name,
					file == null ? null : global::System.IO.Path.GetFileName(file), frame.GetFileLineNumber());
			}
			return result;
		}

		public static string instancehelper_getMessage(global::System.Exception ex) { return ex.Message; }

		public static string instancehelper_getLocalizedMessage(global::System.Exception ex) { return ex.Message; }

		public static void instancehelper_printStackTrace(global::System.Exception ex) { global::System.Console.Error.WriteLine(ex); }
	}

	public class Exception : Throwable
	{
		public Exception(string message) : base(message, null) { }

		public Exception(string message, global::System.Exception cause) : base(message, cause) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message) { }
	}

	public sealed class StackTraceElement
	{
		private readonly string className, methodName, fileName;
		private readonly int lineNumber;

		internal StackTraceElement(string className, string methodName, string fileName, int lineNumber)
		{
			this.className = className;
			this.methodName = methodName;
			this.fileName = fileName;
			this.lineNumber = lineNumber;
		}

		/// <summary>Class.method(File:line), (File) or (Unknown Source), as in Java.</summary>
		public string toString()
		{
			string where = this.fileName == null ? "Unknown Source" : this.lineNumber > 0 ? this.fileName + ":" + this.lineNumber : this.fileName;
			return this.className + "." + this.methodName + "(" + where + ")";
		}
	}

	public sealed class Integer
	{
		public static int parseInt(string s)
		{
			// Bad or out-of-range text throws FormatException or OverflowException here, where
			// Java throws NumberFormatException.
			return int.Parse(s, global::System.Globalization.NumberStyles.AllowLeadingSign, global::System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public sealed class StringBuilder
	{
		private readonly global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();

		public void setLength(int length) { this.sb.Length = length; }

		public StringBuilder append(char[] chars, int offset, int length)
		{
			this.sb.Append(chars, offset, length);
			return this;
		}

		public string toString() { return this.sb.ToString(); }
	}
}
