namespace Valrozo.CYREZA.Imaging.CXWia
{
	/// <summary>
	/// Values written to the pages property (WIA_DPS_PAGES): 0 asks the feeder for all pages.
	/// </summary>
	internal enum CYREZA_PAGE_SELECTS
	{
		CYREZA_PAGE_SELECT_FEEDER = 0,
		CYREZA_PAGE_SELECT_DUPLEX = 0,
	}
}
