/*
 * DOS interrupt and function numbers, plus the access, attribute and seek-origin values used with
 * them.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum FileCons
  {
    /// <summary>
    /// These are written in decimal: 33 is 0x21, 61 is 0x3D and 66 is 0x42.
    /// </summary>
    DOS_INTERRUPT = 33,
    DOS_OPEN_FILE = 61,
    DOS_CREATE_FILE = 60,
    DOS_READ_FILE = 63,
    DOS_WRITE_FILE = 64,
    DOS_DELETE_FILE = 65,
    DOS_CLOSE_FILE = 62,
    DOS_MOVE_FILE = 66,
    READ_AND_WRITE = 2,
    NO_ATTRIBUTE = 0,
    MOVE_FROM_CURRENT_LOCATION = 1
  }
}
