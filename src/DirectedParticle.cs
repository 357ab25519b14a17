/*
 * Models a streak-shaped particle whose width shrinks in a straight line as its life runs down and
 * whose length grows with its speed. Each Update moves the particle, applies optional gravity and
 * friction, recomputes its width and length, and counts one tick off its life. The framework calls
 * Dies before Update to decide when to remove it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MonkeyAirBoard_Particles {
    class DirectedParticle {
        /// <summary>
        /// Streak length is this factor times diameter times speed; for example, diameter 30 at
        /// speed 10 gives 0.4 × 30 × 10 = 120.
        /// </summary>
        public float LenghtConstant = 0.4f;

        //Min and Max possible speed.
        public const float MinSpeed = 5;
        public const float MaxSpeed = 25;

        //Gravity vertical speed increase constant.
        public const float GravityY = 0.1f;

        //Absolute Speed decrease percentage.
        public const float AbsSpeedDecreasePercentage = 0.94f;

        //Min and Max possible diameter.
        public const float MinDiameter = 5;
        public const float MaxDiameter = 30;

        //Vars
        public float CurrentDiameter;
        public float CurrentLenght;
        public Vector2 CurrentOriginCenterPosition;
        public Vector2 CurrentSpeed;

        public int LifeTime;
        public int LifeRemaining;

        public bool HasGravity;
        public bool HasFriction;
        public bool IsPlasmaParticle;

        //Contructor
        public DirectedParticle(Vector2 StartPosition, Vector2 StartSpeed, bool HasGravity, bool HasFriction, bool IsPlasma, int LifeTime) {
            this.CurrentSpeed = StartSpeed;
            this.HasGravity = HasGravity;
            this.HasFriction = HasFriction;
            this.IsPlasmaParticle = IsPlasma;
            
            this.LifeTime = LifeTime;
            this.LifeRemaining = LifeTime;

            this.CurrentDiameter = MaxDiameter;
            this.CurrentLenght = LenghtConstant * CurrentDiameter * CurrentSpeed.Length();

            // The stored centre starts half a streak length ahead of StartPosition along the
            // direction of travel, so the tail of the streak sits at the spawn point.
            this.CurrentOriginCenterPosition = StartSpeed;
            this.CurrentOriginCenterPosition.Normalize();
            this.CurrentOriginCenterPosition *= CurrentLenght / 2;
            this.CurrentOriginCenterPosition += StartPosition;
        }

        /// <summary>
        /// Only a negative LifeRemaining counts as dead, so a particle survives LifeTime + 1
        /// updates.
        /// </summary>
        public bool Dies() {
            if (LifeRemaining < 0)
                return true;
            else
                return false;
        }

        public void Update() {
            CurrentOriginCenterPosition += CurrentSpeed;

            if (HasGravity)
                CurrentSpeed.Y += GravityY;

            if (HasFriction)
                CurrentSpeed *= AbsSpeedDecreasePercentage;

            // Diameter goes in a straight line from 30 at full life down to 5; with LifeTime 10
            // and LifeRemaining 5, it is 5 + 25 × 0.5 = 17.5.
            CurrentDiameter = MinDiameter + (MaxDiameter - MinDiameter) * ((float)LifeRemaining / LifeTime);

            // Length is recomputed after friction, so it follows the slowed speed and the shrunken
            // diameter.
            CurrentLenght = LenghtConstant * CurrentDiameter * CurrentSpeed.Length();

            LifeRemaining--;
        }
    }
}
