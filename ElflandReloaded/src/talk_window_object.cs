/*
 * Shows a framed talk window of text lines over the map and runs its input loop until the player
 * picks an option, pages through text or types a reply. start resets the window for one speaker
 * and window type, add then builds a singly linked list of text_line_node lines (word-wrapping
 * running text), and interaction loops, drawing each pass through redraw, until it returns the
 * chosen line's text, the cancel line's text, "ForcedExit" or the typed reply. init must load the
 * font before anything is drawn; init_talk_window does that for Global.talk_window and sets the
 * four font colours. Static key tables give typed replies their own key repeat timing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace ElflandReloaded
{
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// One talk window: its bounds in 8-pixel cells, an optional creature portrait, the list of
    /// lines, and the scroll and selection state shared by interaction, redraw and draw.
    /// </summary>
    public class talk_window_object
    {
        /// <summary>
        /// Frame counts for key repeat in typed replies. A held key types on its first pass, then
        /// its wait counts down once per pass; with 6 it reaches 0 on pass 7 and types again on
        /// pass 8, after which the wait is reset to RepeatKeyWait 3, so it then types every fourth
        /// pass.
        /// </summary>
        public const int InitialKeyWait = 6;
        public const int RepeatKeyWait = 3;

        /// <summary>
        /// Indexed by a line's font_type, 0 to 3; init_talk_window fills it. print_string and
        /// center_string look each colour up from font_colors on every call instead of reading
        /// font_rgb_colors.
        /// </summary>
        public static byte[] font_colors = new byte[4];
        public static Color[] font_rgb_colors = new Color[4];

        public const string TALK_FONT = "TALK1.EGA";

        /// <summary>
        /// top_line is the index of the first visible line, current_line the index of the selected
        /// or edited line, and total_lines the node count, which start sets to 1 and append_line
        /// raises. max_line is the inner window width that add wraps running text against.
        /// </summary>
        public short top_line, old_current_line, current_line, total_lines, max_line;
        /// <summary>
        /// Zero-based page shown by interaction's paging and printed one-based by redraw as
        /// "(page/pages)".
        /// </summary>
        public short current_page, total_pages;

        /// <summary>
        /// Head and tail of the line list; append_line links new nodes after last_line and moves
        /// it, so the list keeps add's order.
        /// </summary>
        text_line_node first_line, last_line;

        /// <summary>
        /// Window corners in 8-pixel cells, shifted left by 3 to get pixels in redraw and draw. A
        /// creature_number of -1 means no portrait.
        /// </summary>
        short x_start, y_start, x_end, y_end, creature_number;
        /// <summary>
        /// animation is the portrait frame offset; direction indexes Global.dir_move to pick a
        /// facing block of frames.
        /// </summary>
        sbyte animation, direction, window_type;

        /// <summary>
        /// animation_forward holds the direction of a character portrait's back-and-forth
        /// animation; show_screen_shots is set only when start gets the splash window type.
        /// </summary>
        bool animation_forward, show_screen_shots;

        /// <summary>
        /// True while the last line is running text that more running text joins.
        /// </summary>
        bool running_line_open;

        /// <summary>
        /// Upper bound on a typed reply; interaction keeps the reply shorter than this value.
        /// </summary>
        short answer_length;

        /// <summary>
        /// Holds the frame corners, edges, pointers and BLANK fill shape; empty until init loads
        /// it.
        /// </summary>
        shape_object font;

        internal const byte VK_CAPITAL = 0x14;
        internal const byte VK_NUMLOCK = 0x90;

        /// <summary>
        /// Both lists run parallel to keys: entry kc holds the repeat countdown and the
        /// already-typed flag for keys[kc].
        /// </summary>
        public static List<int> keyWaits;
        public static List<bool> keyDowns;

        /// <summary>
        /// Keys the typed-reply loop polls. Only the position matters, as the index into keyWaits
        /// and keyDowns; each key also needs its own branch in interaction to produce text.
        /// </summary>
        public static List<Keys> keys = new List<Keys>
            {
                Keys.Back,
Keys.Delete,
Keys.Enter,

        Keys.D0,
        Keys.D1,
        Keys.D2,
        Keys.D3,
        Keys.D4,
        Keys.D5,
        Keys.D6,
        Keys.D7,
        Keys.D8,
        Keys.D9,
Keys.NumPad0,
Keys.NumPad1,
Keys.NumPad2,
Keys.NumPad3,
Keys.NumPad4,
Keys.NumPad5,
Keys.NumPad6,
Keys.NumPad7,
Keys.NumPad8,
Keys.NumPad9,

Keys.A,
Keys.B,
Keys.C,
Keys.D,
Keys.E,
Keys.F,
Keys.G,
Keys.H,
Keys.I,
Keys.J,
Keys.K,
Keys.L,
Keys.M,
Keys.N,
Keys.O,
Keys.P,
Keys.Q,
Keys.R,
Keys.S,
Keys.T,
Keys.U,
Keys.V,
Keys.W,
Keys.X,
Keys.Y,
Keys.Z,

Keys.Add,
Keys.Decimal,
Keys.Divide,
Keys.Multiply,

Keys.OemBackslash,
Keys.OemCloseBrackets,
Keys.OemComma,
Keys.OemMinus,
Keys.OemOpenBrackets,
Keys.OemPeriod,
Keys.OemPipe,
Keys.OemPlus,
Keys.OemQuestion,
Keys.OemQuotes,
Keys.OemSemicolon,
Keys.OemTilde,
Keys.Space,
Keys.Subtract
            };

        /// <summary>
        /// Gives keyWaits and keyDowns one entry per key, so any key added to keys gets repeat
        /// state here with no other change.
        /// </summary>
        static talk_window_object()
        {
            keyWaits = new List<int>();
            for (var c = 0; c < keys.Count; c++)
            {
                keyWaits.Add(InitialKeyWait);
            }
            keyDowns = new List<bool>();
            for (var c = 0; c < keys.Count; c++)
            {
                keyDowns.Add(false);
            }
        }

        /// <summary>
        /// Only creates an empty shape set; init must run before redraw or draw touch font.shape.
        /// </summary>
        public talk_window_object()
        {
            font = new shape_object();
        }

        /// <summary>
        /// Sets up the shared Global.talk_window with the TalkCons bounds and fills both colour
        /// tables. font_colors slots follow find_font: 0 for plain text, 1 for multiple choice and
        /// the highlighted line, 2 for typed replies and titles, and 3 for the help lines that
        /// redraw centres.
        /// </summary>
        public static void init_talk_window()
        {
            Global.talk_window.init(TALK_FONT, (short)TalkCons.TALK_X_START, (short)TalkCons.TALK_Y_START, (short)TalkCons.TALK_X_END, (short)TalkCons.TALK_Y_END);
            font_colors[0] = 10;
            font_colors[1] = 11;
            font_colors[2] = 14;
            font_colors[3] = 15;
            font_rgb_colors[0] = Global.ega.get_rgb_color(font_colors[0]);
            font_rgb_colors[1] = Global.ega.get_rgb_color(font_colors[1]);
            font_rgb_colors[2] = Global.ega.get_rgb_color(font_colors[2]);
            font_rgb_colors[3] = Global.ega.get_rgb_color(font_colors[3]);
        }

        /// <summary>
        /// Stores the bounds and sets max_line to the inner width, for example x_start 2 and x_end
        /// 38 give 35. On a good font load each shape gets its shadow and alpha mesh, then its
        /// texture and pixels are swapped for creature images counted from FontSpace, one per shape
        /// in shape order. Returns false when font.init fails, otherwise true unless Global.error
        /// reports an error.
        /// </summary>
        public bool init(string font_file_name, short x_start_pos, short y_start_pos, short x_end_pos, short y_end_pos)
        {
            x_start = x_start_pos;
            y_start = y_start_pos;
            x_end = x_end_pos;
            y_end = y_end_pos;
            max_line = (short)(x_end - x_start - 1);

            if (font.init(font_file_name, (short)TalkCons.FONT_SHAPE_NUMBER))
            {
                for (var c = 0; c < font.number_shapes; c++)
                {
                    font.shape[c].shadow();
                }
                font.create_alpha_meshes();

                for (var c = 0; c < font.number_shapes; c++)
                {
                    int f = (int)Texture.CreatureImage.FontSpace + c;
                    font.shape[c].texture = Texture.GetCreature(f);
                    font.shape[c].pixels = Texture.GetCreaturePixels(f);
                }

                return !Global.error.error();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Resets the window for a new conversation and must run before add. The list restarts as a
        /// single empty running-text line that is left open, so the first running text added joins
        /// it instead of starting a second line.
        /// </summary>
        public void start(short creature_number_value, sbyte direction_value, sbyte window_type_value, short answer_length_value)
        {
            creature_number = creature_number_value;
            window_type = window_type_value;
            // The splash type is turned into a multiple-choice window that also draws the two
            // screenshots.
            if (window_type == (sbyte)TalkCons.BTG_SPLASH_WINDOW)
            {
                window_type = window_types.multiple_choice;
                show_screen_shots = true;
            }
            else
            {
                show_screen_shots = false;
            }

            direction = direction_value;
            // Portrait animation restarts from frame 0 moving forward.
            animation = 0;
            animation_forward = true;

            answer_length = answer_length_value;

            total_lines = 1;
            var new_line = new text_line_node();
            if (new_line == null)
            {
                Global.error.init("Error: Not enough memory for text window");
                HaltHelp.restore_halt();
            }
            else
            {
                new_line.text = "";
                new_line.question = question_types.text;
                new_line.font_type = 0;
                new_line.next = null;
            }
            first_line = new_line;
            last_line = new_line;
            running_line_open = true;
        }

        /// <summary>
        /// Appends a line of the given question type. Running text (question_types.text) joins the
        /// open running line and is word-wrapped to max_line cells of 32 screen pixels; an empty
        /// running text ends that line, or adds an empty one when none is open. Every other type is
        /// one whole line, never split, because interaction returns a selected line's whole text.
        /// </summary>
        public void add(string text, sbyte question)
        {
            // For example, with a running line open, add("", text) only closes it; add("Hi", text)
            // after that starts a new line, and add("Yes", return_line) always gets a line of its
            // own.
            bool running = question == question_types.text;
            if (running && running_line_open && text == "")
            {
                running_line_open = false;
                return;
            }
            // A new line is needed for every non-running type, and for running text when no
            // running line is open. An empty running text started this way is added as an empty
            // line and left closed, giving a blank line.
            if (!running || !running_line_open)
            {
                append_line(question);
                running_line_open = running && text != "";
            }
            text_line_node line = last_line;
            // Text is joined with no separator, so callers supply any space between pieces of
            // running text.
            line.text += text;

            // Each pass moves the words past the break onto a new line and tests that new line
            // again, so a long text can spread over several lines. The space at the break is
            // dropped.
            while (running && Draw.measure_string(line.text).X > max_line * 32)
            {
                // Breaks at the last space that leaves the line inside the window; a single word
                // wider than the window stays whole.
                int split = line.text.LastIndexOf(' ');
                while (split > 0 && Draw.measure_string(line.text.Substring(0, split)).X > max_line * 32)
                {
                    split = line.text.LastIndexOf(' ', split - 1);
                }
                if (split <= 0)
                {
                    break;
                }
                string rest = line.text.Substring(split + 1);
                line.text = line.text.Substring(0, split);
                append_line(question);
                line = last_line;
                line.text = rest;
            }
        }

        /// <summary>
        /// Links an empty node of the given type after last_line and counts it. It leaves
        /// running_line_open alone; add sets it.
        /// </summary>
        private void append_line(sbyte question)
        {
            text_line_node line = new text_line_node();
            line.text = "";
            line.question = question;
            line.font_type = (byte)find_font(question);
            last_line.next = line;
            last_line = line;
            total_lines++;
        }

        /// <summary>
        /// Maps a question type to a font_colors index; anything not listed, plain running text
        /// included, gets 0.
        /// </summary>
        public short find_font(sbyte question_value)
        {
            switch (question_value)
            {
                case question_types.multiple_choice:
                // HIGHLIGHT_CENTER uses font 1, the same as multiple choice lines.
                case (sbyte)TalkCons.HIGHLIGHT_CENTER:
                    return 1;
                case question_types.typed_reply:
                case question_types.title:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Runs the modal loop, one pass per frame: each pass draws through redraw, then reads
        /// input for the window type until finished is set. Multiple choice returns the selected
        /// line's text, the first cancel line's text, or "ForcedExit"; typed replies return what
        /// was typed; text windows return "".
        /// </summary>
        public string interaction(string start_string)
        {
            short c, total_screen_lines;
            short previous_top_line = -1;
            int up_time = 0, down_time = 0, speed_time = 0;

            bool finished = false, first_change = false;

            text_line_node new_head;
            string choice, temp_string;

            bool talk_out_to_me = false;

            if (start_string == "Elfie")
            {
                talk_out_to_me = true;
            }

            bool forced_exit = false;

            // Reading and clearing pending keys here keeps a key pressed before the window opened
            // from acting inside it.
            Global.keypressed();
            Global.readkey();
            Global.keyBuffer.Clear();

            // Forty spaces, used to pad a long reply up to answer_length; answer_length minus the
            // current text length must stay between 0 and 40 for the Substring below.
            temp_string = "";
            for (c = 1; c <= 40; c++)
            {
                temp_string += " ";
            }

            choice = "";
            finished = false;

            old_current_line = -1;

            string endResult = null;

            var hasExit = false;

            // Only these two types scan the list, so hasExit and endResult stay false and null for
            // the others.
            if (window_type == window_types.multiple_choice || window_type == window_types.long_reply)
            {
                new_head = first_line;
                while (new_head != null)
                {
                    if (new_head.text == "Exit" && new_head.question == question_types.return_line)
                    {
                        hasExit = true;
                    }
                    new_head = new_head.next;
                }

                if (start_string == "")
                {
                    first_change = false;
                }
                else
                {
                    top_line = 0;
                    current_line = 0;
                    new_head = first_line;
                    while (new_head != null && new_head.text != start_string)
                    {
                        new_head = new_head.next;
                        current_line++;
                    }

                    if (new_head == null)
                    {
                        first_change = false;
                    }
                    else
                    {
                        first_change = true;
                    }
                }

                if (!first_change)
                {
                    top_line = 0;
                    current_line = 0;
                    new_head = first_line;
                    while (new_head != null && (new_head.question != question_types.return_line && new_head.question != question_types.cancel))
                    {
                        new_head = new_head.next;
                        current_line++;
                    }

                    if (new_head == null)
                    {
                        current_line = 0;
                    }
                }

                // The first cancel line's text becomes the cancel result; a non-null endResult
                // makes the window cancelable and switches redraw to the Back or Esc help text.
                new_head = first_line;
                while (new_head != null && new_head.question != question_types.cancel)
                {
                    new_head = new_head.next;
                }
                if (new_head != null)
                {
                    endResult = new_head.text;
                }
            }
            else
            {
                top_line = 0;
                current_line = 0;
            }

            // Visible rows are the inner height less 3 rows, less 1 more for reply types, less the
            // portrait height. With y_start 2, y_end 24 and no portrait, a text window shows 19
            // rows and a reply window 18.
            if (creature_number == -1)
            {
                if (window_type >= window_types.reply)
                {
                    total_screen_lines = (short)((y_end - y_start - 3) - 1);
                }
                else
                {
                    total_screen_lines = (short)((y_end - y_start - 3) - 0);
                }
            }
            else
            {
                if (window_type >= window_types.reply)
                {
                    total_screen_lines = (short)((y_end - y_start - 3) - 1 - Shapes.creature_shape.shape[Data.creature[creature_number].shape_number].y_size);
                }
                else
                {
                    total_screen_lines = (short)((y_end - y_start - 3) - 0 - Shapes.creature_shape.shape[Data.creature[creature_number].shape_number].y_size);
                }
            }
            // For example 40 lines at 19 rows per page gives ceil(2.1) = 3 pages.
            total_pages = (short)System.Math.Ceiling((float)total_lines / total_screen_lines);

            current_page = 0;

            // The selected line becomes an edit field: with "ab" and answer_length 10 it reads
            // "ab_" plus 8 spaces.
            if (window_type == window_types.long_reply)
            {
                Global.keyboard.restore();
                new_head = first_line;
                for (c = current_line; c > 0; c--)
                {
                    new_head = new_head.next;
                }
                choice = new_head.text;
                new_head.text = choice + "_" + temp_string.Substring(0, answer_length - choice.Length);
            }

            // redraw_flash toggles whenever speed_time reaches 0, which is reset to 5, so the
            // typed-reply cursor alternates between '_' and ' ' every 6 passes.
            bool redraw_flash = true;
            bool held_previous_last = false, held_next_last = false;

            do
            {

                // Changing creature_number here takes effect in the redraw on this same pass.
                if (talk_out_to_me)
                {
                    switch (current_line)
                    {
                        case 3:
                            creature_number = (short)Creature.ELFIE;
                            break;
                        case 4:
                            creature_number = (short)Creature.ELFITA;
                            break;
                    }
                }

                // EnterDraw opens the frame that redraw closes with ExitDraw, so this call must
                // come before redraw.
                Global.EnterDraw();

                // The held flags from the last pass decide whether the repeat counters survive;
                // releasing a key for one pass resets its counter to 0, so the next press acts at
                // once.
                if (!held_previous_last)
                {
                    up_time = 0;
                }
                if (!held_next_last)
                {
                    down_time = 0;
                }

                held_previous_last = false;
                held_next_last = false;

                // Counts passes down from 5 to 0, then toggles the cursor flash and starts again.
                if (speed_time <= 0)
                {
                    speed_time = 5;
                    redraw_flash = !redraw_flash;
                }
                else
                {
                    speed_time--;
                }

                Global.ega.clear(0);
                redraw(endResult);

                // Saved before input so the paging code can undo a move past the end, and draw can
                // see which line lost the highlight.
                old_current_line = current_line;
                previous_top_line = top_line;
                if (Global.options.joystick_on)
                {
                    Global.joystick.read();
                }
                // Up and Down repeat on a counter: the first press moves at once and sets 11, the
                // counter then drops one per held pass, moves again when it reaches 1 and is set
                // to 3, so a held key moves on passes 1, 12, 15, 18 and so on.
                if (window_type == window_types.multiple_choice)
                {
                    if (Global.keyboard.key_held((int)Keys.Up) || (Global.options.joystick_on && (Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_UP_LEFT ||
                                                                Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_UP || Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_UP_RIGHT)))
                    {
                        held_previous_last = true;

                        if (up_time <= 1)
                        {
                            Global.sound_list.play((short)Sound.MUNCH);
                            if (up_time == 0)
                                up_time = 11;
                            else
                                up_time = 3;
                            do
                            {
                                if (current_line > 0)
                                    current_line--;

                                c = current_line;
                                new_head = first_line;
                                for (; c > 0; c--)
                                    new_head = new_head.next;
                            } while (current_line != 0 && (new_head.question != question_types.return_line && new_head.question != question_types.cancel));
                            if (old_current_line == 0 || (new_head.question != question_types.return_line && new_head.question != question_types.cancel))
                            {
                                c = -1;
                                new_head = first_line;

                                while (new_head != null)
                                {
                                    c++;
                                    if (new_head.question == question_types.return_line || new_head.question == question_types.cancel)
                                    {
                                        current_line = c;
                                    }

                                    new_head = new_head.next;
                                }
                            }
                        }
                        else
                        {
                            up_time--;
                        }
                    }

                    if (Global.keyboard.key_held((int)Keys.Down) || (Global.options.joystick_on && (Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_DOWN_LEFT ||
                                                                  Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_DOWN || Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_DOWN_RIGHT)))
                    {
                        held_next_last = true;

                        if (down_time <= 1)
                        {
                            Global.sound_list.play((short)Sound.MUNCH);
                            if (down_time == 0)
                                down_time = 11;
                            else
                                down_time = 3;
                            // Mirror of Up: steps forward to the next selectable line or the last
                            // line, and wraps to the first selectable line when it started on the
                            // last line or ended on an unselectable one.
                            do
                            {
                                if (current_line < total_lines - 1)
                                    current_line++;

                                c = current_line;
                                new_head = first_line;
                                for (; c > 0; c--)
                                    new_head = new_head.next;
                            } while (current_line != total_lines - 1 && (new_head.question != question_types.return_line && new_head.question != question_types.cancel));
                            if (old_current_line == total_lines - 1 || (new_head.question != question_types.return_line && new_head.question != question_types.cancel))
                            {
                                new_head = first_line;
                                current_line = 0;
                                for (; new_head.question != question_types.return_line && new_head.question != question_types.cancel; new_head = new_head.next)
                                {
                                    current_line++;
                                }
                            }
                        }
                        else
                        {
                            down_time--;
                        }
                    }

                    // Exit rules, tested before Enter: trial over with an "Exit" return_line gives
                    // "ForcedExit"; a cancelable window also closes with its cancel text on trial
                    // over, Esc or the joystick back button; a "Continue Game" cancel also accepts
                    // the in-game back button.
                    if ((hasExit && Global.IsTrialOver()) || (endResult != null && (Global.IsTrialOver() || Global.keyboard.key((int)Keys.Escape) || (Global.options.joystick_on && Global.joystick.menu_back_button())) || (endResult == "Continue Game" && Global.options.joystick_on && Global.joystick.menu_back_during_game_button())))
                    {
                        if (hasExit && Global.IsTrialOver())
                        {
                            choice = "ForcedExit";
                        }
                        else
                        {
                            choice = endResult;
                        }
                        finished = true;
                    }
                    else if (Global.keyboard.key((int)Keys.Enter) || (Global.options.joystick_on && Global.joystick.menu_enter_button()))
                    {
                        new_head = first_line;
                        for (c = current_line; c > 0; c--)
                        {
                            new_head = new_head.next;
                        }
                        choice = new_head.text;
                        finished = true;
                    }
                }
                else if (window_type == window_types.text || window_type >= window_types.reply)
                {
                    // The Alt flags are cleared so one press is handled only once.
                    if (window_type >= window_types.reply)
                    {
                        if (Global.keyboard.key((int)Keys.LeftAlt) || Global.keyboard.key((int)Keys.RightAlt))
                        {
                            Global.keyboard.key_on[(int)Keys.LeftAlt] = false;
                            Global.keyboard.key_on[(int)Keys.RightAlt] = false;
                            if (window_type == (sbyte)TalkCons.BTG_SPLASH_WINDOW)
                            {
                                finished = true;
                            }
                        }
                    }

                    // Paging back subtracts one screen of rows; going back from page 0 closes the
                    // window as a forced exit with ATTCKSND. The same 11-then-3 repeat counter as
                    // the choice window applies.
                    if (Global.keyboard.key_held((int)Keys.Up) || (Global.options.joystick_on && Global.joystick.read_previous_button()))
                    {
                        held_previous_last = true;

                        if (up_time <= 1)
                        {
                            if (up_time == 0)
                                up_time = 11;
                            else
                                up_time = 3;
                            top_line -= total_screen_lines;
                            if (top_line < 0)
                            {
                                top_line = 0;
                            }
                            else
                            {
                                Global.sound_list.play((short)Sound.ATTCKSND);
                            }
                            current_page--;
                            if (current_page < 0)
                            {
                                current_page = 0;
                                finished = true;
                                Global.sound_list.play((short)Sound.ATTCKSND);
                                forced_exit = true;
                            }
                        }
                        else
                        {
                            up_time--;
                        }
                    }

                    if (Global.keyboard.key_held((int)Keys.Down) || (Global.options.joystick_on && Global.joystick.read_next_button()))
                    {
                        held_next_last = true;

                        if (down_time <= 1)
                        {
                            if (down_time == 0)
                                down_time = 11;
                            else
                                down_time = 3;
                            top_line += total_screen_lines;
                            if (top_line > total_lines - 1)
                            {
                                top_line = previous_top_line;
                            }
                            else
                            {
                                Global.sound_list.play((short)Sound.MUNCH);
                            }
                            if (top_line > previous_top_line)
                            {
                                current_page++;
                            }
                        }
                        else
                        {
                            down_time--;
                        }
                    }

                    // Leaving a text window counts as forced, so the end-of-loop choice sound is
                    // skipped and only this ATTCKSND plays.
                    if (Global.IsTrialOver() || Global.keyboard.key((int)Keys.Enter) || (Global.options.joystick_on && Global.joystick.read_quit_button()) || (Global.inventory_page && Global.options.joystick_on && Global.joystick.inventory_back_button()))
                    {
                        Global.sound_list.play((short)Sound.ATTCKSND);
                        forced_exit = true;
                        finished = true;
                    }
                }
                else
                {
                    // Typed-reply branch: trial over ends the loop, but the keys read on this pass
                    // are still applied.
                    if (Global.IsTrialOver())
                    {
                        finished = true;
                    }

                    Xna.Input input;
                    lock (input = ElflandReloaded.Instance.Input)
                    {
                        const string shiftDigits = ")!@#$%^&*(";
                        const string normalDigits = "0123456789";
                        var inputInstance = ElflandReloaded.Instance.Input;
                        var temp = "";
                        // shiftDown picks the shifted character in the branches below, with digits
                        // mapped through shiftDigits on a US layout.
                        var shiftDown = false;
                        var numLock = false;
                        if (inputInstance.GetKeyHeld(Keys.LeftShift) || inputInstance.GetKeyHeld(Keys.RightShift))
                        {
                            shiftDown = !shiftDown;
                        }

                        // temp collects this pass's characters from every newly pressed or
                        // repeating key, in keys order; deletes change choice directly and are
                        // applied before temp is added.
                        for (var kc = 0; kc < keys.Count; ++kc)
                        {
                            var key = keys[kc];
                            if (inputInstance.GetKeyHeld(key))
                            {
                                var wait = keyWaits[kc];
                                // Once the countdown reaches 0 the key counts as newly pressed
                                // again, which gives the repeat.
                                if (wait <= 0)
                                {
                                    keyDowns[kc] = false;
                                    keyWaits[kc] = RepeatKeyWait;
                                }
                                if (keyDowns[kc] == false)
                                {
                                    keyDowns[kc] = true;
                                    if (key == Keys.Back || key == Keys.Delete)
                                    {
                                        if (choice.Length > 0)
                                        {
                                            choice = choice.Substring(0, choice.Length - 1);
                                        }
                                    }
                                    else if (key == Keys.Enter)
                                    {
                                        // Enter ends the loop at the end of this pass; keys later
                                        // in the list are still read first.
                                        finished = true;
                                        Global.keyboard.init();
                                    }
                                    else if (key == Keys.D0)
                                    {
                                        temp += shiftDown ? shiftDigits[0] : normalDigits[0];
                                    }
                                    else if (key == Keys.D1)
                                    {
                                        temp += shiftDown ? shiftDigits[1] : normalDigits[1];
                                    }
                                    else if (key == Keys.D2)
                                    {
                                        temp += shiftDown ? shiftDigits[2] : normalDigits[2];
                                    }
                                    else if (key == Keys.D3)
                                    {
                                        temp += shiftDown ? shiftDigits[3] : normalDigits[3];
                                    }
                                    else if (key == Keys.D4)
                                    {
                                        temp += shiftDown ? shiftDigits[4] : normalDigits[4];
                                    }
                                    else if (key == Keys.D5)
                                    {
                                        temp += shiftDown ? shiftDigits[5] : normalDigits[5];
                                    }
                                    else if (key == Keys.D6)
                                    {
                                        temp += shiftDown ? shiftDigits[6] : normalDigits[6];
                                    }
                                    else if (key == Keys.D7)
                                    {
                                        temp += shiftDown ? shiftDigits[7] : normalDigits[7];
                                    }
                                    else if (key == Keys.D8)
                                    {
                                        temp += shiftDown ? shiftDigits[8] : normalDigits[8];
                                    }
                                    else if (key == Keys.D9)
                                    {
                                        temp += shiftDown ? shiftDigits[9] : normalDigits[9];
                                    }
                                    else if (key == Keys.NumPad0)
                                    {
                                        if (numLock) temp += normalDigits[0];
                                    }
                                    else if (key == Keys.NumPad1)
                                    {
                                        if (numLock) temp += normalDigits[1];
                                    }
                                    else if (key == Keys.NumPad2)
                                    {
                                        if (numLock) temp += normalDigits[2];
                                    }
                                    else if (key == Keys.NumPad3)
                                    {
                                        if (numLock) temp += normalDigits[3];
                                    }
                                    else if (key == Keys.NumPad4)
                                    {
                                        if (numLock) temp += normalDigits[4];
                                    }
                                    else if (key == Keys.NumPad5)
                                    {
                                        if (numLock) temp += normalDigits[5];
                                    }
                                    else if (key == Keys.NumPad6)
                                    {
                                        if (numLock) temp += normalDigits[6];
                                    }
                                    else if (key == Keys.NumPad7)
                                    {
                                        if (numLock) temp += normalDigits[7];
                                    }
                                    else if (key == Keys.NumPad8)
                                    {
                                        if (numLock) temp += normalDigits[8];
                                    }
                                    else if (key == Keys.NumPad9)
                                    {
                                        if (numLock) temp += normalDigits[9];
                                    }
                                    else if (key == Keys.A)
                                    {
                                        temp += shiftDown ? "A" : "a";
                                    }
                                    else if (key == Keys.B)
                                    {
                                        temp += shiftDown ? "B" : "b";
                                    }
                                    else if (key == Keys.C)
                                    {
                                        temp += shiftDown ? "C" : "c";
                                    }
                                    else if (key == Keys.D)
                                    {
                                        temp += shiftDown ? "D" : "d";
                                    }
                                    else if (key == Keys.E)
                                    {
                                        temp += shiftDown ? "E" : "e";
                                    }
                                    else if (key == Keys.F)
                                    {
                                        temp += shiftDown ? "F" : "f";
                                    }
                                    else if (key == Keys.G)
                                    {
                                        temp += shiftDown ? "G" : "g";
                                    }
                                    else if (key == Keys.H)
                                    {
                                        temp += shiftDown ? "H" : "h";
                                    }
                                    else if (key == Keys.I)
                                    {
                                        temp += shiftDown ? "I" : "i";
                                    }
                                    else if (key == Keys.J)
                                    {
                                        temp += shiftDown ? "J" : "j";
                                    }
                                    else if (key == Keys.K)
                                    {
                                        temp += shiftDown ? "K" : "k";
                                    }
                                    else if (key == Keys.L)
                                    {
                                        temp += shiftDown ? "L" : "l";
                                    }
                                    else if (key == Keys.M)
                                    {
                                        temp += shiftDown ? "M" : "m";
                                    }
                                    else if (key == Keys.N)
                                    {
                                        temp += shiftDown ? "N" : "n";
                                    }
                                    else if (key == Keys.O)
                                    {
                                        temp += shiftDown ? "O" : "o";
                                    }
                                    else if (key == Keys.P)
                                    {
                                        temp += shiftDown ? "P" : "p";
                                    }
                                    else if (key == Keys.Q)
                                    {
                                        temp += shiftDown ? "Q" : "q";
                                    }
                                    else if (key == Keys.R)
                                    {
                                        temp += shiftDown ? "R" : "r";
                                    }
                                    else if (key == Keys.S)
                                    {
                                        temp += shiftDown ? "S" : "s";
                                    }
                                    else if (key == Keys.T)
                                    {
                                        temp += shiftDown ? "T" : "t";
                                    }
                                    else if (key == Keys.U)
                                    {
                                        temp += shiftDown ? "U" : "u";
                                    }
                                    else if (key == Keys.V)
                                    {
                                        temp += shiftDown ? "V" : "v";
                                    }
                                    else if (key == Keys.W)
                                    {
                                        temp += shiftDown ? "W" : "w";
                                    }
                                    else if (key == Keys.X)
                                    {
                                        temp += shiftDown ? "X" : "x";
                                    }
                                    else if (key == Keys.Y)
                                    {
                                        temp += shiftDown ? "Y" : "y";
                                    }
                                    else if (key == Keys.Z)
                                    {
                                        temp += shiftDown ? "Z" : "z";
                                    }
                                    else if (key == Keys.Add)
                                    {
                                        temp += "+";
                                    }
                                    else if (key == Keys.Decimal)
                                    {
                                        temp += ".";
                                    }
                                    else if (key == Keys.Divide)
                                    {
                                        temp += "/";
                                    }
                                    else if (key == Keys.Multiply)
                                    {
                                        temp += "*";
                                    }
                                    else if (key == Keys.OemBackslash)
                                    {
                                        temp += "\\";
                                    }
                                    else if (key == Keys.OemCloseBrackets)
                                    {
                                        temp += shiftDown ? "}" : "]";
                                    }
                                    else if (key == Keys.OemComma)
                                    {
                                        temp += shiftDown ? "<" : ",";
                                    }
                                    else if (key == Keys.OemMinus)
                                    {
                                        temp += shiftDown ? "_" : "-";
                                    }
                                    else if (key == Keys.OemOpenBrackets)
                                    {
                                        temp += shiftDown ? "{" : "[";
                                    }
                                    else if (key == Keys.OemPeriod)
                                    {
                                        temp += shiftDown ? ">" : ".";
                                    }
                                    else if (key == Keys.OemPipe)
                                    {
                                        temp += shiftDown ? "|" : "\\";
                                    }
                                    else if (key == Keys.OemPlus)
                                    {
                                        temp += shiftDown ? "+" : "=";
                                    }
                                    else if (key == Keys.OemQuestion)
                                    {
                                        temp += shiftDown ? "?" : "/";
                                    }
                                    else if (key == Keys.OemQuotes)
                                    {
                                        temp += shiftDown ? "\"" : "'";
                                    }
                                    else if (key == Keys.OemSemicolon)
                                    {
                                        temp += shiftDown ? ":" : ";";
                                    }
                                    else if (key == Keys.OemTilde)
                                    {
                                        temp += shiftDown ? "~" : "`";
                                    }
                                    else if (key == Keys.Space)
                                    {
                                        temp += " ";
                                    }
                                    else if (key == Keys.Subtract)
                                    {
                                        temp += "-";
                                    }
                                }
                                else
                                {
                                    keyWaits[kc]--;
                                }
                            }
                            else
                            {
                                // Releasing a key re-arms it to type on its next press and
                                // restores the long first wait.
                                keyDowns[kc] = false;
                                keyWaits[kc] = InitialKeyWait;
                            }
                        }
                        // All of this pass's characters are added or none are, and only while the
                        // total stays under answer_length: with answer_length 8 and 7 characters
                        // typed, one more is refused, so replies hold at most answer_length - 1
                        // characters.
                        if (choice.Length + temp.Length < answer_length)
                        {
                            choice += temp;
                        }
                    }
                    // The edited line shows the reply plus a flashing cursor; the node's text is
                    // rewritten on every pass, while choice keeps no cursor.
                    new_head = first_line;
                    for (c = current_line; c > 0; c--)
                    {
                        new_head = new_head.next;
                    }
                    if (redraw_flash)
                    {
                        new_head.text = choice + '_';
                    }
                    else
                    {
                        new_head.text = choice + ' ';
                    }
                }
            } while (!finished);

            this.finished();
            Global.joystick.wait_for_press_before_hold();
            if (!forced_exit)
            {
                // A normal exit plays ATTCKSND when the cancel result was chosen and JUMPSND for
                // any other choice.
                if (choice == endResult)
                {
                    Global.sound_list.play((short)Sound.ATTCKSND);
                }
                else
                {
                    Global.sound_list.play((short)Sound.JUMPSND);
                }
            }

            // Two more frames are drawn with the final line texts before the result is returned.
            for (var d = 0; d < 2; d++)
            {
                Global.EnterDraw();
                Global.ega.clear(0);
                redraw(endResult);
            }
            return choice;
        }

        public void finished()
        {
            text_line_node ptr = first_line, prev_ptr;
            while (ptr != null)
            {
                prev_ptr = ptr;
                ptr = ptr.next;
            }
        }

        /// <summary>
        /// Redraws the whole window for one frame: map, info panel unless on the title page, frame
        /// and fill, portrait, help lines for the window type, visible lines from top_line,
        /// pointers, inventory, screenshots and the controller banner, then swaps pages and closes
        /// the frame. cancel_result non-null switches the help lines to the Back or Esc wording.
        /// </summary>
        public void redraw(string cancel_result)
        {
            short cx = 0, cy = 0;

            short x, y, x_pixel_start, y_pixel_start, x_pixel_end, y_pixel_end, c;
            short shape_num = 0;
            short y_pointer;

            text_line_node current_head;

            bool cancelable = cancel_result != null;
            Draw.figure_draw_boundaries(ref cx, ref cy);

            // cx and cy split into a 16-pixel tile index and an offset inside it: cx 37 gives tile
            // 2 and offset 5, so the window origin x becomes 5 + 16 = 21.
            Global.map.draw((short)(cx >> 4), (short)(cy >> 4), (byte)(cx & 15), (byte)(cy & 15), false);

            x = (short)((cx & 15) + 16);
            y = (short)((cy & 15) + 16);

            if (!Global.title_page)
            {
                Draw.draw_info(x, y);
            }

            // Cells become pixels by shifting left 3 (times 8) plus the origin: x_start 2 with x
            // 21 gives 37.
            x_pixel_start = (short)((x_start << 3) + x);
            y_pixel_start = (short)((y_start << 3) + y);
            x_pixel_end = (short)((x_end << 3) + x);
            y_pixel_end = (short)((y_end << 3) + y);

            font.shape[(int)TalkCons.UP_LEFT_EDGE].put_mem_overlay((ushort)x_pixel_start, (ushort)y_pixel_start);
            font.shape[(int)TalkCons.UP_RIGHT_EDGE].put_mem_overlay((ushort)x_pixel_end, (ushort)y_pixel_start);
            font.shape[(int)TalkCons.DOWN_LEFT_EDGE].put_mem_overlay((ushort)x_pixel_start, (ushort)y_pixel_end);
            font.shape[(int)TalkCons.DOWN_RIGHT_EDGE].put_mem_overlay((ushort)x_pixel_end, (ushort)y_pixel_end);

            for (c = (short)(x_start + 1); c < x_end; c++)
            {
                font.shape[(int)TalkCons.UP_EDGE].put_mem_overlay((ushort)((c << 3) + x), (ushort)y_pixel_start);
                font.shape[(int)TalkCons.DOWN_EDGE].put_mem_overlay((ushort)((c << 3) + x), (ushort)y_pixel_end);
            }

            for (c = (short)(y_start + 1); c < y_end; c++)
            {
                font.shape[(int)TalkCons.LEFT_EDGE].put_mem_overlay((ushort)x_pixel_start, (ushort)((c << 3) + y));
                font.shape[(int)TalkCons.RIGHT_EDGE].put_mem_overlay((ushort)x_pixel_end, (ushort)((c << 3) + y));
            }

            // The fill covers the inner cells only, x_end - x_start - 1 columns by y_end - y_start
            // - 1 rows, inside the border drawn above.
            font.shape[(int)TalkCons.BLANK].put_mem_normal_repeat((ushort)(((x_start + 1) << 3) + x), (ushort)(((y_start + 1) << 3) + y), (ushort)(x_end - (x_start + 1)), (ushort)(y_end - (y_start + 1)));

            if (creature_number >= 0)
            {
                if (Data.creature[creature_number].kind == (sbyte)Cons.CREATURE_VALUE)
                {
                    // Character portraits animate back and forth between frame 0 and WALKSHP - 1.
                    // At each end the frame steps back by 2, so the end frame is shown once per
                    // sweep.
                    if (animation_forward)
                    {
                        animation++;
                        // With WALKSHP 4 the frames run 0, 1, 2, 3, 2, 1, 0, 1, 2 and so on, since
                        // 4 becomes 2 and -1 becomes 1.
                        if (animation >= Data.creature[creature_number].stats[(int)Stat.WALKSHP])
                        {
                            animation -= 2;
                            animation_forward = false;
                        }
                    }
                    else
                    {
                        animation--;
                        if (animation < 0)
                        {
                            animation += 2;
                            animation_forward = true;
                        }
                    }

                    // The shape index adds a block of stats[TOTALSHP] frames for each facing that
                    // dir_move gives for direction.
                    shape_num = (short)(Data.creature[creature_number].shape_number + animation + (Data.creature[creature_number].stats[(int)Stat.TOTALSHP] * Global.dir_move[direction]));
                }
                else
                {
                    // Other kinds loop frames 0 to TOTALSHP - 1; only missiles add a facing block,
                    // and all other kinds use one facing.
                    animation++;
                    if (animation >= Data.creature[creature_number].stats[(int)Stat.TOTALSHP])
                    {
                        animation = 0;
                    }
                    if (Data.creature[creature_number].kind == (sbyte)Cons.MISSILE_VALUE)
                    {
                        shape_num = (short)(Data.creature[creature_number].shape_number + animation + (Data.creature[creature_number].stats[(int)Stat.TOTALSHP] * Global.dir_move[direction]));
                    }
                    else
                    {
                        shape_num = (short)(Data.creature[creature_number].shape_number + animation);
                    }
                }
                // The portrait is centred on the window midpoint minus (x_size - 1) * 4 and placed
                // 8 pixels below the top edge: from 37 to 317 the midpoint is 177, and x_size 3
                // puts it at 169.
                Shapes.creature_shape.shape[shape_num].put_mem_overlay((ushort)(((x_pixel_end - x_pixel_start) >> 1) + x_pixel_start - ((Shapes.creature_shape.shape[shape_num].x_size - 1) << 2)), (ushort)(y_pixel_start + 8));
            }

            string string_message;
            Vector2 string_size;

            if (window_type == window_types.text || window_type >= window_types.reply)
            {
                // Reply types put an extra help line at 24 pixels above the bottom edge, which is
                // why their visible row count is one smaller.
                if (window_type >= window_types.reply)
                {
                    center_string("Alt - Buy Elfland: The Troll Caves!", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 24));
                }

                // Shows the one-based page, for example "(2/3)", with invariant formatting so
                // digits never follow the user's locale.
                string_message = "(" + (current_page + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + "/" + total_pages.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";

                if (Global.options.joystick_on)
                {
                    if (Global.inventory_page)
                    {
                        center_string(string_message, 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 16));
                        center_string("@ButtonY@ @ButtonB@ @Back@ - Stop Reading", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                    }
                    else
                    {
                        // Joystick help depends on the page: only the buttons that move to an
                        // existing page are listed, and a single-page text shows just the stop
                        // line.
                        if (current_page == 0)
                        {
                            if (current_page >= total_pages - 1)
                            {
                                center_string(string_message, 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 16));
                                center_string("@ButtonB@ @Back@ - Stop Reading", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                            }
                            else
                            {
                                center_string("@ButtonA@ - Next Page " + string_message, 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 16));
                                center_string("@ButtonB@ @Back@ - Stop Reading", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                            }
                        }
                        else
                        {
                            if (current_page >= total_pages - 1)
                            {
                                center_string("@ButtonB@ - Previous Page " + string_message, 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 16));
                                center_string("@Back@ - Stop Reading", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                            }
                            else
                            {
                                center_string("@ButtonB@ - Previous Page, @ButtonA@ - Next Page " + string_message, 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 16));
                                center_string("@Back@ - Stop Reading", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                            }
                        }
                    }
                }
                else
                {
                    center_string("Up/Down - Previous/Next Page " + string_message, 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 16));
                    center_string("Enter - Stop Reading", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                }
            }
            else if (window_type == window_types.multiple_choice)
            {
                center_string("Up/Down - Move Pointers", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 16));
                if (Global.options.joystick_on)
                {
                    if (cancelable)
                    {
                        if (show_screen_shots)
                        {
                            center_string("@ButtonB@ @Back@ - Exit, @ButtonA@ - Select Option", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                        }
                        else if (cancel_result == "Continue Game")
                        {
                            center_string("@ButtonB@ @Back@ @Start@ - Continue Game, @ButtonA@ - Select Option", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                        }
                        else
                        {
                            center_string("@ButtonB@ @Back@ - Back, @ButtonA@ - Select Option", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                        }
                    }
                    else
                    {
                        center_string("@ButtonA@ - Select Option", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                    }
                }
                else if (cancelable)
                {
                    center_string("Esc - Back, Enter - Select Option", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                }
                else
                {
                    center_string("Enter - Select Option", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                }
            }
            else
            {
                center_string("Type Reply", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 16));
                if (!Global.options.joystick_on)
                {
                    center_string("Enter - Stop Typing", 3, x_pixel_start, x_pixel_end, (short)(y_pixel_end - 8));
                }
            }

            // Text starts below the portrait; y_pointer counts cells and is raised before each
            // line, so the first line sits one row lower.
            if (creature_number >= 0)
            {
                y_pointer = (short)(y_start + Shapes.creature_shape.shape[shape_num].y_size);
            }
            else
            {
                y_pointer = y_start;
            }

            current_head = first_line;
            for (c = top_line; c > 0; c--)
                current_head = current_head.next;

            c = (short)(top_line - 1);
            do
            {
                c++;
                y_pointer++;
                // Types above text are centred, and in choice or long-reply windows the selected
                // one is drawn in font 1; running text is drawn left-aligned, where print_string
                // takes the added 8 back off, so it starts at x_pixel_start.
                if (current_head.question > question_types.text)
                {
                    if ((window_type == window_types.long_reply || window_type == window_types.multiple_choice) && c == current_line)
                    {
                        center_string(current_head.text, 1, x_pixel_start, x_pixel_end, (short)((y_pointer << 3) + y));
                    }
                    else
                    {
                        center_string(current_head.text, current_head.font_type, x_pixel_start, x_pixel_end, (short)((y_pointer << 3) + y));
                    }
                }
                else
                {
                    print_string(current_head.text, current_head.font_type, (short)(x_pixel_start + 8), (short)((y_pointer << 3) + y));
                }

                // The pointers sit on both sides of x_pixel_start + 149, each at the measured text
                // width divided by 8 plus 12 from it.
                if (window_type == window_types.multiple_choice && c == current_line)
                {
                    string_size = Draw.measure_string(current_head.text);
                    string_size.X = (string_size.X / 8.0f) + 12;

                    font.shape[(int)TalkCons.LEFT_POINTER].put_mem_overlay((ushort)(x_pixel_start + 149 - string_size.X), (ushort)((y_pointer << 3) + y));
                    font.shape[(int)TalkCons.RIGHT_POINTER].put_mem_overlay((ushort)(x_pixel_start + 149 + string_size.X), (ushort)((y_pointer << 3) + y));
                }
                current_head = current_head.next;
            } while (y_pointer < y_end - 3 - ((window_type < window_types.reply) ? 0 : 1) && current_head != null);

            if (Global.inventory_page)
            {
                Draw.draw_inventory(x, y, font.shape[(int)TalkCons.BLANK]);
            }

            if (show_screen_shots)
            {
                // Screenshots are drawn at fixed positions, with both position and size multiplied
                // by safe_scale.
                ElflandReloaded.Instance.SpriteBatch.Draw(Global.screenShot0, new Vector2(75.0f, 424.0f) * Global.options.safe_scale, null,
                    Color.White, 0.0F, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0.0F);
                ElflandReloaded.Instance.SpriteBatch.Draw(Global.screenShot1, new Vector2(860.0f, 424.0f) * Global.options.safe_scale, null,
                    Color.White, 0.0F, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0.0F);
            }

            Xna.Input input;
            lock (input = ElflandReloaded.Instance.Input)
            {
                // The message gets a black outline from four copies shifted one unit up, down,
                // left and right, then a white copy on top.
                if (Global.drawDisconnected)
                {
                    var disconnectMessage = "Reconnect Controller";
                    var disconnectSize = ElflandReloaded.Instance.SpriteFont.MeasureString(disconnectMessage);
                    var disconnectPosition = new Vector2(640 - (disconnectSize.X / 2), 360 - (disconnectSize.Y / 2));
                    disconnectPosition.X /= 2.0f;

                    ElflandReloaded.Instance.SpriteBatch.Draw(Global.disconnectImage, (disconnectPosition - new Vector2(18.0f, 7.0f)) * Global.options.safe_scale, null,
                        Color.White, 0.0F, new Vector2(0, 0), new Vector2(2.5f, 1.8f) * Global.options.safe_scale, SpriteEffects.None, 0.0F);
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, disconnectMessage, (disconnectPosition + new Vector2(1.0f, 0.0f)) * Global.options.safe_scale, Color.Black, 0.0F, new Vector2(0, 0), 2.0F * Global.options.safe_scale, SpriteEffects.None, 0.0F);
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, disconnectMessage, (disconnectPosition + new Vector2(-1.0f, 0.0f)) * Global.options.safe_scale, Color.Black, 0.0F, new Vector2(0, 0), 2.0F * Global.options.safe_scale, SpriteEffects.None, 0.0F);
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, disconnectMessage, (disconnectPosition + new Vector2(0.0f, 1.0f)) * Global.options.safe_scale, Color.Black, 0.0F, new Vector2(0, 0), 2.0F * Global.options.safe_scale, SpriteEffects.None, 0.0F);
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, disconnectMessage, (disconnectPosition + new Vector2(0.0f, -1.0f)) * Global.options.safe_scale, Color.Black, 0.0F, new Vector2(0, 0), 2.0F * Global.options.safe_scale, SpriteEffects.None, 0.0F);
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, disconnectMessage, disconnectPosition * Global.options.safe_scale, Color.White, 0.0F, new Vector2(0, 0), 2.0F * Global.options.safe_scale, SpriteEffects.None, 0.0F);
                }
            }

            // Swaps and copies the EGA pages and closes the frame that the caller opened with
            // EnterDraw.
            Global.ega.switch_page();
            Global.ega.copy_page();
            Global.ExitDraw();
        }

        /// <summary>
        /// A partial repaint paced by elf_timer: it redraws only the side edges, the portrait area
        /// and the lines whose highlight changed, moving pointers to the window edges instead of
        /// beside the text. It closes the frame with ExitDraw but does not open it, so the caller
        /// must call EnterDraw first.
        /// </summary>
        public void draw()
        {
            short cx = 0, cy = 0;

            short x_pixel_start, x_pixel_end, x, y, y_pixel_start, c, creature_x;

            short shape_num = 0;
            short y_pointer;

            text_line_node current_head;

            Global.elf_timer.init(4);

            Draw.figure_draw_boundaries(ref cx, ref cy);

            x = (short)((cx & 15) + 16);
            y = (short)((cy & 15) + 16);

            x_pixel_start = (short)((x_start << 3) + x);
            y_pixel_start = (short)((y_start << 3) + y);
            x_pixel_end = (short)((x_end << 3) + x);
            for (c = (short)(y_start + 1); c < y_end; c++)
            {
                font.shape[(int)TalkCons.LEFT_EDGE].put_mem_overlay((ushort)x_pixel_start, (ushort)((c << 3) + y));
                font.shape[(int)TalkCons.RIGHT_EDGE].put_mem_overlay((ushort)x_pixel_end, (ushort)((c << 3) + y));
            }

            if (creature_number >= 0)
            {
                if (Data.creature[creature_number].kind == (sbyte)Cons.CREATURE_VALUE)
                {
                    if (animation_forward)
                    {
                        animation++;
                        if (animation >= Data.creature[creature_number].stats[(int)Stat.WALKSHP])
                        {
                            animation -= 2;
                            animation_forward = false;
                        }
                    }
                    else
                    {
                        animation--;
                        if (animation < 0)
                        {
                            animation += 2;
                            animation_forward = true;
                        }
                    }

                    shape_num = (short)(Data.creature[creature_number].shape_number + animation + (Data.creature[creature_number].stats[(int)Stat.TOTALSHP] * Global.dir_move[direction]));
                }
                else
                {
                    animation++;
                    if (animation >= Data.creature[creature_number].stats[(int)Stat.TOTALSHP])
                    {
                        animation = 0;
                    }
                    if (Data.creature[creature_number].kind == (sbyte)Cons.MISSILE_VALUE)
                    {
                        shape_num = (short)(Data.creature[creature_number].shape_number + animation + (Data.creature[creature_number].stats[(int)Stat.TOTALSHP] * Global.dir_move[direction]));
                    }
                    else
                    {
                        shape_num = (short)(Data.creature[creature_number].shape_number + animation);
                    }
                }

                // Portrait column in cells: window centre cell less half the portrait width; the
                // BLANK patch under it is one cell wider than the portrait and as tall, so the
                // last frame is erased first.
                creature_x = (short)((x_end - x_start >> 1) + x_start - (Shapes.creature_shape.shape[shape_num].x_size >> 1));

                font.shape[(int)TalkCons.BLANK].put_mem_normal_repeat((ushort)((creature_x << 3) + x), (ushort)(y_pixel_start + 8), (ushort)(Shapes.creature_shape.shape[shape_num].x_size + 1), Shapes.creature_shape.shape[shape_num].y_size);

                Shapes.creature_shape.shape[shape_num].put_mem_overlay((ushort)((x_pixel_end - x_pixel_start >> 1) + x_pixel_start - (Shapes.creature_shape.shape[shape_num].x_size - 1 << 2)), (ushort)(y_pixel_start + 8));
            }

            if (creature_number >= 0)
            {
                y_pointer = (short)(y_start + Shapes.creature_shape.shape[shape_num].y_size);
            }
            else
            {
                y_pointer = y_start;
            }

            current_head = first_line;
            for (c = top_line; c > 0; c--)
                current_head = current_head.next;

            c = (short)(top_line - 1);
            do
            {
                c++;
                y_pointer++;
                // The long-reply line is blanked and redrawn in font 1 on every call.
                if (window_type == window_types.long_reply && c == current_line)
                {
                    font.shape[(int)TalkCons.BLANK].put_mem_normal_repeat((ushort)((x_start + 1 << 3) + x), (ushort)((y_pointer << 3) + y), (ushort)(x_end - (x_start + 1)), 1);
                    center_string(current_head.text, 1, x_pixel_start, x_pixel_end, (short)((y_pointer << 3) + y));
                }
                // When the selection moved, the old line is blanked and redrawn in font 0 so its
                // highlight goes away.
                if (window_type == window_types.multiple_choice && c == old_current_line && current_line != old_current_line)
                {
                    font.shape[(int)TalkCons.BLANK].put_mem_normal_repeat((ushort)((x_start + 1 << 3) + x), (ushort)((y_pointer << 3) + y), (ushort)(x_end - (x_start + 1)), 1);
                    center_string(current_head.text, 0, x_pixel_start, x_pixel_end, (short)((y_pointer << 3) + y));
                }

                if (window_type == window_types.multiple_choice && c == current_line)
                {
                    if (current_line != old_current_line)
                    {
                        font.shape[(int)TalkCons.BLANK].put_mem_normal_repeat((ushort)((x_start + 1 << 3) + x), (ushort)((y_pointer << 3) + y), (ushort)(x_end - (x_start + 1)), 1);
                        center_string(current_head.text, 1, x_pixel_start, x_pixel_end, (short)((y_pointer << 3) + y));
                    }

                    font.shape[(int)TalkCons.LEFT_POINTER].put_mem_overlay((ushort)x_pixel_start, (ushort)((y_pointer << 3) + y));
                    font.shape[(int)TalkCons.RIGHT_POINTER].put_mem_overlay((ushort)x_pixel_end, (ushort)((y_pointer << 3) + y));
                }
                current_head = current_head.next;
            } while (y_pointer < y_end - 3 - ((window_type < window_types.reply) ? 0 : 1) && current_head != null);

            if (Global.inventory_page)
            {
                Draw.draw_inventory(x, y, font.shape[(int)TalkCons.BLANK]);
            }

            Global.elf_timer.wait();

            Global.ega.switch_page();
            Global.ega.copy_page();
            Global.ExitDraw();
        }

        /// <summary>
        /// font_type must be 0 to 3 to index font_colors; the x passed in is moved 8 pixels left
        /// before drawing.
        /// </summary>
        public void print_string(string line, byte font_type, short x, short y)
        {
            Draw.draw_outline_text_in_text_window(line, x - 8, y, Global.ega.get_rgb_color(font_colors[font_type]));
        }

        /// <summary>
        /// Centres the text on the midpoint of the two pixel edges, for example (37 + 317) / 2 =
        /// 177.
        /// </summary>
        public void center_string(string line, byte font_type, short x_pixel_start, short x_pixel_end, short y)
        {
            Draw.draw_centered_outline_text_in_text_window(line, (x_pixel_start + x_pixel_end) / 2, y, Global.ega.get_rgb_color(font_colors[font_type]));
        }

        public string decode(string line)
        {
            string input = line;

            for (var c = 0; c < input.Length; c++)
            {
            }
            return input;
        }

    }
}
