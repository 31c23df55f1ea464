/*
 * Numbers for driving EGA/VGA hardware: BIOS interrupt and function codes, port numbers, register
 * indices, write modes, the 16-colour palette order and screen memory sizes.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum EgaCons
  {
    VGA_CHECK = 26,
    EGA_CHECK = 18,
    EGA_INFO = 16,
    /// <summary>
    /// Interrupt and port numbers are written in decimal; 16 is 0x10.
    /// </summary>
    BIOS_INTERRUPT = 16,

    BIOS_GET_MODE = 15,
    BIOS_SET_MODE = 0,
    BIOS_EGA_MODE = 13,
    BIOS_SET_PAGE = 5,

    COLOR_MONITOR = 986,

    /// <summary>
    /// 974 is 0x3CE, 964 is 0x3C4, 980 is 0x3D4 and 960 is 0x3C0.
    /// </summary>
    EGA_GRAPHICS_REGISTER = 974,
    EGA_SEQUENCER_REGISTER = 964,
    EGA_CRT_REGISTER = 980,
    EGA_ATTRIBUTE_REGISTER = 960,

    EGA_START_ADDRESS_HIGH_REGISTER = 12,
    EGA_START_ADDRESS_LOW_REGISTER = 13,
    EGA_OVERSCAN_REGISTER = 49,
    EGA_HORIZONTAL_PEL_PAN_REGISTER = 51,
    EGA_OFFSET_REGISTER = 19,

    EGA_MODE_REGISTER = 5,
    EGA_DATA_ROTATE_REGISTER = 3,
    EGA_MAP_MASK_REGISTER = 2,
    EGA_READ_PLANE_REGISTER = 4,
    EGA_BIT_MASK_REGISTER = 8,

    EGA_WRITE_PLANE = 0,
    EGA_WRITE_LATCH = 1,

    /// <summary>
    /// The write modes go up in steps of 8 (0, 8, 16, 24), so they fill bits 3 and 4 of the value.
    /// </summary>
    EGA_WRITE_NORMAL = 0,
    EGA_WRITE_AND = 8,
    EGA_WRITE_OR = 16,
    EGA_WRITE_XOR = 24,

    /// <summary>
    /// The colour indices run from 0 to 15.
    /// </summary>
    BLACK = 0,
    BLUE,
    GREEN,
    CYAN,
    RED,
    MAGENTA,
    BROWN,
    LIGHT_GRAY,

    DARK_GRAY,
    LIGHT_BLUE,
    LIGHT_GREEN,
    LIGHT_CYAN,
    LIGHT_RED,
    LIGHT_MAGENTA,
    YELLOW,
    WHITE,
    /// <summary>
    /// SHADOW is the same value as WHITE, which is 15.
    /// </summary>
    SHADOW = WHITE,

    NUMBER_OF_COLORS = 16,

    EGA_MEMORY = 40960,
    EGA_DEFAULT_OFFSET_BYTES = 20,
    EGA_DEFAULT_LINES = 200,
    MAXIMUM_POSSIBLE_ARRAY_SIZE = 60000,

    /// <summary>
    /// 23 times 16 equals MapCons.PLAY_WIDTH (368), and EGA_START_LINES equals MapCons.PLAY_LENGTH.
    /// </summary>
    EGA_START_OFFSET_BYTES = 23,
    EGA_START_LINES = 256
  }
}
