namespace Valrozo.CYREZA.Ctls.Table.UI
{
	/// <summary>
	/// Defines behaviour in case of resizing a table-column within the header line.
	/// </summary>
	public enum ColResizeMode
	{
		/// <summary>
		/// ResizeNext is the default resize mode.
		/// </summary>
		ResizeNext,
		ResizeOthersOff
	}
}
