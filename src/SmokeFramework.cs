/*
 * Keeps a pool of up to 500 smoke puffs in array slots, where a null slot means free and
 * ActiveSmokes counts the occupied ones. One AddSmoke overload launches a moving puff at a random
 * speed along a given angle. The other places a puff that does not move, aside from any wind. Both
 * give the puff a random spin direction and a random sprite type of 1 or 2. Update ages the puffs
 * and frees the ones that have reached full size. GetDrawingProperties copies one puff's values
 * into shared public fields, which the caller must read before the next call.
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
    class SmokeFramework {
        //The maximum number of simultaneous Smoke in the game.
        public const int SmokeListSize = 500;

        //Params
        public Reality CurrentReality;
        public Smoke[] SmokeList;
        public int ActiveSmokes;
        public Point Sprite1Dimensions;
        public Point Sprite2Dimensions;

        //Drawing properties.
        public Vector2 DrawingPosition;
        public Vector2 DrawingOrigin;
        public float DrawingRotation;
        public Color DrawingColor;
        public Rectangle DrawingSourceRectangle;
        public Rectangle DrawingDestinationRectangle;

        //Update Params
        private int ObjectCounter;
        private int ObjectsCounted;
        private Smoke CurrentSmoke;
        private bool LookingForSpace;
        private float TempMovementSpeed;
        private float TempRotationSpeed;

        /// <summary>
        /// A single generator is created per framework and reused by every AddSmoke call.
        /// </summary>
        private Random RandomNumber;

        public SmokeFramework(Point Sprite1Dimensions, Point Sprite2Dimensions) {
            this.Sprite1Dimensions = Sprite1Dimensions;
            this.Sprite2Dimensions = Sprite2Dimensions;
            SmokeList = new Smoke[SmokeListSize];
            ActiveSmokes = 0;

            DrawingPosition = new Vector2();
            DrawingOrigin = new Vector2();
            DrawingColor = Color.White;
            DrawingSourceRectangle = new Rectangle();
            DrawingDestinationRectangle = new Rectangle();

            RandomNumber = new Random();
        }

        /// <summary>
        /// An index that is out of range or points at an empty slot returns early, and the Drawing
        /// fields keep their previous values.
        /// </summary>
        public void GetDrawingProperties(int ObjectIndex) {
            if (ObjectIndex < 0 || ObjectIndex >= SmokeListSize)
                return;

            CurrentSmoke = SmokeList[ObjectIndex];
            if (CurrentSmoke == null)
                return;

            DrawingPosition = CurrentSmoke.CurrentCenterPosition;
            DrawingRotation = CurrentSmoke.CurrentRotation;
            // Intensity starts at 255 and only drops as the radius grows, so the cast to byte
            // stays in range.
            DrawingColor.A = (byte)CurrentSmoke.CurrentIntensity;

            // Sprite types 1 and 2 differ only in their sprite dimensions.
            switch (CurrentSmoke.SpriteType) {
                case 1:
                    // The origin is the centre of the sprite, so the puff spins about its own
                    // centre while the destination is stretched to its current diameter.
                    DrawingOrigin.X = Sprite1Dimensions.X / 2.0f;
                    DrawingOrigin.Y = Sprite1Dimensions.Y / 2.0f;

                    DrawingSourceRectangle.X = 0;
                    DrawingSourceRectangle.Y = 0;
                    DrawingSourceRectangle.Width = Sprite1Dimensions.X;
                    DrawingSourceRectangle.Height = Sprite1Dimensions.Y;

                    DrawingDestinationRectangle.X = (int)CurrentSmoke.CurrentCenterPosition.X;
                    DrawingDestinationRectangle.Y = (int)CurrentSmoke.CurrentCenterPosition.Y;
                    DrawingDestinationRectangle.Width = (int)(2.0f * CurrentSmoke.CurrentRadius);
                    DrawingDestinationRectangle.Height = (int)(2.0f * CurrentSmoke.CurrentRadius);

                    break;

                case 2:
                    DrawingOrigin.X = Sprite2Dimensions.X / 2.0f;
                    DrawingOrigin.Y = Sprite2Dimensions.Y / 2.0f;

                    DrawingSourceRectangle.X = 0;
                    DrawingSourceRectangle.Y = 0;
                    DrawingSourceRectangle.Width = Sprite2Dimensions.X;
                    DrawingSourceRectangle.Height = Sprite2Dimensions.Y;

                    DrawingDestinationRectangle.X = (int)CurrentSmoke.CurrentCenterPosition.X;
                    DrawingDestinationRectangle.Y = (int)CurrentSmoke.CurrentCenterPosition.Y;
                    DrawingDestinationRectangle.Width = (int)(2.0f * CurrentSmoke.CurrentRadius);
                    DrawingDestinationRectangle.Height = (int)(2.0f * CurrentSmoke.CurrentRadius);

                    break;
            }
        }

        //This method overload is to add smoke with initial directed speed.
        public void AddSmoke(Vector2 CurrentCenterPosition, float MovementAngle) {
            LookingForSpace = true;
            ObjectCounter = 0;
            ObjectsCounted = 0;

            while (LookingForSpace) {
                if (SmokeList[ObjectCounter] == null) {//We found a Null element in the array. We can use it.
                    LookingForSpace = false;

                    // The speed is drawn uniformly between 20 and 30.
                    TempMovementSpeed = Smoke.MinMovementSpeed + (Smoke.MaxMovementSpeed - Smoke.MinMovementSpeed) * (float)RandomNumber.NextDouble();
                    TempRotationSpeed = (float)Math.PI / 2 + 0 * (float)RandomNumber.NextDouble();

                    // A coin flip sets the sign, so the spin is π/2 per update in either direction
                    // with equal chance.
                    if (RandomNumber.NextDouble() > .5f)
                        TempRotationSpeed *= -1;

                    // Random.Next(1, 3) gives a sprite type of 1 or 2.
                    SmokeList[ObjectCounter] = new Smoke(CurrentCenterPosition, 30f, 65f, MovementAngle, TempMovementSpeed, TempRotationSpeed, (byte)RandomNumber.Next(1, 3));
                    ActiveSmokes++;
                }
                else {
                    ObjectCounter++;
                    // When all 500 slots are taken, the scan stops at the end and the puff is
                    // silently dropped.
                    if (ObjectCounter == SmokeListSize) {
                        LookingForSpace = false;
                    }
                }
            }
        }

        //This method overload is to add smoke without initial directed speed.
        public void AddSmoke(Vector2 CurrentCenterPosition) {
            LookingForSpace = true;
            ObjectCounter = 0;
            ObjectsCounted = 0;

            while (LookingForSpace) {
                if (SmokeList[ObjectCounter] == null) {//We found a Null element in the array. We can use it.
                    LookingForSpace = false;

                    TempMovementSpeed = 0;
                    TempRotationSpeed = (float)Math.PI / 2 + 0 * (float)RandomNumber.NextDouble();

                    if (RandomNumber.NextDouble() > .5f)
                        TempRotationSpeed *= -1;

                    // Angle 0 and speed 0 keep the puff in place apart from wind. Its spin is 0.6
                    // × π/2, about 0.94 per update, and growing from 25 to 50 takes about 36
                    // updates.
                    SmokeList[ObjectCounter] = new Smoke(CurrentCenterPosition, 25f, 50f, 0, TempMovementSpeed, 0.6f * TempRotationSpeed, (byte)RandomNumber.Next(1, 3));
                    ActiveSmokes++;
                }
                else {
                    ObjectCounter++;
                    if (ObjectCounter == SmokeListSize) {
                        LookingForSpace = false;
                    }
                }
            }
        }

        /// <summary>
        /// The walk stops after counting ActiveSmokes live puffs; freeing a dead puff lowers that
        /// target, so the loop does not scan past the last live one.
        /// </summary>
        public void Update() {
            ObjectCounter = 0;
            ObjectsCounted = 0;
            while (ObjectsCounted != ActiveSmokes) {
                CurrentSmoke = SmokeList[ObjectCounter];

                if (CurrentSmoke != null) {
                    if (CurrentSmoke.Dies()) {
                        SmokeList[ObjectCounter] = null;
                        ActiveSmokes--;
                    }
                    else {
                        CurrentSmoke.Update();
                        ObjectsCounted++;
                    }
                }
                // The slot index moves forward whether the slot was empty, just freed or updated.
                ObjectCounter++;
            }
        }
    }
}
