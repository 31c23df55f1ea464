/*
 * Upper limits on the number of terrain pieces, creatures, sounds, music, instruments, stats and
 * flags, plus the instrument length.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum Max
  {
    MAXIMUM_TERRAIN = 256,
    MAXIMUM_CREATURE = 256,
    MAXIMUM_SOUNDS = 256,
    MAXIMUM_MUSIC = 64,
    MAXIMUM_INSTRUMENTS = 16,
    MAXIMUM_STATS = 16,
    /// <summary>
    /// Eight flag slots, enough for the six Flag values.
    /// </summary>
    MAXIMUM_FLAGS = 8,

    INSTRUMENT_LENGTH = 16
  }
}
