namespace Valrozo.CYREZA.Imaging.CXWia
{
	/// <summary>
	/// Bmp is the default image type.
	/// </summary>
	public enum ScannerImageTypes
	{
		/// <summary>
		/// Bmp image type.
		/// </summary>
		Bmp,
		/// <summary>
		/// Jpeg image type.
		/// </summary>
		Jpeg,
		/// <summary>
		/// Png image type.
		/// </summary>
		Png,                    
		/// <summary>
		/// Tif image type.
		/// </summary>
		Tiff
	}
}
