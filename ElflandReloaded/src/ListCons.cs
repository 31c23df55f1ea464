/*
 * Capacity of the creature list: 256, the same as Max.MAXIMUM_CREATURE.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum ListCons
  {
    MAXIMUM_CREATURE_LIST = 256
  }
}
