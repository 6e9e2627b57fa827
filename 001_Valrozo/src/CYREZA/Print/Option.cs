namespace Valrozo.CYREZA.Print
{
	/// <summary>
	/// Immediate is the default print option.
	/// </summary>
	public enum Option
	{
		Immediate,
		SetUp,
		Preview
	}
}
