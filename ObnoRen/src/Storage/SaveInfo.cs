/*
 * Stores the saved music, sound-effect and vibration settings as settable properties with a
 * parameterless constructor, so a serializer can create and fill it.
 */
namespace ObnoRen.Storage
{
    // To comply with the storage-device guidelines, this object
    // must be serializable and cannot contain any references to
    // members outside the object itself.
    public class SaveInfo : ISaveInfo
    {
        public bool Music { get; set; }
        public bool SoundEffects { get; set; }
        public float Vibration { get; set; }       
        public SaveInfo() { }
    }
}
