using System;

using Microsoft.Xna.Framework;

using Xna;

namespace ElflandReloaded {
    /// <summary>
    /// Provides the main entry point into game logic.
    /// </summary>
    public static class Elf1 {
        public const string TITLE_SCREEN_MAP = "TITLE";

        public static volatile bool gotHighScoreName;
        public static volatile bool gotOK;


	public static void writeln_center(string write_str) {
		// Counts down to zero from the padding a string would need to be centred on an 80-column
		// line; a string of 78 or more characters starts the count at zero or below and wraps
		// around the short range.
		short i=(short)(39-(write_str.Length>>1));

		do { i--; } while (i!=0);
	}

        public static void main_loop()
            {

            bool close_loop = false, close_inner_loop;
            bool skip_move;
	    short rank;
	    string rank_text;
	    short player_x = 0, player_y = 0;
	    high_score_object high_score = null;
	    bool lost_randomization;


	    close_loop=false;


	    do
            {

		close_inner_loop=false;
		skip_move=false;

		do
                {
		    Global.EnterDraw();
		    Global.ega.clear(0); // blackout edges

                    Global.elf_timer.init(4);
		    if (!skip_move) {
                        Programs.move_all_creatures();
		    }
		    else {
			skip_move=false;
		    }


		    if (!Global.ega.inFrame)
			Global.ega.clear(0); // for first pass blackout page
		        Draw.draw_screen();


		    Global.elf_timer.wait();
		    Global.ega.switch_page();

		    Global.ExitDraw();

                    Global.sound_list.play_all();

		    // Blank slots are packed before slot 0 is read as the player below.
		    Global.map.list.pack();
		    if (!Global.player_dead
                        &&  Global.map.list.list[0].stats[(int)Stat.LIFE].value>0
                        )
                        {
			if (!Global.cheat_mode
                            || Global.cheat_mode_teleport < 0
                            )
                            {
			    player_x=Global.map.list.list[0].x;
			    player_y=Global.map.list.list[0].y;
			    // The player counts as leaving the map within one 16-pixel tile of any edge, at 24
			    // pixels for the bottom edge. x_size-1<<4 parses as (x_size-1)*16.
			    if (player_x<16
                                || player_y<16
                                || player_x+16 > Global.map.x_size-1<<4
                                || player_y+24 > Global.map.y_size-1<<4)
			    {
				if (Global.map_change.init(Global.map_change.map_name,
                                    (sbyte)MapChangeCons.PLAYER_AT_BOUNDARY, player_x, player_y, true))
				{
				    Global.map_change.change();
				    // After a map change the next frame skips one movement step, so creatures are
				    // drawn in their new places before they move.
				    skip_move=true;
				}
			    }
			}

			if (Global.cheat_mode && Global.cheat_mode_teleport >= 0)
			{
			    if (Global.map_change.init(Global.map_change.map_name,
							(sbyte)MapChangeCons.PLAYER_CHEAT_TELEPORT, 
							player_x,
							player_y, true))
			    {
				Global.map_change.change();
				skip_move=true;
			    }
			    // Resetting to -1 makes the teleport fire only once per request.
			    Global.cheat_mode_teleport=-1;
			}
		    }

                    if (Global.player_dead)
                        {
			close_inner_loop=true;
		    }

		    // The Guide showing, the pad being disconnected, or the trial ending all force the
		    // main menu, which pauses the game.
		    if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
			Global.bring_up_main_menu=true;

                    lock (ElflandReloaded.Instance.Input)
                    {
                        if (!ElflandReloaded.Instance.Input.GetGamePadState().IsConnected)
                            Global.bring_up_main_menu = true;
                    }

		    if (Global.IsTrialOver())
			Global.bring_up_main_menu = true;

		    if (Global.map.list.list[0].stats[(int)Stat.LIFE].value>0
			    ||  Global.game_over_popup)
		    {
			if (!close_inner_loop)
			{
			    if ((!Global.game_over_popup && Global.bring_up_inventory)
				    || Global.bring_up_main_menu)
			    {
				if (!Global.game_over_popup && Global.bring_up_inventory)
				{
				    Global.inventory_page=true;
				    Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);
				    Global.talk_window.add("Inventory", 6);
				    Global.talk_window.add("",2);
				    Global.talk_window.add("Berries", 4);
				    Global.talk_window.add("",2);
				    Global.talk_window.add("",2);
				    Global.talk_window.add("",2);
				    Global.talk_window.add("Other Objects",4);
				    Global.talk_window.add("",2);
				    Global.talk_window.add("",2);
				    Global.talk_window.add("",2);
				    Global.talk_window.add("Score",4);


				    Global.talk_window.interaction("");

				    Global.inventory_page=false;
				}
                                // Any main menu result other than PLAY_MAP ends both loops. The outer
                                // loop's test below decides the same way whether to start another game.
                                if (Global.bring_up_main_menu &&
                                    MainMenu.main_menu() != (int)MainMenuCons.PLAY_MAP
                                    )
                                    {
				    close_inner_loop=true;
				    close_loop=true;
				}
			    }
			}
		    }

		    // Both requests are cleared every frame, so a request made while no popup can open is
		    // dropped.
		    Global.bring_up_main_menu=false;
		    Global.bring_up_inventory=false;
		}
                while (!close_inner_loop);

		if (Global.player_dead)
		{
		    Global.player_dead=false;
		    Global.currently_in_game=false;

		    if (!Global.cheat_mode)
                        {
			switch (Global.player_level) {
                        case (short)Cons.NORMAL_DIFFICULTY:
			    high_score=Global.normal_high;
			    break;

                        case (short)Cons.EASY_DIFFICULTY:
			    high_score=Global.easy_high;
			    break;

                        case (short)Cons.VERY_EASY_DIFFICULTY:
			    high_score=Global.very_easy_high;
			    break;
			}

			lost_randomization=true;

			// The score combines the SCORE maximum times WRAP_AROUND_SCORE with its value, computed in long so
			// the product does not overflow short.
			if (high_score.check_add(Global.map.list.list[0].stats[(int)Stat.SCORE].value+Global.map.list.list[0].stats[(int)Stat.SCORE].maximum*(long)Cons.WRAP_AROUND_SCORE)>0)
			{
			    // In trial mode the score is kept out of the table unless the player unlocks the
			    // game during the prompt.
			    if (Global.IsTrialMode())
			    {
				lost_randomization=false;
				bool trying = false;
    
				// The prompt repeats until the player chooses to continue or the game stops being
				// in trial mode.
				while (!trying && Global.IsTrialMode())
				{
				    Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
				    Global.talk_window.add("",2);
				    Global.talk_window.add("You cannot save high scores in trial mode!",6);
				    Global.talk_window.add("Unlock the game to record your high score.",6);
				    Global.talk_window.add("",2);
				    Global.talk_window.add("Unlock Game",3);
				    Global.talk_window.add("Continue Without Saving",7);
				    string trial_reminder = Global.talk_window.interaction("");
				    if (trial_reminder == "Unlock Game")
				    {
					Global.UnlockGame(true);
				    }
				    else if (trial_reminder == "Continue Without Saving")
				    {
					trying=true;
				    }
				}

				if (!Global.IsTrialMode())
				    lost_randomization=true;
			    }
			}

			// rank is the 1-based place returned by add(); 0 means the score did not place, and
			// nothing further is shown.
			if (lost_randomization)
					rank=high_score.add(Global.map.list.list[0].stats[(int)Stat.SCORE].value+Global.map.list.list[0].stats[(int)Stat.SCORE].maximum*(long)Cons.WRAP_AROUND_SCORE);
			else
				rank=0;


			if (rank>0)
			{
			    rank_text=rank.ToString(System.Globalization.CultureInfo.InvariantCulture);

			    // The flag is volatile because GetHighScoreName sets it on the Guide callback
			    // thread while this loop polls it.
			    gotHighScoreName = false;
			    string lastUsedName;
			    Global.FindSignedInGamer();
			    if (Global.signedInGamer != null)
				lastUsedName = Global.signedInGamer.Gamertag;
			    else
				lastUsedName = "NoName";
			    // The suggested name is reset only when the signed-in gamer changes, so a name
			    // typed earlier is kept for the same gamer.
			    if (lastUsedName != Global.lastGamerName)
			    {
				Global.lastGamerName=lastUsedName;
				Global.highScoreName=Global.lastGamerName;
			    }

			    bool keyboardWaiting = false;

			    // BeginShowKeyboardInput throws while the Guide is already showing; the screen
			    // keeps drawing and the call is retried until it is accepted.
			    while (!keyboardWaiting && !gotHighScoreName)
			    {
				try {
				    Microsoft.Xna.Framework.GamerServices.Guide.BeginShowKeyboardInput(ElflandReloaded.Instance.Input.ActivePlayerIndex.Value, // active controlling player
											 "Congratulations!", // title
											 "You are #" + rank_text + " on the high score list!", // description
											 Global.highScoreName, // starting text
											 GetHighScoreName,
											 null);

				    keyboardWaiting=true;
				}
				catch (Microsoft.Xna.Framework.GamerServices.GamerServicesNotAvailableException)
				{
				    // Without gamer services no name can be entered, so the waiting loop is
				    // skipped and the name falls back below.
				    gotHighScoreName=true;
				}
				catch (Microsoft.Xna.Framework.GamerServices.GuideAlreadyVisibleException)
				{
				    Global.EnterDraw();
				    Global.ega.clear(0);

				    Global.elf_timer.init(4);

				    Draw.draw_screen();


				    Global.elf_timer.wait();
				    Global.ega.switch_page();

				    Global.ExitDraw();
				}
			    }

			    // The frames keep being drawn until the callback sets gotHighScoreName.
			    while (!gotHighScoreName)
			    {
				Global.EnterDraw();
				Global.ega.clear(0);

				Global.elf_timer.init(4);

				Draw.draw_screen();


				Global.elf_timer.wait();
				Global.ega.switch_page();

				Global.ExitDraw();
			    }

			    if (Global.highScoreName == "")
				Global.highScoreName = lastUsedName;

                            high_score.name[rank-1] = Global.highScoreName;

                            Global.lastHighScoreString = high_score.name[rank-1] + " " + high_score.score[rank-1] + " ";


			    Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);

			    switch (Global.player_level) {
                            case (short)Cons.NORMAL_DIFFICULTY:
				Global.talk_window.add("Hard Difficulty High Score List",6);
				Global.lastHighScoreString+="on Hard";
				break;
                            case (short)Cons.EASY_DIFFICULTY:
				Global.talk_window.add("Normal Difficulty High Score List",6);
				Global.lastHighScoreString+="on Normal";
				break;
                            case (short)Cons.VERY_EASY_DIFFICULTY:
				Global.talk_window.add("Easy Difficulty High Score List",6);
				Global.lastHighScoreString+="on Easy";
				break;
			    }
			    Global.talk_window.add("",2);

			    high_score.draw(rank);

			    Global.talk_window.interaction("");

			}



			// The table is saved after every death, whether a new entry was added or not.
			// player_level 1, 2 and 3 map to the NOR, EAS and VER files.
			switch (Global.player_level) {
                        case (short)Cons.NORMAL_DIFFICULTY:
			    Global.normal_high=high_score;
			    Global.normal_high.save(high_score_object.NORMAL_FILE_NAME);
			    break;

                        case (short)Cons.EASY_DIFFICULTY:
			    Global.easy_high=high_score;
			    Global.easy_high.save(high_score_object.EASY_FILE_NAME);
			    break;

                        case (short)Cons.VERY_EASY_DIFFICULTY:
			    Global.very_easy_high=high_score;
			    Global.very_easy_high.save(high_score_object.VERY_EASY_FILE_NAME);
			    break;
			}

		    }

		    Global.cheat_mode=false;
		    Global.game_over_popup=false;
		}

