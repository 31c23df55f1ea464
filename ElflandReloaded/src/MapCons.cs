/*
 * Map and play-area dimensions measured in 16-pixel terrain tiles.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum MapCons
  {
    MAX_MAP = 128,
    TERRAIN_SHAPE_SIZE = 16,

    PLAY_MAP_X = 21,
    PLAY_MAP_Y = 14,
    /// <summary>
    /// 368 is 23 tiles, two more than PLAY_MAP_X's 21. 256 is 16 tiles, two more than PLAY_MAP_Y's
    /// 14.
    /// </summary>
    PLAY_WIDTH = 368,
    PLAY_LENGTH = 256,

    START_MAP_X = 32,
    START_MAP_Y = 32,
    MAXIMUM_ARRAY_SIZE = 60000
  }
}
