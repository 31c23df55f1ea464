/*
 * Main menu choices, numbered from 1; PLAY_MAP is the highest at 2.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum MainMenuCons
  {
    EXIT_TO_DOS = 1,
    PLAY_MAP = 2                               // last one in list
  }
}
