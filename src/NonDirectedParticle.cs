/*
 * Models one particle moving by a per-tick velocity that can be pulled by gravity, damped by
 * friction, and shrunk from 40 to 5 units across as its life runs out. Each Update moves the
 * particle by its current speed first and only then changes the speed, so a change shows up in
 * position one tick later. Dies turns true once LifeRemaining drops below zero, so a particle gets
 * LifeTime + 1 updates.
 */
using Microsoft.Xna.Framework;

namespace MonkeyAirBoard_Particles
{
    class NonDirectedParticle
    {
        public const float MinSpeed = 5f;
        public const float MaxSpeed = 20f;
        public const float GravityY = 0.1f;
        public const float AbsSpeedDecreasePercentage = 0.95f;
        public const float MinDiameter = 5f;
        public const float MaxDiameter = 40f;

        public float CurrentDiameter;
        public Vector2 CurrentCenterPosition, CurrentSpeed;

        public int LifeTime, LifeRemaining;
        public bool HasGravity, HasFriction, HasIntensity, IsPlasmaParticle;

        public NonDirectedParticle(Vector2 StartPosition, Vector2 StartSpeed,
            bool HasGravity, bool HasFriction, bool HasIntensity, bool IsPlasma, int LifeTime)
        {
            CurrentCenterPosition = StartPosition;
            CurrentSpeed = StartSpeed;

            this.HasGravity = HasGravity;
            this.HasFriction = HasFriction;
            this.HasIntensity = HasIntensity;
            this.IsPlasmaParticle = IsPlasma;
            this.LifeTime = LifeTime;
            LifeRemaining = LifeTime;
            CurrentDiameter = MaxDiameter;
        }

        public bool Dies()
        {
            return LifeRemaining < 0;
        }

        public void Update()
        {
            CurrentCenterPosition += CurrentSpeed;

            if (HasGravity)
            {
                // Adding to Y each tick bends the path toward larger Y, which on screen is
                // downward; a particle thrown upward slows, stops and falls back.
                CurrentSpeed.Y += GravityY;
            }

            if (HasFriction)
            {
                // Both components shrink by 5% per tick, so a speed of 20 becomes 19, then 18.05,
                // and approaches zero without reaching it.
                CurrentSpeed *= AbsSpeedDecreasePercentage;
            }

            if (HasIntensity)
            {
                // Diameter falls linearly with remaining life; with LifeTime 100 and LifeRemaining
                // 50 it is 5 + 35 * 0.5 = 22.5.
                CurrentDiameter = MinDiameter + (MaxDiameter - MinDiameter) * ((float)LifeRemaining / LifeTime);
            }

            LifeRemaining--;
        }
    }
}
