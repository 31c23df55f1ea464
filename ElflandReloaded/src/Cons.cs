/*
 * Shared game constants in one enum: vector slots, movement and gravity limits, directions, bird
 * values, weapons, timers, missile offsets, value kinds, difficulty levels and score limits. Many
 * of these groups reuse the same small numbers.
 */
namespace ElflandReloaded
{
  //==========================================================================================
  //=                                                                           Main Section
  //==========================================================================================
  public enum Cons
  {
    /// <summary>
    /// Vector slots 0 to 2.
    /// </summary>
    FORCED_VECTOR,
    MOVE_VECTOR,
    GRAVITY_VECTOR,

    /// <summary>
    /// Eight directions, matching the indices 0 to 7 used below.
    /// </summary>
    MAX_DIRECTIONS = 8,
    GRAVITY_DELTA = 2,
    START_JMPFORCE = 4,
    JUMP_DELTA = 4,
    JUMP_MAXIMUM = 20,
    GRAVITY_MAXIMUM = 100,
    DROP_MAXIMUM = 24,

    /// <summary>
    /// Directions run clockwise from UP 0. UP_LEFT is listed first but has the value 7.
    /// </summary>
    UP_LEFT = 7,
    UP = 0,
    UP_RIGHT = 1,
    RIGHT = 2,
    DOWN_RIGHT = 3,
    DOWN = 4,
    DOWN_LEFT = 5,
    LEFT = 6,

    BIRD_ATTACK = 100,
    BIRD_HORIZONTAL = 10,
    BIRD_ESCAPE = 20,

    /// <summary>
    /// The weapons are 0 to 3, and NUMBER_WEAPONS (4) is their count.
    /// </summary>
    FLASH_WEAPON = 0,
    MEGA_WEAPON,
    SEEK_WEAPON,
    BOMB_WEAPON,
    NUMBER_WEAPONS,

    TALK_TIME = 50,
    RELOAD_TIME = 2,
    RECOVER_TIME = 10,
    STUN_TIME = 200,
    WEAPON_CHANGE_TIME = 2,

    BIGBANG_DELTA = 4,
    SMALL_MISSILE_X = -4,
    SMALL_MISSILE_DELTA = 17,
    SMALL_MISSILE_Y = 10,

    CREATURE_VALUE = 0,
    OBJECT_VALUE,
    MISSILE_VALUE,

    PLAYER_NAME_LENGTH = 8,

    /// <summary>
    /// Difficulty levels start at 1, not 0.
    /// </summary>
    NORMAL_DIFFICULTY = 1,
    EASY_DIFFICULTY = 2,
    VERY_EASY_DIFFICULTY = 3,

    MAX_MAX_SCORE = 4,

    WRAP_AROUND_SCORE = 20000,

    //...........................
    MENU_SEC100_DELAY = 4,
    SEC100_DELAY = 4,
    /// <summary>
    /// player is 0, the same value as UP, FORCED_VECTOR, FLASH_WEAPON and CREATURE_VALUE.
    /// </summary>
    player = 0,                                 // Last one in list
  }
}
