/*
 * Twelve media commands covering playback, recording, positioning, compression and saving.
 */
namespace Valrozo.Ctls.MediaDevice
{
	public enum CmdType
	{
		Start,
		Stop,
		Pause,
		RecordNew,
		RecordOverwrite,
		RecordInsert,
		Loop,
		ToStart,
		ToEnd,
		Compress,
		Decompress,
		SaveDirty,
	}
}
