/*
 * Mouse shape size, error value, interrupt number and driver function numbers. 51 is 0x33, and
 * SET_PAGE 29 is 0x1D.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum MouseCons
  {
    MOUSE_SHAPE_SIZE = 64,
    MOUSE_ERROR = -1,
    MOUSE_INTERRUPT = 51,
    /// <summary>
    /// Functions 0 to 4 are numbered in order.
    /// </summary>
    MOUSE_INIT = 0,
    MOUSE_SHOW,
    MOUSE_HIDE,
    MOUSE_READ,
    MOUSE_SET_XY,
    MOUSE_SET_PAGE = 29,
    MOUSE_SET_CURSOR = 9
  }
}
