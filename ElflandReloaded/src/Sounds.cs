/*
 * Lists the sound effects by index, plus the constants that size the sound list and set timer,
 * playback and MIDI values.
 */
namespace ElflandReloaded
{
    public enum Sound
    {
        /// <summary>
        /// The values go up from zero in the order they are declared, so EYE1 is 17 and CLICK is
        /// 28.
        /// </summary>
        PURPSND = 0,
        MUNCH,
        JUMPSND,
        ATTCKSND,
        PICKUP,
        BIRDSND,
        SPLAT,
        SPRNGSND,
        SNAKESND,
        WATSPLSH,
        ELFSND,
        HUM,
        MOUSESND,
        BATSND,
        ALLRIGHT,
        CORRECT,
        WRONG,
        EYE1,
        EYE2,
        GRRR,
        SMOKE,
        OUCH,
        EXPLOSIO,
        EYE3,
        GURGLE,
        CHEATSND,
        TELESND,
        BALLSND,
        CLICK,
        /// <summary>
        /// COUNT comes last, so its value, 29, equals the number of sounds above it.
        /// </summary>
        COUNT
    }

    public enum SoundListCons
    {
        MAXIMUM_SOUND_LIST = 50,
        TIMER_INTERRUPT = 28,
        TIME_MAGIC_NUMBER = 885,
        TIME_MAGIC_SUBTRACTION = 1,
        TIME_MAGIC_FAST_SUBTRACTION = 55000,
        TIME_MAGIC_FAST_DIVISION = 2700,
        PARTIAL_PLAY_LENGTH = 20,
        MUSIC_PLAY_LOCATION = 22,
        DEFAULT_ONE_TIME_INTERVAL = 24,
        PC_CHANNEL = 0,
        /// <summary>
        /// MIDI note numbers run from 0 to 127, which gives 128 notes.
        /// </summary>
        NUMBER_MIDI_NOTES = 128
    }
}
