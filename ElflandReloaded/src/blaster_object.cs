/*
 * Stands in for the sound card object: its methods report success without driving hardware.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                             Main Section
  //==========================================================================================
  public class blaster_object
  {
    public const string VOICE_DRIVER = "CT-VOICE.DRV";

    /// <summary>
    /// All three flags are false until init sets them.
    /// </summary>
    public bool voice_on;
    public bool music_on;
    public bool card_present;

    //------------------------------------------------------------------------------------------
    public bool init()
    {
      // init always sets all three flags to true and returns true.
      card_present = true;
      voice_on = true;
      music_on = true;
      return true;
    }

    //------------------------------------------------------------------------------------------
    public bool voice_init()
    {
      // Always reports success.
      return true;
    }

    //------------------------------------------------------------------------------------------
    public bool music_init()
    {
      // Always reports success.
      return true;
    }

    //------------------------------------------------------------------------------------------
    public void restore()
    {
    }
  }
}
