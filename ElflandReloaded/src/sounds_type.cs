namespace ElflandReloaded
{
    /// <summary>
    /// A sound clip. size is a short, so it tops out at 32767 bytes.
    /// </summary>
    public class sounds_type
    {
        public short size;                  //size of sound in bytes
        public byte[] voice;                //actual sound data
    }
}
