/*
 * Gives names to negative int error codes; casting a matching int to CXWiaError yields the named
 * member, while any other int casts to an unnamed value.
 */
namespace Valrozo.CYREZA.Imaging.CXWia
{
	public enum CXWiaError
	{
		/// <summary>
		/// -2147483647 - 1 is -2147483648, int.MinValue; the next three members follow at
		/// -2147483647, -2147483646 and -2147483645.
		/// </summary>
		Undefined = -2147483647 -1,

    DeviceNotFound = -2147483647,
		OutOfMemory = -2147483647 +1,
		DiffResNotSupported = -2147483647 +2,
		LibraryNotInstalled = -2147221164,
		DirectoryNotFound = -2147024893,
		AccessDenied = -2147024891,
		OutputFileExists = -2147024816,
		StorageFull = -2147024784,
    GeneralError = -2145320959,
		PaperJam = -2145320958,
		PaperEmpty = -2145320957,
		PaperProblem = -2145320956,
		Offline = -2145320955,
		DeviceBusy = -2145320954,
		WarmingUp = -2145320953,
		UserIntervention = -2145320952,
		ItemDeleted = -2145320951,
		DeviceCommunication = -2145320950,
		InvalidCommand = -2145320949,
		IncorrectHWSetting = -2145320948,
		DeviceLocked = -2145320947,
		DriverExeption = -2145320946,
		InvalidDriverResponse = -2145320945,
		NoDeviceAvailable = -2145320939,
		CoverOpen = -2145320938,
		LampOff = -2145320937,
		MultiFeed = -2145320928,
		MaxPrnEndorserCounter = -2145320927,
		OperationCancelled = -2145320860,
	}
}
