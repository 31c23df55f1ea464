/*
 * Holds the terrain and creature shape sets. The static constructor creates both objects, and
 * init_shapes must then run once to load them from files and set them up for drawing.
 */
namespace ElflandReloaded
{
  //=================================================================================
  //=                                                               Main File Section
  //=================================================================================
  public static class Shapes
  {
    public const string TERRAIN_SHAPE_FILE_NAME = "TERRAIN1.EGA";
    public const string CREATURE_SHAPE_FILE_NAME = "CREATUR1.EGA";

    public static shape_object terrain_shape;
    public static shape_object creature_shape;

    //================================================================================
    static Shapes()
    {
      terrain_shape = new shape_object();
      creature_shape = new shape_object();
    }

    //================================================================================
    public static void init_shapes()
    {
      // Loading happens before shadowing and mesh building, which need the shape data in place.
      terrain_shape.init(TERRAIN_SHAPE_FILE_NAME, (short)ShapesCons.TERRAIN_SHAPE_NUMBER);
      creature_shape.init(CREATURE_SHAPE_FILE_NAME, (short)ShapesCons.CREATURE_SHAPE_NUMBER);

      // The bound number_shapes - 1 leaves the last creature shape unshadowed; if there are no
      // shapes, the loop doesn't run.
      for (short c = 0; c < creature_shape.number_shapes - 1; c++)
        creature_shape.shape[c].shadow();

      // Terrain gets plain meshes and creatures get alpha meshes, built after the shadow pass.
      terrain_shape.create_meshes();
      creature_shape.create_alpha_meshes();

      for (short c = 0; c < terrain_shape.number_shapes; c++)
        terrain_shape.shape[c].texture = Texture.GetTerrain(c);

      // Each creature shape gets both a texture and its pixel data, looked up by the same index.
      for (short c = 0; c < creature_shape.number_shapes; c++)
      {
        creature_shape.shape[c].texture = Texture.GetCreature(c);
        creature_shape.shape[c].pixels = Texture.GetCreaturePixels(c);
      }
    }
  }
}
