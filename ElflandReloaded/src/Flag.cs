/*
 * Six flags numbered 0 to 5. They're indices, not bit values, so they can't be OR-ed together;
 * Max.MAXIMUM_FLAGS allows eight.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum Flag
  {
    NOLIGHT,
    DUCK,
    CANJUMP,
    CANATTCK,
    ATTACK,
    SEXMALE
  }
}
