/*
 * Restores sound, blaster, keyboard and EGA state in that order before passing control to the
 * error object's halt.
 */
namespace ElflandReloaded
{
  //=================================================================================
  //=                                                              Main File Section
  //=================================================================================
  public static class HaltHelp
  {
    public static void restore_halt()
    {
      Global.sound_list.restore(); 
      Global.blaster.restore(); 

      Global.keyboard.restore(); 
      Global.ega.restore(); 
      // This runs last, so every device restore above has already happened.
      Global.error.error_halt();
    }
  }
}
