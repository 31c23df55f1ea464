/*
 * Collects the talk window constants: fonts, border and pointer codes, window types, text area
 * bounds, line codes and delays, plus the text menu limits. Two static classes give some of these
 * codes sbyte names.
 */
namespace ElflandReloaded
{
    public enum TalkCons
    {
        FONT_NUMBER = 4,
        FONT_NORMAL = 0,
        FONT_HIGHLIGHT = 1,
        FONT_TITLE = 2,
        FONT_INSTRUCTION = 3,
        FONT_SIZE = 96,

        /// <summary>
        /// These go up by one from 96, so RIGHT_POINTER is 106. BLANK has the same value as
        /// FONT_SIZE.
        /// </summary>
        BLANK = 96,
        UP_EDGE,
        UP_RIGHT_EDGE,
        RIGHT_EDGE,
        DOWN_RIGHT_EDGE,
        DOWN_EDGE,
        DOWN_LEFT_EDGE,
        LEFT_EDGE,
        UP_LEFT_EDGE,
        LEFT_POINTER,
        RIGHT_POINTER,

        NORMAL_WINDOW = 0,
        QUESTION_WINDOW = 1,
        INPUT_WINDOW = 2,
        BTG_WINDOW = 3,
        BTG_SPLASH_WINDOW = 4,
        /// <summary>
        /// The text area runs from X 1 to 38 and from Y 1 to 21.
        /// </summary>
        TALK_X_START = 1,
        TALK_Y_START = 1,
        TALK_X_END = 38,
        TALK_Y_END = 21,
        LINE_MAX = 40,

        /// <summary>
        /// The numbering starts again at zero, so these line codes share values with the window
        /// types. CANCEL_QUESTION is 7.
        /// </summary>
        TITLE = 0,
        HIGHLIGHT,
        NO_QUESTION,
        QUESTION,
        CENTER,
        HIGHLIGHT_CENTER,
        TITLE_CENTER,
        CANCEL_QUESTION,

        RETRACE_DELAY = 5,
        CURSOR_DELAY = 11,
        REPEAT_DELAY = 3,
        FONT_SHAPE_NUMBER = 107
    }

    public enum TextMenuCons
    {
        MAXIMUM_NUMBER_STRINGS = 25,
        MENU_STRING_LENGTH = 16,
        /// <summary>
        /// At -1, NO_STRING lies outside the string indexes from 0 to MAXIMUM_NUMBER_STRINGS - 1.
        /// </summary>
        NO_STRING = -1
    }

    /// <summary>
    /// The question codes of text lines, as talk_window_object compares them.
    /// </summary>
    public static class question_types
    {
        /// <summary>
        /// The names differ from the codes behind them: typed_reply is TITLE (0) and title is
        /// TITLE_CENTER (6). CENTER and HIGHLIGHT_CENTER get no name.
        /// </summary>
        public const sbyte typed_reply = (sbyte)TalkCons.TITLE;
        public const sbyte multiple_choice = (sbyte)TalkCons.HIGHLIGHT;
        public const sbyte text = (sbyte)TalkCons.NO_QUESTION;
        public const sbyte return_line = (sbyte)TalkCons.QUESTION;
        public const sbyte title = (sbyte)TalkCons.TITLE_CENTER;
        public const sbyte cancel = (sbyte)TalkCons.CANCEL_QUESTION;
    }

    /// <summary>
    /// The window types that talk_window_object.start takes.
    /// </summary>
    public static class window_types
    {
        /// <summary>
        /// BTG_SPLASH_WINDOW (4) gets no name here.
        /// </summary>
        public const sbyte text = (sbyte)TalkCons.NORMAL_WINDOW;
        public const sbyte multiple_choice = (sbyte)TalkCons.QUESTION_WINDOW;
        public const sbyte long_reply = (sbyte)TalkCons.INPUT_WINDOW;
        public const sbyte reply = (sbyte)TalkCons.BTG_WINDOW;
    }
}