                if ((!close_loop) && (MainMenu.main_menu()!=(int)MainMenuCons.PLAY_MAP))
                    {
		    close_loop=true;
		}

	    }
            while (!close_loop);
	}

	public static void GetHighScoreName(IAsyncResult result)
	{
	    Global.highScoreName = Microsoft.Xna.Framework.GamerServices.Guide.EndShowKeyboardInput(result);
	    if (Global.highScoreName == null)
		Global.highScoreName = "";
	    // Removes every character outside printable ASCII, and the next line trims the name to at
	    // most 25 characters.
	    Global.highScoreName = System.Text.RegularExpressions.Regex.Replace(Global.highScoreName, "[^a-zA-Z0-9 \\!\\@\\#\\$\\%\\^\\&\\*\\(\\)\\{\\}\\[\\]\\:\\'\\;\\\"\\/\\?\\.\\>\\,\\<\\~\\`\\-\\\\_\\=\\+\\|]*", "");
	    Global.highScoreName = Global.highScoreName.Substring(0, System.Math.Min(Global.highScoreName.Length, 25));

	    gotHighScoreName = true;
	}



	public static void title_screen_draw(ref short x, ref short y)
	{
            Global.EnterDraw();
	    Global.ega.clear(0); // blackout edges

            Global.elf_timer.init(4);

            Programs.move_all_creatures();


	    // The title view scrolls the title map; the low four bits give the pixel offset inside a
	    // 16-pixel tile, and the high bits give the tile index.
	    Draw.figure_draw_boundaries(ref x, ref y);
	    short block_x = (short)(x & 15);
	    short block_y = (short)(y & 15);
	    Global.map.draw((short)(x >> 4), (short)(y >> 4), (byte)block_x, (byte)block_y, true);

	    block_x=(short)(12+block_x);
            Global.talk_window.center_string("Volume One",                               1, block_x, (short)(block_x+320), (short)(block_y+61));
            Global.talk_window.center_string("Gorgimer's Castle",                        2, block_x, (short)(block_x+320), (short)(block_y+61+8));
            Global.talk_window.center_string("Press @ButtonA@ or @Start@",               0, block_x, (short)(block_x+320), (short)(block_y+61+24));
            Global.talk_window.center_string("Copyright    2009 IxviNex LLC",   0, block_x, (short)(block_x+320), (short)(block_y+61+96));
            Global.talk_window.center_string("All Rights Reserved",                      0, block_x, (short)(block_x+320), (short)(block_y+61+104));

	    // Copyright symbol
	    Vector2 scale = new Vector2(444, 563) * Global.options.safe_scale;
	    ElflandReloaded.Instance.SpriteBatch.Draw(
		Texture.GetCreature(Texture.CreatureImage.FontCopyright),
		scale,
		null,
		talk_window_object.font_rgb_colors[0],
		0f,
		Vector2.Zero,
		Global.options.safe_scale,
		Microsoft.Xna.Framework.Graphics.SpriteEffects.None,
		0f);

            Global.elf_timer.wait();
            Global.ega.switch_page();

            Global.ExitDraw();
        }

	public static void title_screen()
	{
	    short x=0, y=0;
	    bool play_the_music;
	    int frames = 10;

	    Global.map_change.init(TITLE_SCREEN_MAP, (sbyte)MapChangeCons.PLAYER_AT_MAP_START, -1, -1, false);
	    Global.map_change.change();
	    // Slot 0 becomes creature 17 with draw turned off, so no player figure appears on the
	    // title map.
	    Global.map.list.list[0].creature_number = (short)Creature.CLOUDMAN; // Don't draw the figure
	    Global.map.list.list[0].draw=false;

	    Global.title_page=true;

	    Global.keyboard.restore();
	    play_the_music=true;
	    Global.options.joystick_on=true;
	    bool key_mode_detected = false;
	    bool pad_mode_detected = false;
	    bool startingUp = true;

	    Storage storage = ElflandReloaded.Instance.Storage;

	    Global.options.init();

	    // The loop runs only until a storage device is chosen and connected; if one is already
	    // connected, the title screen is skipped straight to loading.
	    if (storage.Device == null || !storage.Device.IsConnected)
	    {
	    do
            {

		title_screen_draw(ref x, ref y);
                if (play_the_music)
                    {
		    // The music starts after a 10-frame delay.
		    if (frames > 0)
			frames--;
		    else
                        {
			Global.sound_list.play((short)Sound.ELFSND);
			play_the_music=false;
			Global.sound_list.play_music((short)Music.LIGHTMUS);
		    }
		}
		else
		    Global.sound_list.play_all();
		Global.screen_x=x; Global.screen_y=y;
		Global.map.list.pack();

		// Reports that the storage device was lost. The loop keeps drawing frames until the OK
		// callback sets gotOK, then resumes the music that matches light_on.
		if (Global.warnPlayer)
		{
		    Global.sound_list.stop_music(); // just to be safe

		    gotOK = false;
		    bool errorWaiting = false;

		    while (!errorWaiting && !gotOK)
		    {
			try {
			    Microsoft.Xna.Framework.GamerServices.Guide.BeginShowMessageBox("Storage device disconnected", // title
										     @"The storage device was disconnected. As a result, the current game has been lost and you have been taken to the title screen.", // description
										     new string[] { "Ok" }, // buttons
										     0, // focus button
										     Microsoft.Xna.Framework.GamerServices.MessageBoxIcon.Warning, // icon
										     GetOK,
										     null);

			    errorWaiting=true;
			}
			catch (Microsoft.Xna.Framework.GamerServices.GamerServicesNotAvailableException)
			{
			    gotOK=true;
			}
			catch (Microsoft.Xna.Framework.GamerServices.GuideAlreadyVisibleException)
			{
			    title_screen_draw(ref x, ref y);
			}
			catch (System.InvalidOperationException)
			{
			    gotOK=true;
			}
		    }


		    while (!gotOK)
		    {
			title_screen_draw(ref x, ref y);
		    }


		    Global.warnPlayer=false;
		    if (Global.light_on)
			Global.sound_list.play_music((short)Music.LIGHTMUS);
		    else
			Global.sound_list.play_music((short)Music.DARKMUS);
		    continue;
		}

		else if (Global.options.joystick_on)
		    Global.joystick.read();

		if (!key_mode_detected)
                    {
                    if (!Global.options.joystick_on || !pad_mode_detected)
                        {
                        lock (ElflandReloaded.Instance.Input)
                        {
                            key_mode_detected = ElflandReloaded.Instance.Input.DetectActivePlayerWithKeyboard();
                            pad_mode_detected = ElflandReloaded.Instance.Input.DetectActivePlayerWithGamePad();
                        }
                    }
		}

		if (startingUp)
		{
		    // Startup ends when a keyboard or, if the joystick is on, a gamepad is detected; that
		    // player is then prompted for a storage device.
		    startingUp = !key_mode_detected && (!Global.options.joystick_on || !pad_mode_detected);
		    if (!startingUp)
		    {
			Global.FindSignedInGamer();
			storage.PlayerToPrompt = ElflandReloaded.Instance.Input.ActivePlayerIndex.Value;
			storage.PromptForDevice();
		    }
		}
	    }
            while (startingUp || storage.Device == null || !storage.Device.IsConnected);
	    }

	    if (!pad_mode_detected)
		Global.options.joystick_on = false; // Don't turn it on if it wasn't on initially (or not available)

	    if (Global.keypressed())
		Global.readkey(); // chew up that annoying input

	    Global.keyboard.init();

	    // The save and config files are loaded only after a device is chosen, and init_elf writes
	    // them back after title_screen returns.
	    Global.map_change.load_game_info(map_change_object.GAME_INFO_FILE_NAME);
	    Global.options.load(options_object.OPTIONS_FILE_NAME);
	    Global.normal_high.load(high_score_object.NORMAL_FILE_NAME);
	    Global.easy_high.load(high_score_object.EASY_FILE_NAME);
	    Global.very_easy_high.load(high_score_object.VERY_EASY_FILE_NAME);


	    if (MainMenu.main_menu() == (int)MainMenuCons.PLAY_MAP)
            {
		Global.title_page=false;
		main_loop();
	    }
	}


	public static void GetOK(IAsyncResult result)
	{
	    Microsoft.Xna.Framework.GamerServices.Guide.EndShowMessageBox(result);

	    gotOK = true;
	}



	/// <summary>
	/// call once the ui is ready to use (so error messages will work)
	/// only then it begins preloading.
	/// </summary>
	public static void init_elf() {

		if (Global.error.error())
			Global.error.error_halt();      /* geht nicht: vielleicht "out of memory" */

		else if (Global.ega.init(false)) {
			if (Global.error.error()) {
				Global.ega.restore();
				Global.error.error_halt();
				}
			else {
				Global.init_global();

				Data.init_data();

				Shapes.init_shapes();

				Programs.init_programs();

				talk_window_object.init_talk_window();

				Draw.init_draw();

				map_object.init_map();

				Global.initialized = true; // set it so that controls can show stuff if needed

				// insert the terrain into ega card
				Global.ega.set_offset_bytes((byte)EgaCons.EGA_START_OFFSET_BYTES, (ushort)EgaCons.EGA_START_LINES);
                map_object.ega_terrain_pointer = (short)Global.ega.ega_pointer;
                Shapes.terrain_shape.insert_ega();

				// These volumes must be set before sound_list.init(); without a blaster the music
				// volume is forced to zero.
				Global.options.music_volume = 0.8f; // before sound_list.init()
                Global.options.sound_volume = 1f;

				Global.map_change.init_game_info();
				Global.keyboard.init();
				Global.blaster.init();
				if (!Global.blaster.music_on)
					Global.options.music_volume = 0; // keep music off if no blaster

				if (!Global.blaster.voice_on)
					PCSound.change_all_to_pc_sound();

				Global.sound_list.init();

				title_screen();

				// save game etc..
				Global.map_change.save_game_info(map_change_object.GAME_INFO_FILE_NAME);
				Global.options.save(options_object.OPTIONS_FILE_NAME);
			    Global.normal_high.save(high_score_object.NORMAL_FILE_NAME);
			    Global.easy_high.save(high_score_object.EASY_FILE_NAME);
			    Global.very_easy_high.save(high_score_object.VERY_EASY_FILE_NAME);



				// restore everything
				Global.sound_list.restore();
				Global.blaster.restore();
				Global.keyboard.restore();
				Global.ega.restore();
				}

			}

		else
			Global.error.error_halt(); /* geht nicht: vielleicht "out of memory" */

        // After everything has been torn down, the thread stays in this loop forever and keeps
        // redrawing the talk window.
        Global.allDone = true;

        bool doneOk = false;

        while (!doneOk) // Spend forever drawing screen
        {
            Global.EnterDraw();
            Global.ega.clear(0); // blackout edges
            Global.talk_window.redraw("");
        }
    }

    public static bool ParseCommandLine(string commandLine) // return true if everything is okay
    {
        return true;
    }
    }


    public class stats_object
	{
        public short value = 0;    // current value
        public short maximum = 0;  // maximum value

        public short delta = 0;   // change to value if it is temporary
        public short time = 0;    // duration til delta is erased

        public stats_object()
        {
        }

	public bool init(short start_val)
	{
		value=start_val;
		maximum=start_val;
		delta=0;
		time=0;

		return true; // on successful init
	}

	public void add(short val)
	{
            // Sums are taken in long and clamped to plus or minus 30000 before narrowing to short.
            // For example, value 29000 plus 5000 gives 30000, not a wrapped negative number.
            long temp = val+value;
            if (temp > 30000)
                temp = 30000;
            if (temp < -30000)
                temp = -30000;
            value=(short)temp;

            // Ordinary gains never raise value above maximum; add_temporary has no such cap, so a
            // boost can exceed it until check() takes it back.
            if (value>maximum)
                value=maximum;
	}

	void add_maximum(short val)
	{
            long temp = val+maximum;
            if (temp > 30000)
                temp = 30000;
            if (temp < -30000)
                temp = -30000;
            maximum=(short)temp;

            if (value>maximum)
				value=maximum;
	}

	/// <summary>
	/// The part of the change that actually landed after clamping is added to delta, so check()
	/// removes only that amount. For example, value 29500 plus 1000 clamps to 30000, and delta
	/// grows by 500.
	/// </summary>
	public void add_temporary(short val, short duration)
	{
            short old_value = value;
            long temp = val+value;
            if (temp > 30000)
                temp = 30000;
            if (temp < -30000)
                temp = -30000;
            value=(short)temp;

            // Here temp still holds the clamped new value, so temp minus the old value gives the
            // applied change.
            temp = temp-old_value+delta;
            if (temp > 30000)
                temp = 30000;
            if (temp < -30000)
                temp = -30000;
            delta=(short)temp;

            // Repeated temporary changes add their durations together, and all of them expire at
            // once when time reaches zero.
            temp = time+duration;
            if (temp > 30000)
                temp = 30000;
            if (temp < -30000)
                temp = -30000;
            time=(short)temp;
        }

	/// <summary>
	/// Called once per tick; when time counts down to zero the whole accumulated delta is
	/// subtracted from value.
	/// </summary>
	public void check()
	{
            long temp;
            if (time>0)
			{
                time--;
                if (time==0)
                {
                     temp = value-delta;
                     if (temp > 30000)
                        temp = 30000;
                     if (temp < -30000)
                        temp = -30000;
                     delta=0;
                     value=(short)temp;
                 }
            }
        }
    }

    public class menu_object
	{
        public ushort x;                 // left hand corner
        public ushort y;                 // top of menu
        public ushort y_current;            // bottom of current menu entered so far

        public short number_strings;      // number of menu strings in this menu
        public string[] menu_strings; // pointers to all the strings

        private static text_object font;

        public menu_object()
        {
            menu_strings = new string[(int)MenuCons.MAXIMUM_NUMBER_STRINGS];
            // font is static, so each new menu reloads the font that all menus share.
            font = new text_object();
            font.init("FONT.EGA");
        }

	public bool init(ushort x_start, ushort y_start)
	{
		x=x_start;
		y=y_start;
		y_current=y_start;

		number_strings=0;


		return true; // on successful init
	}

	public void add(string what)
	{
		// Holds at most 25 strings; no bound is checked here.
		menu_strings[number_strings]=what;

		font.print_string(what, x, y_current);

		y_current += 8;

		number_strings++;
	}

	/// <summary>
	/// Each row is 8 pixels high and each character 8 pixels wide; returns the row index, or -1 if
	/// the point falls outside a row's text.
	/// </summary>
	public sbyte check(ushort x_position, ushort y_position) // -1 for outside string
	{
		short which_one;

		sbyte _return;

		// The ushorts are subtracted as ints, and division truncates toward zero, so a point
		// above the menu is rejected before it could count as row 0.
		which_one=(short)(y_position<y ? -1 : (y_position-y)/8);

		if (which_one<0 || which_one>=number_strings)
			_return = -1;
		else if (x_position >= x && x_position < x + menu_strings[which_one].Length*8)
			_return = (sbyte)which_one;
		else
			_return = -1;

		return _return;
	}

	public ushort after_text_x(short string_number)
	{
		return (ushort)(x+menu_strings[string_number].Length*8+8);
	}

	public ushort after_text_y(short string_number)
	{
		return (ushort)(y+string_number*8);
	}
    }



    public class creature_list_node_object
    {
        public short creature_number;   // to look in DATA.CRITTERS for field stats, 16 ints = 32 bytes)
        public stats_object[] stats;

        public bool[] flags;           // index 6 is always the detectable status

        public sbyte forced_direction;  // specific to each instance of a creature on screen
        public sbyte forced_magnitude;  // specific to each instance of a creature on screen

        public short shape_number;      // 0 is bottom
                                 // 1 is top etc
        public bool animation_forward; // backwards or forwards, backwards starts at shape = 0
        public sbyte animation;         // animation frame offset from shape_number
        public sbyte direction;         // Cons direction 0 (UP) to 7 (UP_LEFT), clockwise
        public bool draw;               // draw or not..

        public short x, y;              // current x, y

        public creature_list_node_object inventory;      // inventory: every object has got one (to store arrows etc)
        public creature_list_node_object being_carried;   // for linked list in inventory

        public creature_list_node_object()
        {
        	stats = new stats_object[(int)Max.MAXIMUM_STATS];
    		for (int i = 0; i < (int)Max.MAXIMUM_STATS; i++)
    		    stats[i] = new stats_object();

            flags = new bool[(int)Max.MAXIMUM_FLAGS];
        }

	public bool init(short creature_number_value, short x_pos, short y_pos)
	{
		creature_number=creature_number_value;

		for (short r=0; r<(int)Max.MAXIMUM_STATS; r++)
			stats[r].init(Data.creature[creature_number].stats[r]);
		for (short r=0; r<(int)Max.MAXIMUM_FLAGS; r++)
				flags[r]=Data.creature[creature_number].flags[r];


		forced_direction=0;
		forced_magnitude=0;

		shape_number=Data.creature[creature_number].shape_number;
		animation_forward=true; // backwards or forwards
		animation=0;            // animation frame offset from shape_number
		direction=Data.creature[creature_number].direction;  // Cons direction 0 (UP) to 7 (UP_LEFT), clockwise
		draw=true; // don't draw creatures that blocked out


		x=x_pos;
		y=y_pos;


		inventory=null;   // no initial inventory (required function to get objects from map)
		being_carried=null;


		return true; // on successful init
	}

	/// <summary>
	/// The resets after the flag copy sit inside the loop, so they run eight times; x, y and the
	/// inventory links are left untouched.
	/// </summary>
	public void re_init()
	{
		for (short r=0; r<(int)Max.MAXIMUM_STATS; r++)
			stats[r].init(Data.creature[creature_number].stats[r]);
		for (short r=0; r<(int)Max.MAXIMUM_FLAGS; r++)
		{
			flags[r]=Data.creature[creature_number].flags[r];


			forced_direction=0;
			forced_magnitude=0;

			shape_number=Data.creature[creature_number].shape_number;
			animation_forward=true; // backwards or forwards
			animation=0;            // animation frame offset from shape_number
			direction=Data.creature[creature_number].direction;  // Cons direction 0 (UP) to 7 (UP_LEFT), clockwise
			draw=true; // don't draw creatures that blocked out
		}
	}


		// add object in inventory (or get object), must be specific object
	public void get(creature_list_node_object creature)
	{
		creature.being_carried=inventory;
		inventory=creature;
	}

	/// <summary>
	/// Unlinks a creature from this node's inventory chain; nothing changes if it is not found.
	/// </summary>
	public void drop(creature_list_node_object creature)   // drop specific object
	{
		if (inventory==creature)
			inventory=creature.being_carried; // first in inventory
		else
		{
			creature_list_node_object previous=inventory;
			creature_list_node_object current=inventory;

			while (current != creature && current != null)
			{
				previous=current;
				current=current.being_carried;
			}

			if (current != null && current==creature)
				previous.being_carried=current.being_carried; // found creature at the end
		}

		creature=null;
	}

	/// <summary>
	/// Recurses through both the sibling and the inventory chains and clears every link, so the
	/// whole subtree is detached.
	/// </summary>
	public void delete_me()   // completely recursive
	{
		if (being_carried!=null)
		{
			being_carried.delete_me();
			being_carried=null;
		}
		if (inventory!=null)
		{
			inventory.delete_me();
			inventory=null;
		}
	}

	/// <summary>
	/// Writes a creature as a diff against its Data.creature template so unchanged stats and flags
	/// cost nothing, then recurses into inventory (marker 1) and the next carried sibling (marker
	/// 2). load() must read the fields in exactly this order and with these widths.
	/// </summary>
	public bool save()
	{
		byte quit=0,inventory_marker=1,carried_marker=2;

		short stat_value;

		bool flag;

		sbyte end_marker = -1;

		Global.map_file.writer.Write(creature_number);

		for (sbyte c=0; c<(int)Max.MAXIMUM_STATS; c++) // write out the stats
		{
			stat_value=Data.creature[creature_number].stats[c];
			// A stat is written only if any of value, maximum, delta or time differs from a fresh
			// init() with the template value, since load() starts from that same init().
			if (stats[c].value!=stat_value
				 ||  stats[c].maximum!=stat_value
				 ||  stats[c].delta!=0
				 ||  stats[c].time!=0)
			{
				Global.map_file.writer.Write(c);
				Global.map_file.writer.Write(stats[c].value);
				Global.map_file.writer.Write(stats[c].maximum);
				Global.map_file.writer.Write(stats[c].delta);
				Global.map_file.writer.Write(stats[c].time);
			}
		}
		// The -1 byte ends the stat records; load() reads bytes until it gets a negative one, so a
		// stat index is never negative here.
		Global.map_file.writer.Write(end_marker);

		for (sbyte c=0; c<(int)Max.MAXIMUM_FLAGS; c++) // write out the flags
		{
			flag=Data.creature[creature_number].flags[c];
			// Only the indices of flags that differ from the template are written; load() inverts
			// the template flag for each index it reads.
			if (flags[c]!=flag)
			{
				Global.map_file.writer.Write(c);
			}
		}
		Global.map_file.writer.Write(end_marker);

		// write out the other data

		Global.map_file.writer.Write(forced_direction);
		Global.map_file.writer.Write(forced_magnitude);
		Global.map_file.writer.Write(shape_number);
		Global.map_file.writer.Write(animation_forward);
		Global.map_file.writer.Write(animation);
		Global.map_file.writer.Write(direction);
		Global.map_file.writer.Write(draw);
		Global.map_file.writer.Write(x);
		Global.map_file.writer.Write(y);


		// write out inventory and being_carried

		if (inventory!=null)
		{
			Global.map_file.writer.Write(inventory_marker);
			inventory.save();
		}
		if (being_carried!=null)
		{
			Global.map_file.writer.Write(carried_marker);
			being_carried.save();
		}

		// until now we were probably arbitrarily deep in the tree structure,
		// retreating from here to the root...
		Global.map_file.writer.Write(quit);

		return !Global.error.error();
	}

	/// <summary>
	/// Reads the layout written by save(): creature number, (index, value, maximum, delta, time)
	/// stat records ended by a negative byte, flipped flag indices ended by a negative byte, the
	/// fixed fields, then 1/2 child markers each followed by a nested record, and any other byte as
	/// the end.
	/// </summary>
	public bool load()
	{
		short word;

		byte quit;
		bool reading_value;

		creature_list_node_object temp;

		creature_number=Global.map_file.reader.ReadInt16();

		for (short c=0; c<(int)Max.MAXIMUM_STATS; c++)  // ==== better get fresh ones.. although that would work too.. ===
			stats[c].init(Data.creature[creature_number].stats[c]);

		// assign stats

		do
                {
			// Stat indices are written as sbyte by save(), so they must be read back as signed
			// bytes for the -1 end marker to stop the loop.
			word = Global.map_file.reader.ReadSByte();
	    		if (word>=0)
                        {
    			    stats[word].value=Global.map_file.reader.ReadInt16();
    				stats[word].maximum=Global.map_file.reader.ReadInt16();
    				stats[word].delta=Global.map_file.reader.ReadInt16();
    				stats[word].time=Global.map_file.reader.ReadInt16();
			}
		}
		while (word>=0);

		for (short c=0; c<(int)Max.MAXIMUM_FLAGS; c++)
			flags[c]=Data.creature[creature_number].flags[c];

		do
                {
	    		word = Global.map_file.reader.ReadSByte();
	    		if (word>=0)
	    			flags[word]=!Data.creature[creature_number].flags[word];
		}
		while (word>=0);

		// assign the rest

		forced_direction=Global.map_file.reader.ReadSByte();
		forced_magnitude=Global.map_file.reader.ReadSByte();

		shape_number=Global.map_file.reader.ReadInt16();
		animation_forward=Global.map_file.reader.ReadBoolean();
		animation=Global.map_file.reader.ReadSByte();

		direction=Global.map_file.reader.ReadSByte();
		draw=Global.map_file.reader.ReadBoolean();

		x=Global.map_file.reader.ReadInt16();
		y=Global.map_file.reader.ReadInt16();

		inventory=null;
		being_carried=null;

		// assign inventory and being_carried

		reading_value = true;

		do
                {
			quit=Global.map_file.reader.ReadByte();

			// Each case reads a whole nested record before looping, so the next byte read belongs
			// to this node again.
			switch (quit)
                        {
                        case 1:
                            temp = new creature_list_node_object();
                            inventory=temp;
                            // A new object is never null in C#, so the else branches cannot run.
                            if (temp != null)
                                temp.load();
                            else
                                Global.error.init("Error: Not enough memory for creatures");
                            break;

                        case 2:
                            temp = new creature_list_node_object();
                            being_carried=temp;
                            if (temp != null)
                                temp.load();
                            else
                                Global.error.init("Error: Not enough memory for creatures");
		            break;

		        default:
		            // Any byte other than 1 or 2 ends the list, so a stray value stops reading
		            // instead of looping.
		            reading_value = false; // 0 is rest, could have been anything else
		            break;
                        }

                    // until now we were probably arbitrarily deep in the tree structure, retreating from here to the root...

	} while (reading_value);
		return !Global.error.error();
	}

	/// <summary>
	/// A depth-first search for the first node of wanted_number inside this node's inventory and
	/// the inventories of its contents. It does not test this node itself.
	/// </summary>
	public creature_list_node_object search(short wanted_number) // to find object in actual node or enclosed in objects
	{
		if (inventory!=null)
		{
			creature_list_node_object result;
			creature_list_node_object temp;

			for (temp=inventory; temp!=null && temp.creature_number!=wanted_number; )
			{
				result=temp.search(wanted_number);  // temp is not null here!
				if (result!=null)
					temp=result; // for the loop to quit too as result was found
				else
					temp=temp.being_carried;
			    }

			return temp;
			}
        else
			return null;
    }
    }



    public class creature_list_object
    {
        public short total_creatures;
        public creature_list_node_object[] list;
        public creature_list_object()
        {
        	list = new creature_list_node_object[(int)ListCons.MAXIMUM_CREATURE_LIST];
    		for (int i = 0; i < (int)ListCons.MAXIMUM_CREATURE_LIST; i++)
    		    list[i] = new creature_list_node_object();
        }

	public bool init()
	{

	    for (short c = (short)(total_creatures-1); c >= 0; c--)
		delete_no_drop((byte)c);

	    total_creatures=0; // set the list free

	    return true; // on successful init

	}

    /// <summary>
    /// returns slot number if successful, otherwise -1
    /// </summary>
	public short add_generic(byte creature_number, ushort x, ushort y)
	{
		// The list is fixed at 256 slots; a full list returns -1 and the creature is not added.
		if (total_creatures<(int)ListCons.MAXIMUM_CREATURE_LIST)
		{
			list[total_creatures] = new creature_list_node_object();

			list[total_creatures].init(
							(short)creature_number, (short)x, (short)y);

			short slot = total_creatures;
			total_creatures++;
			return slot;
		}

		return -1;
	}

    /// <summary>
    /// returns slot number if successful, otherwise -1
    /// </summary>
	public short add_specific(creature_list_node_object creature)
	{
		short _return;
		if (total_creatures<(int)ListCons.MAXIMUM_CREATURE_LIST)
		{
			list[total_creatures] = creature;

			_return=total_creatures;
			total_creatures++;
		}
		else
			_return=-1;


		// Only the local parameter is cleared; the caller's reference is not.
		creature=null; // Avoid accidents
		return _return;
	}


    /// <summary>
    /// This function shouldn't be used except to add things to the inventory slots!  Only use it if you know what you are doing,
    /// it inserts a new monster to the beginning of the list and shoves everything else down making index 0 the new monster and
    /// all existing monsters' pointers move up the list.  This could be useful if you want a new tough bixel and want him to be
    /// first in the list (so he gets first dibs on others) but it can also have some seriously terrible side effects!
    /// </summary>
	public short add_generic_front(byte creature_number, ushort x, ushort y)
	{
		short c;

		// Shifting starts from the top so no entry is overwritten. Every index shifts by one, so
		// any stored slot numbers, including slot 0 used for the player, become stale.
		if (total_creatures<(int)ListCons.MAXIMUM_CREATURE_LIST)
		{
			for (c=(short)(total_creatures-1); c>=0; c--)
				list[c+1]=list[c];

			list[0] = new creature_list_node_object();

			list[0].init(
							(short)creature_number, (short)x, (short)y);

			c=0;
			total_creatures++;
		}
		else
			c=-1;

		return c;
	}

	/// <summary>
	/// The same front insert as add_generic_front, but it stores the given object instead of a new
	/// one.
	/// </summary>
	public short add_specific_front(creature_list_node_object creature)
	{
		short c;
		if (total_creatures<(int)ListCons.MAXIMUM_CREATURE_LIST)
		{
			for (c=(short)(total_creatures-1); c>=0; c--)
				list[c+1]=list[c];

			list[0]=creature;

			c=0;
			total_creatures++;
		}
		else
			c=-1;

		creature=null;

		return c;
	}

    /// <summary>
    /// Removes slots marked with creature_number -1 by shifting later entries down, so slot order
    /// is kept. slot-- re-checks the entry that moved into the freed index.
    /// </summary>
    public void pack()
    {
    	for (short slot = 0; slot < total_creatures; slot++)
    	{
    		if (list[slot].creature_number == -1)
    		{
    			total_creatures--;
    			for (short slot2 = slot; slot2 < total_creatures; slot2++)
    			{
    				list[slot2] = list[slot2 + 1];
    			}
    			slot--;
    		}
    	}
    }

    /// <summary>
    /// Deletes the creature together with everything it carries. The slot is only marked, so
    /// indices stay valid until pack() runs.
    /// </summary>
    public void delete_no_drop(byte creature_index)
    {
        if (creature_index >= total_creatures || list[creature_index].creature_number < 0)
            return;

        list[creature_index].delete_me(); // delete the inventory, that goes to foreversake

        list[creature_index] = new creature_list_node_object(); // blank itself out
        list[creature_index].creature_number=-1;              // be packed later (blob)
    }

	/// <summary>
	/// The carried objects are moved to the list at the carrier's position before the carrier is
	/// deleted. If the list is full, the extra objects are lost.
	/// </summary>
	public void delete_drop(byte creature_index)
	{
		if (creature_index>=total_creatures
			 ||  list[creature_index].creature_number<0)
			return;

		creature_list_node_object temp=list[creature_index].inventory;

		while (temp!=null)
		{
			short add_result=add_specific(temp);
			if (add_result>=0)
			{
				list[add_result].x=list[creature_index].x;
				list[add_result].y=list[creature_index].y;
			}
			// add_specific does not unlink the node, so the next one is read before the dropped
			// object stops carrying its former siblings.
			creature_list_node_object next=temp.being_carried;
			temp.being_carried=null;
			temp=next;
		}
		// The dropped objects now lie in the list, so delete_me below must not reach them or their
		// own inventories.
		list[creature_index].inventory=null;

		list[creature_index].delete_me(); // the inventory was dropped, the carrier goes to foreversake

		list[creature_index] = new creature_list_node_object(); // blank itself out
		list[creature_index].creature_number=-1;              // be packed later (blob)
    }

	/// <summary>
	/// Hands the creature out through the ref parameter instead of deleting it, so its inventory
	/// survives, and leaves a -1 slot for pack().
	/// </summary>
	public bool delete_and_put(byte creature_index, ref creature_list_node_object creature)
	{
		bool _return=false;
		if (creature_index<total_creatures
			 && list[creature_index].creature_number>=0)
		{
			creature=list[creature_index];
			_return=true;

			list[creature_index] = new creature_list_node_object(); // blank itself out
			if (list[creature_index] != null)
				list[creature_index].creature_number=-1;              // be packed later (blob)
			else
			{
				Global.error.init("Error: Not enough memory for new creature");
				_return=false;
			}
		}

		return _return;
	}

	/// <summary>
	/// The count is written as a short, since a full list holds 256, and only non-blank slots are
	/// saved, so the loaded list comes back compacted.
	/// </summary>
	public bool save()
	{
		short c;
		short non_blank;

		non_blank=0;
		// determine non_blank (number of creatures to save in file)
		c=0;
		for (; c<total_creatures; c++)
		{
			if (list[c].creature_number>=0)
				non_blank++;
		}

		Global.map_file.writer.Write(non_blank);

		// now save these "non_blank" creatures

		c=0;
		for (; c<total_creatures; c++)
		{
			if (list[c].creature_number>=0)
				list[c].save();
		}

		return !Global.error.error();
	}

	public bool load()
	{
		// init() clears the old list first; load() then sets total_creatures directly from the
		// file count.
		init();  // you better believe it!


		// read the number of non_blank creatures in list and delete the rest
		short c = Global.map_file.reader.ReadInt16();
		total_creatures=c;

		for (c=0; c<total_creatures; c++) // load all the creatures they were in the file
		{
			list[c] = new creature_list_node_object();
			list[c].load();
		}

		return !Global.error.error();
	}
}

}
