/*
 * Message kinds numbered 0 to 4, with LEAST_PUSH sharing the value 4 with STUN_MESSAGE.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum ProgramCons
  {
    MOVE_MESSAGE,
    COLLISION_MESSAGE,
    PUSHED_BACK_MESSAGE,
    FALL_MESSAGE,
    STUN_MESSAGE,

    /// <summary>
    /// Any comparison against LEAST_PUSH sees the same value as STUN_MESSAGE.
    /// </summary>
    LEAST_PUSH = STUN_MESSAGE
  }
}
