/*
 * Tracks gamepad, keyboard and mouse input by keeping two snapshots of each device: the one from
 * the latest Poll and the one from the poll before it. Pressed and released queries compare the
 * two snapshots, while held queries read only the latest, so Poll must run once per frame before
 * any query. Gamepad and keyboard state is kept per player in arrays indexed by PlayerIndex, and a
 * single mouse state is shared by all players. Most queries have one overload that takes a player
 * and one that uses ActivePlayerIndex, which the Detect methods set from the first player to press
 * something.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Xna
{
    public class Input
    {
        #region フィールドとプロパティ
        /// プレイヤーの人数
        public const int MaxPlayerCount = 4;

        /// デフォルトのマウスホイールの移転値
        public const int DefaultMouseScrollWheelStep = 120;

        /// <summary>
        /// Stays null until it is assigned or a Detect method finds a player. Every overload
        /// without a playerIndex reads .Value, which throws InvalidOperationException while this is
        /// null.
        /// </summary>
        public PlayerIndex? ActivePlayerIndex { get; set; }

        /// <summary>
        /// Snapshots from the poll before the latest one, indexed by (int)PlayerIndex, so slots 0
        /// to 3 hold players One to Four.
        /// </summary>
        GamePadState[] oldGamePadStates = new GamePadState[MaxPlayerCount];
        KeyboardState[] oldKeyboardStates = new KeyboardState[MaxPlayerCount];
        MouseState oldMouseState = new MouseState();

        /// <summary>
        /// Snapshots from the latest Poll. Before the first Poll they are default states, in which
        /// nothing is down.
        /// </summary>
        GamePadState[] gamePadStates = new GamePadState[MaxPlayerCount];
        KeyboardState[] keyboardStates = new KeyboardState[MaxPlayerCount];
        MouseState mouseState = new MouseState();

        /// マウスホイールの移転値
        public int MouseScrollWheelStep { get; set; }
        #endregion

        public Input()
        {
            ActivePlayerIndex = null;
            // With the default of 120, a wheel movement of 120 units counts as one step in
            // GetMouseScrollWheelDelta.
            MouseScrollWheelStep = DefaultMouseScrollWheelStep;
        }

        /// <summary>
        /// 入力デバイスの状態を更新（全プレイヤー）
        /// </summary>
        public void Poll()
        {
            // The latest snapshot must move into the old slot before the new read. Reversing the
            // two steps would make both slots equal, so no pressed or released edge could ever be
            // seen.
            for (int i = 0; i < MaxPlayerCount; i++)
            {
                oldGamePadStates[i] = gamePadStates[i];
                oldKeyboardStates[i] = keyboardStates[i];

                gamePadStates[i] = GamePad.GetState((PlayerIndex)i);
                // Each player slot also gets its own keyboard reading, taken separately from the
                // gamepad reading for the same slot.
                keyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
            }

            // The mouse is read once for all players, which is why the mouse queries take no
            // player index.
            oldMouseState = mouseState;
            mouseState = Mouse.GetState();
        }

        /// <summary>
        /// 入力デバイスの状態をクリア（該当プレイヤー）
        /// </summary>
        public void Clear()
        {
            // Clears the active player's input, so it throws InvalidOperationException when no
            // player is active.
            Clear(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// 入力デバイスの状態をクリア（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        public void Clear(PlayerIndex playerIndex)
        {
            ClearGamePadState(playerIndex);
            ClearKeyboardState(playerIndex);
            // Clearing one player's input also clears the shared mouse state that every caller
            // sees.
            ClearMouseState();
        }

        #region ゲームパッド
        /// <summary>
        /// ゲームパッドの状態をクリア（該当プレイヤー）
        /// </summary>
        public void ClearGamePadState()
        {
            ClearGamePadState(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// ゲームパッドの状態をクリア（指定プレイヤー）
        /// </summary>
        public void ClearGamePadState(PlayerIndex playerIndex)
        {
            // Both slots are reset to a default state with no button down, so Pressed and Released
            // return false until the next Poll. That Poll copies this empty state into the old
            // slot, so a button still held at that point reports as newly pressed.
            oldGamePadStates[(int)playerIndex] = new GamePadState();
            gamePadStates[(int)playerIndex] = new GamePadState();
        }

        /// <summary>
        /// ゲームパッドの状態を取得（該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public GamePadState GetGamePadState()
        {
            return GetGamePadState(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// ゲームパッドの状態を取得（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public GamePadState GetGamePadState(PlayerIndex playerIndex)
        {
            // GamePadState is a struct, so the caller gets a copy, and changing it does not alter
            // the stored snapshot.
            return gamePadStates[(int)playerIndex];
        }

        /// <summary>
        /// ゲームパッドの状態を取得（1フレーム前・該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public GamePadState GetOldGamePadState()
        {
            return GetOldGamePadState(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// ゲームパッドの状態を取得（1フレーム前・指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public GamePadState GetOldGamePadState(PlayerIndex playerIndex)
        {
            return oldGamePadStates[(int)playerIndex];
        }

        /// <summary>
        /// ゲームパッドのボタンが押された（該当プレイヤー）
        /// </summary>
        /// <param name="buttons"></param>
        /// <returns></returns>
        public bool GetGamePadButtonsPressed(Buttons buttons)
        {
            return GetGamePadButtonsPressed(buttons, ActivePlayerIndex.Value);
        }

        /// <summary>
        /// ゲームパッドのボタンが押された（指定プレイヤー）
        /// </summary>
        /// <param name="buttons"></param>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetGamePadButtonsPressed(Buttons buttons, PlayerIndex playerIndex)
        {
            // A press is an edge: the button is down in the latest Poll and was up in the one
            // before. Example: up, down, down across three polls gives false, true, false.
            return (gamePadStates[(int)playerIndex].IsButtonDown(buttons) &&
                    oldGamePadStates[(int)playerIndex].IsButtonUp(buttons));
        }

        /// <summary>
        /// ゲームパッドのボタンが押されてる（該当プレイヤー）
        /// </summary>
        /// <param name="buttons"></param>
        /// <returns></returns>
        public bool GetGamePadButtonsHeld(Buttons buttons)
        {
            return GetGamePadButtonsHeld(buttons, ActivePlayerIndex.Value);
        }

        /// <summary>
        /// ゲームパッドのボタンが押されてる（指定プレイヤー）
        /// </summary>
        /// <param name="buttons"></param>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetGamePadButtonsHeld(Buttons buttons, PlayerIndex playerIndex)
        {
            // Reads only the latest snapshot, so it stays true on every poll while the button is
            // down.
            return gamePadStates[(int)playerIndex].IsButtonDown(buttons);
        }

        /// <summary>
        /// ゲームパッドのボタンがはなされた（該当プレイヤー）
        /// </summary>
        /// <param name="buttons"></param>
        /// <returns></returns>
        public bool GetGamePadButtonsReleased(Buttons buttons)
        {
            return GetGamePadButtonsReleased(buttons, ActivePlayerIndex.Value);
        }

        /// <summary>
        /// ゲームパッドのボタンがはなされた（指定プレイヤー）
        /// </summary>
        /// <param name="buttons"></param>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetGamePadButtonsReleased(Buttons buttons, PlayerIndex playerIndex)
        {
            // The opposite edge: the button is up now and was down at the previous Poll. It is
            // true on exactly one poll after the button is let go.
            return (gamePadStates[(int)playerIndex].IsButtonUp(buttons) &&
                    oldGamePadStates[(int)playerIndex].IsButtonDown(buttons));
        }

        /// <summary>
        /// ゲームパッドの入力から該当プレイヤーを検出
        /// 全プレイヤーのゲームパッドを順番にAボタンとStartボタンで入力チェックし、最初に該当した
        /// プレイヤーを該当プレイヤーにセットしてtrueを返却する。
        /// </summary>
        /// <returns></returns>
        public bool DetectActivePlayerWithGamePad()
        {
            // Players are checked from One to Four and the first match wins, so if players One and
            // Three both press A in the same poll, One becomes active. Only A and Start count
            // here. When nothing matches, ActivePlayerIndex keeps its previous value.
            if (GetGamePadButtonsPressed(Buttons.A, PlayerIndex.One) ||
                GetGamePadButtonsPressed(Buttons.Start, PlayerIndex.One))
            {
                ActivePlayerIndex = PlayerIndex.One;
                return true;
            }
            if (GetGamePadButtonsPressed(Buttons.A, PlayerIndex.Two) ||
                GetGamePadButtonsPressed(Buttons.Start, PlayerIndex.Two))
            {
                ActivePlayerIndex = PlayerIndex.Two;
                return true;
            }
            if (GetGamePadButtonsPressed(Buttons.A, PlayerIndex.Three) ||
                GetGamePadButtonsPressed(Buttons.Start, PlayerIndex.Three))
            {
                ActivePlayerIndex = PlayerIndex.Three;
                return true;
            }
            if (GetGamePadButtonsPressed(Buttons.A, PlayerIndex.Four) ||
                GetGamePadButtonsPressed(Buttons.Start, PlayerIndex.Four))
            {
                ActivePlayerIndex = PlayerIndex.Four;
                return true;
            }

            return false;
        }

        /// <summary>
        /// ゲームパッドの何かのボタンが押された（該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public bool GetAnyGamePadButtonPressed()
        {
            return GetAnyGamePadButtonPressed(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// ゲームパッドの何かのボタンが押された（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetAnyGamePadButtonPressed(PlayerIndex playerIndex)
        {
            // Checks these twelve buttons in turn and stops at the first new press. D-pad
            // directions and any button not listed here do not count.
            if (GetGamePadButtonsPressed(Buttons.A, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.B, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.Back, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.LeftShoulder, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.LeftStick, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.LeftTrigger, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.RightShoulder, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.RightStick, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.RightTrigger, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.Start, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.X, playerIndex)) return true;
            if (GetGamePadButtonsPressed(Buttons.Y, playerIndex)) return true;

            return false;
        }

        /// <summary>
        /// ゲームパッドの何かのボタンが押されてる（該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public bool GetAnyGamePadButtonHeld()
        {
            return GetAnyGamePadButtonHeld(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// ゲームパッドの何かのボタンが押されてる（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetAnyGamePadButtonHeld(PlayerIndex playerIndex)
        {
            // Uses the same twelve buttons, but is true whenever any of them is down in the latest
            // snapshot.
            if (GetGamePadButtonsHeld(Buttons.A, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.B, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.Back, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.LeftShoulder, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.LeftStick, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.LeftTrigger, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.RightShoulder, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.RightStick, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.RightTrigger, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.Start, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.X, playerIndex)) return true;
            if (GetGamePadButtonsHeld(Buttons.Y, playerIndex)) return true;

            return false;
        }

        /// <summary>
        /// ゲームパッドの何かのボタンがはなされた（該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public bool GetAnyGamePadButtonReleased()
        {
            return GetAnyGamePadButtonReleased(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// ゲームパッドの何かのボタンがはなされた（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetAnyGamePadButtonReleased(PlayerIndex playerIndex)
        {
            // Uses the same twelve buttons again, and is true when any of them went from down to
            // up between the last two polls.
            if (GetGamePadButtonsReleased(Buttons.A, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.B, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.Back, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.LeftShoulder, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.LeftStick, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.LeftTrigger, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.RightShoulder, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.RightStick, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.RightTrigger, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.Start, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.X, playerIndex)) return true;
            if (GetGamePadButtonsReleased(Buttons.Y, playerIndex)) return true;

            return false;
        }

        /// <summary>
        /// ゲームパッドのバイブを設定（該当プレイヤー）
        /// </summary>
        /// <param name="leftVibration"></param>
        /// <param name="rightVibration"></param>
        public void SetGamePadVibration(float leftVibration, float rightVibration)
        {
            SetGamePadVibration(ActivePlayerIndex.Value, leftVibration, rightVibration);
        }

        /// <summary>
        /// ゲームパッドのバイブを設定（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <param name="leftVibration"></param>
        /// <param name="rightVibration"></param>
        public void SetGamePadVibration(PlayerIndex playerIndex, float leftVibration, float rightVibration)
        {
            // The vibration call goes straight to Controller.SetVibration and leaves the stored
            // snapshots untouched.
            Controller.SetVibration(playerIndex, leftVibration, rightVibration);
        }
        #endregion

        #region キーボード
        /// <summary>
        /// キーボードの状態をクリア（該当プレイヤー）
        /// </summary>
        public void ClearKeyboardState()
        {
            ClearKeyboardState(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// キーボードの状態をクリア（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        public void ClearKeyboardState(PlayerIndex playerIndex)
        {
            // As with the gamepad, this empties both keyboard snapshots, so a key still down at
            // the next Poll reports as newly pressed.
            oldKeyboardStates[(int)playerIndex] = new KeyboardState();
            keyboardStates[(int)playerIndex] = new KeyboardState();
        }

        /// <summary>
        /// キーボードの状態を取得（該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public KeyboardState GetKeyboardState()
        {
            return GetKeyboardState(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// キーボードの状態を取得（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public KeyboardState GetKeyboardState(PlayerIndex playerIndex)
        {
            return keyboardStates[(int)playerIndex];
        }

        /// <summary>
        /// キーボードの状態を取得（1フレーム前・該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public KeyboardState GetOldKeyboardState()
        {
            return GetOldKeyboardState(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// キーボードの状態を取得（1フレーム前・指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public KeyboardState GetOldKeyboardState(PlayerIndex playerIndex)
        {
            return oldKeyboardStates[(int)playerIndex];
        }

        /// <summary>
        /// キーが押された（該当プレイヤー）
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public bool GetKeyPressed(Keys keys)
        {
            return GetKeyPressed(keys, ActivePlayerIndex.Value);
        }

        /// <summary>
        /// キーが押された（指定プレイヤー）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetKeyPressed(Keys key, PlayerIndex playerIndex)
        {
            // True when the key is down now and was up at the previous Poll, so it fires on one
            // poll per press.
            return (keyboardStates[(int)playerIndex].IsKeyDown(key) &&
                    oldKeyboardStates[(int)playerIndex].IsKeyUp(key));
        }

        /// <summary>
        /// キーが押されてる（該当プレイヤー）
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public bool GetKeyHeld(Keys keys)
        {
            return GetKeyHeld(keys, ActivePlayerIndex.Value);
        }

        /// <summary>
        /// キーが押されてる（指定プレイヤー）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetKeyHeld(Keys key, PlayerIndex playerIndex)
        {
            // True on every poll while the key is down, whatever the previous snapshot held.
            return keyboardStates[(int)playerIndex].IsKeyDown(key);
        }

        /// <summary>
        /// キーがはなされた（該当プレイヤー）
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public bool GetKeyReleased(Keys keys)
        {
            return GetKeyReleased(keys, ActivePlayerIndex.Value);
        }

        /// <summary>
        /// キーがはなされた（指定プレイヤー）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetKeyReleased(Keys key, PlayerIndex playerIndex)
        {
            // True when the key is up now and was down at the previous Poll.
            return (keyboardStates[(int)playerIndex].IsKeyUp(key) &&
                    oldKeyboardStates[(int)playerIndex].IsKeyDown(key));

        }

        /// <summary>
        /// キーボードの入力から該当プレイヤーを検出
        /// 
        /// 全プレイヤーのキーボードの状態を順番に入力チェックし、最初に該当した
        /// プレイヤーを該当プレイヤーにセットしてtrueを返却する。
        /// </summary>
        /// <returns></returns>
        public bool DetectActivePlayerWithKeyboard()
        {
            // A newly pressed key makes that player active. Players are checked from One to Four
            // and the first match wins. Unlike the gamepad version, any key counts, not just a
            // chosen few.
            if (GetAnyKeyPressed(PlayerIndex.One))
            {
                ActivePlayerIndex = PlayerIndex.One;
                return true;
            }
            if (GetAnyKeyPressed(PlayerIndex.Two))
            {
                ActivePlayerIndex = PlayerIndex.Two;
                return true;
            }
            if (GetAnyKeyPressed(PlayerIndex.Three))
            {
                ActivePlayerIndex = PlayerIndex.Three;
                return true;
            }
            if (GetAnyKeyPressed(PlayerIndex.Four))
            {
                ActivePlayerIndex = PlayerIndex.Four;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 何かのキーが押された（該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public bool GetAnyKeyPressed()
        {
            return GetAnyKeyPressed(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// 何かのキーが押された（指定プレイヤー）
        /// 
        /// 該当キーが見つかったらループを抜けてtrueを返却
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetAnyKeyPressed(PlayerIndex playerIndex)
        {
            // Walks the keys that are down in the latest snapshot and returns true at the first
            // one that was up before. Example: old {A} and new {A, B} gives true through B. Old
            // {A, B} and new {A} gives false, because A was already down.
            foreach (Keys key in keyboardStates[(int)playerIndex].GetPressedKeys())
            {
                if (oldKeyboardStates[(int)playerIndex].IsKeyUp(key))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 何かのキーが押されてる（該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public bool GetAnyKeyHeld()
        {
            return GetAnyKeyHeld(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// 何かのキーが押されてる（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetAnyKeyHeld(PlayerIndex playerIndex)
        {
            // True while at least one key is down, whether or not it was down before.
            return (keyboardStates[(int)playerIndex].GetPressedKeys().Length > 0);
        }

        /// <summary>
        /// 何かのキーがはなされた（該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public bool GetAnyKeyReleased()
        {
            return GetAnyKeyReleased(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// 何かのキーがはなされた（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public bool GetAnyKeyReleased(PlayerIndex playerIndex)
        {
            // Walks the keys that were down at the previous Poll and returns true at the first one
            // that is now up. With old {A, B} and new {A}, B makes it true.
            foreach (Keys key in oldKeyboardStates[(int)playerIndex].GetPressedKeys())
            {
                if (keyboardStates[(int)playerIndex].IsKeyUp(key))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 押されているキーの配列を取得（該当プレイヤー）
        /// </summary>
        /// <returns></returns>
        public Keys[] GetHeldKeys()
        {
            return GetHeldKeys(ActivePlayerIndex.Value);
        }

        /// <summary>
        /// 押されているキーの配列を取得（指定プレイヤー）
        /// </summary>
        /// <param name="playerIndex"></param>
        /// <returns></returns>
        public Keys[] GetHeldKeys(PlayerIndex playerIndex)
        {
            // Returns the key list from the latest snapshot, which is empty when nothing is down.
            return keyboardStates[(int)playerIndex].GetPressedKeys();
        }
        #endregion

        #region マウス
        /// <summary>
        /// マウスの状態をクリア
        /// </summary>
        public void ClearMouseState()
        {
            // After this, buttons read as released and the wheel delta is zero until the next
            // Poll. That Poll compares a real reading to this empty one, so the first wheel delta
            // is measured from zero. Example: a wheel total of 360 gives 3.0 with the default
            // step.
            oldMouseState = new MouseState();
            mouseState = new MouseState();
        }

        /// <summary>
        /// マウスの状態を取得
        /// </summary>
        /// <returns></returns>
        public MouseState GetMouseState()
        {
            return mouseState;
        }

        /// <summary>
        /// マウスの状態を取得（１フレーム前）
        /// </summary>
        /// <returns></returns>
        public MouseState GetOldMouseState()
        {
            return oldMouseState;
        }

        /// <summary>
        /// マウスの状態から引数に指定したボタンの状態を設定する
        /// </summary>
        /// <param name="button"></param>
        /// <param name="state"></param>
        /// <param name="buttonState"></param>
        private void GetMouseButtonState(MouseButton button, MouseState state, out ButtonState buttonState)
        {
            // Starts as Released, so a MouseButton value other than Left, Middle or Right reads as
            // not pressed.
            buttonState = ButtonState.Released;

            switch (button)
            {
                case MouseButton.Left:
                    buttonState = state.LeftButton;
                    break;
                case MouseButton.Middle:
                    buttonState = state.MiddleButton;
                    break;
                case MouseButton.Right:
                    buttonState = state.RightButton;
                    break;
            }
        }

        /// <summary>
        /// ボタンが押されているか判別
        /// 
        /// 前のフレームで押されているときは、trueを返却しない
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool GetMouseButtonPressed(MouseButton button)
        {
            ButtonState state;
            GetMouseButtonState(button, mouseState, out state);

            ButtonState oldState;
            GetMouseButtonState(button, oldMouseState, out oldState);

            // True only on the poll where the button goes from released to pressed. Holding the
            // button gives false on later polls.
            return (state == ButtonState.Pressed && oldState == ButtonState.Released);
        }

        /// <summary>
        /// ボタンが押されているかを判別（ボタン押しっぱなしのとき）
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool GetMouseButtonHeld(MouseButton button)
        {
            ButtonState state;
            GetMouseButtonState(button, mouseState, out state);

            // Looks only at the latest snapshot, so it stays true on every poll while the button
            // is down.
            return (state == ButtonState.Pressed);
        }

        /// <summary>
        /// ボタンが開放されているかを判別
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool GetMouseButtonReleased(MouseButton button)
        {
            ButtonState state;
            GetMouseButtonState(button, mouseState, out state);

            ButtonState oldState;
            GetMouseButtonState(button, oldMouseState, out oldState);

            // True only on the poll where the button goes from pressed to released.
            return (state == ButtonState.Released && oldState == ButtonState.Pressed);
        }

        /// <summary>
        /// 何かのマウスボタンが押されてるかを判別
        /// </summary>
        /// <returns></returns>
        public bool GetAnyMouseButtonPressed()
        {
            return false;
        }

        /// <summary>
        /// なんかのマウスボタンが押されっぱなしかを判別
        /// </summary>
        /// <returns></returns>
        public bool GetAnyMouseButtonHeld()
        {
            return false;
        }

        /// <summary>
        /// なんかのマウスボタンが解放されたかを判別
        /// </summary>
        /// <returns></returns>
        public bool GetAnyMouseButtonReleased()
        {
            return false;
        }

        /// <summary>
        /// マウスホイールの移転量を取得
        /// </summary>
        /// <returns></returns>
        public float GetMouseScrollWheelDelta()
        {
            // ScrollWheelValue is a running total, so the difference between the two snapshots is
            // the movement since the last Poll, measured in steps. Example: totals of 480 then 720
            // with a step of 120 give 2.0, and 720 then 660 give -0.5. Because the divisor is a
            // float, a step of zero yields infinity or NaN instead of an exception.
            return (mouseState.ScrollWheelValue - oldMouseState.ScrollWheelValue) / (float)MouseScrollWheelStep;
        }
        #endregion
    }
}
