// Stand-in for the IKVM runtime (IKVM is not served here), written from its callers:
// only the java.io members that MNSXMLHeaderReader and the stand-in SAX parser use.
namespace java.io
{
	using Stream = global::System.IO.Stream;

	public class File
	{
		internal readonly string path;

		public File(string path) { this.path = path; }
	}

	/// <summary>Wraps a .NET stream, which the SAX parser stand-in reads.</summary>
	public abstract class InputStream
	{
		internal readonly Stream stream;

		internal InputStream(Stream stream) { this.stream = stream; }

		public virtual void close() { this.stream.Dispose(); }
	}

	public class FileInputStream : InputStream
	{
		public FileInputStream(File file) : base(global::System.IO.File.OpenRead(file.path)) { }
	}

	public class ByteArrayInputStream : InputStream
	{
		public ByteArrayInputStream(byte[] buf) : base(new global::System.IO.MemoryStream(buf, false)) { }
	}

	/// <summary>System.out and System.err: writes to the console's output or error stream.</summary>
	public class PrintStream
	{
		private readonly bool err;

		internal PrintStream(bool err) { this.err = err; }

		public virtual void println(string s)
		{
			(this.err ? global::System.Console.Error : global::System.Console.Out).WriteLine(s);
		}
	}
}
