/*
 * Reports the sound devices that WMI lists under Win32_SoundDevice, keyed by DeviceID with the
 * product name as value, derives from that whether any sound card exists, and returns the quality
 * options offered by the MCI audio recorder.
 */
namespace Valrozo.CYREZA.WinAPI.MMedia
{
    using System.Management;
    using System.Collections;

    public sealed class CXMediaUtil
    {
        private CXMediaUtil() {}

        public static bool HasSoundcard()
        {
            Hashtable lCards = CXMediaUtil.GetSoundcards();
            return lCards.Count > 0;
        }

        ///<summary>
        /// Returns Hashtable; key is DeviceID, value is card-name.
        ///</summary>
        public static Hashtable GetSoundcards()
        {
            Hashtable lReturn = new Hashtable();
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_SoundDevice");
            ManagementObjectCollection dev = query.Get();
            foreach(ManagementBaseObject devs in dev) 
            {
                // Hashtable.Add throws on a repeated or null DeviceID, so each device must report
                // a distinct one.
                lReturn.Add(devs["DeviceID"], devs["ProductName"]);
            }
            query.Dispose();
            return lReturn;
        }

        public static string[] GetAudioQualityOptions()
        {
            string[] lReturn = null;
            ICXAudioRecorder lRecorder = new CXMCIAudioRecorder();
            if(lRecorder != null)
            {
                lReturn = lRecorder.GetQualityOptions();
            }
            return lReturn;
        }
    }
}
