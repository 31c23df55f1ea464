/*
 * Holds delay fields, but init ignores its argument and returns true, wait returns at once, and
 * time_up always reports true.
 */
namespace ElflandReloaded
{
    public class timer_object
    {
        public ushort wait_second;
        public ushort wait_sec100;

        public bool init(ushort time_delay)
        {
            return true;
        }

        public void wait()
        {
        }

        public bool time_up()
        {
            return true;
        }
      }
}
