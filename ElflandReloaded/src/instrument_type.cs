/*
 * Holds one instrument's data as a raw byte array.
 */
namespace ElflandReloaded
{
    public class instrument_type
    {
        public byte[] data;                 //instrument data
    }
}
