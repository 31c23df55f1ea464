/*
 * Ways the player can arrive on a map, the player's offset and size, map and save-game counts, map
 * edge directions and name lengths.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                     Main Section
  //==========================================================================================
  public enum MapChangeCons
  {
    PLAYER_AT_XY,
    PLAYER_AT_BOUNDARY,
    PLAYER_AT_MAP_START,
    PLAYER_ALREADY_THERE,
    PLAYER_CHEAT_TELEPORT,

    /// <summary>
    /// These are derived from MapCons.TERRAIN_SHAPE_SIZE 16: DELTA_Y is -8, X_SIZE is 16 and Y_SIZE
    /// is 16 + 8 = 24. They change if the tile size changes.
    /// </summary>
    PLAYER_DELTA_X = 0,
    PLAYER_DELTA_Y = -(int)MapCons.TERRAIN_SHAPE_SIZE / 2,
    PLAYER_X_SIZE = (int)MapCons.TERRAIN_SHAPE_SIZE,
    PLAYER_Y_SIZE = (int)MapCons.TERRAIN_SHAPE_SIZE + (int)MapCons.TERRAIN_SHAPE_SIZE / 2,

    NUMBER_MAPS = 11,
    NUMBER_SAVE_GAMES = 8,
    SAVE_GAME_LENGTH = 30,

    /// <summary>
    /// Edges are numbered clockwise from MAP_UP 0 to MAP_LEFT 3.
    /// </summary>
    MAP_UP = 0,
    MAP_RIGHT,
    MAP_DOWN,
    MAP_LEFT,

    MAP_NAME_LENGTH = 8,
    EXTENSION_LENGTH = 4,
  }
}
