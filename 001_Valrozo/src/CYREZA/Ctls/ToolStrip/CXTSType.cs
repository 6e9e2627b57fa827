namespace Valrozo.CYREZA.Ctls.ToolStrip
{
	/// <summary>
	/// Defines all ToolStrip (CXToolStrip) types currently known.
	/// </summary>
	public enum CXTSType
	{
		/// <summary>
		/// Undefined type
		/// </summary>
		Undef,		
		/// <summary>
		/// Main menu type
		/// </summary>
		MainMenu,		
		/// <summary>
		/// Dropdown menu type
		/// </summary>
		DropDownMenu,		
		/// <summary>
		/// Toolbar type
		/// </summary>
		Toolbar
	}
}
