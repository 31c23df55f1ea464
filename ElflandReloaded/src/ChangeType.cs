/*
 * Named integer codes for change kinds, tree-trunk and hill pieces, end pieces and eight
 * directions. The first run goes from NORMAL 0 to TRUNK_TOP 16, and the later groups restart the
 * count, so many names share a number.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum ChangeType
  {
    NORMAL,
    HORIZONTAL_ENDS,
    VERTICAL_DOWN_END,
    TREE_TRUNK,
    TREE_LEAVES,
    ONE_REPLACE_BOUNDARY,
    HILL_SIDE_SET,
    HILL_SET,
    WATER_SET,
    BOUNDARY_SET,
    SPIKE_SET,
    OBJECT_SET,
    TRUNK_START_SIDE_LEFT,
    TRUNK_START_SIDE_RIGHT,
    TRUNK_SIDE_LEFT,
    TRUNK_SIDE_RIGHT,
    TRUNK_TOP,
    /// <summary>
    /// TRUNK_GRASS_LEFT is 10 and TRUNK_GRASS_RIGHT is 11. The run starting at TRUNK_GRASS counts 1
    /// to 9 again, so TRUNK_GRASS equals HORIZONTAL_ENDS, and the two can't be case labels in one
    /// switch.
    /// </summary>
    TRUNK_GRASS_LEFT = SPIKE_SET,
    TRUNK_GRASS_RIGHT = OBJECT_SET,
    TRUNK_GRASS = 1,
    TRUNK_SKY_LEFT,
    TRUNK_SKY_RIGHT,
    TRUNK_LEAVES_LEFT,
    TRUNK_LEAVES_RIGHT,
    TRUNK_START_LEAVES_LEFT,
    TRUNK_START_LEAVES_RIGHT,
    TRUNK_BRANCH_LEFT,
    TRUNK_BRANCH_RIGHT,
    HILL_LEFT_OPEN = BOUNDARY_SET,
    HILL_RIGHT_OPEN = SPIKE_SET,
    LEFT_END = 1,
    RIGHT_END,
    /// <summary>
    /// Directions here run clockwise from UP 1 to UP_LEFT 8, one higher than the 0-based directions
    /// in Cons.
    /// </summary>
    UP = 1,
    UP_RIGHT,
    RIGHT,
    DOWN_RIGHT,
    DOWN,
    DOWN_LEFT,
    LEFT,
    UP_LEFT
  }
}
