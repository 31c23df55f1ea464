// Stand-in for the Xbox 360 avatar renderer of Microsoft.Xna.Framework.GamerServices, which the
// desktop host does not have. A renderer stand-in: the renderer is loaded at once and draws
// nothing; the animation gives one identity matrix per bone of the small AvatarBone skeleton.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The bones of the stand-in skeleton; ParentBones.xml, BindPose.xml and BoneTransforms.xml
    /// hold one entry per member, in this order.
    /// </summary>
    public enum AvatarBone
    {
        Root = 0,
        BackLower = 1,
        BackUpper = 2,
        Neck = 3,
        Head = 4,
    }

    public enum AvatarAnimationPreset
    {
        Stand0 = 0,
        Celebrate = 1,
    }

    public struct AvatarExpression
    {
    }

    public class AvatarDescription
    {
        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription();
        }
    }

    public class AvatarRenderer
    {
        public AvatarRenderer(AvatarDescription description)
        {
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public bool IsLoaded
        {
            get { return true; }
        }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }
    }

    public class AvatarAnimation
    {
        ReadOnlyCollection<Matrix> boneTransforms;

        public AvatarAnimation(AvatarAnimationPreset preset)
        {
            Matrix[] bones = new Matrix[Enum.GetValues(typeof(AvatarBone)).Length];
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }
    }
}
