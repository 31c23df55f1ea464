/*
 * Simulates a 2D rigid body: mass and rotational inertia stored as inverses, position and angle,
 * velocities, accumulated force and torque, and a saved snapshot of pose and velocity. Forces are
 * accumulated first, for example through Dampen, then Move advances the body, and ClearForces
 * resets the accumulators, since nothing else does. SetSafe and MoveToSafe save and restore the
 * snapshot so a step can be rolled back. Collide exchanges an impulse between two bodies along a
 * contact normal. Zero inverses stand for an immovable body.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public class RigidBody2
    {
        private float inverseMass;
        private float inverseMomentOfInertia;
        private float restitution;
        private Vector2 xy;
        private float angle;
        private Vector2 velocity;
        private float angularVelocity;
        /// <summary>
        /// These snapshot fields are written by SetSafe and read back by MoveToSafe; force and
        /// torque are not part of the snapshot.
        /// </summary>
        private Vector2 safeXY;
        private float safeAngle;
        private Vector2 safeVelocity;
        private float safeAngularVelocity;
        private Vector2 force;
        private float torque;

        public float InverseMass { get { return this.inverseMass; } set { this.inverseMass = value; } }
        /// <summary>
        /// Float division does not throw, so a fixed body reports an infinite Mass, and setting
        /// Mass to 0 makes the inverse infinite.
        /// </summary>
        public float Mass { get { return 1 / this.inverseMass; } set { this.inverseMass = 1 / value; } }

        public float InverseMomentOfInertia { get { return this.inverseMomentOfInertia; } set { this.inverseMomentOfInertia = value; } }
        public float MomentOfInertia { get { return 1 / this.inverseMomentOfInertia; } set { this.inverseMomentOfInertia = 1 / value; } }

        public float Restitution { get { return this.restitution; } set { this.restitution = value; } }

        public Vector2 XY { get { return this.xy; } set { this.xy = value; } }
        public float Angle { get { return this.angle; } set { this.angle = value; } }
        
        public Vector2 Velocity { get { return this.velocity; } set { this.velocity = value; } }
        public float AngularVelocity { get { return this.angularVelocity; } set { this.angularVelocity = value; } }

        public Vector2 SafeXY { get { return this.safeXY; } set { this.safeXY = value; } }
        public float SafeAngle { get { return this.safeAngle; } set { this.safeAngle = value; } }
        public Vector2 SafeVelocity { get { return this.safeVelocity; } set { this.safeVelocity = value; } }
        public float SafeAngularVelocity { get { return this.safeAngularVelocity; } set { this.safeAngularVelocity = value; } }

        public Vector2 Force { get { return this.force; } set { this.force = value; } }
        public float Torque { get { return this.torque; } set { this.torque = value; } }
        
        /// <summary>
        /// Defaults to a 1×1 square at unit density: mass 1, inertia 1/6 about its center, and full
        /// restitution.
        /// </summary>
        public RigidBody2()
        {
            this.SetSize(new Vector2(1, 1));
            this.Restitution = 1.0f;
        }

        public void Copy(RigidBody2 body)
        {
            this.InverseMass = body.InverseMass;
            this.InverseMomentOfInertia = body.InverseMomentOfInertia;
            this.Restitution = body.Restitution;
            
            this.XY = body.XY;
            this.Angle = body.Angle;
            
            this.Velocity = body.Velocity;
            this.AngularVelocity = body.AngularVelocity;
            
            this.SafeXY = body.SafeXY;
            this.SafeAngle = body.SafeAngle;
            this.SafeVelocity = body.SafeVelocity;
            this.SafeAngularVelocity = body.SafeAngularVelocity;
            
            this.Force = body.Force;
            this.Torque = body.Torque;
        }

        /// <summary>
        /// Treats density as one, so mass equals the area. For example, size (2, 3) gives mass 6,
        /// and the inertia uses the same unit density.
        /// </summary>
        public void SetSize(Vector2 size)
        {
            this.Mass = size.X * size.Y;
            this.CalculateMomentOfInertia(size);
        }

        public void CalculateMomentOfInertia(Vector2 size)
        {
            this.CalculateMomentOfInertia(size, Vector2.Zero);
        }

        /// <summary>
        /// Integrates x² + y² over a rectangle centered at offset from the rotation point, using
        /// the antiderivative x·y·(x² + y²)/3 at the four corners. For a centered 1×1 square each
        /// corner term is 0.125, giving a sum of 0.5 and an inertia of 1/6. The current mass is not
        /// used.
        /// </summary>
        public virtual void CalculateMomentOfInertia(Vector2 size, Vector2 offset)
        {
            float x0 = -size.X / 2 + offset.X;
            float x1 = x0 + size.X;
            float y0 = -size.Y / 2 + offset.Y;
            float y1 = y0 + size.Y;
            this.MomentOfInertia = (x1 * y1 * (x1 * x1 + y1 * y1) - x0 * y1 * (x0 * x0 + y1 * y1) - x1 * y0 * (x1 * x1 + y0 * y0) + x0 * y0 * (x0 * x0 + y0 * y0)) / 3;
        }

        /// <summary>
        /// With zero inverses, force, torque and collision impulses no longer change the
        /// velocities, so the body behaves as infinitely heavy.
        /// </summary>
        public void Fix()
        {
            this.InverseMass = 0;
            this.InverseMomentOfInertia = 0;
        }

        public bool GetFixed()
        {
            // Uses an exact comparison, so only inverses set to exactly zero, as Fix sets them,
            // count as fixed.
            return 0 == this.InverseMass && 0 == this.InverseMomentOfInertia; 
        }

        public void SetSafe()
        {
            this.SafeXY = this.XY;
            this.SafeAngle = this.Angle;
            this.SafeVelocity = this.Velocity;
            this.SafeAngularVelocity = this.AngularVelocity;
        }

        public void MoveToSafe()
        {
            this.XY = this.SafeXY;
            this.Angle = this.SafeAngle;
            this.Velocity = this.SafeVelocity;
            this.AngularVelocity = this.SafeAngularVelocity;
        }

        public void Dampen(float damping, float angularDamping)
        {
            // Adds a drag opposing the current motion, which accumulates with other forces until
            // ClearForces runs.
            this.Force += -damping * this.Velocity;
            this.Torque += -angularDamping * this.AngularVelocity;
        }

        /// <summary>
        /// Position and angle advance with the velocities from the start of the step, and only then
        /// do force and torque change the velocities. A new force therefore moves the body one step
        /// later. The force is not cleared here.
        /// </summary>
        public void Move(float time)
        {
            this.XY += this.Velocity * time;
            this.Angle += this.AngularVelocity * time;
            this.Velocity += this.Force * this.InverseMass * time;
            this.AngularVelocity += this.Torque * this.InverseMomentOfInertia * time;
        }

        /// <summary>
        /// Copies only pose, velocities, force and torque, keeping this body's mass, inertia,
        /// restitution and safe snapshot.
        /// </summary>
        public void CopyMovement(RigidBody2 body)
        {
            this.XY = body.XY;
            this.Angle = body.Angle;
            this.Velocity = body.Velocity;
            this.AngularVelocity = body.AngularVelocity;
            this.Force = body.Force;
            this.Torque = body.Torque;
        }

        public void ClearForces()
        {
            this.Force = Vector2.Zero;
            this.Torque = 0;
        }

        /// <summary>
        /// Applies an instantaneous impulse at a contact point along the normal. Each body's
        /// velocity at the point is its linear velocity plus its angular velocity times the
        /// perpendicular of its lever arm. The impulse is -(1 + e)·(relative velocity · normal)
        /// divided by the summed inverse masses and rotational terms. Body0 gains the impulse and
        /// body1 loses it, so a normal pointing from body1 toward body0 pushes the bodies apart.
        /// </summary>
        public static void Collide(RigidBody2 body0, RigidBody2 body1, Vector2 point, Vector2 normal)
        {
            // Restitutions multiply, so a body with restitution 0 makes the contact fully
            // inelastic.
            float restitution = body0.Restitution * body1.Restitution;

            Vector2 w0 = Vector2Ex.RotateCounterclockwise90Degrees(point - body0.XY);
            Vector2 vl0 = body0.Velocity + body0.AngularVelocity * w0;
            Vector2 w1 = Vector2Ex.RotateCounterclockwise90Degrees(point - body1.XY);
            Vector2 vl1 = body1.Velocity + body1.AngularVelocity * w1;
            Vector2 vl = vl0 - vl1;
            
            float impulse = -(1 + restitution) * Vector2.Dot(vl, normal);
            // Each dot of the rotated lever arm with the normal is the 2D cross product of arm and
            // normal. It scales how an impulse along the normal changes that body's spin, and its
            // square weights the body's inverse inertia.
            float w0n = Vector2.Dot(w0, normal);
            float w1n = Vector2.Dot(w1, normal);
            float d = body0.InverseMass + body1.InverseMass + (body0.InverseMomentOfInertia * w0n * w0n) + (body1.InverseMomentOfInertia * w1n * w1n);
            // When both bodies are fixed, d is zero, so the call returns before dividing.
            if (Common.GetFuzzyZero(d))
            {
                return;
            }
            impulse /= d;

            body0.Velocity += (impulse * body0.InverseMass) * normal;
            body0.AngularVelocity += (impulse * body0.InverseMomentOfInertia) * w0n;
            body1.Velocity -= (impulse * body1.InverseMass) * normal;
            body1.AngularVelocity -= (impulse * body1.InverseMomentOfInertia) * w1n;
        }
    }
}
