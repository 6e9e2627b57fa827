namespace Valrozo.CYREZA.Imaging.CXWia
{
	/// <summary>
	/// This enumeration determines the intent of the scanner's 
	/// image. Select color, grayscale, or a combination of black 
	/// and white.
	/// </summary>
	public enum ScannerImageIntents
	{    
		/// <summary>
		/// Unspecified is 0, and Color and Grayscale are 1 and 2.
		/// </summary>
		Unspecified,
		/// <summary>
		/// Color scanning
		/// </summary>
		Color,
		/// <summary>
		/// Grayscale scanning
		/// </summary>
		Grayscale,
		/// <summary>
		/// Scanning in black and white.
		/// </summary>
		Text = 4
	}
}
