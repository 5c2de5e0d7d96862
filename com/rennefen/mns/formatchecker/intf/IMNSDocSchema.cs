namespace com.rennefen.mns.formatchecker.intf
{
	/// <summary>One format (version) of a tax report form and its XSD schema.</summary>
	public interface IMNSDocSchema
	{
		string getVersion();

		string getXsdSchemaName();
	}
}
