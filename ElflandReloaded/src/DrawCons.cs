/*
 * Constants for the info display: life and cheat shape numbers, line spacing, object-count limits
 * and text colours.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum DrawCons
  {
    /// <summary>
    /// Shape numbers 10 to 16 follow in order, all below INFO_SHAPE_NUMBER (17).
    /// </summary>
    FULL_LIFE = 10,
    HALF_LIFE,
    NO_LIFE,
    HALF_FULL_LIFE,
    HALF_NO_LIFE,
    CHEAT_SHAPE,
    LIFE_SHAPE,

    INFO_START_Y = 2,
    INFO_SPACING = 40,
    INFO_OBJECT_NUMBER_SPACING = 32,
    INFO_OBJECT_SPACING = 16,

    NO_MAX = -1,
    MAX_OBJECT = 99,

    /// <summary>
    /// These colours match EgaCons: 7 is LIGHT_GRAY, 10 is LIGHT_GREEN and 14 is YELLOW.
    /// </summary>
    INFO_TEXT_COLOR = 7,
    INFO_SCORE_COLOR = 10,
    INFO_LIFE_COLOR = 10,
    INFO_CHEAT_COLOR = 14,

    INFO_SHAPE_NUMBER = 17
  }
}
