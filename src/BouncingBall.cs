/*
 * A ball that slides across the table, slows by a fixed friction factor on each update, and gives
 * off smoke when very fast. After each Reset it waits a set number of updates before rejoining
 * play. Reset places it at full punch reach in front of one player. Update moves it, slows it, and
 * counts both the respawn delay and idle time. Reset and the smoke step read CurrentReality, which
 * the constructor leaves unset, so it must be assigned before either runs. The constructor sizes
 * the ball from the safe-zone height through Initialize.
 */
using Microsoft.Xna.Framework;
using System;

namespace MonkeyAirBoard_Particles
{
    class BouncingBall
    {
        /// <summary>
        /// Speed is multiplied by this on every update that finds the ball moving, so a speed of 20
        /// becomes 19.8, then 19.602.
        /// </summary>
        public const float FrictionDecrease = 0.99f;
        public const float MinSpeed = 1.0f;
        public const float MaxSpeed = 25.0f;
        public const float SmokeSpeed = 28.95f;
        public const float DiameterPercentage = 0.18f;
        /// <summary>
        /// Both counts are in Update calls and are compared with ==. The action therefore happens
        /// on the call after the counter reaches the value, which is the 51st or the 101st call.
        /// </summary>
        public const byte ResetTime = 50;
        public const byte MaxInactiveTime = 100;

        public Reality CurrentReality;
        private Vector2 ScreenDimensions;
        private Rectangle ScreenSafeZone;
        private Random RandomNumber;

        public Vector2 CurrentCenterPosition;
        public Vector2 CurrentSpeed;
        public float Radius;
        public Rectangle DrawingRectangle;
        public bool IsInTheTable;
        public bool IsMoving;
        public byte ResetCounter;
        public byte InactiveCounter;
        
        public BouncingBall(Vector2 ScreenDimensions, Rectangle ScreenSafeZone)
        {
            this.ScreenDimensions = ScreenDimensions;
            this.ScreenSafeZone = ScreenSafeZone;
            this.CurrentCenterPosition = new Vector2(0,0);
            this.CurrentSpeed = new Vector2(0, 0);
            this.DrawingRectangle = new Rectangle();
            RandomNumber = new Random();
            Initialize();
        }

        public void Initialize()
        {
            // With a safe-zone height of 600 this gives 0.18·600/2 = 54, drawn in a 108-pixel
            // square.
            this.Radius = DiameterPercentage * this.ScreenSafeZone.Height / 2.0f;
            this.DrawingRectangle.Width = (int)(2 * this.Radius);
            this.DrawingRectangle.Height = (int)(2 * this.Radius);

            this.ResetCounter = 0;
            this.IsInTheTable = false;
            this.IsMoving = false;
        }

        public void Reset(byte Player)
        {
            this.IsInTheTable = false;
            this.IsMoving = false;
            this.ResetCounter = 0;

            // Player 0 puts the ball MaxRadiusReach to the right of the left core, and player 1
            // the same distance left of the right core, both at mid-height. Any other value keeps
            // the previous position.
            switch(Player)
            {
                case 0:
                    this.CurrentCenterPosition.X = this.CurrentReality.LeftMonkey.CoreCenter.X + this.CurrentReality.LeftMonkey.MaxRadiusReach;
                    this.CurrentCenterPosition.Y = this.ScreenSafeZone.Y + this.ScreenSafeZone.Height / 2.0f;
                    break;
                case 1:
                    this.CurrentCenterPosition.X = this.CurrentReality.RightMonkey.CoreCenter.X - this.CurrentReality.RightMonkey.MaxRadiusReach;
                    this.CurrentCenterPosition.Y = this.ScreenSafeZone.Y + this.ScreenSafeZone.Height / 2.0f;
                    break;
            }

            this.CurrentSpeed *= 0;
        }

        public void Update()
        {
            if (this.IsInTheTable)
            {
                
                this.CurrentCenterPosition += this.CurrentSpeed;
                // The magnitude is taken before friction, so the MinSpeed test sees the unslowed
                // speed. A speed of exactly 1.0 survives one more step at 0.99 and is zeroed on
                // the next.
                float SpeedMagnitude = this.CurrentSpeed.Length();
                if (SpeedMagnitude > SmokeSpeed)
                {
                    for (int i = 1; i <= 3; i++)
                    {
                        // Smoke points fall at random inside DrawingRectangle, which at this point
                        // still holds the previous update's position.
                        this.CurrentReality.Smokes.AddSmoke(new Vector2(this.DrawingRectangle.X + (float)(2 * this.Radius * this.RandomNumber.NextDouble()), 
                            this.DrawingRectangle.Y + (float)(2 * this.Radius * this.RandomNumber.NextDouble())));
                    }
                }
                
                if (this.CurrentSpeed.X != 0 || this.CurrentSpeed.Y != 0)
                {
                    this.InactiveCounter = 0;
                    this.CurrentSpeed *= FrictionDecrease;
                    
                    if(SpeedMagnitude < MinSpeed)
                    {
                        this.CurrentSpeed *= 0;
                    }
                }
                else
                {
                    // Idle counting runs only while IsMoving is set, and this class itself only
                    // ever clears that flag. Any nonzero speed restarts the count, and at
                    // MaxInactiveTime the ball respawns in front of a randomly chosen player.
                    if (this.IsMoving)
                    {
                        if (this.InactiveCounter == BouncingBall.MaxInactiveTime)
                        {
                            this.Reset((byte)(RandomNumber.Next() % 2));
                        }
                        else
                        {
                            this.InactiveCounter++;
                        }
                    }
                }
                                
                this.DrawingRectangle.X = (int)(this.CurrentCenterPosition.X - this.Radius);
                this.DrawingRectangle.Y = (int)(this.CurrentCenterPosition.Y - this.Radius);
            }
            else
            {
                // Off the table the ball keeps its Reset position. Its rectangle is only placed
                // when it returns.
                if (this.ResetCounter == BouncingBall.ResetTime)
                {
                    this.IsInTheTable = true;
                    this.DrawingRectangle.X = (int)(this.CurrentCenterPosition.X - this.Radius);
                    this.DrawingRectangle.Y = (int)(this.CurrentCenterPosition.Y - this.Radius);
                }
                else
                {
                    this.ResetCounter++;
                }
            }
        }
    }
}
