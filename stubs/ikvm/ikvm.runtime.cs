// Stand-in for the IKVM runtime (IKVM is not served here), written from its callers.
namespace ikvm.runtime
{
	public static class Util
	{
		/// <summary>The stand-in's Java exceptions are .NET exceptions already, so each is returned as it is.</summary>
		public static global::System.Exception mapException(global::System.Exception x) { return x; }
	}
}
