/*
 * Joystick port, interrupt and direction numbers, plus a direction bit mask. 513 is port 0x201,
 * and the directions 0 to 7 match Cons.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum JoystickCons
  {
    JOYSTICK_PORT = 513,
    JOYSTICK_DOS_INTERRUPT = 21,
    JOYSTICK_INTERRUPT = 132,
    JOYSTICK_NO_DIRECTION = -1,
    JOYSTICK_UP = 0,
    JOYSTICK_UP_RIGHT = 1,
    JOYSTICK_RIGHT = 2,
    JOYSTICK_DOWN_RIGHT = 3,
    JOYSTICK_DOWN = 4,
    JOYSTICK_DOWN_LEFT = 5,
    JOYSTICK_LEFT = 6,
    JOYSTICK_UP_LEFT = 7,
    JOYSTICK_DELAY = 50,
    CALIBRATION = 50
  }

  /// <summary>
  /// The bit mask joystick_object.read builds: 1 left, 2 right, 4 up, 8 down.
  /// </summary>
  public enum elf_directions
  {
    WEST = 1,
    EAST = 2,
    NORTH = 4,
    /// <summary>
    /// Diagonals are sums of two bits: NORTHWEST 5 is NORTH 4 plus WEST 1, and SOUTHEAST 10 is
    /// SOUTH 8 plus EAST 2.
    /// </summary>
    NORTHWEST = 5,
    NORTHEAST = 6,
    SOUTH = 8,
    SOUTHWEST = 9,
    SOUTHEAST = 10
  }
}
