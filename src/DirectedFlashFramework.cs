/*
 * Keeps up to five flashes in fixed array slots, where a null slot means free. AddDirectedFlash
 * fills the first free slot, and Update ages every live flash and frees each one that has faded
 * out. GetDrawingProperties copies one slot's data into the public Drawing fields. These fields
 * are shared and overwritten on every call, so the caller must read them before asking for the
 * next index. ActiveDirectedFlashes must always equal the number of non-null slots, because Update
 * relies on it to know when to stop.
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
    class DirectedFlashFramework {
        public const int DirectedFlashListSize = 5;
        public Reality CurrentReality;
        public DirectedFlash[] DirectedFlashList;
        public int ActiveDirectedFlashes;

        private Point Sprite1Dimensions;
        private float Flash1Diameter;

        public float DrawingRotation;
        public Color DrawingColor;
        public Vector2 DrawingOrigin;
        public Rectangle DrawingSourceRectangle;
        public Rectangle DrawingDestinationRectangle;

        private int ObjectCounter;
        private int ObjectsCounted;
        private bool LookingForSpace;
        private DirectedFlash CurrentDirectedFlash;

        public DirectedFlashFramework(Point Sprite1Dimensions, float Flash1Diameter) {
            DirectedFlashList = new DirectedFlash[DirectedFlashListSize];
            ActiveDirectedFlashes = 0;
            this.Sprite1Dimensions = Sprite1Dimensions;
            this.Flash1Diameter = Flash1Diameter;

            DrawingColor = new Color(255, 255, 255);
            DrawingOrigin = new Vector2();
            DrawingSourceRectangle = new Rectangle();
            DrawingDestinationRectangle = new Rectangle();
        }

        /// <summary>
        /// An index that is out of range or points at an empty slot returns early and leaves the
        /// Drawing fields holding the previous flash's values.
        /// </summary>
        public void GetDrawingProperties(int ObjectIndex) {
            if (ObjectIndex < 0 || ObjectIndex >= DirectedFlashListSize)
                return;

            CurrentDirectedFlash = DirectedFlashList[ObjectIndex];
            if (CurrentDirectedFlash == null)
                return;

            switch (CurrentDirectedFlash.SpriteType) {
                case 1:

                    // Update checks Dies before it fades a flash, so a flash can be drawn once
                    // with intensity below zero; that case is clamped to fully transparent instead
                    // of wrapping around in the byte cast.
                    if (CurrentDirectedFlash.Intensity >= 0)
                        DrawingColor.A = (byte)CurrentDirectedFlash.Intensity;
                    else
                        DrawingColor.A = 0;

                    // The origin is the bottom centre of the sprite, so the flash turns about its
                    // base at OriginPosition.
                    DrawingOrigin.X = Sprite1Dimensions.X / 2.0f;
                    DrawingOrigin.Y = Sprite1Dimensions.Y;

                    DrawingSourceRectangle.X = 0;
                    DrawingSourceRectangle.Y = 0;
                    DrawingSourceRectangle.Width = Sprite1Dimensions.X;
                    DrawingSourceRectangle.Height = Sprite1Dimensions.Y;

                    DrawingDestinationRectangle.X = (int)CurrentDirectedFlash.OriginPosition.X;
                    DrawingDestinationRectangle.Y = (int)CurrentDirectedFlash.OriginPosition.Y;
                    DrawingDestinationRectangle.Width = (int)CurrentDirectedFlash.Diameter;
                    DrawingDestinationRectangle.Height = (int)CurrentDirectedFlash.Diameter;

                    // Turns the flash angle into a sprite rotation: Angle π/2 gives 0, and Angle
                    // 3π/2 gives -π, which the next step lifts to π.
                    DrawingRotation = (float)(Math.PI / 2 - CurrentDirectedFlash.Angle);

                    if (DrawingRotation < 0)
                        DrawingRotation += 2 * (float)Math.PI;

                break;
            }
        }

        /// <summary>
        /// Linear scan for the first null slot. When all five slots are taken, the counter reaches
        /// the list size and the loop ends without adding, so the flash is silently dropped.
        /// </summary>
        public void AddDirectedFlash(Vector2 OriginPosition, float Angle) {
            ObjectCounter = 0;

            LookingForSpace = true;

            while (LookingForSpace) {
                if (DirectedFlashList[ObjectCounter] == null) {
                    //We have found a null element in the array. We can use it.
                    LookingForSpace = false;
                    DirectedFlashList[ObjectCounter] = new DirectedFlash(OriginPosition, Flash1Diameter, Angle, 1);
                    ActiveDirectedFlashes++;
                }
                else {
                    ObjectCounter++;

                    if (ObjectCounter == DirectedFlashListSize) {
                        LookingForSpace = false;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the slots until it has counted as many live flashes as ActiveDirectedFlashes.
        /// Freeing a dead flash lowers that target, so the loop still ends after the last live one;
        /// with none active it does not run.
        /// </summary>
        public void Update() {
            ObjectCounter = 0;
            ObjectsCounted = 0;
            while (ObjectsCounted != ActiveDirectedFlashes) {
                if (DirectedFlashList[ObjectCounter] != null) {
                    if (DirectedFlashList[ObjectCounter].Dies()) {
                        DirectedFlashList[ObjectCounter] = null;
                        ActiveDirectedFlashes--;
                    }
                    else {
                        DirectedFlashList[ObjectCounter].Update();
                        ObjectsCounted++;
                    }
                }
                ObjectCounter++;
            }
        }
    }
}
