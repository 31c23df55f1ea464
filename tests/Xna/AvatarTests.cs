/*
 * Runs Avatar and AvatarBoneMesh inside a GameHost game with a graphics device, and checks
 * QuaternionExt.CreateFromTwoVectors on its own. Avatar's skeleton is asserted through static
 * members, while its view is compared against ViewAt. The mesh test renders to the back buffer and
 * reads the pixels back to check the wireframe.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tests.Host;
using Xna;
using Xunit;

namespace XnaTests
{
    /// <summary>
    /// The avatar view on the stand-in renderer, the bone mesh on the real device, and the
    /// rotation between two directions that orients each bone.
    /// </summary>
    public class AvatarTests
    {
        public AvatarTests()
        {
            // Avatar's static constructor reads the skeleton XML from the working folder.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
        }

        static Matrix ViewAt(float degrees)
        {
            // The Y rotation by the orbit angle comes before the fixed 30 degree X tilt and the
            // camera at (0,0,3) looking at (0,1,0).
            return Matrix.CreateRotationY(MathHelper.ToRadians(degrees))
                * Matrix.CreateRotationX(MathHelper.ToRadians(30))
                * Matrix.CreateLookAt(new Vector3(0, 0, 3), new Vector3(0, 1, 0), Vector3.Up);
        }

        static void AssertNear(Matrix expected, Matrix actual)
        {
            float[] e = Matrix.ToFloatArray(expected);
            float[] a = Matrix.ToFloatArray(actual);
            for (int i = 0; i < 16; i++)
                Assert.Equal(e[i], a[i], 4);
        }

        [Fact]
        public void AvatarReadsTheSkeletonAndOrbitsATenthOfADegreePerUpdate()
        {
            GameHost.Run(game =>
            {
                Avatar avatar = new Avatar(game.GraphicsDevice);
                // The parent list is a single chain: bone 0 is the root, and each later bone hangs
                // from the one before it.
                Assert.Equal(new[] { -1, 0, 1, 2, 3 }, Avatar.ParentBones);
                Assert.Equal(5, Avatar.BindPose.Count);
                Assert.Equal(0.9f, Avatar.BindPose[1].Translation.Y);
                Assert.Equal(5, Avatar.BoneTransforms.Count);
                AssertNear(ViewAt(0), avatar.Renderer.View);

                // The step is per call, whatever time has passed.
                for (int i = 0; i < 10; i++)
                    avatar.Update(i % 2 == 0 ? 0f : 1f);
                // Ten calls at 0.1 degrees each reach one degree, although half of them pass zero
                // time.
                AssertNear(ViewAt(1), avatar.Renderer.View);
                avatar.Draw(null);
                avatar.Draw(null);
            });
        }

        [Fact]
        public void BoneMeshDrawsAWireframeAndLeavesTheDeviceInWireframe()
        {
            GameHost.Run(game =>
            {
                GraphicsDevice device = game.GraphicsDevice;
                AvatarBoneMesh mesh = new AvatarBoneMesh(device);
                Matrix view = Matrix.CreateLookAt(new Vector3(0, 0.5f, 2), new Vector3(0, 0.5f, 0), Vector3.Up);
                Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 16f / 9f, 0.1f, 10);
                device.Clear(Color.Black);
                mesh.Draw(device, Matrix.Identity, view, projection);
                // The pixel array and the indexing below assume a 1280 by 720 back buffer.
                Color[] pixels = new Color[1280 * 720];
                device.GetBackBufferData(pixels);
                RasterizerState left = device.RasterizerState;
                // The state Draw left is captured first, and the restore comes before any assert
                // can throw.
                device.RasterizerState = RasterizerState.CullCounterClockwise;

                Assert.Equal(FillMode.WireFrame, left.FillMode);
                int lit = Array.FindAll(pixels, p => p == Color.Magenta).Length;
                // The bounds rule out both an empty frame and a large filled area.
                Assert.InRange(lit, 100, 5000);
                // A point inside the upper front face, away from every edge, stays unlit.
                Vector3 inside = device.Viewport.Project(new Vector3(0, 0.5f, 0.03f), projection, view, Matrix.Identity);
                Assert.Equal(Color.Black, pixels[(int)inside.Y * 1280 + (int)inside.X]);
                // Lines meet at the tip, one unit up.
                Vector3 tip = device.Viewport.Project(Vector3.UnitY, projection, view, Matrix.Identity);
                int near = 0;
                // A 5 by 5 pixel window around the projected tip allows for rounding in the
                // projection.
                for (int y = (int)tip.Y - 2; y <= (int)tip.Y + 2; y++)
                    for (int x = (int)tip.X - 2; x <= (int)tip.X + 2; x++)
                        near += pixels[y * 1280 + x] == Color.Magenta ? 1 : 0;
                Assert.True(near > 0);
            });
        }

        [Theory]
        [InlineData(0f, 1f, 0f, 0f, 1f, 0f)]
        [InlineData(0f, 1f, 0f, 1f, 0f, 0f)]
        [InlineData(0f, 1f, 0f, -1f, -1f, 0f)]
        [InlineData(0f, 2f, 0f, 0f, 0f, 3f)]
        [InlineData(0f, 1f, 0f, 0f, -1f, 0f)]
        [InlineData(1f, 0f, 0f, -1f, 0f, 0f)]
        [InlineData(1f, 2f, 3f, -1f, -2f, -3f)]
        public void TwoVectorRotationTurnsTheFirstOntoTheSecond(float fx, float fy, float fz,
            float tx, float ty, float tz)
        {
            // The cases cover equal, perpendicular, 135 degree, unequal-length and opposite pairs;
            // opposite vectors leave the turning axis open.
            Vector3 from = new Vector3(fx, fy, fz);
            Vector3 to = new Vector3(tx, ty, tz);
            Quaternion rotation = QuaternionExt.CreateFromTwoVectors(from, to);
            Vector3 turned = Vector3.Transform(Vector3.Normalize(from), rotation);
            Vector3 target = Vector3.Normalize(to);
            // The rotation must be unit length and must take the normalized first vector onto the
            // normalized second, so input lengths do not matter.
            Assert.Equal(1f, rotation.Length(), 4);
            Assert.Equal(target.X, turned.X, 4);
            Assert.Equal(target.Y, turned.Y, 4);
            Assert.Equal(target.Z, turned.Z, 4);
            // Only exactly equal inputs must give Identity itself.
            if (from == to)
                Assert.Equal(Quaternion.Identity, rotation);
        }

        [Fact]
        public void TwoVectorRotationOfAZeroVectorIsNaN()
        {
            Quaternion rotation = QuaternionExt.CreateFromTwoVectors(Vector3.Zero, Vector3.UnitX);
            // A zero input gives NaN rather than an exception or the identity.
            Assert.True(float.IsNaN(rotation.W));
        }
    }
}
