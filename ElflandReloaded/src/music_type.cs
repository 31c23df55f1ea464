namespace ElflandReloaded
{
    /// <summary>
    /// A music track. size is a short, so it tops out at 32767 bytes.
    /// </summary>
    public class music_type
    {
        public short size;                  //music length in bytes
        public byte[] voice;                //music data to be played
    }
}
