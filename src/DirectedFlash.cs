/*
 * Models one flash that starts fully opaque and fades by a fixed step per update; its owning
 * framework calls Dies, then Update, each frame and reads its position, diameter, angle and sprite
 * type to draw it.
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
    class DirectedFlash {
        public const byte MinIntensity = 0;
        public const byte MaxIntensity = 255;
        public float Intensity;
        public const byte IntensityDecrease = 16;
        public enum SpriteTypes { Type1 = 1 }

        public Vector2 OriginPosition;
        public float Angle;
        public float Diameter;

        public byte SpriteType;

        public DirectedFlash(Vector2 OriginPosition, float Diameter, float Angle, byte SpriteType) {
            this.OriginPosition = OriginPosition;
            this.Diameter = Diameter;
            this.Angle = Angle;
            this.SpriteType = SpriteType;

            // A single wrap pulls the angle into the 0 to 2π range only when the input is less
            // than one full turn outside it.
            if (this.Angle > 2 * (float)Math.PI)
                this.Angle -= 2 * (float)Math.PI;
            else
                if (this.Angle < 0)
                    this.Angle += 2 * (float)Math.PI;

            Intensity = MaxIntensity;
        }

        public bool Dies() {
            return (Intensity <= 0);
        }

        public void Update() {
            // Intensity is a float, so it can go below zero: 255 minus 16 sixteen times gives -1,
            // and Dies then reports true.
            Intensity -= IntensityDecrease;
        }
    }
}
