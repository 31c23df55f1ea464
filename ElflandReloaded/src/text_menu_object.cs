/*
 * Lays out menu strings one per row, starting at a screen position, then maps a character-cell
 * coordinate back to a row index. Call init before add, since check measures rows from y and stops
 * at number_strings.
 */
namespace ElflandReloaded
{
    public class text_menu_object
    {
        public ushort x;
        public ushort y;
        public ushort y_current;
        public short number_strings;
        public string[] menu_strings; //25 strings
        public text_menu_object()
        {
            menu_strings = new string[(int)TextMenuCons.MAXIMUM_NUMBER_STRINGS];
        }

        public bool init(byte x_start, byte y_start)
        {
            x = x_start;
            y = y_start;
            y_current = y_start;
            number_strings = 0;
            return true;
        }

        public void add(string what)
        {
            menu_strings[number_strings] = what;
            y_current++;
            number_strings++;
        }

        //-1 when not selected otherwise returns line number (beginning at 0)
        public sbyte check(byte x_position, byte y_position)
        {
            // Row offset from the first menu line; e.g. y=5 and y_position=7 give c=2, the third
            // string.
            short c = (short) (y_position - y);

            if (c < 0 || c >= number_strings)
            {
                return (sbyte)TextMenuCons.NO_STRING;
            }
            else if (x_position >= x && x_position < x + menu_strings[c].Length)
            {
                return (sbyte) c;
            }
            else
            {
                return (sbyte)TextMenuCons.NO_STRING;
            }
        }

        public byte after_text_x(short string_number)
        {
            // Column one past the end of the text, leaving a single blank column after it.
            return (byte) (x + 1 + menu_strings[string_number].Length);
        }

        public byte after_text_y(short string_number)
        {
            return (byte) (y + string_number);
        }
    }
}
