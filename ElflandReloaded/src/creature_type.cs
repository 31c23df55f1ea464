namespace ElflandReloaded
{
    /// <summary>
    /// A creature record. The constructor always allocates 16 stats and 8 flags, so those arrays
    /// are never null after construction.
    /// </summary>
    public class creature_type
    {
        public short shape_number;
        public short[] stats;               //holds creature's stats
        public bool[] flags;                //holds the creature's flags
        public sbyte kind;                   //what kind of creature this is
        public sbyte direction;              //what direction the creature is facing
        public creature_type()
        {
            stats = new short[(int)Max.MAXIMUM_STATS];
            flags = new bool[(int)Max.MAXIMUM_FLAGS];
        }
    }
}
