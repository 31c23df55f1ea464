/*
 * Size of the high-score table: ten entries, and a length value of 25.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                             Main Section
  //==========================================================================================
  public enum HighScoreCons
  {
    NUMBER_HIGH_SCORES = 10,
    HIGH_SCORE_LENGTH = 25
  }
}
