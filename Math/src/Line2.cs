using System;
using Microsoft.Xna.Framework;

namespace Math
{    
    /// <summary>
    /// Infinite 2D line through Point with direction Vector; Vector need not be unit length, so
    /// parameters scale with its length.
    /// </summary>
    public struct Line2
    {
        Vector2 point;
        Vector2 vector;
        
        #region Properties
        public Vector2 Point
        {
            get { return point; }
            set {point = value;}
        }
        public Vector2 Vector
        {
            get { return vector; }
            set { vector = value; }
        }
        #endregion

        #region Constructors
        public Line2(Vector2 point, Vector2 vector)
        {
            this.point = point;
            this.vector = vector;
        }

        public Line2(LineSegment2 lineSegment)
        {
            this.point = lineSegment.Point0;
            this.vector = lineSegment.GetVector();
        }
        #endregion

        #region Functions
        public Vector2 GetPoint(float t)
        {
            return point + t * vector;
        }
                
        /// <summary>
        /// Projection of (point - Point) onto Vector divided by |Vector|^2. A zero Vector divides
        /// by zero. Example: Point (0,0), Vector (2,0), query (3,5) gives t = 1.5.
        /// </summary>
        public float GetNearestPointT(Vector2 point)
        {
            //assume that temp line's T compare to vector is always 0.0f so that we can avoid computing the temp line
            float X0 = this.point.X;
            float Y0 = this.point.Y;
            float X1 = point.X;
            float Y1 = point.Y;
            float X2 = vector.X;
            float Y2 = vector.Y;
            
            return ((X1 - X0) * X2 + (Y1 - Y0) * Y2) / (X2 * X2 + Y2 * Y2);
        }

        public Vector2 GetNearestPoint(Vector2 point)
        {
            return GetPoint(GetNearestPointT(point));
        }
                
        /// <summary>
        /// Uses the sign of twice the signed triangle area, so the Inside/Outside side depends on
        /// the direction of Vector.
        /// </summary>
        public Relation TestPoint(Vector2 point)
        {
            Triangle2 Triangle = new Triangle2(this.point, this.point + this.vector, point);
            float Area = Triangle.GetDoubleSignedArea();
            if (Common.GetFuzzyZero(Area))
                return Relation.Coincident;

            if (Area > 0)
                return Relation.Inside;

            return Relation.Outside;            
        }
        #endregion
        
    }

    public enum IntersectionType
    {
        None = 0,   /// no intersections
        Parallel,   /// no intersections but paralle
        Collinear,  /// more than one intersections due to collinear 
        Exists,     /// one intersection
    }

    /// <summary>
    /// Several names share a value, so Inside, Left and Front cannot be told apart at runtime; the
    /// same holds for the other two groups.
    /// </summary>
    public enum Relation
    {
        Inside = -1,    /// inside the half space that a point's normal points to
        Left = -1,      
        Front = -1,      
        Coincident = 0, /// on plane/line
        On = 0,
        Outside = 1,    /// outside the half space that a point's normal points to
        Right = 1,      
        Back = 1,      
    }
}
