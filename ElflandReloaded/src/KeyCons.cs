/*
 * Key codes for input handling, plus the printable character range of the font.
 */
using Microsoft.Xna.Framework.Input;

namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum KeyCons
  {
    /// <summary>
    /// Each key value equals the matching XNA Keys member; for example, ENTER_KEY 13 is Keys.Enter
    /// and LEFT_SHIFT_KEY 160 is Keys.LeftShift.
    /// </summary>
    MAX_KEYS = 128,
    DEL_KEY = 46,
    ENTER_KEY = 13,
    LEFT_ARROW = 37,
    RIGHT_ARROW = 39,
    UP_ARROW = 38,
    DOWN_ARROW = 40,
    TAB_KEY = 9,
    ESC_KEY = 27,
    LEFT_SHIFT_KEY = 160,
    LEFT_CTRL_KEY = 162,
    LEFT_ALT_KEY = 164,
    RIGHT_SHIFT_KEY = 161,
    RIGHT_CTRL_KEY = 163,
    RIGHT_ALT_KEY = 165,
    ONE_KEY = 49,
    A_KEY = 65,
    E_KEY = 69,
    L_KEY = 76,
    F_KEY = 70,
    Z_KEY = 90,
    SPACE_BAR_KEY = 32,
    BACKSPACE_KEY = 8,
  }

  /// <summary>
  /// The printable range of the 8-pixel font: FONT_SIZE (96) characters from space to DEL.
  /// </summary>
  public enum Characters
  {
    PRINT_START = 32,
    PRINT_DEL = 127
  }
}
