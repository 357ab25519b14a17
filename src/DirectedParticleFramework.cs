/*
 * Keeps a pool of up to 100 streak particles in array slots, where a null slot means free and
 * ActiveDirectedParticles counts the occupied ones. Both AddDirectedParticle overloads place a
 * particle in the first free slot, one from a speed vector and one from an angle and magnitude.
 * Update ages the particles and removes dead ones through Kill. GetDrawingProperties writes one
 * particle's values into the shared public Drawing fields and needs CurrentReality to be assigned
 * first, because it calls it for the travel angle.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

//DirectedParticleFramework.cs
namespace MonkeyAirBoard_Particles {
    class DirectedParticleFramework {
        /// <summary>
        /// The array is sized from this value in the constructor, so changing it afterwards does
        /// not resize the pool.
        /// </summary>
        public int DirectedParticleListSize = 100;

        public Reality CurrentReality;
        public DirectedParticle[] DirectedParticleList;
        public int ActiveDirectedParticles;
        public Point Sprite1Dimensions;

        //Drawing Vars
        public Rectangle DrawingDestinationRectangle;
        public Rectangle DrawingSourceRectangle;
        public float DrawingRotation;
        public Vector2 DrawingOrigin;

        //Update Vars
        private int ObjectCounter;
        private int ObjectsCounted;
        private DirectedParticle CurrentDirectedParticle;

        public DirectedParticleFramework(Point Sprite1Dimensions) {
            DirectedParticleList = new DirectedParticle[DirectedParticleListSize];
            this.Sprite1Dimensions = Sprite1Dimensions;

            DrawingDestinationRectangle = new Rectangle();
            DrawingSourceRectangle = new Rectangle();
            DrawingOrigin = new Vector2();
        }

        /// <summary>
        /// When nothing is active, there is nothing to clear, so the loop over every slot is
        /// skipped.
        /// </summary>
        public void Reset() {
            if (ActiveDirectedParticles == 0)
                return;

            for (int ObjectCounter = 0; ObjectCounter < DirectedParticleListSize; ObjectCounter++)
                DirectedParticleList[ObjectCounter] = null;
            
            ActiveDirectedParticles = 0;
        }

        /// <summary>
        /// There is no bounds check, so the index must be within the array. A slot that is already
        /// empty is left alone, which keeps the count from being decremented twice.
        /// </summary>
        public void Kill(int ObjectIndex) {
            if (DirectedParticleList[ObjectIndex] != null) {
                DirectedParticleList[ObjectIndex] = null;
                ActiveDirectedParticles--;
            }
        }

        /// <summary>
        /// Returning when the pool is full ensures the scan below finds a null slot, as long as the
        /// count matches the slots in use; otherwise the index would run past the end.
        /// </summary>
        public void AddDirectedParticle(Vector2 StartPosition, Vector2 StartSpeed, bool HasGravity, bool HasFriction, bool IsPlasma, int LifeTime) {
            if (ActiveDirectedParticles == DirectedParticleListSize)
                return;

            bool LookingForSpace = true;

            ObjectCounter = 0;

            while (LookingForSpace) {
                if (DirectedParticleList[ObjectCounter] == null) {//We found a Null element in the array. We can use it.
                    LookingForSpace = false;

                    DirectedParticleList[ObjectCounter] = new DirectedParticle(StartPosition, StartSpeed, HasGravity, HasFriction, IsPlasma, LifeTime);

                    ActiveDirectedParticles++;
                }
                else {
                    ObjectCounter++;
                }
            }
        }

        public void AddDirectedParticle(Vector2 StartPosition, float Angle, float AbsSpeed, bool HasGravity, bool HasFriction, bool IsPlasma, int LifeTime) {
            if (ActiveDirectedParticles == DirectedParticleListSize)
                return;

            bool LookingForSpace = true;

            ObjectCounter = 0;

            while (LookingForSpace) {
                if (DirectedParticleList[ObjectCounter] == null) {//We found a Null element in the array. We can use it.
                    LookingForSpace = false;

                    // Screen Y grows downward, so the sine term is negated: angle π/2 with speed
                    // 10 gives about (0, -10), which moves straight up.
                    Vector2 StartSpeed = new Vector2((float)(AbsSpeed * Math.Cos(Angle)), -(float)(AbsSpeed * Math.Sin(Angle)));

                    DirectedParticleList[ObjectCounter] = new DirectedParticle(StartPosition, StartSpeed, HasGravity, HasFriction, IsPlasma, LifeTime);

                    ActiveDirectedParticles++;
                }
                else {
                    ObjectCounter++;
                }
            }
        }

        /// <summary>
        /// The loop ends once as many live particles have been counted as ActiveDirectedParticles.
        /// Kill lowers that target whenever it frees a dead particle, so the walk stops right after
        /// the last live one.
        /// </summary>
        public void Update() {
            ObjectCounter = 0;
            ObjectsCounted = 0;
            while (ObjectsCounted != ActiveDirectedParticles) {
                CurrentDirectedParticle = DirectedParticleList[ObjectCounter];
                if (CurrentDirectedParticle != null) {
                    if (CurrentDirectedParticle.Dies()) {
                        Kill(ObjectCounter);
                    }
                    else {
                        CurrentDirectedParticle.Update();
                        ObjectsCounted++;
                    }
                }
                ObjectCounter++;
            }
        }

        public void GetDrawingProperties(int ObjectIndex) {
            CurrentDirectedParticle = DirectedParticleList[ObjectIndex];
            if (CurrentDirectedParticle == null)
                return;

            DrawingSourceRectangle.X = 0;
            DrawingSourceRectangle.Y = 0;
            DrawingSourceRectangle.Width = Sprite1Dimensions.X;
            DrawingSourceRectangle.Height = Sprite1Dimensions.Y;

            // The origin comes from the particle's current size rather than from the sprite size.
            DrawingOrigin.X = CurrentDirectedParticle.CurrentDiameter / 2;
            DrawingOrigin.Y = CurrentDirectedParticle.CurrentLenght / 10;

            DrawingDestinationRectangle.X = (int)CurrentDirectedParticle.CurrentOriginCenterPosition.X;
            DrawingDestinationRectangle.Y = (int)CurrentDirectedParticle.CurrentOriginCenterPosition.Y;
            DrawingDestinationRectangle.Width = (int)CurrentDirectedParticle.CurrentDiameter;
            DrawingDestinationRectangle.Height = (int)CurrentDirectedParticle.CurrentLenght;

            // The speed's Y component is negated to match the negation used when speed is built
            // from an angle. One wrap then keeps the rotation between 0 and 2π.
            DrawingRotation = (float)(Math.PI / 2) - CurrentReality.GetRealAngle(CurrentDirectedParticle.CurrentSpeed.X, -CurrentDirectedParticle.CurrentSpeed.Y);

            if (DrawingRotation < 0)
                DrawingRotation += 2 * (float)Math.PI;
            else
                if (DrawingRotation > 2 * (float)Math.PI)
                    DrawingRotation -= 2 * (float)Math.PI;
        }
    }
}
