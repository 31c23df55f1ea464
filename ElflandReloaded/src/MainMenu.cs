/*
 * Runs the game's front-end menus as a chain of modal talk-window prompts and returns PLAY_MAP or
 * EXIT_TO_DOS to its caller. main_menu first shows a one-time zoom prompt when no options file
 * exists. It then rebuilds the main menu on each pass and dispatches on the chosen label string,
 * running sub-flows for saving, restoring, starting a game, options and text pages until a branch
 * sets a nonzero result. Save names come from the system on-screen keyboard: main_menu starts it
 * and waits until GetSaveGameName sets the volatile gotSaveGameName flag. splash_screen handles
 * trial-mode prompts, and continue_query guards actions that would discard a game in progress.
 */
using System;

namespace ElflandReloaded
{
	/// <summary>
	/// All state is static, so the cursor strings and the zoom flag below carry over from one
	/// main_menu call to the next for the life of the process.
	/// </summary>
	public static class MainMenu
	{
		/// <summary>
		/// Passed unchanged to map_change.start_new_game in the Start New Game branch; changing it
		/// changes where every new game begins.
		/// </summary>
		public const string START_MAP = "VILLAGE";	// MAP TO WARP PLAYER TO WHEN A NEW GAME STARTS

		/// <summary>
		/// Holds both the label passed to interaction as the starting choice and the answer that
		/// the dispatch chain compares against. Because it is static, reopening the menu resumes on
		/// the last choice. It is overwritten with "Continue Game" while a game is running, or with
		/// "ForcedExit" when the trial has ended.
		/// </summary>
		public static string menu = "Start New Game";
		/// <summary>
		/// Last save-slot label picked in the Save Game list, fed back to interaction on the next
		/// visit and used as the keyboard's default text; null until the first save.
		/// </summary>
		public static string menu_save;
		/// <summary>
		/// Last slot label picked in the Restore Game list, fed back to interaction the same way so
		/// the list reopens on that slot.
		/// </summary>
		public static string menu_restore;
		/// <summary>
		/// Last Options entry chosen; after a change it is rebuilt to the entry's new label so that
		/// the next interaction call matches the relabelled item.
		/// </summary>
		public static string options_save;
		/// <summary>
		/// Written by GetSaveGameName on the keyboard's callback and read by the waiting loop in
		/// the Save Game branch; volatile keeps that loop from caching a stale false.
		/// </summary>
		public static volatile bool gotSaveGameName = false;
		/// <summary>
		/// Set at the end of the zoom prompt block, so the first-run zoom prompt appears at most
		/// once per process even when the options file still does not exist.
		/// </summary>
		public static bool zoom_menu_once = false;

		/// <summary>
		/// Rounds half away from zero: values at exactly .5 go to the larger magnitude on either
		/// side of zero.
		/// </summary>
		private static long round(float n) {
			if(n >= 0) {
				// For 2.5: Floor(3.0) gives 3; for 2.4: Floor(2.9) gives 2.
				return (long) System.Math.Floor(n+0.5f);				
			}
			
			// For -2.5: Ceiling(-3.0) gives -3; for -2.4: Ceiling(-2.9) gives -2.
			return (long)System.Math.Ceiling(n-0.5f);
		}

		// IN TRIAL MODE, OFFER TO UNLOCK THE GAME BEFORE EXITING
		public static void splash_screen(bool forced)
		{
			// Outside trial mode the unlock offer is never shown and the method returns at once.
			if(!Global.IsTrialMode()) {
				return;
			}

			bool done = false;
			// Re-checks IsTrialMode on each pass, so a successful unlock ends the loop even though
			// done is still false.
			while(!done && Global.IsTrialMode()) {
				// The window is rebuilt from scratch on every pass, because interaction consumes
				// it and a failed unlock must show the offer again.
				Global.talk_window.start((short)Creature.ELFLAND, 0, (sbyte)TalkCons.BTG_SPLASH_WINDOW, -1);
				// forced is true only when called from the ForcedExit branch after the trial has
				// run out, which changes just the heading line.
				if(forced) {
					Global.talk_window.add("The trial is over. Unlock the first volume of Elfland to:", 6);
				}
				else {
					Global.talk_window.add("By unlocking the first volume of Elfland, you can:", 6);
				}
				Global.talk_window.add("1. Play as long as you like", 2);
				Global.talk_window.add("", 2);
				Global.talk_window.add("2. Save games", 2);
				Global.talk_window.add("", 2);
				Global.talk_window.add("3. Record high scores", 2);
				Global.talk_window.add("", 2);
				Global.talk_window.add("4. View hints on how to win the game", 2);
				Global.talk_window.add("", 2);
				Global.talk_window.add("5. Enter Elfland's secret cheat mode that ", 2);
				Global.talk_window.add("lets you become invincible, teleport to any level, and have unlimited ammunition!", 2);
				Global.talk_window.add("", 2);
				Global.talk_window.add("", 2);
				Global.talk_window.add("Unlock Game", 3);
				Global.talk_window.add("Exit", 7);
				// Any answer other than the two handled below, such as backing out, leaves done
				// false, so the offer is shown again while the game is still in trial mode.
				string r = Global.talk_window.interaction("");
				if(r == "Unlock Game") {
					// After the unlock attempt, the loop condition decides whether to repeat:
					// still in trial means the offer reappears.
					Global.UnlockGame(true);
				}
				else if(r == "Exit") {
					done = true;
				}
			}
		}

		// ASK THE PLAYER A QUESTION
		public static bool continue_query()
		{
			// Shared confirmation used by Start New Game, Restore Game and Exit, and only when a
			// game is running outside cheat mode.
			Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
			Global.talk_window.add("", 2);
			Global.talk_window.add("Game in progress!", 6);
			Global.talk_window.add("Continue and destroy current game?", 4);
			Global.talk_window.add("", 2);
			Global.talk_window.add("Yes", 3);
			Global.talk_window.add("No", 7);
			string m = Global.talk_window.interaction("");
			// Only an exact "Yes" counts as consent; No or any other answer returns false.
			return m == "Yes";
		}

