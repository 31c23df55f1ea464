namespace ElflandReloaded
{
    /// <summary>
    /// One scenery cell: which shape to draw, how it animates, its outline and its draw pass.
    /// </summary>
    public class terrain_type
    {
        public short shape_number;          //what shape to draw
        public sbyte animation_shapes;      //how many shapes to animate
        public sbyte shape_set;             //what is set to use this shape
        public sbyte animation_number;      //what number of animation
        public byte outline_terrain;        //what kind of outline this terrain should have
        public bool second_pass;            //if true, put behind creatures
    }
}
