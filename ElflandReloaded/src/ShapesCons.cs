/*
 * Holds the terrain and creature shape numbers as enum constants.
 */
namespace ElflandReloaded
{
    public enum ShapesCons
    {
        TERRAIN_SHAPE_NUMBER = 205,
        CREATURE_SHAPE_NUMBER = 408
    }
}
