namespace ElflandReloaded
{
    /// <summary>
    /// A set of shapes read from one shape file (.EGA): an Int16 shape count, then the size of each
    /// shape in 8-pixel cells, x then y, one byte each. The images are textures, attached to the
    /// shapes by index once the set is read.
    /// </summary>
    public class shape_object
    {
        public short number_shapes;
        public ega_shape_object[] shape;

        /// <summary>
        /// Reads the first count shapes of the file, or all of them when count is -1. Fails with
        /// Global.error set when the file cannot be read or holds fewer shapes.
        /// </summary>
        public bool init(string file_name, short count)
        {
            file_object file_temp = new file_object();
            if (!file_temp.init_read(file_name))
            {
                return false;
            }
            try
            {
                short file_count = file_temp.reader.ReadInt16();
                if (count < 0)
                {
                    count = file_count;
                }
                if (file_count < count)
                {
                    Global.error.init("Error: " + file_name + " holds too few shapes");
                }
                else
                {
                    shape = new ega_shape_object[count];
                    for (short c = 0; c < count; c++)
                    {
                        shape[c] = new ega_shape_object();
                        shape[c].x_size = file_temp.reader.ReadByte();
                        shape[c].y_size = file_temp.reader.ReadByte();
                    }
                    number_shapes = count;
                }
            }
            catch
            {
                Global.error.init("Error: Unable to read " + file_name);
            }
            file_temp.close();
            return !Global.error.error();
        }

        /// <summary>
        /// The EGA card needed the shapes as meshes and in its memory; the textures are drawn as
        /// they are, so these have nothing to do.
        /// </summary>
        public void create_meshes()
        {
        }

        public void create_alpha_meshes()
        {
        }

        public void insert_ega()
        {
        }
    }
}
