/*
 * Keeps a pool of 200 particle slots in which a null entry means free, plus a count of live
 * particles that every method trusts. The add methods fill the first free slot. Update walks the
 * slots, removes particles that have died and advances the rest. GetDrawingProperties writes one
 * particle's square bounds into the shared DrawingDestinationRectangle, which the caller reads
 * after each call. ObjectCounter and CurrentNonDirectedParticle are scratch fields shared by these
 * methods, so each call overwrites what the last one left in them.
 */
using Microsoft.Xna.Framework;
using System;

namespace MonkeyAirBoard_Particles
{
    class NonDirectedParticleFramework
    {
        public const int NonDirectedParticleListSize = 200;

        public Reality CurrentReality;
        public NonDirectedParticle[] NonDirectedParticleList;
        public int ActiveNonDirectedParticles;
        public Rectangle DrawingDestinationRectangle;
        int ObjectCounter, ObjectsCounted;
        NonDirectedParticle CurrentNonDirectedParticle;

        public NonDirectedParticleFramework()
        {
            NonDirectedParticleList = new NonDirectedParticle[NonDirectedParticleListSize];
            ActiveNonDirectedParticles = 0;
            DrawingDestinationRectangle = new Rectangle();
        }

        public void Reset()
        {
            // When the count is zero every slot is taken to be null already, so the array is not
            // cleared.
            if (ActiveNonDirectedParticles != 0)
            {
                for (int i = 0; i < NonDirectedParticleListSize; i++)
                {
                    NonDirectedParticleList[i] = null;
                }

                ActiveNonDirectedParticles = 0;
            }
        }

        public void AddNonDirectedParticle(Vector2 StartPosition, Vector2 StartSpeed,
            bool HasGravity, bool HasFriction, bool HasIntensity, bool IsPlasma, int LifeTime)
        {
            bool LookingForSpace;

            // The search loop below stops only when it finds a null slot, so this full check is
            // what keeps it from running past the end of the array.
            if (ActiveNonDirectedParticles == NonDirectedParticleListSize)
            {
                return;
            }
            else
            {
                LookingForSpace = true;
                for (ObjectCounter = 0; LookingForSpace; ObjectCounter++)
                {
                    if (NonDirectedParticleList[ObjectCounter] == null)
                    {
                        LookingForSpace = false;
                        NonDirectedParticleList[ObjectCounter] = new NonDirectedParticle(
                            StartPosition, StartSpeed, HasGravity, HasFriction, HasIntensity, IsPlasma, LifeTime);
                        ActiveNonDirectedParticles++;
                    }
                }
            }
        }

        public void AddNonDirectedParticle(Vector2 StartPosition, float Angle, float AbsSpeed,
            bool HasGravity, bool HasFriction, bool HasIntensity, bool IsPlasma, int LifeTime)
        {
            bool LookingForSpace;
            Vector2 vStartSpeed;

            if (ActiveNonDirectedParticles == NonDirectedParticleListSize)
            {
                return;
            }
            else
            {
                LookingForSpace = true;
                for (ObjectCounter = 0; LookingForSpace; ObjectCounter++)
                {
                    if (NonDirectedParticleList[ObjectCounter] == null)
                    {
                        LookingForSpace = false;
                        // Angle is in radians, and Y is negated so positive angles point up on a
                        // screen where Y grows downward; Angle π/2 with AbsSpeed 10 gives about
                        // (0, -10).
                        vStartSpeed = new Vector2(
                            (float)(AbsSpeed * Math.Cos(Angle)), -(float)(AbsSpeed * Math.Sin(Angle)));
                        NonDirectedParticleList[ObjectCounter] = new NonDirectedParticle(
                            StartPosition, vStartSpeed, HasGravity, HasFriction, HasIntensity, IsPlasma, LifeTime);
                        ActiveNonDirectedParticles++;
                    }
                }
            }
        }

        public void Kill(int ObjectIndex)
        {
            // Checking for null first means killing an empty slot twice does not push the count
            // down twice.
            if (NonDirectedParticleList[ObjectIndex] != null)
            {
                NonDirectedParticleList[ObjectIndex] = null;
                ActiveNonDirectedParticles--;
            }
        }

        public void Update()
        {
            // The loop stops after it has updated as many particles as the live count shows. A
            // killed particle lowers that count and is not counted. With live slots 0 and 2, a
            // dead slot 1, and a count of 3, slot 0 brings the counted total to 1. Killing slot 1
            // drops the count to 2, and slot 2 brings the total to 2, which ends the loop.
            for (ObjectCounter = 0, ObjectsCounted = 0; ObjectsCounted != ActiveNonDirectedParticles; ObjectCounter++)
            {
                CurrentNonDirectedParticle = NonDirectedParticleList[ObjectCounter];
                if (CurrentNonDirectedParticle != null)
                {
                    if (CurrentNonDirectedParticle.Dies())
                    {
                        Kill(ObjectCounter);
                        continue;
                    }

                    CurrentNonDirectedParticle.Update();
                    ObjectsCounted++;
                }
            }
        }

        public void GetDrawingProperties(int ObjectIndex)
        {
            CurrentNonDirectedParticle = NonDirectedParticleList[ObjectIndex];
            // For an empty slot the rectangle keeps whatever the previous call wrote.
            if (CurrentNonDirectedParticle != null)
            {
                // The square is centred on the particle; a diameter of 40 at (100, 100) gives X
                // 80, Y 80, width and height 40.
                DrawingDestinationRectangle.X =
                    (int)(CurrentNonDirectedParticle.CurrentCenterPosition.X - CurrentNonDirectedParticle.CurrentDiameter / 2);
                DrawingDestinationRectangle.Y =
                    (int)(CurrentNonDirectedParticle.CurrentCenterPosition.Y - CurrentNonDirectedParticle.CurrentDiameter / 2);
                DrawingDestinationRectangle.Width =
                    (int)CurrentNonDirectedParticle.CurrentDiameter;
                DrawingDestinationRectangle.Height =
                    (int)CurrentNonDirectedParticle.CurrentDiameter;
            }
        }
    }
}
