// Helpers for playing the game in tests: a new game, the player put where a job happens, items
// given as pick-ups give them, keys held for frames, and talk windows read and closed.
using System;
using System.Reflection;
using ElflandReloaded;
using Elfland = ElflandReloaded.ElflandReloaded;

namespace Tests.Host
{
    public static class PlayHost
    {
        public static creature_list_node_object Player
        {
            get { return Global.map.list.list[0]; }
        }

        /// <summary>
        /// A new Normal game for Elfie, its greetings read, then the cheat teleport to the map's start point when
        /// another map is asked for; the cheat mode ends with the teleport.
        /// </summary>
        public static void Start(Elfland game, string map = "VILLAGE")
        {
            ElflandHost.NewGame(game);
            // The elves by the start walk up to greet the elf: their windows are read to the end.
            for (int i = 0; i < 25; i++)
            {
                if (!Playing(game))
                    Read(game, "");
            }
            if (map != "VILLAGE")
            {
                Global.cheat_mode = true;
                Global.cheat_mode_teleport = (short)Array.IndexOf(Global.map_change.maps, map);
                game.FramesUntil(() => Global.map_change.map_name == map, 10);
                Global.cheat_mode = false;
            }
            game.Frames(2);
        }

        /// <summary>
        /// Index in the creature list of the first creature of that number, -1 if none.
        /// </summary>
        public static int Find(int creature)
        {
            for (int i = 0; i < Global.map.list.total_creatures; i++)
                if (Global.map.list.list[i].creature_number == creature)
                    return i;
            return -1;
        }

        /// <summary>
        /// Puts the player at a pixel position, standing still.
        /// </summary>
        public static void Place(int x, int y)
        {
            creature_list_node_object player = Player;
            player.x = (short)x;
            player.y = (short)y;
            player.stats[0].value = 0;
            player.stats[3].value = 0;
            player.stats[4].value = 0;
            player.stats[6].value = 0;
            player.forced_magnitude = 0;
            player.flags[1] = false;
        }

        /// <summary>
        /// Gives the player an item as its pick-up tile gives it.
        /// </summary>
        public static void Give(int item, int times = 1)
        {
            for (int i = 0; i < times; i++)
                Programs.object_help((short)item, 0);
        }

        public static int Count(int item)
        {
            creature_list_node_object node = Player.search((short)item);
            return node == null ? 0 : node.stats[9].value;
        }

        /// <summary>
        /// Holds keys (xdotool names, space separated) for frames of play, then lets them go.
        /// </summary>
        public static void Hold(this Elfland game, string keys, int frames)
        {
            GameHost.Xdotool("keydown " + keys);
            try
            {
                for (int i = 0; i < frames; i++)
                {
                    int tick = AnimationTick();
                    game.Frames(1);
                    // A creature that talks on the way has its window read, and the keys go on.
                    if (AnimationTick() == tick && !Playing(game))
                    {
                        GameHost.Xdotool("keyup " + keys);
                        Read(game, "");
                        GameHost.Xdotool("keydown " + keys);
                    }
                }
            }
            finally
            {
                GameHost.Xdotool("keyup " + keys);
            }
            game.Frames(1);
        }

        static int AnimationTick()
        {
            return (int)typeof(map_object).GetField("animation_tick", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Global.map);
        }

        /// <summary>
        /// True while the main loop plays, false while a window waits over the paused game.
        /// </summary>
        public static bool Playing(Elfland game)
        {
            int tick = AnimationTick();
            game.Frames(2);
            return AnimationTick() > tick;
        }

        /// <summary>
        /// Waits for a window holding text, then reads it to its end with Enter until play goes
        /// on or another window opens; false if no such window opened.
        /// </summary>
        public static bool Read(Elfland game, string text, int frames = 60)
        {
            if (!game.FramesUntil(() => string.Join(" ", ElflandHost.WindowLines()).Contains(text) && !Playing(game), frames))
                return false;
            string shown = string.Join(" ", ElflandHost.WindowLines());
            for (int i = 0; i < 10 && !Playing(game) && string.Join(" ", ElflandHost.WindowLines()) == shown; i++)
                game.Key("Return");
            return true;
        }
    }
}
