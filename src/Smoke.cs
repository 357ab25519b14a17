/*
 * Models one puff of smoke that drifts, spins and grows by a fixed amount each update until its
 * radius reaches MaxRadius. Movement and spin are multiplied by friction factors each step, so
 * both fade out over time. WindSpeed is added to the position on every update but stays zero
 * unless it is set from outside. Intensity falls with the square of the radius, so the puff fades
 * as it spreads.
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
    class Smoke {
        //Intensity levels.
        public const byte MinIntensity = 0;
        public const byte MaxIntensity = 255;

        //Sprite types.
        public enum SpriteTypes { Type1 = 1, Type2 }

        //Movement speed levels.
        public const float MinMovementSpeed = 20f;
        public const float MaxMovementSpeed = 30f;

        //Rotation speed levels.
        public const float MinRotationSpeed = (float)Math.PI / 2;
        public const float MaxRotationSpeed = (float)Math.PI;

        //Radius incremental value.
        public const float RadiusIncrease = 0.7f;

        //Movement and rotation decreases.
        public const float FluidFrictionMovementSpeedDecrease = 0.85f;
        public const float FluidFrictionRotationSpeedDecrease = 0.87f;

        /// <summary>
        /// The constructor leaves this factor out, so the first Update roughly halves the alpha:
        /// with radius 35 it drops from 255 to 0.5 × 255 × 35² / 35.7² ≈ 122.6.
        /// </summary>
        public const float IntensityAtenuant = 0.5f;

        //Params
        public Vector2 CurrentCenterPosition;
        public float CurrentRotation;
        public Vector2 CurrentMovementSpeed;
        public float CurrentRotationSpeed;
        public float CurrentRadius;
        public float CurrentIntensity;
        public Vector2 NormalizedDirectionVector;
        public Vector2 WindSpeed;
        public float MinRadius;
        public float MaxRadius;
        public byte SpriteType;

        //Default Constructor
        public Smoke(Vector2 CurrentCenterPosition, float MovementAngle, float MovementSpeed, float RotationSpeed, byte SpriteType) {
            this.CurrentCenterPosition = CurrentCenterPosition;
            this.CurrentRotationSpeed = RotationSpeed;
            this.SpriteType = SpriteType;
            // Y is negated for screen coordinates, so MovementAngle π/2 gives direction (0, -1),
            // which points up.
            this.NormalizedDirectionVector = new Vector2((float)Math.Cos(MovementAngle), -(float)Math.Sin(MovementAngle));
            this.CurrentMovementSpeed = MovementSpeed * NormalizedDirectionVector;
            this.WindSpeed = new Vector2(0, 0);
            this.MinRadius = 35f;
            this.MaxRadius = 70f;
            this.CurrentRadius = MinRadius;
            this.CurrentRotation = 0;
            // CurrentRadius equals MinRadius here, so the starting intensity always works out to
            // 255.
            this.CurrentIntensity = (MaxIntensity * MinRadius * MinRadius / (CurrentRadius * CurrentRadius));
        }

        //Constructor with MinRadius and MaxRadius parameters.
        public Smoke(Vector2 CurrentCenterPosition, float MinRadius, float MaxRadius, float MovementAngle, float MovementSpeed, float RotationSpeed, byte SpriteType) {
            this.CurrentCenterPosition = CurrentCenterPosition;
            this.CurrentRotationSpeed = RotationSpeed;
            this.SpriteType = SpriteType;
            this.MinRadius = MinRadius;
            this.MaxRadius = MaxRadius;

            this.NormalizedDirectionVector = new Vector2((float)Math.Cos(MovementAngle), -(float)Math.Sin(MovementAngle));
            this.CurrentMovementSpeed = MovementSpeed * NormalizedDirectionVector;
            this.WindSpeed = new Vector2(0, 0);
            this.CurrentRadius = MinRadius;
            this.CurrentRotation = 0;
            this.CurrentIntensity = (MaxIntensity * MinRadius * MinRadius / (CurrentRadius * CurrentRadius));
        }

        public bool Dies() {
            // With the default radii of 35 to 70, growing 0.7 per update, a puff lasts about 50
            // updates.
            return (CurrentRadius >= MaxRadius);
        }

        public void Update() {
            CurrentCenterPosition += CurrentMovementSpeed;
            CurrentCenterPosition += WindSpeed;
            // Friction of 0.85 per step limits total travel to about 6.7 times the starting speed;
            // a speed of 20 ends up roughly 133 pixels away.
            CurrentMovementSpeed *= FluidFrictionMovementSpeedDecrease;
            
            CurrentRotation += CurrentRotationSpeed;
            
            // Only the upper bound is wrapped, so a negative rotation speed leaves CurrentRotation
            // below zero.
            if (CurrentRotation > 2 * (float)Math.PI)
                CurrentRotation -= 2 * (float)Math.PI;
            
            CurrentRotationSpeed *= FluidFrictionRotationSpeedDecrease;
            
            CurrentRadius += RadiusIncrease;
            CurrentIntensity = IntensityAtenuant * (MaxIntensity * MinRadius * MinRadius) / (CurrentRadius * CurrentRadius);
        }
    }
}
