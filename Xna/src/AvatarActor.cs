/*
 * Data holder pairing a mesh with a transform; Child and Sibling references can link instances
 * into a tree, and an anchor matrix carries duration and elapsed seconds.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Xna
{
    public class AvatarActor
    {
        public Matrix Matrix { get; set; }
        public ModelMesh ModelMesh { get; set; }

        public AvatarActor Child { get; set; }
        public AvatarActor Sibling { get; set; }

        public AvatarActor BaseActor { get; set; }
        public Matrix AnchorMatrix { get; set; }
        public float AnchorDurationSeconds { get; set; }
        public float AnchorTimeSeconds { get; set; }
    }

}