		// RETURN EXIT_TO_DOS OR PLAY_MAP
		public static int main_menu()
		{
			// Runs only the first time in this process and only when no options file has been
			// saved yet, which is effectively a first launch.
			if(!zoom_menu_once && !Global.options.exists(options_object.OPTIONS_FILE_NAME)) {
				// Starts the prompt at 80% so the player sees a choice that differs from full
				// size; update_safe_offset is called after every scale change to recompute the
				// offset from the new scale.
				Global.options.safe_scale = 0.8f;
				Global.options.update_safe_offset();
				bool done = false;
				string m = null;
				while(!done) {
					Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
					Global.talk_window.add("", 2);
					Global.talk_window.add("Select Zoom", 6);
					Global.talk_window.add("", 2);
					Global.talk_window.add("To change the display size, select Zoom.", 4);
					Global.talk_window.add("Otherwise, select Continue.", 4);
					Global.talk_window.add("(Note: Use the Options menu to Zoom at anytime.)", 4);
					Global.talk_window.add("", 2);
					Global.talk_window.add("Continue", 3);
					string sz = "Zoom: " + (int)System.Math.Round(Global.options.safe_scale * 100) + "%";
					Global.talk_window.add(sz, 3);
					// The previous answer is passed back, so after a Zoom press the rebuilt "Zoom:
					// N%" label matches and the player can keep pressing the same entry.
					m = Global.talk_window.interaction(m);
					if(m == "Continue") {
						done = true;
					}
					else if(m.StartsWith("Zoom")) {
						// Cycles 80, 85, 90, 95, 100, then back to 80. For example, 0.95 + 0.05
						// lands near 1.0 and snaps to 1.0 exactly; 1.0 + 0.05 = 1.05 is at least
						// 1.025 and wraps to 0.8.
						Global.options.safe_scale += 0.05f;
						// The half-step thresholds absorb float drift from repeated += 0.05, so
						// the stored values stay on the intended 5% grid.
						if(Global.options.safe_scale >= 1.025f) {
							Global.options.safe_scale = 0.8f;
						}
						else if(Global.options.safe_scale >= 0.975f) {
							Global.options.safe_scale = 1.0f;
						}
						Global.options.update_safe_offset();
						// Rebuilt with the same formatting as the entry label so the next
						// interaction call matches it.
						m = "Zoom: " + (int)System.Math.Round(Global.options.safe_scale * 100) + "%";
					}
				}
				// Saved once, after Continue, so that exists() is true on later launches and the
				// prompt is skipped.
				Global.options.save(options_object.OPTIONS_FILE_NAME);
			}
			zoom_menu_once = true;

			// Puts the cursor on Continue Game whenever a game is running, overriding whatever was
			// chosen last time.
			if(Global.currently_in_game) {
				menu = "Continue Game";
			}
			// Zero means "stay in the menu"; only the Continue, successful start or restore, and
			// exit branches set it, and the loop below ends only once it is nonzero.
			short menu_result = 0;
			do {
				// When the trial has expired, the menu is not drawn at all and control goes
				// straight to the ForcedExit branch below.
				if(Global.IsTrialOver()) {
					menu = "ForcedExit";
				} else {
					Global.SetPresence(Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.AtMenu);
					Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
					Global.talk_window.add("Gorgimer's Castle", 6);
					Global.talk_window.add("", 2);
					// Continue Game and Save Game exist only with a game in progress. Saving is
					// also hidden in cheat mode and while game_over_popup is set.
					if(Global.currently_in_game) {
						Global.talk_window.add("Continue Game", 7);
						if(!Global.cheat_mode && !Global.game_over_popup) {
							Global.talk_window.add("Save Game", 3);
						}
					}
					Global.talk_window.add("Start New Game", 3);
					Global.talk_window.add("Restore Game", 3);
					Global.talk_window.add("Options", 3);
					Global.talk_window.add("How to Play", 3);
					// Cheat Mode and Hints are offered only in the full version; Unlock Game is
					// offered only in trial mode. Each mode therefore gets exactly one of the two
					// groups.
					if(!Global.IsTrialMode()) {
						Global.talk_window.add("Cheat Mode", 3);
						Global.talk_window.add("Hints", 3);
					}
					Global.talk_window.add("High Scores", 3);
					if(Global.IsTrialMode()) {
						Global.talk_window.add("Unlock Game", 3);
					}
					// The label chosen here decides which of the two Tell a Friend branches runs,
					// and the first of those quotes lastHighScoreString.
					if (Global.lastHighScoreString != null)
					{
						Global.talk_window.add("Tell a Friend Your Last High Score", 3);
					}
					else
					{
						Global.talk_window.add("Tell a Friend", 3);
					}
					Global.talk_window.add("Credits", 3);
					Global.talk_window.add("Exit", 3);
					// The returned label is stored back into menu; it both drives the branch
					// chosen below and becomes the starting choice on the next pass.
					menu = Global.talk_window.interaction(menu);
				}
				if(menu == "Continue Game") {
					menu_result = (short)MainMenuCons.PLAY_MAP;
				}
				else if(menu == "Save Game") {
					// Lists every save slot by its current name; the chosen label is later mapped
					// back to a slot index by searching the same array.
					Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
					Global.talk_window.add("", 2);
					Global.talk_window.add("Select a save game position", 6);
					Global.talk_window.add("", 2);
					short i;
					// Slot names come from map_change.save_game_name, and the later lookup and
					// uniqueness check depend on these labels being distinct.
					for(i=0; i<(short)MapChangeCons.NUMBER_SAVE_GAMES; i++) {
						Global.talk_window.add(Global.map_change.save_game_name[i], 3);
					}
					Global.talk_window.add("", 2);
					Global.talk_window.add("Cancel Save Game", 7);
					menu_save = Global.talk_window.interaction(menu_save);
					// Any slot label proceeds; only the explicit cancel entry returns to the main
					// menu.
					if(menu_save != "Cancel Save Game") {
						// Allow for saving games in the full version only
						bool allowForSaving = true;
						// Trial mode blocks saving until the player either unlocks the game or
						// declines; allowForSaving records which outcome occurred.
						if (Global.IsTrialMode())
						{
							allowForSaving = false;
							bool done = false;
							// Like splash_screen, this loop also ends as soon as an unlock
							// succeeds, because IsTrialMode is re-checked.
							while (!done && Global.IsTrialMode())
							{
								Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
								Global.talk_window.add("", 2);
								Global.talk_window.add("You cannot save games in trial mode!", 6);
								Global.talk_window.add("Unlock the game to save your progress.", 6);
								Global.talk_window.add("", 2);
								Global.talk_window.add("Unlock Game", 3);
								Global.talk_window.add("Continue Without Saving", 7);
								string r = Global.talk_window.interaction("");
								if (r == "Unlock Game")
								{
									Global.UnlockGame(true);
								}
								else if (r == "Continue Without Saving")
								{
									done = true;
								}
							}
							// A successful unlock inside the loop turns the save back on, so the
							// player continues straight into naming the slot.
							if (!Global.IsTrialMode())
							{
								allowForSaving = true;
							}
						}

						if (allowForSaving) {
							// Linear search from slot 0 for the label the player picked; it relies
							// on the picked label being present in save_game_name.
							i = -1;
							do {
								i++;
							} while(Global.map_change.save_game_name[i] != menu_save);

							string a;
							bool good;
							// Repeats the keyboard prompt until the typed name differs from every
							// other slot's name and from both cancel labels.
							do {
								// Cleared before each request so that a flag left over from a
								// previous name cannot end the wait early.
								gotSaveGameName = false;
								// Busy-waits until GetSaveGameName, or the exception handler
								// below, sets the flag.
								while (!gotSaveGameName) {
									//keep retrying because BeginShowKeyboardInput() may have returned too early
									try {
										// Starts the asynchronous keyboard with the current slot
										// name as default text. While the keyboard is still open,
										// each retry throws GuideAlreadyVisibleException, which is
										// how this loop keeps redrawing the menu behind it.
										Microsoft.Xna.Framework.GamerServices.Guide.BeginShowKeyboardInput(
											ElflandReloaded.Instance.Input.ActivePlayerIndex.Value,	//playerIndex
											"Save Game",												//title
											"Type name of save game",									//description
											menu_save,													//defaultText
											new AsyncCallback(GetSaveGameName),							//method
											null);														//user
									}
									catch (Microsoft.Xna.Framework.GamerServices.GamerServicesNotAvailableException) {
										// With gamer services unavailable, no callback will ever
										// arrive, so the wait is ended by hand and saveGameName
										// keeps its prior value.
										gotSaveGameName = true;
									}
									catch (Microsoft.Xna.Framework.GamerServices.GuideAlreadyVisibleException) {
										// Redraws the cleared screen and the current talk window
										// on each retry, keeping the menu visible while the
										// keyboard is up.
										Global.EnterDraw();
										Global.ega.clear(0);
										Global.talk_window.redraw("");
									}
								}

								// An empty result, which GetSaveGameName also produces for a null
								// keyboard result, falls back to the slot's existing name, so the
								// slot keeps its label.
								if (Global.saveGameName == "") {
									Global.saveGameName = menu_save;
								}

								a = Global.saveGameName;
								good = true;
								// Walks j from 0 through 7, skipping the slot being saved (i), so
								// renaming a slot to its own current name is accepted.
								short j = -1;
								do {
									j++;
									if( (i != j) && (a == Global.map_change.save_game_name[j]) ) {
										good = false;
									}
								} while(j != 7);
								// These two strings would collide with the cancel entries in the
								// save and restore lists and be read as cancel, so they are
								// rejected like duplicates.
								if(a == "Cancel Save Game" || a == "Cancel Restore Game") {
									good = false;
								}
								// After the notice is dismissed, the do-while loop reopens the
								// keyboard for another attempt.
								if(!good) {
									Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);
									Global.talk_window.add("", 2);
									Global.talk_window.add("Name of save game must be unique!", 6);
									Global.talk_window.interaction("");
								}
							} while(!good);

							// The name is stored in the slot before save_game runs and is not
							// restored if the save fails.
							Global.map_change.save_game_name[i] = a;
							// save_game receives the slot index found above; a false return shows
							// a notice, then error.restore is called.
							if(!Global.map_change.save_game(i)) {
								Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);
								Global.talk_window.add("", 2);
								Global.talk_window.add("Unable to save game!", 6);
								Global.talk_window.interaction("");
								Global.error.restore();
							}
						}
					}
				}
				else if(menu == "Start New Game") {
					// offtopic is reused as a general stop flag across this branch: true here
					// means the player declined to discard the current game.
					bool offtopic;
					// No confirmation is asked when no game is running or in cheat mode; both
					// cases go straight to character selection.
					if( Global.currently_in_game && !Global.cheat_mode ) {
						offtopic = !continue_query();
					} else {
						offtopic = false;
					}
					if(!offtopic) {
						offtopic = false;
						// Character index: 0 for Elfie and 1 for Elfita; it selects which name and
						// creature kind are set before the game starts.
						short m = 0;

						bool cancelled = false;
						// offtopic now flips meaning to "a character was chosen"; the loop ends on
						// a choice or on cancel.
						do {
							Global.SetPresence(Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.CustomizingPlayer);
							// The prompt opens with ELFIE and a second argument of 2, unlike the
							// ELFLAND/0 windows used elsewhere in this menu.
							Global.talk_window.start((short)Creature.ELFIE, 2, window_types.multiple_choice, -1);
							Global.talk_window.add("", 2);
							Global.talk_window.add("Select an elf", 6);
							Global.talk_window.add("", 2);
							Global.talk_window.add("Elfie", 3);
							Global.talk_window.add("Elfita", 3);
							Global.talk_window.add("", 2);
							Global.talk_window.add("Cancel Start New Game", 7);
							String g = Global.talk_window.interaction("Elfie");
							// Any other answer, including Cancel, sets cancelled, which ends the
							// loop without going on to difficulty.
							if (g == "Elfie" || g == "Elfita")
							{
								if (g == "Elfie")
								{
									m = 0;
								}
								else
								{
									m = 1;
								}
								offtopic = true;
							}
							else
							{
								cancelled = true;
							}
						} while (!offtopic && !cancelled);

						// Reached only with a character chosen; offtopic is reset so that only the
						// difficulty Cancel below can stop the start.
						if (offtopic) {
							offtopic = false;
							Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
							Global.talk_window.add("", 2);
							Global.talk_window.add("Set level of difficulty", 6);
							Global.talk_window.add("", 2);
							Global.talk_window.add("Easy", 3);
							Global.talk_window.add("Normal", 3);
							Global.talk_window.add("Hard", 3);
							Global.talk_window.add("", 2);
							Global.talk_window.add("Cancel Start New Game", 7);
							string p = Global.talk_window.interaction("");
							//BACKUP DEFAULTS IN CASE NEW GAME FAILS
							short oldLevel = Global.player_level;
							bool oldDead = Global.player_dead;
							string oldName = Global.player_name;
							short oldKind = Global.player_kind;
							//SAVE NEW DEFAULTS
							if(p == "Easy") {
								// The three labels map one step down the constant scale: Easy to
								// VERY_EASY_DIFFICULTY, Normal to EASY_DIFFICULTY, Hard to
								// NORMAL_DIFFICULTY. The High Scores page uses the same pairing.
								Global.player_level = (short)Cons.VERY_EASY_DIFFICULTY;
							}
							else if(p == "Normal") {
								Global.player_level = (short)Cons.EASY_DIFFICULTY;
							}
							else if(p == "Hard") {
								Global.player_level = (short)Cons.NORMAL_DIFFICULTY;
							}
							else if(p == "Cancel Start New Game") {
								// Only the explicit cancel entry stops here; any other answer
								// leaves player_level unchanged and the start still proceeds.
								offtopic = true;
							}
							// Both characters reset player_dead, so a previous death does not
							// carry into the new game.
							if(!offtopic) {
								if(m == 0) {
									Global.player_dead = false;
									Global.player_name = "Elfie";
									Global.player_kind = (byte)Creature.ELFIE;
								}
								else {
									Global.player_dead = false;
									Global.player_name = "Elfita";
									Global.player_kind = (byte)Creature.ELFITA;
								}

								// On success, cheat mode and the game-over popup flag are cleared,
								// so the new game starts with neither set, and PLAY_MAP ends the
								// menu loop.
								if(Global.map_change.start_new_game(START_MAP)) {
									Global.SetPresence(Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.ExplorationMode);
									Global.cheat_mode = false;
									Global.game_over_popup = false;
									menu_result = (short)MainMenuCons.PLAY_MAP;
								}
								else {
									//RESTORE PREVIOUS DEFAULTS BECAUSE THE NEW GAME FAILED
									Global.player_level = oldLevel;
									// All four snapshotted values are put back, so the running
									// game, if any, keeps its original player settings.
									Global.player_dead = oldDead;
									Global.player_name = oldName;
									Global.player_kind = oldKind;

									Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);
									Global.talk_window.add("", 2);
									Global.talk_window.add("Unable to start a new game!", 6);
									Global.talk_window.interaction("");
									// error.restore is called after the failure notice, as in the
									// other failure paths of this menu.
									Global.error.restore();
								}
							}
							else {
								// On cancel only player_level needs restoring; the name, kind and
								// dead flag have not been touched yet.
								Global.player_level = oldLevel;
							}
						}
					}
				}
				else if(menu == "Restore Game") {
					// Same guard as Start New Game: restoring discards the running game only after
					// the player confirms.
					bool cancelled;
					if( Global.currently_in_game && !Global.cheat_mode ) {
						cancelled = !continue_query();
					} else {
						cancelled = false;
					}
					// The slot list is built the same way as for saving, from the current names in
					// save_game_name.
					if(!cancelled) {
						Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Select a game position to restore", 6);
						Global.talk_window.add("", 2);
						short i;
						for(i=0; i<(short)MapChangeCons.NUMBER_SAVE_GAMES; i++) {
							Global.talk_window.add(Global.map_change.save_game_name[i], 3);
						}
						Global.talk_window.add("", 2);
						Global.talk_window.add("Cancel Restore Game", 7);
						// menu_restore keeps the last picked slot so the list reopens on it next
						// time.
						menu_restore = Global.talk_window.interaction(menu_restore);
						if(menu_restore != "Cancel Restore Game") {
							// Maps the picked label back to its slot index by linear search, as
							// the Save Game branch does.
							i = -1;
							do {
								i++;
							} while(Global.map_change.save_game_name[i] != menu_restore);

							// A slot whose recorded start map equals maps[0] is refused with the
							// failure notice, without calling restore_game or error.restore.
							if(Global.map_change.save_game_start_map[i] != Global.map_change.maps[0]) {
								// A successful restore clears cheat mode and the game-over popup
								// flag and returns PLAY_MAP, so play resumes from the restored
								// slot.
								if(Global.map_change.restore_game(i)) {
									Global.cheat_mode = false;
									Global.game_over_popup = false;
									menu_result = (short)MainMenuCons.PLAY_MAP;
								}
								else {
									Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);
									Global.talk_window.add("", 2);
									Global.talk_window.add("Unable to restore game!", 6);
									Global.talk_window.interaction("");
									// Called only when restore_game itself fails, not on the
									// maps[0] refusal below.
									Global.error.restore();
								}
							}
							else {
								Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);
								Global.talk_window.add("", 2);
								Global.talk_window.add("Unable to restore game!", 6);
								Global.talk_window.interaction("");
							}
						}
					}
				}
				else if(menu == "Options") {
					// The Options page stays open and relabels entries in place until Back is
					// chosen; the options file is written only once, on leaving.
					bool done = false;
					while(!done) {
						Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Options", 6);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Back", 7);
						bool r;
						// rumble_on is read under a lock on the Input instance, so the read is
						// serialised with any other code that locks that same object.
						lock(ElflandReloaded.Instance.Input) {
							r = Global.options.rumble_on;
						}
						// The Rumble entry is listed only when joystick_on is set; otherwise the
						// page shows just volumes and zoom.
						if(Global.options.joystick_on) {
							if(r) {
								Global.talk_window.add("Rumble: On", 3);
							}
							else {
								Global.talk_window.add("Rumble: Off", 3);
							}
						}
						// Volumes and scale are shown as whole percentages, for example 0.6
						// becomes "Music Volume: 60%".
						string sm = "Music Volume: " + (int)System.Math.Round(Global.options.music_volume * 100) + "%";
						Global.talk_window.add(sm, 3);
						string ss = "Sound Volume: " + (int)System.Math.Round(Global.options.sound_volume * 100) + "%";
						Global.talk_window.add(ss, 3);
						string sz = "Zoom: " + (int)System.Math.Round(Global.options.safe_scale * 100) + "%";
						Global.talk_window.add(sz, 3);
						// Passing options_save back keeps the cursor on the entry just changed,
						// because each branch below rebuilds the label it will match.
						options_save = Global.talk_window.interaction(options_save);
						if(options_save == "Back") {
							done = true;
						}
						else if(options_save.StartsWith("Rumble")) {
							// Toggles the local copy first so the new label and the stored setting
							// agree.
							r = !r;
							if(r) {
								options_save = "Rumble: On";
							}
							else {
								options_save = "Rumble: Off";
							}
							lock(ElflandReloaded.Instance.Input) {
								// Written under the same lock as the read above; vibration is set
								// to 0.5 only when rumble is turned on.
								Global.options.rumble_on = r;
								if(r) {
									Global.vibration = 0.5f;
								}
							}
						}
						else if(options_save.StartsWith("Music")) {
							// Steps down by 20% and wraps: 100, 80, 60, 40, 20, 0, then back to
							// 100. For example, 0.2 - 0.2 lands near 0 and snaps to 0.0; 0.0 - 0.2
							// = -0.2 is at most -0.05 and wraps to 1.0.
							Global.options.music_volume -= 0.2f;
							if(Global.options.music_volume <= -0.05f) {
								Global.options.music_volume = 1.0f;
								// On the wrap to full volume the music restarts, choosing LIGHTMUS
								// or DARKMUS from light_on, because reaching zero had stopped it.
								if(Global.light_on) {
									Global.sound_list.play_music((short)Music.LIGHTMUS);
								}
								else {
									Global.sound_list.play_music((short)Music.DARKMUS);
								}
							}
							else if(Global.options.music_volume <= 0.05f) {
								// Snapping to exactly 0.0 absorbs float drift, and the music is
								// stopped outright rather than left at near-silent volume.
								Global.options.music_volume = 0.0f;
								Global.sound_list.stop_music();
							}
							// Applied to MediaPlayer.Volume on every change, so the new level
							// takes effect while the menu is open.
							Microsoft.Xna.Framework.Media.MediaPlayer.Volume = Global.options.music_volume;
							options_save = "Music Volume: " + (int)System.Math.Round(Global.options.music_volume * 100) + "%";
						}
						else if(options_save.StartsWith("Sound")) {
							// Uses the same 100, 80, 60, 40, 20, 0, wrap cycle and snapping as
							// music, but nothing is stopped or restarted.
							Global.options.sound_volume -= 0.2f;
							if(Global.options.sound_volume <= -0.05f) {
								Global.options.sound_volume = 1.0f;
							}
							else if(Global.options.sound_volume <= 0.05f) {
								Global.options.sound_volume = 0.0f;
							}
							// The volume is applied to the whole sound category, so effects queued
							// afterwards play at the new level.
							Xna.Sounder.SetVolume(sound_list_object.SOUND_CATEGORY, Global.options.sound_volume);
							// Plays EXPLOSIO as an audible preview of the new sound volume.
							Global.sound_list.play((short)Sound.EXPLOSIO);
							options_save = "Sound Volume: " + (int)System.Math.Round(Global.options.sound_volume * 100) + "%";
						}
						else if(options_save.StartsWith("Zoom")) {
							// Same 80-to-100% zoom cycle as the first-run prompt, with the same
							// snapping and offset update after each step.
							Global.options.safe_scale += 0.05f;
							if(Global.options.safe_scale >= 1.025f) {
								Global.options.safe_scale = 0.8f;
							}
							else if(Global.options.safe_scale >= 0.975f) {
								Global.options.safe_scale = 1.0f;
							}
							Global.options.update_safe_offset();
							options_save = "Zoom: " + (int)System.Math.Round(Global.options.safe_scale * 100) + "%";
						}
					}

					// Written once when Back is chosen, covering rumble, both volumes and zoom
					// together.
					Global.options.save(options_object.OPTIONS_FILE_NAME);
				}
				else if(menu == "How to Play") {
					// A single text window holds the whole guide; each add appends content, and
					// interaction at the end shows it until dismissed.
					Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);
					// joystick_on picks between controller and keyboard wording here and in
					// several later paragraphs, so both variants must be edited together.
					if(Global.options.joystick_on) {
						Global.talk_window.add("Xbox 360 controller", 6);
						// Words between @ signs are passed to the talk window inside the text, for
						// example @ButtonA@ in the jump line; the keyboard variant uses plain key
						// names instead.
						Global.talk_window.add("@LeftThumbstick@ @DPad@ @RightThumbstick@ - Move left, move right and drop from ledges", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("@ButtonA@ - Jump", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("@LeftTrigger@ @RightTrigger@ - Throw weapon", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("@LeftShoulder@ @RightShoulder@ - Select weapon", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("@ButtonY@ - View inventory", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("@ButtonB@ @Back@ @Start@ - Access main menu", 2);
					}
					else {
						Global.talk_window.add("Keyboard control", 6);
						Global.talk_window.add("Left Arrow - Move left", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Right Arrow - Move right", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Down Arrow - Drop from ledges", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Ctrl - Jump", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Alt - Throw weapon", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Shift - Select weapon", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Space Bar - View inventory", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Esc - Access main menu", 2);
					}
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("WARNING: Elfland does NOT autosave your game!", 6);
					Global.talk_window.add("     However, ", 2);
					Global.talk_window.add("you can save your game at anytime by going to the main menu and selecting Save Game.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("About Elfland", 6);
					Global.talk_window.add("     You ", 2);
					Global.talk_window.add("are playing Elfland: Gorgimer's Castle, the first volume in a two volume adventure. In Elfland, you assume the role of either Elfie, the male elf, or ", 2);
					Global.talk_window.add("Elfita, the female elf. In your quest, you will encounter many obstacles, ", 2);
					Global.talk_window.add("creatures and hazards. Experiment in Elfland! ", 2);
					Global.talk_window.add("Try bumping into various things and see what they do. Some encounters could leave ", 2);
					Global.talk_window.add("Elfita or Elfie out of luck. But if you save your game before you try something dangerous, ", 2);
					Global.talk_window.add("then you can be as foolish as you like. Be smart and save your game often!", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Level of difficulty", 6);
					Global.talk_window.add("     There ", 2);
					Global.talk_window.add("are three levels of difficulty that you can choose from: ", 2);
					Global.talk_window.add("Hard, Normal or Easy. Hard is for experienced players with quick reactions while Easy is more suited to beginners. ", 2);
					Global.talk_window.add("Find the level of difficulty that suits you the ", 2);
					Global.talk_window.add("best and go with it!", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Screen statistics", 6);
					Global.talk_window.add("     When ", 2);
					Global.talk_window.add("you play, the top of the screen ", 2);
					Global.talk_window.add("shows your life rating, your current weapon and your score. Life is a measure of how well you feel. ", 2);
					Global.talk_window.add("If you run out of life, you will disappear in a puff of smoke. ", 2);
					Global.talk_window.add("To the right of your life bar is your current weapon and the amount of ", 2);
					// Sentences that name a control are split so that only the button fragment
					// differs between the controller and keyboard variants.
					if(Global.options.joystick_on) {
						Global.talk_window.add("ammunition you have. Change your weapon by pressing @LeftShoulder@ or @RightShoulder@. ", 2);
					}
					else {
						Global.talk_window.add("ammunition you have. Change your weapon by pressing Shift. ", 2);
					}
					if(Global.options.joystick_on) {
						Global.talk_window.add("Pressing @LeftTrigger@ or @RightTrigger@ ", 2);
					}
					else {
						Global.talk_window.add("Pressing Alt ", 2);
					}
					Global.talk_window.add("will throw the current weapon from your hand. If there is nothing ", 2);
					Global.talk_window.add("to the right of your life bar, then you have no weapon.", 2);
					Global.talk_window.add("Score is a measure of how well you are doing in the adventure. ", 2);
					Global.talk_window.add("If you do very well, you could be added to the high score list!", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Inventory", 6);
					if(Global.options.joystick_on) {
						Global.talk_window.add("     Pressing ", 2);
						Global.talk_window.add("@ButtonY@ will make the inventory ", 2);
					}
					else {
						Global.talk_window.add("     Pressing ", 2);
						Global.talk_window.add("the Space Bar will make the inventory ", 2);
					}
					Global.talk_window.add("screen appear. This screen shows how much ammunition you have, ", 2);
					Global.talk_window.add("which objects you have found, and what your current score is. ", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Controlling Elfita or Elfie", 6);
					Global.talk_window.add("     To ", 2);
					Global.talk_window.add("help you complete your adventure, Elfie or Elfita ", 2);
					Global.talk_window.add("can perform various actions: ", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Left or right movement", 5);
					Global.talk_window.add("     The ", 2);
					Global.talk_window.add("basic method of movement is ", 2);
					Global.talk_window.add("to walk left or right. ", 2);
					Global.talk_window.add("From a stopped position, it takes a few steps to reach maximum speed.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Dropping from ledges", 5);
					Global.talk_window.add("     If ", 2);
					Global.talk_window.add("you are on a ledge ", 2);
					Global.talk_window.add("(i.e., a branch of a tree or on a cloud), you can fall straight down. ", 2);
					Global.talk_window.add("This move is especially useful when horizontal movement is extrememly dangerous. ", 2);
					Global.talk_window.add("Note that falling any amount of distance will not hurt you.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Jumping", 5);
					Global.talk_window.add("     You ", 2);
					Global.talk_window.add("will need to jump quite often in Elfland. ", 2);
					Global.talk_window.add("Jumping is not only a way to explore areas above you, but it can be used to ", 2);
					Global.talk_window.add("avoid creatures that threaten you. ", 2);
					Global.talk_window.add("If your jumping ability is weak, practice for a few minutes ", 2);
					Global.talk_window.add("when you start to play. ", 2);
					Global.talk_window.add("Note that the longer you hold down ", 2);
					if(Global.options.joystick_on) {
						Global.talk_window.add("@ButtonA@, ", 2);
					}
					else {
						Global.talk_window.add("@Ctrl@, ", 2);
					}
					Global.talk_window.add("the higher you will jump ", 2);
					Global.talk_window.add("and with a running start you can jump farther horizontally.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Throwing weapons", 5);
					Global.talk_window.add("     During ", 2);
					Global.talk_window.add("your adventure, you will find items that ", 2);
					Global.talk_window.add("can be thrown at creatures to stun them for a period of time. Unfortunately, ", 2);
					Global.talk_window.add("your supply of weapons is limited to how many weapons you can find. By holding ", 2);
					if(Global.options.joystick_on) {
						Global.talk_window.add("down @LeftTrigger@ or @RightTrigger@, you throw weapons at a faster rate than normal, but be ", 2);
					}
					else {
						Global.talk_window.add("down Alt, you throw weapons at a faster rate than normal, but be ", 2);
					}
					Global.talk_window.add("careful not to waste all of your ammunition. Also, to help in your adventure ", 2);
					Global.talk_window.add("it would be a good idea to master throwing weapons while jumping. ", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Selecting weapons", 5);
					Global.talk_window.add("     There ", 2);
					Global.talk_window.add("are different kinds of weapons you can pick up ", 2);
					Global.talk_window.add("in Elfland. Once you get a weapon, it will appear at the ", 2);
					Global.talk_window.add("top of the screen. A number appears by the weapon showing how much ammunition ", 2);
					Global.talk_window.add("you have. If you have multiple weapons, you can change between ", 2);
					if(Global.options.joystick_on) {
						Global.talk_window.add("them by pressing @LeftShoulder@ or @RightShoulder@. ", 2);
					}
					else {
						Global.talk_window.add("them by pressing Shift. ", 2);
					}
					Global.talk_window.add("A good strategy is to save up powerful weapons for times ", 2);
					Global.talk_window.add("of great need.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("End of guide", 6);
					Global.talk_window.add("     Good ", 2);
					Global.talk_window.add("luck in your adventure and have fun!", 2);

					Global.talk_window.interaction("");
				}
				else if(menu == "Cheat Mode") {
					// A text-only page; it lists the cheat controls but does not change cheat_mode
					// itself.
					Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);
					Global.talk_window.add("Cheat Mode", 6);
					Global.talk_window.add("     You ", 2);
					Global.talk_window.add("can enter cheat mode at anytime by simultaneously ", 2);
					// The controller variant shows previous and next level teleports, while the
					// keyboard variant lists ten number keys, one per named level.
					if(Global.options.joystick_on) {
						Global.talk_window.add("pressing:", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("@LeftThumbstick@ up, @DPad@ up and @RightThumbstick@ up.", 4);
						Global.talk_window.add("", 2);
					}
					else {
						Global.talk_window.add("pressing the E, L and F keys. ", 2);
					}
					Global.talk_window.add("     If ", 2);
					Global.talk_window.add("you enter cheat mode successfully, the 'Life' heading will change to 'Cheat' and a voice will say, 'Cheat Mode.'", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("     While ", 2);
					Global.talk_window.add("in cheat mode, there are the following extra controls:", 2);
					Global.talk_window.add("", 2);
					if(Global.options.joystick_on) {
						Global.talk_window.add("", 2);
						Global.talk_window.add("@ButtonX@ - Toggles armor", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Click @LeftThumbstick@ - Teleports to previous level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("Click @RightThumbstick@ - Teleports to next level", 2);
					}
					else {
						Global.talk_window.add("A - Toggles armor", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("1 - Teleports to Village level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("2 - Teleports to Country level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("3 - Teleports to Country2 level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("4 - Teleports to Gorgimer level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("5 - Teleports to Rope level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("6 - Teleports to Board level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("7 - Teleports to Armor level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("8 - Teleports to Inventor level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("9 - Teleports to Balloon level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("0 - Teleports to Pet level", 2);
						Global.talk_window.add("", 2);
						Global.talk_window.add("(Choose Hints from the main menu to view the list of maps.)", 2);
					}
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("     In ", 2);
					Global.talk_window.add("cheat mode, you are invincible and have unlimited ammunition for all weapons. However, once you enter cheat mode you cannot record high scores nor save games.", 2);

					Global.talk_window.interaction("");
				}
				else if(menu == "Hints") {
					// Static walkthrough text; only full-version players reach it, because the
					// main menu offers Hints only outside trial mode.
					Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);

					Global.talk_window.add("Hints", 6);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Map", 6);
					// Each map row is added as a separate line so the level abbreviations and
					// connectors stay aligned.
					Global.talk_window.add("P - G - C2 - C - V", 4);
					Global.talk_window.add("|    |               ", 4);
					Global.talk_window.add("Ba - I - R - Bo               ", 4);
					Global.talk_window.add("|", 4);
					Global.talk_window.add("A", 4);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     V = Village, ", 2);
					Global.talk_window.add("C = Country, C2 = Country2, G = Gorgimer, R = Rope, Bo = Board, A = Armor, I = Inventor, Ba = Balloon and P = Pet.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("General Hints", 6);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Make sure you are comfortable with jumping, running jumps, attacking while jumping, dropping from ledges, and other kinds of basic movement. If not, practice makes perfect.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Running away from creatures is a great way to save up life for harder encounters.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     3. ", 2);
					Global.talk_window.add("Use the different kinds of berries effectively. Use flash berries against snakes, rats, and purple elf eaters. Use mega berries (the giant red berries) against either purple elf eaters or creatures diagonally away from you. Use seek berries against flying creatures such as birds and bats. Use bomb berries only for the peculiar wall in the Board level. Also, make sure you are comfortable with changing weapons while playing in Elfland.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("How to Win", 6);
					Global.talk_window.add("     Follow ", 2);
					Global.talk_window.add("these instructions in order and you will win volume one of Elfland! You start in the Village.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Village", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Read the How to Play guide from the main menu.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Go to the leftmost tree in the village. Jump on its branches. Jump to the tree to the right of it. Jump to the tree to the right of this tree. Jump on the cloud above this third tree. Jump to the cloud to the right of this cloud. Make a big jump to the tree to the right. This tree is the tallest in the elf village. Collect all the berries in the tree while fighting off birds by throwing berries at them.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     3. ", 2);
					Global.talk_window.add("Go to the tree to the right of the tallest tree in the village. The Grand Elf lives in this tree. Jump to the top of the tree's branches and talk to the Grand Elf. He will let you leave the elf village by opening the left gate. Make sure to touch the sun because it will heal all your wounds.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     4. ", 2);
					Global.talk_window.add("Before leaving the village, go to the tree to the right of the Grand Elf's tree. Climb to the tree's top and then jump on to the nearest cloud. Continue jumping clouds until you talk to the cloudman. He will give you extra life.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Country", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Never let a bird get directly above you. They are very hard to stun when this happens.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("The little gray coily creatures are springs. Try to time your attacks with the springs' jumps. Try to avoid attacking springs on a hillside because they are very difficult to stun in this situation.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     3. ", 2);
					Global.talk_window.add("Climb the branches of the tree in the center of the level. Jump on a cloud to the right. Continue jumping on the clouds. Once you finish jumping, it appears that there are no more clouds to jump on. Take a leap of faith and walk right. You should land on a cloud. Take another leap of faith and then continue jumping up the clouds until you get a seeker berry. Seeker berries, when thrown, go in the direction of the nearest creature and are very helpful when creatures are directly above you.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     4. ", 2);
					Global.talk_window.add("There is an underground cave in this level. Enter the cave. Watch out for the purple elf eaters. When they see you, they run at you as fast as they can! They also take two hits to stun and they do twice as much damage to you as normal creatures. Get all the items in the cave. To get the item hanging over the pit, do a jump towards it, get it, and then reverse your jump direction in midair. You should be able to avoid falling in the pit this way.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     5. ", 2);
					Global.talk_window.add("Go left to the river. Jump on the turtle to cross the river.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     6. ", 2);
					Global.talk_window.add("Climb up the clouds at the left portion of the level. Keep climbing until you find a grape and gems. The grape will heal you completely. Watch out for the birds!", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     7. ", 2);
					Global.talk_window.add("Go left to Country2.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Country2", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Climb the clouds above the first tree. You should find some mega berries. Mega berries, when thrown, produce four flash berries at a time.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Enter the cave and pick up as many gems as you can. This part of the adventure is very tricky, so be careful!", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     3. ", 2);
					Global.talk_window.add("Go left to the river. Climb to the top of the tree by the river. Jump over the river.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     4. ", 2);
					Global.talk_window.add("Climb the clouds at the left portion of the level. Pick up the gems.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Gorgimer", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Climb the clouds and get some items.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Talk to the human and give him gems. Elves have no use for gems! If you do not have enough gems, then go back and get more gems or give the human some flash berries if you think you have enough ammunition.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     3. ", 2);
					Global.talk_window.add("Enter the castle. Make your way up to Gorgimer. He will teleport you to Rope.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Rope", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Notice the purple door to your left.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Go up the nearest ladder. Make your way all the way to the top of the level. There should be water here. Cross the first portion of the water. Nearby is a squid and by the squid is a piece of rope. Dive in the water and retrieve the rope. Quickly get on the squid and jump out of the water to safety.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     3. ", 2);
					Global.talk_window.add("Go right. There should be a long series of ladders. Go all the way down the ladders and then go a little left. Go up a long ladder and get the white key.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     4. ", 2);
					Global.talk_window.add("Take the white key and unlock the door to the left of the water where you found the rope. Talk to the brown mouse, get another white key, and get the purple key.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     5. ", 2);
					Global.talk_window.add("Take the white key and go back to the purple door. Go to the right and unlock the other white door. Talk to the human. Get another white key.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     6. ", 2);
					Global.talk_window.add("Go left and unlock the purple door. Enter Inventor.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Inventor", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Go left until you see a huge ladder. Climb up the ladder. Get as many items as you wish to the left and right but climb to the top. Go to the left and unlock the white door. Get the bomb berries and another purple key.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Climb down the ladder until you reach the bottom. Go to the left and talk to the inventor. Go to the left, unlock the purple door, and enter Balloon.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Balloon", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Explore the area before you. You should find five different colored hemispheres. Touch the hemispheres in the order shown by the flashing C.E. signs at the bottom of the level. The magic door should open. Climb up to the top of the level. Make sure you jump into the crevice with the deflated left balloon or you will have to climb back up to the same spot again. Get the deflated balloon. Go to the right and jump over the water. Fall down a chute and then exit back to Inventor and go back to Rope.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Rope", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Go to the right portion of this level. Enter Board.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Board", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Climb up the ladder. Make two very long jumps. Make sure you do a running jump and are right on the edge of the walls before you jump the very longest chasms on this level.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Go to the upper right corner of this level. Pick up the board.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     3. ", 2);
					Global.talk_window.add("Fall down the steps. Avoid falling into the water by falling on the left wall and pressing left.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     4. ", 2);
					Global.talk_window.add("Enter the maze. Stun the nearest snake. Go down the passage that the snake was guarding. Get the cheese.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     5. ", 2);
					Global.talk_window.add("Go to the right. Climb the long ladder. Follow the passage until you touch a red glowing object. It will open up part of the maze. Go back to the start of the maze. Climb the short ladder and follow this passage. Go to the lower part of the level and touch the blue glowing object. It will open the maze so that you can get out again.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     6. ", 2);
					Global.talk_window.add("Go to the peculiar wall. Blow it up with bomb berries. Enter Armor.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Armor", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Pick up all the berries you can find.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Watch out for platforms that change direction suddenly. If a new platform comes into view, always watch it for a couple of seconds to predict its behavior before jumping on it.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     3. ", 2);
					Global.talk_window.add("Jump from platform to platform until you are near the force field.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     4. ", 2);
					Global.talk_window.add("Blow up the force field with flash berries and mega berries.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     5. ", 2);
					Global.talk_window.add("Jump to the armor from the nearest platform.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     6. ", 2);
					Global.talk_window.add("Exit back to Board and then to Rope.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Rope", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Go back to the brown mouse. Give it the cheese.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Exit to Inventor.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Inventor", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Go to the inventor. He will make the balloon out of the board, rope, and balloon.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Get on the balloon. Wait until it stops. Jump off the balloon onto the ladder. Save your game.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     3. ", 2);
					Global.talk_window.add("Enter Pet.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Pet", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("You must do these actions very quickly! Go to the right. Pick up the grapes. Jump to a wall. Jump on the pet's main eye. You should see a blue flash. Jump to the left platform in the room. Fire mega berries at the main eye until it is destroyed. Then fire mega berries at the body until it is destroyed.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Enter Gorgimer.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Gorgimer", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Give Gorgimer the armor. He will give you the crystal that will help thwart the trolls. You will be teleported outside the castle.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("     2. ", 2);
					Global.talk_window.add("Go to Country2 and then enter Country.", 2);
					Global.talk_window.add("", 2);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Country", 5);
					Global.talk_window.add("     1. ", 2);
					Global.talk_window.add("Approach the elf gates. An elf kid should be waiting there. Talk to the elf kid. You have won!", 2);

					Global.talk_window.interaction("");
				}
				else if(menu == "High Scores") {
					// The three headings pair with the lists following the same mapping as Start
					// New Game: Hard uses normal_high, Normal uses easy_high, and Easy uses
					// very_easy_high.
					Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);

					Global.talk_window.add("Hard Difficulty High Score List", 6);
					Global.talk_window.add("", 2);
					// draw(0) is called between add calls, so each list lands between its heading
					// and the paging note.
					Global.normal_high.draw(0);
					Global.talk_window.add("", 2);
					Global.talk_window.add("Go to next page to see more high scores", 4);

					Global.talk_window.add("Normal Difficulty High Score List", 6);
					Global.talk_window.add("", 2);
					Global.easy_high.draw(0);
					Global.talk_window.add("", 2);
					Global.talk_window.add("Go to next page to see more high scores", 4);

					Global.talk_window.add("Easy Difficulty High Score List", 6);
					Global.talk_window.add("", 2);
					Global.very_easy_high.draw(0);

					Global.talk_window.interaction("");
				}
				else if(menu == "Unlock Game") {
					// Passes false, where splash_screen passes true; the loop reopens the main
					// menu afterwards either way.
					Global.UnlockGame(false);
				}
				else if(menu == "Tell a Friend Your Last High Score") {
					// Quotes the stored high score string in single quotes at the front of the
					// message; this branch is offered only when lastHighScoreString is not null.
					Global.TellFriend("'" + Global.lastHighScoreString + "' - that's a high score I just got in Elfland Reloaded Vol. 1. If you want to try and beat this score, download the free trial from Game Marketplace -> Indie Games.",false);
				}
				else if (menu == "Tell a Friend") {
					// The generic message used when no high score string has been stored.
					Global.TellFriend("Hi, I'm playing Elfland Reloaded Vol. 1 and thought you might like to check it out! You can download the free trial from Game Marketplace -> Indie Games.",false);
				}
				else if(menu == "Credits") {
					// Presence is set to WatchingCredits here and set back to AtMenu at the top of
					// the next loop pass.
					Global.SetPresence(Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.WatchingCredits);
					// A text-only page built from headings and name lines, shown until dismissed.
					Global.talk_window.start((short)Creature.ELFLAND, 0, window_types.text, -1);
					Global.talk_window.add("Credits", 6);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Programming by:", 5);
					Global.talk_window.add("Dale Whitford", 4);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Art by:", 5);
					Global.talk_window.add("Dale Whitford", 4);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Playtesting by:", 5);
					Global.talk_window.add("Owen Marsh", 4);
					Global.talk_window.add("Pixelhound", 4);
					Global.talk_window.add("Quiet Harbor Games", 4);
					Global.talk_window.add("LanternWorks", 4);
					Global.talk_window.add("RustyKite", 4);
					Global.talk_window.add("Marshbeast", 4);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Storage library by:", 5);
					
					Global.talk_window.add("Ned Garrow", 4);
					Global.talk_window.add("", 2);
					
					Global.talk_window.add("Fonts (Foo, Joystix, Minya Nouvelle) by:", 5);
					Global.talk_window.add("Ravi Lenz (fonts.example)", 4);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Music (Sheep May Safely Graze, Netherworld Shanty, ", 5);
					Global.talk_window.add("and Running Fanfare) by:", 5);
					Global.talk_window.add("Ken Maddox (music.example)", 4);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Some sounds by:", 5);
					Global.talk_window.add("Dale Whitford", 4);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Most sounds derived from:", 5);
					Global.talk_window.add("The Freesound Project (freesound.org)", 4);
					Global.talk_window.add("", 2);

					Global.talk_window.add("Freesound attributions:", 5);
					Global.talk_window.add("BeepRising.wav by contributor01", 4);
					Global.talk_window.add("swosh.aif by contributor02", 4);
					Global.talk_window.add("Balloon Inflation.mp3 by contributor03", 4);
					Global.talk_window.add("20080416.bunting.wav by contributor04", 4);
					Global.talk_window.add("crow.wav by contributor05", 4);
					Global.talk_window.add("camera click.mp3 by contributor06", 4);
					Global.talk_window.add("Musicbox_Silent_Night.WAV by contributor07", 4);
					Global.talk_window.add("Rocks hit.wav by contributor08", 4);
					Global.talk_window.add("mim-23_hawk_missile_launch_2.flac by contributor09", 4);
					Global.talk_window.add("4 laser bursts.wav by contributor10", 4);
					Global.talk_window.add("Monster.wav by contributor11", 4);
					Global.talk_window.add("Monster Drone.wav by contributor12", 4);
					Global.talk_window.add("Water.wav by contributor13", 4);
					Global.talk_window.add("Whistle.aif by contributor14", 4);
					Global.talk_window.add("salt 3.wav by contributor15", 4);
					Global.talk_window.add("kissy sounds.wav by contributor16", 4);
					Global.talk_window.add("walking_crunch.flac by contributor17", 4);
					Global.talk_window.add("oof.wav by contributor18", 4);
					Global.talk_window.add("Long_scream.wav by contributor19", 4);
					Global.talk_window.add("bamf.wav by contributor20", 4);
					Global.talk_window.add("snakey woman.wav by contributor21", 4);
					Global.talk_window.add("water_splash_18.wav by contributor22", 4);
					Global.talk_window.add("splat.wav by contributor23", 4);
					Global.talk_window.add("Boink_v3.wav by contributor24", 4);
					Global.talk_window.add("teleport.wav by contributor25", 4);
					Global.talk_window.add("buzzer.wav by contributor26", 4);

					Global.talk_window.interaction("");
				}
				else if(menu == "Exit") {
					// In a game without cheat mode, answering Yes to destroying the game exits; with
					// no game running, or in cheat mode, it exits at once.
					bool exit_confirmed;
					if( Global.currently_in_game && !Global.cheat_mode ) {
						exit_confirmed = continue_query();
					} else {
						exit_confirmed = true;
					}
					if(exit_confirmed) {
						// In the full version splash_screen returns at once; in trial mode it
						// offers an unlock before exiting.
						splash_screen(false);
						// Leaving through Exit always ends the menu loop once confirmed, even if
						// the unlock offer was declined.
						menu_result = (short)MainMenuCons.EXIT_TO_DOS;
					}
				}
				else if(menu == "ForcedExit") {
					// trialOver is cleared before the forced splash, then the loop ends with
					// EXIT_TO_DOS whatever the player chooses.
					Global.trialOver = false;
					splash_screen(true);
					menu_result = (short)MainMenuCons.EXIT_TO_DOS;
				}
			} while(menu_result == 0);

			// Only PLAY_MAP or EXIT_TO_DOS can reach here, since those are the only values the
			// branches assign to menu_result.
			return menu_result;
		}

		/// <summary>
		/// Completion callback for the keyboard started in the Save Game branch. It stores a
		/// cleaned name in saveGameName and then releases the waiting loop.
		/// </summary>
		public static void GetSaveGameName(System.IAsyncResult result)
		{
			// EndShowKeyboardInput gives the text typed by the player, or null, which the next
			// check handles.
			Global.saveGameName = Microsoft.Xna.Framework.GamerServices.Guide.EndShowKeyboardInput(result);

			// A null result becomes an empty string, which the Save Game branch then replaces with
			// the slot's existing name.
			if (Global.saveGameName == null)
			{
				Global.saveGameName = "";
			}

			//filter out any banned characters
			Global.saveGameName = System.Text.RegularExpressions.Regex.Replace(Global.saveGameName,
				"[^a-zA-Z0-9 \\!\\@\\#\\$\\%\\^\\&\\*\\(\\)\\{\\}\\[\\]\\:\\'\\;\\\"\\/\\?\\.\\>\\,\\<\\~\\`\\-\\\\_\\=\\+\\|]*",
				"");

			//trim to 30 characters
			Global.saveGameName = Global.saveGameName.Substring(0, System.Math.Min(Global.saveGameName.Length, (int)MapChangeCons.SAVE_GAME_LENGTH));
			
			// Set last, after the regex has removed every character outside the listed set and the
			// name has been cut to SAVE_GAME_LENGTH. The waiting loop therefore never reads a
			// half-processed name. For example, "Café" loses the accented letter and becomes
			// "Caf", and a name already shorter than the limit is kept whole.
			gotSaveGameName = true;
		}
	}
}
