/*
 * Menu limits: up to 25 strings of length 16. NO_STRING (-1) lies outside the index range 0 to 24.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum MenuCons
  {
    MAXIMUM_NUMBER_STRINGS = 25,
    MENU_STRING_LENGTH = 16,
    NO_STRING = -1
  }
}
