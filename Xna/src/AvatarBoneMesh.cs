/*
 * Builds a small wireframe solid that points along +Y from the origin to (0,1,0), and draws it
 * with a world, view and projection matrix supplied by the caller. The constructor fills a vertex
 * buffer, an index buffer and a BasicEffect once. Draw then binds those buffers and runs each
 * effect pass, so the world matrix alone places, turns and stretches the shape.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xna
{
    public class AvatarBoneMesh
    {
        /// <summary>
        /// These must match the arrays below: six vertices and eight triangles, which is the 24
        /// entries of the index array.
        /// </summary>
        const int VertexCount = 6;
        const int FaceCount = 8;

        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;

        VertexDeclaration vertexDeclaration;
        BasicEffect basicEffect;

        public AvatarBoneMesh(GraphicsDevice graphicsDevice)
        {
            VertexPositionColor[] vertices = new VertexPositionColor[VertexCount];
            // The waist ring sits a quarter of the way up. With length 0.25 the width is 0.0625,
            // so the ring corners are at (±0.0625, 0.25, ±0.0625).
            float length = 0.25f;
            float width = length / 4;

            vertices[0] = new VertexPositionColor(Vector3.Zero, Color.White);
            vertices[1] = new VertexPositionColor(new Vector3(width, length, width), Color.White);
            vertices[2] = new VertexPositionColor(new Vector3(width, length, -width), Color.White);
            vertices[3] = new VertexPositionColor(new Vector3(-width, length, -width), Color.White);
            vertices[4] = new VertexPositionColor(new Vector3(-width, length, width), Color.White);
            vertices[5] = new VertexPositionColor(Vector3.UnitY, Color.White);

            vertexBuffer = new VertexBuffer(graphicsDevice, VertexPositionColor.VertexDeclaration, VertexCount,
                BufferUsage.WriteOnly);
            vertexBuffer.SetData<VertexPositionColor>(vertices);

            vertexDeclaration = VertexPositionColor.VertexDeclaration;

            // The first four triangles join the origin to each edge of the ring, and the last four
            // join each ring edge to the apex at vertex 5.
            short[] indices = {
                0, 2, 1, 
		        0, 3, 2, 
		        0, 4, 3, 
		        0, 1, 4, 
		        1, 2, 5, 
		        2, 3, 5, 
		        3, 4, 5, 
		        4, 1, 5
            };
            indexBuffer = new IndexBuffer(graphicsDevice, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData<short>(indices);

            basicEffect = new BasicEffect(graphicsDevice);
            basicEffect.Alpha = 1;
            // BasicEffect uses vertex colours only when VertexColorEnabled is set, so DiffuseColor
            // gives the magenta tint here.
            basicEffect.DiffuseColor = new Vector3(1f, 0f, 1f);
            basicEffect.SpecularColor = new Vector3(.25f, .25f, .25f);
            basicEffect.SpecularPower = 5.0f;
            basicEffect.AmbientLightColor = new Vector3(.75f, .75f, .75f);
        }

        public void Draw(GraphicsDevice graphicsDevice, Matrix world, Matrix view, Matrix projection)
        {
            graphicsDevice.RasterizerState = new RasterizerState { FillMode = FillMode.WireFrame };
            graphicsDevice.Indices = indexBuffer;
            graphicsDevice.SetVertexBuffer(vertexBuffer);
            basicEffect.World = world;
            basicEffect.View = view;
            basicEffect.Projection = projection;

            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Draws FaceCount triangles from index 0 over vertices 0 to VertexCount - 1, once
                // for each pass.
                graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                    0, 0, VertexCount, 0, FaceCount);
            }
        }
    }
}
