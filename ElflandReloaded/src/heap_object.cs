/*  the primitive heap */

namespace ElflandReloaded
{
    public class heap_object
    {
        /// <summary>
        /// Runs init on construction; init always returns true and the result is dropped.
        /// </summary>
        public heap_object()
        {
            init();
        }

        public bool init()
        {
            return true;
        }
    }
}
