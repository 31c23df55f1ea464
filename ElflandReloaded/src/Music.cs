/*
 * Three music tracks numbered 0 to 2, well below Max.MAXIMUM_MUSIC (64).
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum Music
  {
    LIGHTMUS,
    DARKMUS,
    VICTORY
  }
}
