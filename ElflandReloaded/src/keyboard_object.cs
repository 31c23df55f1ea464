/*
 * Reads keyboard state through the game's shared Input object, which is locked during each query.
 * key reports a fresh key press and key_held reports a held key. init clears the key_on flags and
 * the global key buffer.
 */
namespace ElflandReloaded {
	using Microsoft.Xna.Framework.Input;

    public class keyboard_object {
		public bool[]  key_on;
		
		public keyboard_object() {
			key_on = new bool[(int)KeyCons.MAX_KEYS];
		}

		public bool init() {
			for (short i = 0; i < (short)KeyCons.MAX_KEYS; i++) {
				key_on[i] = false;
			}
			Global.keyBuffer.Clear();
    		return true;
		}
		public bool key(byte key_number) {
            var input = ElflandReloaded.Instance.Input;
            lock (input)
            {
    			return ElflandReloaded.Instance.Input.GetKeyPressed((Keys) key_number);
            }
		}
		public bool key_held(byte key_number) {
            var input = ElflandReloaded.Instance.Input;
            lock (input)
            {
                return ElflandReloaded.Instance.Input.GetKeyHeld((Keys)key_number);
            }
        }
		public void restore() {
        }
    }
}
