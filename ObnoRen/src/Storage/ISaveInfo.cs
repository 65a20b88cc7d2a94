/*
 * The saved settings every game shares: music, sound effects and vibration strength.
 */
namespace ObnoRen.Storage
{
    public interface ISaveInfo
    {
        bool Music { get; set; }
        bool SoundEffects { get; set; }
        float Vibration { get; set; }
    }
}
