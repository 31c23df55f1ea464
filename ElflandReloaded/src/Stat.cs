/*
 * Numbers sixteen stats explicitly from 0 to 15, so each stat converts to its own integer.
 */
namespace ElflandReloaded
{
    public enum Stat
    {
        JMPFORCE = 0,
        TOTALSHP = 1,
        WALKSHP = 2,
        GRAVITY = 3,
        JUMP = 4,
        SPEED = 5,
        ACCELER = 6,
        STUN = 7,
        TALK = 8,
        LIFE = 9,
        BEHAVIOR = 10,
        RELOAD = 11,
        RECOVER = 12,
        WEAPON = 13,
        MISC = 14,
        SCORE = 15
    }
}
