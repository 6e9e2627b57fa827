/*
 * MB_ICONEXCLAMATION (0x30) equals MB_ICONHAND OR MB_ICONQUESTION, so these values are distinct
 * codes, not combinable bits.
 */
namespace Valrozo.CYREZA.WinAPI
{
    public enum BeepType 
    {
        MB_SIMPLE_BEEP = 0x00000001,
        MB_ICONHAND = 0x00000010,
        MB_ICONQUESTION = 0x00000020,        
        MB_ICONEXCLAMATION = 0x00000030,                
        MB_ICONASTERISK = 0x00000040
    }
}
