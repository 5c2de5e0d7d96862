namespace MelveLin.network.mime
{
    /// <summary>Class implementing lexical grammar according to RFC5234 for MIME.</summary>
    public sealed partial class ABNF
    {
        /// <summary>Construct the class.</summary>
        public ABNF() {
        }
    } // class ABNF
} // namespace MelveLin.network.mime
