/*
 * Keeps a single error state: init raises error_flag and stores the message, error and message
 * read them back, and restore lowers the flag but leaves the last message in place.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ElflandReloaded
{
    public class error_object
    {
        public string error_message;
        public bool error_flag;

        /// <summary>
        /// A later init overwrites the earlier message.
        /// </summary>
        public void init(string user_message)
        {
            error_flag = true;
            error_message = user_message;
        }

        public void restore()
        {
            error_flag = false;
        }

        public bool error()
        {
            return error_flag;
        }

        public string message()
        {
            return error_message;
        }

        public void error_halt()
        {
        }
    }
}
