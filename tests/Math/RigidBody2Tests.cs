/*
 * Checks RigidBody2 collision response, mass properties and integration against hand-worked
 * impulses. Body sets only position and velocity, and the defaults give mass 1 and the inverse
 * moment of inertia 6 that the expected values rely on.
 */
using Microsoft.Xna.Framework;
using Math;
using Xunit;

namespace MathTests
{
    public class RigidBody2Tests
    {
        private static RigidBody2 Body(float x, float y, float vx, float vy)
        {
            RigidBody2 body = new RigidBody2();
            body.XY = new Vector2(x, y);
            body.Velocity = new Vector2(vx, vy);
            return body;
        }

        [Fact]
        public void Collide_HeadOnEqualMasses_SwapVelocities()
        {
            RigidBody2 body0 = Body(-1, 0, 1, 0);
            RigidBody2 body1 = Body(1, 0, -1, 0);
            RigidBody2.Collide(body0, body1, Vector2.Zero, -Vector2.UnitX);
            Assert.Equal(new Vector2(-1, 0), body0.Velocity);
            Assert.Equal(new Vector2(1, 0), body1.Velocity);
            Assert.Equal(0f, body0.AngularVelocity);
        }

        [Theory]
        [InlineData(0.5f, 1, 1, -0.5f, 0.5f)]
        [InlineData(1, 0, 1, 0, 0)]
        [InlineData(0.5f, 0.5f, 0, -1.5f, -1)]
        [InlineData(1, 1, -1, 1, -1)]
        public void Collide_UsesProductOfRestitutions_FixedBodiesDoNotMove(float restitution0, float restitution1, int fixedCount, float v0, float v1)
        {
            RigidBody2 body0 = Body(-1, 0, 1, 0);
            RigidBody2 body1 = Body(1, 0, -1, 0);
            body0.Restitution = restitution0;
            body1.Restitution = restitution1;
            // fixedCount 1 leaves both bodies free, 0 fixes body1, and -1 fixes both.
            if (fixedCount < 1)
            {
                body1.Fix();
            }
            if (fixedCount < 0)
            {
                body0.Fix();
            }
            RigidBody2.Collide(body0, body1, Vector2.Zero, -Vector2.UnitX);
            // Restitutions multiply, so 0.5 and 0.5 give 0.25; against a fixed body1 the closing
            // speed 2 turns into a separation of 0.5, so body0 ends at -1.5 while body1 keeps -1,
            // and with both fixed nothing changes.
            Assert.Equal(v0, body0.Velocity.X, 5);
            Assert.Equal(v1, body1.Velocity.X, 5);
        }

        [Fact]
        public void Collide_OffCentreHit_SpinsBothBodies()
        {
            RigidBody2 body0 = Body(0, 1, 0, -1);
            RigidBody2 body1 = Body(-0.5f, -1, 0, 0);
            // Effective inverse mass 1 + 1 + 6 * 0.5^2 + 6 * 1^2 = 9.5, so the impulse is 2 / 9.5.
            RigidBody2.Collide(body0, body1, new Vector2(0.5f, 0), Vector2.UnitY);
            Assert.Equal(-1 + 2 / 9.5f, body0.Velocity.Y, 5);
            // Spin is inverse inertia times lever arm times impulse: 6 * 0.5 * 2 / 9.5 for body0,
            // and 6 * 1 in the opposite sense for body1.
            Assert.Equal(6 / 9.5f, body0.AngularVelocity, 4);
            Assert.Equal(-2 / 9.5f, body1.Velocity.Y, 5);
            Assert.Equal(-12 / 9.5f, body1.AngularVelocity, 4);
        }

        [Theory]
        [InlineData(1, 1, 0, 0, 1, 1 / 6f)]
        [InlineData(2, 3, 0, 0, 6, 6.5f)]
        [InlineData(2, 3, 1, -1, 6, 18.5f)]
        public void MomentOfInertia_IsUnitDensityRectangleAboutOrigin(float w, float h, float ox, float oy, float mass, float inertia)
        {
            RigidBody2 body = new RigidBody2();
            body.SetSize(new Vector2(w, h));
            body.CalculateMomentOfInertia(new Vector2(w, h), new Vector2(ox, oy));
            Assert.Equal(mass, body.Mass, 5);
            // Mass is w * h, and inertia is m (w² + h²) / 12 about the centre, so 6 * 13 / 12 =
            // 6.5, plus m d² = 6 * 2 for the offset (1, -1).
            Assert.Equal(inertia, body.MomentOfInertia, 4);
        }

        [Fact]
        public void Move_AdvancesPositionWithOldVelocity_DampenOpposesVelocity()
        {
            RigidBody2 body = Body(0, 0, 1, 0);
            body.AngularVelocity = 2;
            body.Force = new Vector2(2, 0);
            body.Move(1);
            Assert.Equal(new Vector2(1, 0), body.XY);
            // Position moves by the velocity before the force updates it, so XY becomes (1,0)
            // while Velocity rises to 3.
            Assert.Equal(new Vector2(3, 0), body.Velocity);
            Assert.Equal(2f, body.Angle);
            body.ClearForces();
            body.Dampen(0.5f, 1);
            body.Move(1);
            Assert.Equal(new Vector2(4, 0), body.XY);
            Assert.Equal(new Vector2(1.5f, 0), body.Velocity);
            // Dampen acts through Move as a force of -0.5 * 3 and a torque of -1 * 2; position
            // still advances by the old 3, and the torque times inverse inertia 6 takes 12 from
            // the angular velocity.
            Assert.Equal(2 - 2 * 6f, body.AngularVelocity, 4);
        }
    }
}
