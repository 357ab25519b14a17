/*
 * Models the right-hand arm and paddle. A fixed core sits just beyond the safe zone's right edge,
 * the paddle swings on an arc around it and punches outward, and a two-segment arm runs from a
 * fixed shoulder through an elbow to the paddle. ManageInputGamePad, ManageInputKeyboard and
 * UpdateArtificialIntelligence each steer the swing angle and may start a punch. Update then
 * advances the punch or pull-back and turns the geometry into sprite rectangles and rotations.
 * Each angle change runs UpdateRealAngle, UpdatePaddle and UpdateElbow in that order, since each
 * reads the previous one's result. CurrentReality supplies the ball, random numbers, sound cues
 * and GetRealAngle, and must be assigned before the input or AI methods run.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;

namespace MonkeyAirBoard_Particles
{
    class RightPlayer
    {
        /// <summary>
        /// Reach limits scale with the safe-zone height H. MinRadiusReach is 0.4·H and
        /// MaxRadiusReach is 1.6 times that, so H = 600 gives 240 and 384 pixels.
        /// </summary>
        public const float MinRadiusReachPercentage = 0.4f;
        public const float MaxRadiusReachPercentage = 1.6f;
        /// <summary>
        /// These are the reach changes per Update call while punching out and while pulling back.
        /// </summary>
        public const float PunchScalarSpeed = 29f;
        public const float RetrieveScalarSpeed = 5f;
        /// <summary>
        /// CurrentAbsAngle is kept within [π/4, 3π/4]. At π/2 the paddle sits straight left of the
        /// core, smaller values raise it and larger values lower it. MaxAbsAngleSpeed caps each
        /// step at π/90, two degrees per update.
        /// </summary>
        public const float MinAbsAngle = (float)(Math.PI * 0.25);
        public const float MaxAbsAngle = (float)(Math.PI * 0.75);
        public const float MaxAbsAngleSpeed = (float)(Math.PI / 90);
        public const float PaddleDiameterPercentage = 0.18f;
        public const float CoreCenterPercentageX = 0.5f;
        public const float ShoulderPercentageY = 0.2f;
        public const float LowerArmLengthPercentage = 0.44f;
        public const float LowerArmWidthPercentage = 0.40f;
        public const float UpperArmRealLengthPercentage = 0.57f;
        public const float UpperArmDrawingLengthPercentage = 1.2f;
        public const float UpperArmWidthPercentage = 0.32f;
        public const byte VibrationTime = 10;
        /// <summary>
        /// This bounds the AI's per-update chance of re-aiming at ordinary ball speeds and
        /// distances, and it is also the AI's per-update punch chance.
        /// </summary>
        public const float AttentionDeficit = 0.10f;

        public Reality CurrentReality;
        private Vector2 ScreenDimensions;
        private Rectangle ScreenSafeZone;

        public Vector2 CurrentPaddleCenter;
        public float CurrentRadiusReach;
        public float MaxRadiusReach;
        public float MinRadiusReach;
        /// <summary>
        /// CurrentRealAngle is this plus π/2 and is measured with Y pointing up, as UpdatePaddle
        /// uses it.
        /// </summary>
        public float CurrentAbsAngle;
        public float CurrentAbsAngleSpeed;
        public float CurrentRealAngle;
        public float PaddleRadius;
        public Vector2 CoreCenter;
        public Vector2 Shoulder;
        public Vector2 Elbow;
        public float LowerArmLength;
        public float UpperArmRealLength;
        public float UpperArmDrawingLength;
        public Point UpperArmSpriteDimensions;
        public Point LowerArmSpriteDimensions;

        public Rectangle DrawingPaddleRectangle;
        public Rectangle DrawingUpperArmSourceRectangle;
        public Rectangle DrawingUpperArmDestinationRectangle;
        public Vector2 DrawingUpperArmOrigin;
        public Vector2 DrawingUpperArmCenterPosition;
        public float DrawingUpperArmRotation;
        public Rectangle DrawingLowerArmSourceRectangle;
        public Rectangle DrawingLowerArmDestinationRectangle;
        public Vector2 DrawingLowerArmOrigin;
        public Vector2 DrawingLowerArmCenterPosition;
        public float DrawingLowerArmRotation;

        public bool UserControlled;
        /// <summary>
        /// IsPunching and IsRetreiving are never both set. A punch begins only when neither is set,
        /// Update turns punching into retrieving at full reach, and Reset clears both.
        /// </summary>
        public bool IsPunching;
        public bool IsRetreiving;
        public bool IsMoving;
        public byte VibrationCounter;
        public bool IsVibrating;
        public KeyboardState CurrentKeyboardState;
        public PlayerIndex GamePadIndex;
        public GamePadState CurrentGamePadState;
        public bool HaveGamePad;
        public string PlayerName;
        private Vector2 ThumbVector;
        private float ThumbScalar;
        /// <summary>
        /// This is the AI's target for CurrentAbsAngle. Reset sets it to π/2, and the AI keeps it
        /// until the next time it re-aims.
        /// </summary>
        public float AbsAimingAngle;
        public Vector2 AimingVector;

        public float CurrentBallDistance;
        public float CurrentAbsBallSpeed;
        public float AttentionIndicator;
        public float MinBallDistance;
        public float MaxBallDistance;
        public float MinAbsBallSpeed;
        public float MaxAbsBallSpeed;

        public RightPlayer(Vector2 ScreenDimensions, Rectangle ScreenSafeZone, Point UpperArmSpriteDimensions, Point LowerArmSpriteDimensions)
        {
            this.ScreenDimensions = ScreenDimensions;
            this.ScreenSafeZone = ScreenSafeZone;
            this.UpperArmSpriteDimensions = UpperArmSpriteDimensions;
            this.LowerArmSpriteDimensions = LowerArmSpriteDimensions;

            this.CurrentPaddleCenter = new Vector2();
            this.CoreCenter = new Vector2();
            this.Shoulder = new Vector2();
            this.Elbow = new Vector2();

            this.DrawingPaddleRectangle = new Rectangle();
            this.DrawingUpperArmSourceRectangle = new Rectangle();
            this.DrawingUpperArmDestinationRectangle = new Rectangle();
            this.DrawingUpperArmOrigin = new Vector2();
            this.DrawingUpperArmCenterPosition = new Vector2();
            this.DrawingLowerArmSourceRectangle = new Rectangle();
            this.DrawingLowerArmDestinationRectangle = new Rectangle();
            this.DrawingLowerArmOrigin = new Vector2();
            this.DrawingLowerArmCenterPosition = new Vector2();

            this.ThumbVector = new Vector2();

            Initialize();
        }

        public void Initialize()
        {
            this.MinRadiusReach = MinRadiusReachPercentage * this.ScreenSafeZone.Height;
            this.MaxRadiusReach = this.MinRadiusReach * MaxRadiusReachPercentage;
            this.CurrentRadiusReach = this.MinRadiusReach;
            this.CurrentAbsAngle = (float)(Math.PI / 2.0);
            this.PaddleRadius = PaddleDiameterPercentage / 2.0f * this.ScreenSafeZone.Height;
            // The core sits 0.5·MinRadiusReach beyond the safe zone's right edge. At minimum reach
            // and mid angle, the paddle centre is therefore MinRadiusReach/2 inside that edge.
            this.CoreCenter.X = this.ScreenSafeZone.X + this.ScreenSafeZone.Width + CoreCenterPercentageX * this.MinRadiusReach;
            this.CoreCenter.Y = this.ScreenSafeZone.Y + this.ScreenSafeZone.Height / 2.0f;

            this.Shoulder.X = this.CoreCenter.X;
            this.Shoulder.Y = this.CoreCenter.Y - (ShoulderPercentageY * this.ScreenSafeZone.Height);
            // Both arm lengths are fractions of the span from shoulder to the farthest paddle,
            // MaxRadiusReach + 0.2·H. Together they make 0.44 + 0.57 = 1.01 of it, so the arm is
            // just long enough at full reach.
            this.LowerArmLength = LowerArmLengthPercentage * (MaxRadiusReach + ShoulderPercentageY * this.ScreenSafeZone.Height);
            this.UpperArmRealLength = UpperArmRealLengthPercentage * (MaxRadiusReach + ShoulderPercentageY * this.ScreenSafeZone.Height);
            // Only the sprite uses this longer value; the elbow geometry uses UpperArmRealLength.
            this.UpperArmDrawingLength = UpperArmDrawingLengthPercentage * this.UpperArmRealLength;

            this.DrawingPaddleRectangle.Width = (int)(2 * PaddleRadius);
            this.DrawingPaddleRectangle.Height = (int)(2 * PaddleRadius);

            this.DrawingUpperArmSourceRectangle.X = 0;
            this.DrawingUpperArmSourceRectangle.Y = 0;
            this.DrawingUpperArmSourceRectangle.Width = this.UpperArmSpriteDimensions.X;
            this.DrawingUpperArmSourceRectangle.Height = this.UpperArmSpriteDimensions.Y;
            this.DrawingUpperArmDestinationRectangle.Width = (int)(UpperArmDrawingLength * UpperArmWidthPercentage);
            this.DrawingUpperArmDestinationRectangle.Height = (int)UpperArmDrawingLength;
            this.DrawingUpperArmOrigin.X = this.UpperArmSpriteDimensions.X / 2.0f;
            // The pivot sits height/12, truncated, above the sprite's bottom edge. A
            // 120-pixel-tall sprite gives an origin Y of 110.
            this.DrawingUpperArmOrigin.Y = this.UpperArmSpriteDimensions.Y - (int)((this.UpperArmSpriteDimensions.Y - this.UpperArmSpriteDimensions.Y * 0.8333333f) / 2.0f);

            this.DrawingLowerArmSourceRectangle.X = 0;
            this.DrawingLowerArmSourceRectangle.Y = 0;
            this.DrawingLowerArmSourceRectangle.Width = this.LowerArmSpriteDimensions.X;
            this.DrawingLowerArmSourceRectangle.Height = this.LowerArmSpriteDimensions.Y;
            // The shoulder never moves, so the lower arm's destination position is set once here
            // and Update leaves it alone.
            this.DrawingLowerArmDestinationRectangle.X = (int)(this.Shoulder.X);
            this.DrawingLowerArmDestinationRectangle.Y = (int)(this.Shoulder.Y);
            this.DrawingLowerArmDestinationRectangle.Width = (int)(LowerArmLength * LowerArmWidthPercentage);
            this.DrawingLowerArmDestinationRectangle.Height = (int)LowerArmLength;
            this.DrawingLowerArmOrigin.X = this.LowerArmSpriteDimensions.X / 2.0f;
            // With the origin at bottom-centre, the sprite extends upward from the point it
            // rotates about.
            this.DrawingLowerArmOrigin.Y = this.LowerArmSpriteDimensions.Y;

            this.IsPunching = false;
            this.IsRetreiving = false;
            this.IsVibrating = false;
            this.UserControlled = true;
            this.IsMoving = false;
            this.HaveGamePad = false;
            this.PlayerName = "";

            this.MinBallDistance = this.MinRadiusReach;
            // This equals the core's horizontal distance to the middle of the safe zone, with
            // Width/2 using integer division. A ball any farther away adds no attention.
            this.MaxBallDistance = this.ScreenSafeZone.Width / 2 + CoreCenterPercentageX * this.MinRadiusReach;
            // Ball speeds at or below 6.25 add no attention. The upper end is the ball's MaxSpeed
            // of 25.
            this.MinAbsBallSpeed = 6.25f;
            this.MaxAbsBallSpeed = BouncingBall.MaxSpeed;

            // The order matters: UpdatePaddle reads CurrentRealAngle, and UpdateElbow reads the
            // paddle position.
            this.UpdateRealAngle();
            this.UpdatePaddle();
            this.UpdateElbow();
        }

        /// <summary>
        /// A rumble starts only when a pad is assigned and none is already running. A call during a
        /// rumble is ignored rather than restarting it, and Update stops the rumble after
        /// VibrationTime updates.
        /// </summary>
        public void Vibrate(float VibrationPercentage)
        {
            if (this.HaveGamePad)
            {
                if (!this.IsVibrating)
                {
                    GamePad.SetVibration(this.GamePadIndex, VibrationPercentage, VibrationPercentage);
                    this.VibrationCounter = 0;
                    this.IsVibrating = true;
                }
            }
        }

        /// <summary>
        /// Returns the arm to minimum reach at the mid angle and relabels it. Pad players get P1 to
        /// P4 from their pad index, users without a pad get the START prompt, and AI players get
        /// ":)".
        /// </summary>
        public void Reset()
        {
            this.CurrentRadiusReach = this.MinRadiusReach;
            this.CurrentAbsAngle = (float)(Math.PI / 2.0);

            this.IsPunching = false;
            this.IsRetreiving = false;
            // Update stops no rumble once the flag is cleared, so a running one is stopped here.
            if (this.IsVibrating)
            {
                GamePad.SetVibration(this.GamePadIndex, 0, 0);
            }
            this.IsVibrating = false;
            this.IsMoving = false;

            if (this.UserControlled)
            {
                if (this.HaveGamePad)
                {
                    if (this.GamePadIndex == PlayerIndex.One)
                    {
                        this.PlayerName = "P1";
                    }
                    else if (this.GamePadIndex == PlayerIndex.Two)
                    {
                        this.PlayerName = "P2";
                    }
                    else if (this.GamePadIndex == PlayerIndex.Three)
                    {
                        this.PlayerName = "P3";
                    }
                    else if (this.GamePadIndex == PlayerIndex.Four)
                    {
                        this.PlayerName = "P4";
                    }
                }
                else
                {
                    this.PlayerName = "Press START";
                }
            }
            else
            {
                this.PlayerName = ":)";
            }
            
            this.AbsAimingAngle = (float)(Math.PI / 2.0);

            this.UpdateRealAngle();
            this.UpdatePaddle();
            this.UpdateElbow();
        }

        public void UpdateRealAngle()
        {
            // An abs angle of π/2 gives π, which points the paddle left of the core. Within [π/4,
            // 3π/4] the result stays in [3π/4, 5π/4], so the wrap above 2π does not trigger.
            this.CurrentRealAngle = (float)(Math.PI * 0.5) + this.CurrentAbsAngle;
            if (this.CurrentRealAngle > 2.0f * (float)Math.PI)
            {
                this.CurrentRealAngle = this.CurrentRealAngle - 2.0f * (float)Math.PI;
            }
        }

        public void UpdatePaddle()
        {
            // Y is subtracted because screen Y grows downward. At a real angle of 3π/4 and a reach
            // of 240, the paddle sits about 170 left of the core and 170 above it.
            this.CurrentPaddleCenter.X = this.CoreCenter.X + this.CurrentRadiusReach * (float)Math.Cos(this.CurrentRealAngle);
            this.CurrentPaddleCenter.Y = this.CoreCenter.Y - this.CurrentRadiusReach * (float)Math.Sin(this.CurrentRealAngle);
        }

        /// <summary>
        /// Places the elbow where a circle of radius LowerArmLength around the shoulder meets a
        /// circle of radius UpperArmRealLength around the paddle. x is the distance along the
        /// shoulder-to-paddle line to the foot of the elbow's perpendicular, and h is the elbow's
        /// offset from that line. The offset is taken on the side reached by turning (dx, dy) into
        /// (−dy, dx). For reaches between the two limits, c stays between 0.2·H and 0.84·H, while a
        /// + b = 0.8484·H and |a − b| = 0.1092·H, so the square root has a real result.
        /// </summary>
        public void UpdateElbow()
        {
            Vector2 PaddleShoulderVector = this.CurrentPaddleCenter - this.Shoulder;
            Vector2 PaddleShoulderPerpendicularVector = new Vector2(-PaddleShoulderVector.Y, PaddleShoulderVector.X);
            PaddleShoulderPerpendicularVector.Normalize();

            float a = this.LowerArmLength;
            float b = this.UpperArmRealLength;
            float c = PaddleShoulderVector.Length();

            float x = (c * c + a * a - b * b) / (2.0f * c);
            float h = (float)Math.Sqrt(a * a - x * x);
            
            PaddleShoulderPerpendicularVector *= h;
            
            PaddleShoulderVector.Normalize();
            this.Elbow = this.Shoulder + PaddleShoulderVector * x + PaddleShoulderPerpendicularVector;
        }

        /// <summary>
        /// The right stick gives a direction to steer the swing angle toward, rather than a rate of
        /// turn. With no pad assigned, the method defers to Reality's AssignRightPlayerPad. If the
        /// assigned pad has disconnected, the pad is dropped and the label returns to the START
        /// prompt.
        /// </summary>
        public void ManageInputGamePad()
        {
            if (this.HaveGamePad)
            {
                this.CurrentGamePadState = GamePad.GetState(this.GamePadIndex);

                if (this.CurrentGamePadState.IsConnected)
                {
                    bool ArmMoved = false;
                    this.ThumbVector.X = this.CurrentGamePadState.ThumbSticks.Right.X;
                    this.ThumbVector.Y = this.CurrentGamePadState.ThumbSticks.Right.Y;
                    this.ThumbScalar = this.ThumbVector.Length();

                    float RawAngle = this.CurrentReality.GetRealAngle(this.ThumbVector);
                    // Subtracting π/2 mirrors the +π/2 added in UpdateRealAngle, putting the stick
                    // angle in the same frame as CurrentAbsAngle. Negative results wrap by adding
                    // 2π.
                    float AdaptedAngle = RawAngle - (float)(Math.PI / 2.0);
                    if (AdaptedAngle < 0)
                    {
                        AdaptedAngle += (float)(2.0 * Math.PI);
                    }

                    // Targets past 3π/2 are treated as the negative angle AdaptedAngle − 2π. The
                    // step then equals (AdaptedAngle − 2π) − CurrentAbsAngle, which is negative
                    // and steers toward MinAbsAngle.
                    if (AdaptedAngle > 3.0f * (float)(Math.PI / 2.0))
                    {
                        this.CurrentAbsAngleSpeed = -(2.0f * (float)(Math.PI) - AdaptedAngle + this.CurrentAbsAngle);
                    }
                    else
                    {
                        this.CurrentAbsAngleSpeed = AdaptedAngle - this.CurrentAbsAngle;
                    }

                    // A gap of up to MaxAbsAngleSpeed is closed in one step, whatever the stick
                    // deflection. Larger gaps move MaxAbsAngleSpeed times the stick's length, so
                    // half deflection turns one degree per update and a centred stick of length 0
                    // freezes the arm.
                    if (Math.Abs(this.CurrentAbsAngleSpeed) > MaxAbsAngleSpeed)
                    {
                        if (this.CurrentAbsAngleSpeed < 0)
                        {
                            this.CurrentAbsAngleSpeed = -this.ThumbScalar * MaxAbsAngleSpeed;
                        }
                        else if (this.CurrentAbsAngleSpeed > 0)
                        {
                            this.CurrentAbsAngleSpeed = this.ThumbScalar * MaxAbsAngleSpeed;
                        }
                    }

                    if (this.CurrentAbsAngleSpeed != 0)
                    {
                        ArmMoved = true;
                        this.CurrentAbsAngle += this.CurrentAbsAngleSpeed;
                        // Hitting a limit clamps the angle and counts as no movement. IsMoving
                        // therefore goes false while the stick pushes against an end.
                        if (this.CurrentAbsAngle > MaxAbsAngle)
                        {
                            this.CurrentAbsAngle = MaxAbsAngle;
                            ArmMoved = false;
                            this.CurrentAbsAngleSpeed = 0.0f;
                        } 
                        else if (this.CurrentAbsAngle < MinAbsAngle)
                        {
                            this.CurrentAbsAngle = MinAbsAngle;
                            ArmMoved = false;
                            this.CurrentAbsAngleSpeed = 0.0f;
                        }

                        this.UpdateRealAngle();
                        this.UpdatePaddle();
                        this.UpdateElbow();
                    }

                    // Together these branches leave IsMoving equal to ArmMoved.
                    if (this.IsMoving)
                    {
                        if (!ArmMoved)
                        {
                            this.IsMoving = false;
                        }
                    }
                    else
                    {
                        if (ArmMoved)
                        {
                            this.IsMoving = true;
                        }
                    }

                    // A punch starts only when the arm is neither punching nor pulling back.
                    // Next() % 3 plays one of two cues, or none when it gives 2, so roughly two
                    // thirds of punches make a sound.
                    if (!this.IsPunching && !this.IsRetreiving && this.CurrentGamePadState.IsButtonDown(Buttons.RightTrigger))
                    {
                        switch (this.CurrentReality.RandomNumber.Next() % 3)
                        {
                            case 0:
                                this.CurrentReality.soundBank.PlayCue("MonkeySound1");
                                break;
                            case 1:
                                this.CurrentReality.soundBank.PlayCue("MonkeySound2");
                                break;
                        }
                        this.IsPunching = true;
                    }
                }
                else
                {
                    this.HaveGamePad = false;
                    this.PlayerName = "Press START";
                }
            }
            else
            {
                this.CurrentReality.AssignRightPlayerPad();
            }
        }

        /// <summary>
        /// Up and Down step the angle by MaxAbsAngleSpeed per update. With both held, Down wins
        /// because it is checked last. Left starts a punch under the same rules as the pad's
        /// trigger.
        /// </summary>
        public void ManageInputKeyboard()
        {
            bool ArmMoved = false;
            this.CurrentKeyboardState = Keyboard.GetState();

            this.CurrentAbsAngleSpeed = 0;
            if (this.CurrentKeyboardState.IsKeyDown(Keys.Up))
            {
                this.CurrentAbsAngleSpeed = -MaxAbsAngleSpeed;
            }
            if (this.CurrentKeyboardState.IsKeyDown(Keys.Down))
            {
                this.CurrentAbsAngleSpeed = MaxAbsAngleSpeed;
            }

            if (this.CurrentAbsAngleSpeed != 0)
            {
                this.CurrentAbsAngle += this.CurrentAbsAngleSpeed;
                ArmMoved = true;
                if (this.CurrentAbsAngle < MinAbsAngle)
                {
                    this.CurrentAbsAngle = MinAbsAngle;
                    this.CurrentAbsAngleSpeed = 0;
                    ArmMoved = false;
                }
                else if (this.CurrentAbsAngle > MaxAbsAngle)
                {
                    this.CurrentAbsAngle = MaxAbsAngle;
                    this.CurrentAbsAngleSpeed = 0;
                    ArmMoved = false;
                }
                this.UpdateRealAngle();
                this.UpdatePaddle();
                this.UpdateElbow();
            }

            if (this.IsMoving)
            {
                if (!ArmMoved)
                {
                    IsMoving = false;
                }
            }
            else
            {
                if (ArmMoved)
                {
                    IsMoving = true;
                }
            }

            if (!this.IsPunching && !this.IsRetreiving && this.CurrentKeyboardState.IsKeyDown(Keys.Left))
            {
                switch (this.CurrentReality.RandomNumber.Next() % 3)
                {
                    case 0:
                        this.CurrentReality.soundBank.PlayCue("MonkeySound1");
                        break;
                    case 1:
                        this.CurrentReality.soundBank.PlayCue("MonkeySound2");
                        break;
                }
                this.IsPunching = true;
            }
        }

        /// <summary>
        /// Each update the AI may re-aim at the ball, with a chance that grows with ball speed and
        /// nearness, and then turns toward its stored aim at up to MaxAbsAngleSpeed. Nothing
        /// happens while the ball is off the table, and IsMoving is never changed here.
        /// </summary>
        public void UpdateArtificialIntelligence()
        {
            if (this.CurrentReality.TheBall.IsInTheTable)
            {
                this.CurrentBallDistance = Math.Abs((this.CurrentReality.TheBall.CurrentCenterPosition - this.CoreCenter).Length());
                this.CurrentAbsBallSpeed = Math.Abs(this.CurrentReality.TheBall.CurrentSpeed.Length());
                
                float AttentionBySpeed = 0;
                if (this.CurrentAbsBallSpeed > this.MinAbsBallSpeed)
                {
                    // The chance rises linearly from 0 at 6.25 to AttentionDeficit at 25. A ball
                    // speed of 15 gives 0.1·8.75/18.75 ≈ 0.047, and faster balls exceed 0.1.
                    AttentionBySpeed = AttentionDeficit * (this.CurrentAbsBallSpeed - this.MinAbsBallSpeed) / (this.MaxAbsBallSpeed - this.MinAbsBallSpeed);
                }
                
                float AttentionByDistance = 0;
                if (this.CurrentBallDistance < this.MaxBallDistance)
                {
                    // The chance is 0 at MaxBallDistance, AttentionDeficit at MinBallDistance, and
                    // higher still when closer. With height 600 and width 1000 the span runs from
                    // 240 to 620, so a ball 430 away gives 0.1·190/380 = 0.05.
                    AttentionByDistance = AttentionDeficit * (this.MaxBallDistance - this.CurrentBallDistance) / (this.MaxBallDistance - this.MinBallDistance);
                }
                
                this.AttentionIndicator = Math.Max(AttentionBySpeed, AttentionByDistance);
                
                // The larger of the two values is the chance of re-aiming this update. Otherwise
                // the previous AbsAimingAngle is kept, and the arm keeps turning toward it.
                if (this.CurrentReality.RandomNumber.NextDouble() <= this.AttentionIndicator)
                { 
                    this.AimingVector = this.CurrentReality.TheBall.CurrentCenterPosition - this.CoreCenter; 
                    this.AimingVector.Normalize(); 
                    // Flipping Y matches the Y-up convention of UpdatePaddle. Subtracting π/2
                    // below undoes UpdateRealAngle's offset, so the result compares directly with
                    // CurrentAbsAngle.
                    this.AimingVector.Y *= -1; 
                    this.AbsAimingAngle = this.CurrentReality.GetRealAngle(this.AimingVector); 
                    this.AbsAimingAngle -= (float)(Math.PI / 2.0);
                    if (this.AbsAimingAngle < 0) 
                    { 
                        this.AbsAimingAngle += (float)(2.0 * Math.PI); 
                    } 
                } 

                // Unlike the pad path, there is no wrap-around case here, and the step is capped
                // at the full MaxAbsAngleSpeed rather than scaled by a deflection.
                this.CurrentAbsAngleSpeed = this.AbsAimingAngle - this.CurrentAbsAngle;
                
                if (Math.Abs(this.CurrentAbsAngleSpeed) > MaxAbsAngleSpeed) 
                { 
                    if (this.CurrentAbsAngleSpeed < 0) 
                    { 
                       this.CurrentAbsAngleSpeed = -MaxAbsAngleSpeed; 
                    } 
                    else if (this.CurrentAbsAngleSpeed > 0) 
                    { 
                        this.CurrentAbsAngleSpeed = MaxAbsAngleSpeed; 
                    } 
                } 
                
                if (this.CurrentAbsAngleSpeed != 0) 
                { 
                    this.CurrentAbsAngle += this.CurrentAbsAngleSpeed; 
                    if (this.CurrentAbsAngle > MaxAbsAngle) 
                    { 
                        this.CurrentAbsAngle = MaxAbsAngle; 
                        this.CurrentAbsAngleSpeed = 0; 
                    } 
                    else if (this.CurrentAbsAngle < MinAbsAngle) 
                    { 
                        this.CurrentAbsAngle = MinAbsAngle; 
                        this.CurrentAbsAngleSpeed = 0; 
                    } 
                } 

                // A 10% chance per update to punch, but only while the ball is within full reach
                // of the core. A thousandth of a pixel covers float rounding, so a ball that Reset
                // placed at exactly full reach counts as within it.
                if (this.CurrentReality.RandomNumber.NextDouble() <= AttentionDeficit && (this.CurrentReality.TheBall.CurrentCenterPosition - this.CoreCenter).Length() <= this.MaxRadiusReach + 0.001f)
                { 
                    if (!this.IsPunching && !this.IsRetreiving) 
                    { 
                        switch (this.CurrentReality.RandomNumber.Next() % 3) 
                        { 
                            case 0: 
                                this.CurrentReality.soundBank.PlayCue("MonkeySound1"); 
                                break; 
                            case 1: 
                                this.CurrentReality.soundBank.PlayCue("MonkeySound2"); 
                                break; 
                        } 
                        this.IsPunching = true; 
                    } 
                } 

                // This geometry is recomputed on every update while the ball is on the table, even
                // when the angle did not change.
                this.UpdateRealAngle();
                this.UpdatePaddle();
                this.UpdateElbow(); 
            } 
        }

        /// <summary>
        /// Advances a punch or pull-back, then rebuilds all drawing state from the current paddle
        /// and elbow. Calling it after the input or AI method makes the sprites show this update's
        /// angle.
        /// </summary>
        public void Update()
        {
            if(this.IsPunching)
            {
                // Reach is clamped only on the update after it passes MaxRadiusReach. With height
                // 600 it rises by 29 per update from 240 to 385, then snaps to 384 and the
                // pull-back begins, so punching out takes six updates.
                if (this.CurrentRadiusReach > this.MaxRadiusReach)
                {
                    this.CurrentRadiusReach = this.MaxRadiusReach;
                    this.IsPunching = false;
                    this.IsRetreiving = true;
                    this.UpdatePaddle();
                    this.UpdateElbow();
                }
                else 
                {
                    this.CurrentRadiusReach += PunchScalarSpeed;
                    this.UpdatePaddle();
                    this.UpdateElbow();
                }
            }
            else if(this.IsRetreiving)
            {
                // At 5 per update, a reach of 384 falls to 239 after 29 updates, and the 30th
                // update snaps it to 240 and ends the cycle. Pulling back therefore takes five
                // times as long as punching out.
                if (this.CurrentRadiusReach < this.MinRadiusReach)
                {
                    this.CurrentRadiusReach = this.MinRadiusReach;
                    this.IsRetreiving = false;
                    this.UpdatePaddle();
                    this.UpdateElbow();
                }
                else
                {
                    this.CurrentRadiusReach -= RetrieveScalarSpeed;
                    this.UpdatePaddle();
                    this.UpdateElbow();
                }
            }

            this.DrawingPaddleRectangle.X = (int)(this.CurrentPaddleCenter.X - this.PaddleRadius);
            this.DrawingPaddleRectangle.Y = (int)(this.CurrentPaddleCenter.Y - this.PaddleRadius);

            this.DrawingUpperArmDestinationRectangle.X = (int)this.Elbow.X;
            this.DrawingUpperArmDestinationRectangle.Y = (int)this.Elbow.Y;
            this.DrawingUpperArmCenterPosition = this.Elbow;
            
            float DeltaX = this.CurrentPaddleCenter.X - this.Elbow.X;
            float DeltaY = this.CurrentPaddleCenter.Y - this.Elbow.Y;
            // This is the angle of the elbow-to-paddle vector, with Y negated into the Y-up frame
            // used elsewhere.
            float AbsAngle = this.CurrentReality.GetRealAngle(DeltaX, -DeltaY);
            
            // XNA rotates sprites clockwise on screen. An upward-pointing sprite turned by π/2
            // minus the vector's Y-up angle therefore points from the elbow toward the paddle. The
            // wrap keeps the rotation within [0, 2π].
            this.DrawingUpperArmRotation = (float)(Math.PI / 2.0) - AbsAngle;
            if(this.DrawingUpperArmRotation < 0)
            {
                this.DrawingUpperArmRotation += (float)(2.0 * Math.PI);
            }
            else if(this.DrawingUpperArmRotation > 2.0 * Math.PI)
            {
                this.DrawingUpperArmRotation -= (float)(2.0 * Math.PI);
            }
            
            // The lower arm pivots at the fixed shoulder and is turned the same way so that it
            // points at the elbow.
            this.DrawingLowerArmCenterPosition = this.Shoulder;
            
            DeltaX = this.Elbow.X - this.Shoulder.X;
            DeltaY = this.Elbow.Y - this.Shoulder.Y;
            AbsAngle = this.CurrentReality.GetRealAngle(DeltaX, -DeltaY);
            
            this.DrawingLowerArmRotation = (float)(Math.PI / 2.0) - AbsAngle;
            if (this.DrawingLowerArmRotation < 0)
            {
                this.DrawingLowerArmRotation += (float)(2.0 * Math.PI);
            }
            else if (this.DrawingLowerArmRotation > 2.0 * Math.PI)
            {
                this.DrawingLowerArmRotation -= (float)(2.0 * Math.PI);
            }
            
            // The counter starts at 0 in Vibrate, and the rumble stops on the Update call where it
            // equals VibrationTime. That is the 11th update after it started.
            if(this.IsVibrating)
            {
                if(this.VibrationCounter == VibrationTime)
                {
                    GamePad.SetVibration(this.GamePadIndex, 0, 0);
                    this.IsVibrating = false;
                }
                else
                {
                    this.VibrationCounter++;
                }
            }
        }
    }
}
