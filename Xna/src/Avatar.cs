/*
 * Loads the skeleton's parent indices, bind pose and bone transforms from XML once per process,
 * then wraps one random avatar playing a celebrate animation under an orbiting camera. Update
 * turns the camera a tenth of a degree and rebuilds the view. Draw waits for the renderer to load,
 * serializes the animation's bone transforms once, then renders. DrawBones and CreateBones walk
 * the skeleton depth first using the shared ParentBones and BindPose lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace Xna
{
    public class Avatar
    {
        /// <summary>
        /// Parent index per bone number; a bone's children are the indices whose entry equals its
        /// number.
        /// </summary>
        public static List<int> ParentBones { get; set; }
        public static List<Matrix> BindPose { get; set; }
        public static List<Matrix> BoneTransforms { get; set; }
        public AvatarDescription Description { get; set; }
        public AvatarRenderer Renderer { get; set; }
        public AvatarAnimation Animation { get; set; }

        /// <summary>
        /// Files are read by relative path from the working directory; a read or parse error here
        /// surfaces as TypeInitializationException on first use of Avatar.
        /// </summary>
        static Avatar()
        {
            StreamReader srbone = new StreamReader("ParentBones.xml");
            XmlSerializer xsbone = new XmlSerializer(typeof(List<int>));
            ParentBones = (List<int>)xsbone.Deserialize(srbone);
            srbone.Close();
            
            StreamReader srbind = new StreamReader("BindPose.xml");
            XmlSerializer xsbind = new XmlSerializer(typeof(List<Matrix>));
            BindPose = (List<Matrix>)xsbind.Deserialize(srbind);
            srbind.Close();

            StreamReader srtransforms = new StreamReader("BoneTransforms.xml");
            XmlSerializer xstransforms = new XmlSerializer(typeof(List<Matrix>));
            BoneTransforms = (List<Matrix>)xstransforms.Deserialize(srtransforms);
            srtransforms.Close();
        }

        const float CameraDefaultArc     = 30;
        const float CameraDefaultRotation = 0;
        const float CameraDefaultDistance = 3;
        const float CameraRotateSpeed = 0.1f;

        bool wroteBones = false;

        float cameraRotation;
        AvatarBoneMesh avatarBoneMesh;

        GraphicsDevice xnaGraphicsDevice;

        VertexPositionColor[] vertices;
        VertexDeclaration vertexDeclaration;
        BasicEffect basicEffect;

        public Avatar(GraphicsDevice graphicsDevice)
        {
            this.Description = AvatarDescription.CreateRandom();
            this.Renderer = new AvatarRenderer(Description);
            this.Animation = new AvatarAnimation(AvatarAnimationPreset.Celebrate);

            // World is a half turn about Y; projection uses a 45 degree field of view, 16:9
            // aspect, and clip planes at 0.01 and 200.
            this.Renderer.World = Matrix.CreateRotationY(MathHelper.Pi);
            this.Renderer.Projection = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.PiOver4, 16f / 9f, 0.01f, 200);

            // Eye three units along +Z, looking at a point one unit up.
            Matrix baseView = Matrix.CreateLookAt(
                    new Vector3(0, 0, CameraDefaultDistance), 
                    new Vector3(0, 1, 0),
                    Vector3.Up);

            cameraRotation = CameraDefaultRotation;

            // With XNA's row vectors, the Y turn and the 30 degree X tilt act on the scene before
            // the look-at, so the scene turns in front of a fixed eye.
            this.Renderer.View = Matrix.CreateRotationY(MathHelper.ToRadians(cameraRotation)) *
                    Matrix.CreateRotationX(MathHelper.ToRadians(CameraDefaultArc)) * baseView;

            avatarBoneMesh = new AvatarBoneMesh(graphicsDevice);

            xnaGraphicsDevice = graphicsDevice;

            // Room for 500 line segments, two vertices each, as CreateBones fills it.
            vertices = new VertexPositionColor[1000];

            vertexDeclaration = VertexPositionColor.VertexDeclaration;
            basicEffect = new BasicEffect(graphicsDevice);
            basicEffect.Alpha = 1.0f;
            basicEffect.DiffuseColor = new Vector3(1.0f, 0.0f, 1.0f);
            basicEffect.SpecularColor = new Vector3(0.25f, 0.25f, 0.25f);
            basicEffect.SpecularPower = 5.0f;
            basicEffect.AmbientLightColor = new Vector3(0.75f, 0.75f, 0.75f);
        }

        public void Update(float gameSeconds)
        {
            Matrix baseView = Matrix.CreateLookAt(
                    new Vector3(0, 0, CameraDefaultDistance), 
                    new Vector3(0, 1, 0),
                    Vector3.Up);

            // Grows by 0.1 degree per call without wrapping, e.g. 3600 calls give 360 degrees, one
            // full orbit.
            cameraRotation += CameraRotateSpeed;

            this.Renderer.View = Matrix.CreateRotationY(MathHelper.ToRadians(cameraRotation)) *
                Matrix.CreateRotationX(MathHelper.ToRadians(CameraDefaultArc)) * baseView;
        }

        int boneCount;
        
        public void Draw(Model boneModel)
        {
            if (!Renderer.IsLoaded)
                return;

            // The flag is set first so this runs once, on the first frame after loading;
            // transforms are copied into a List<Matrix> because the serializer was built for that
            // type.
            if (!wroteBones)
            {
                wroteBones = true;
                StringWriter sw = new StringWriter();
                XmlSerializer xs = new XmlSerializer(typeof(List<Matrix>));
                
                List<Matrix> boneTransforms = new List<Matrix>();
                foreach (Matrix m in Animation.BoneTransforms)
                    boneTransforms.Add (m);
                
                xs.Serialize(sw, boneTransforms);
                sw.Close();
                string s = sw.ToString();
            }
                        
            Renderer.Draw(Animation.BoneTransforms, Animation.Expression);
        }

        //recursive
        private void DrawBones(AvatarBone bone, Matrix matrix, Vector3 start)
        {
            //Take bind pose into account
            Matrix bind = BindPose[(int)bone];
            // The parent's accumulated matrix is premultiplied by this bone's bind pose, so the
            // result maps the bone's origin to its joint position.
            Matrix.Multiply(ref bind, ref matrix, out matrix);
            
            Vector3 end = Vector3.Transform(Vector3.Zero, matrix);
            
            Vector3 diff = end - start;
            float length = diff.Length();
            // A near-zero segment has no direction, so no mesh is drawn, though boneCount still
            // goes up.
            if (!Math.Common.GetFuzzyZero (length)) 
            {
                Vector3 dir = diff / length;
                // Uniform scale stretches the mesh to the segment length and the quaternion turns
                // +Y onto the segment; translation to start is applied last.
                Matrix scale = Matrix.CreateScale(length);
                Matrix trans = Matrix.CreateTranslation(start);
            
                Quaternion quaternion = QuaternionExt.CreateFromTwoVectors(Vector3.UnitY, dir);
                Matrix rotMat = Matrix.CreateFromQuaternion(quaternion);
                Matrix transMatrix;
                Matrix.Multiply(ref scale, ref trans, out transMatrix);
                Matrix.Multiply(ref rotMat, ref transMatrix, out transMatrix);
                // The bone matrix is folded into the view and passed as the view argument, with
                // World and Projection unchanged.
                Matrix viewProjection = Renderer.View;
                Matrix.Multiply(ref transMatrix, ref viewProjection, out viewProjection);
                avatarBoneMesh.Draw(xnaGraphicsDevice, Renderer.World, viewProjection, Renderer.Projection);
                boneCount++;
            }
            else
            {
                boneCount++;
            }

            // Linear scan for children, so a full walk costs bones squared; recursion ends only if
            // ParentBones has no cycle.
            for (int i = 0; i < ParentBones.Count; ++i)
                if ((int)bone == ParentBones[i])
                    DrawBones((AvatarBone)i, matrix, end);
        }

        //recursive
        private void CreateBones(AvatarBone bone, Matrix view, ref int lineIndex, Vector3 start)
        {
            //Take bind pose into account
            Matrix bind = BindPose[(int)bone];
            Matrix.Multiply(ref bind, ref view, out view);
            Vector3 end = Vector3.Transform(Vector3.Zero, view);

            // lineIndex is shared through ref, so sibling subtrees take the next free slots in
            // depth-first order; more than 500 bones would overrun vertices.
            vertices[2*lineIndex] = new VertexPositionColor(start, Color.White);
            vertices[2*lineIndex+1] = new VertexPositionColor(end, Color.White);
            // lineIndex counts lines, and is doubled when indexing the vertices.
            lineIndex++;

            for (int i = 0; i < ParentBones.Count; ++i)
                if ((int)bone == ParentBones[i])
                    CreateBones((AvatarBone)i, view, ref lineIndex, end);
        } 
    }
}
