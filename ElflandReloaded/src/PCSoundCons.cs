/*
 * Default PC-speaker settings: a cutoff value of 0 and a partial delay of 10.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum PCSoundCons
  {
    DEFAULT_PC_CUTOFF_VALUE = 0,
    DEFAULT_PC_PARTIAL_DELAY = 10
  }
}
