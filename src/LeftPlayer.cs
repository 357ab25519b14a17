/*
 * Simulates the left-hand player's arm. A paddle swings on a circle around CoreCenter, which sits
 * just left of the safe zone, and a two-segment arm runs from Shoulder through Elbow to the
 * paddle. ManageInputGamePad, ManageInputKeyboard or UpdateArtificialIntelligence steer
 * CurrentAbsAngle within [MinAbsAngle, MaxAbsAngle] and start punches. Update then extends or
 * pulls back CurrentRadiusReach, refreshes the drawing rectangles and rotations, and times out
 * rumble. Whenever the angle or reach changes, UpdateRealAngle, UpdatePaddle and UpdateElbow must
 * run in that order, because each reads what the previous one wrote. CurrentReality supplies angle
 * conversion, random numbers, sound cues and the ball, so it must be set before any input, AI or
 * Update call.
 */
namespace MonkeyAirBoard_Particles
{
    // -- LIBRARIES --
    using System;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    // -- CLASS --
    class LeftPlayer
    {
        // -- CONSTANTS --

        // Paddle related constants
        public const float MinRadiusReachPercentage = 0.4f;
        /// <summary>
        /// This evaluates to 1.6, and Initialize multiplies it by MinRadiusReach, not by the screen
        /// height: with a safe-zone height of 600, MinRadiusReach is 240 and MaxRadiusReach is 384.
        /// </summary>
        public const float MaxRadiusReachPercentage = MinRadiusReachPercentage * 4;
        /// <summary>
        /// Punch and retrieve speeds are pixels of reach added or removed per Update call, so a
        /// punch goes out almost six times faster than it comes back.
        /// </summary>
        public const float PunchScalarSpeed = 29.0f;
        public const float RetrieveScalarSpeed = 5.0f;

        // Vertical angle limits (CCW Direction)
        public const float MinAbsAngle = (float)Math.PI / 4;
        /// <summary>
        /// The abs angle runs from π/4 to 3π/4; π/2 points the paddle straight right of CoreCenter,
        /// and larger angles move it up the screen.
        /// </summary>
        public const float MaxAbsAngle = 3 * MinAbsAngle;
        /// <summary>
        /// Largest angle change per input or AI call, π/90 radians (2 degrees).
        /// </summary>
        public const float MaxAbsAngleSpeed = (float)Math.PI / 90;

        // Paddle diameter size (as percentage of screen height)
        public const float PaddleDiameterPercentage = 0.18f;

        // Center of nunchuckle
        public const float CoreCenterPercentageX = 0.5f;
        /// <summary>
        /// The shoulder sits this fraction of the safe-zone height below CoreCenter.
        /// </summary>
        public const float ShoulderPercentageY = 0.20f;

        // Arm lengths/widths (as percentage of something)
        public const float LowerArmLengthPercentage = 0.44f;
        public const float LowerArmWidthPercentage = 0.4f;

        /// <summary>
        /// The upper arm sprite is drawn 1.2 times longer than the length used by the elbow
        /// geometry, so the drawn arm overlaps the elbow and paddle joints.
        /// </summary>
        public const float UpperArmRealLengthPercentage = 0.57f;
        public const float UpperArmDrawingLengthPercentage = 1.20f;
        public const float UpperArmWidthPercentage = 0.32f;

        // Vibration parameters
        public const byte VibrationTime = 10;

        // For artificial intelligence
        public const float AttentionDeficit = 0.10f;

        // -- VARIABLES --
        public Reality CurrentReality;

        // Dimensions of the screen, and of a safe zone without curvature
        Vector2 ScreenDimensions;
        Rectangle ScreenSafeZone;

        // Center of paddle and state vars
        public Vector2 CurrentPaddleCenter;
        /// <summary>
        /// Distance from CoreCenter to the paddle centre; Update moves it between MinRadiusReach
        /// and MaxRadiusReach.
        /// </summary>
        public float CurrentRadiusReach;
        public float MaxRadiusReach;
        public float MinRadiusReach;

        // Vertical angles (measured CCW from the horizontal)
        public float CurrentAbsAngle;       
        /// <summary>
        /// Signed change applied to CurrentAbsAngle in the current call; it is zeroed when the
        /// angle hits a limit.
        /// </summary>
        public float CurrentAbsAngleSpeed;
        /// <summary>
        /// CurrentAbsAngle shifted by 3π/2 so that cosine and sine of it place the paddle right of
        /// the core; UpdateRealAngle derives it.
        /// </summary>
        public float CurrentRealAngle;

        // Computed constants
        public float PaddleRadius;

        // Other Points of importance
        public Vector2 CoreCenter;
        public Vector2 Shoulder;
        public Vector2 Elbow;

        // Computed constants
        public float LowerArmLength;
        public float UpperArmRealLength;
        public float UpperArmDrawingLength;

        // Sprite properties
        public Point UpperArmSpriteDimensions;
        public Point LowerArmSpriteDimensions;

        // Drawing variables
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

        // Player status
        public bool UserControlled;
        /// <summary>
        /// A punch runs in two phases: IsPunching while the reach grows, then IsRetreiving while it
        /// shrinks. A new punch can start only when both are false.
        /// </summary>
        public bool IsPunching;
        public bool IsRetreiving;
        public bool IsMoving;
        /// <summary>
        /// Counts Update calls since Vibrate started rumble; only meaningful while IsVibrating is
        /// true.
        /// </summary>
        public byte VibrationCounter;
        public bool IsVibrating;

        // Input vars
        public KeyboardState CurrentKeyboardState;
        public PlayerIndex GamePadIndex;
        public GamePadState CurrentGamePadState;
        public bool HaveGamePad;
        public String PlayerName;

        /// <summary>
        /// Right thumbstick reading and its magnitude, used to scale the turn speed.
        /// </summary>
        Vector2 ThumbVector;
        float ThumbScalar;
        
        // AI-vars
        public float AbsAimingAngle;
        public Vector2 AimingVector;
        public float CurrentBallDistance;
        public float CurrentAbsBallSpeed;
        public float AttentionIndicator;
        /// <summary>
        /// The distance and speed ranges below map ball distance and ball speed to attention in
        /// UpdateArtificialIntelligence.
        /// </summary>
        public float MinBallDistance;
        public float MaxBallDistance;
        public float MinAbsBallSpeed;
        public float MaxAbsBallSpeed;


        // -- FUNCTIONS --
        public LeftPlayer(Vector2 ScreenDimensions, Rectangle ScreenSafeZone, 
            Point UpperArmSpriteDimensions, Point LowerArmSpriteDimensions)
        {
            // Init vars
            this.ScreenDimensions = ScreenDimensions;
            // The dimensions must be stored before Initialize runs, because every derived size
            // there is computed from them.
            this.ScreenSafeZone = ScreenSafeZone;
            this.UpperArmSpriteDimensions = UpperArmSpriteDimensions;
            this.LowerArmSpriteDimensions = LowerArmSpriteDimensions;

            // Init composite vars
            this.CurrentPaddleCenter = new Vector2(0, 0);
            this.CoreCenter = new Vector2(0, 0);
            this.Shoulder = new Vector2(0, 0);
            this.Elbow = new Vector2(0, 0);

            this.DrawingPaddleRectangle = new Rectangle(0, 0, 0, 0);
            this.DrawingUpperArmSourceRectangle = new Rectangle(0, 0, 0, 0);
            this.DrawingUpperArmDestinationRectangle = new Rectangle(0, 0, 0, 0);
            this.DrawingUpperArmOrigin = new Vector2(0, 0);
            this.DrawingUpperArmCenterPosition = new Vector2(0, 0);
            this.DrawingLowerArmSourceRectangle = new Rectangle(0, 0, 0, 0);
            this.DrawingLowerArmDestinationRectangle = new Rectangle(0, 0, 0, 0);
            this.DrawingLowerArmOrigin= new Vector2(0, 0);
            this.DrawingLowerArmCenterPosition = new Vector2(0, 0);

            this.ThumbVector = new Vector2(0, 0);
            this.AimingVector = new Vector2(0, 0);

            // Call initialization function
            Initialize();
        }

        /// <summary>
        /// Derives all sizes from the safe zone and sprite sizes, then computes the first paddle
        /// and elbow positions. Calling it again also resets UserControlled to true and HaveGamePad
        /// to false.
        /// </summary>
        public void Initialize()
        {
            // Paddle related properties
            MinRadiusReach = MinRadiusReachPercentage * ScreenSafeZone.Height;
            MaxRadiusReach = MinRadiusReach * MaxRadiusReachPercentage;
            CurrentRadiusReach = MinRadiusReach;

            // Angle related properties
            CurrentAbsAngle = MathHelper.PiOver2;
            
            // Other considerations and constants
            PaddleRadius = PaddleDiameterPercentage / 2 * ScreenSafeZone.Height;
            // The core sits half a minimum reach left of the safe zone and is vertically centred,
            // so the paddle at rest reaches 0.5 × MinRadiusReach into the safe zone.
            CoreCenter.X = ScreenSafeZone.X - MinRadiusReach / 2.0f;
            CoreCenter.Y = ScreenSafeZone.Y + ScreenSafeZone.Height / 2.0f;
            
            Shoulder.X = CoreCenter.X;
            Shoulder.Y = CoreCenter.Y + ShoulderPercentageY * ScreenSafeZone.Height;

            // Both arm lengths scale the longest shoulder-to-paddle span, MaxRadiusReach plus the
            // shoulder offset. Their fractions sum to 1.01, so the two segments together just
            // exceed that span, which the elbow triangle needs.
            LowerArmLength = LowerArmLengthPercentage * (MaxRadiusReach + ShoulderPercentageY * ScreenSafeZone.Height);
            UpperArmRealLength = UpperArmRealLengthPercentage * (MaxRadiusReach + ShoulderPercentageY * ScreenSafeZone.Height);
            UpperArmDrawingLength = UpperArmDrawingLengthPercentage * (UpperArmRealLength);


            // Drawing variables for the paddle
            DrawingPaddleRectangle.Width = (int)(2 * PaddleRadius);
            DrawingPaddleRectangle.Height = (int)(2 * PaddleRadius);

            // Drawing variables for the upper arm
            DrawingUpperArmSourceRectangle.X = 0;
            DrawingUpperArmSourceRectangle.Y = 0;
            DrawingUpperArmSourceRectangle.Width = UpperArmSpriteDimensions.X;
            DrawingUpperArmSourceRectangle.Height = UpperArmSpriteDimensions.Y;
            
            // The destination height is the drawing length, and its width is a fixed fraction of
            // it.
            DrawingUpperArmDestinationRectangle.Width = (int)(UpperArmDrawingLength * UpperArmWidthPercentage);
            DrawingUpperArmDestinationRectangle.Height = (int)(UpperArmDrawingLength);

            DrawingUpperArmOrigin.X = UpperArmSpriteDimensions.X / 2.0f;
            // The pivot sits midway in the extra 20 percent of sprite length at the bottom.
            // Example: a sprite 120 high gives (120 − 100) / 2 = 10, so Origin.Y = 110.
            DrawingUpperArmOrigin.Y = UpperArmSpriteDimensions.Y -
                ( (int)( (UpperArmSpriteDimensions.Y - UpperArmSpriteDimensions.Y * (1.0f / UpperArmDrawingLengthPercentage) ) / 2 ) );
            
            // Drawing variables for the lower arm
            DrawingLowerArmSourceRectangle.X = 0;
            DrawingLowerArmSourceRectangle.Y = 0;
            DrawingLowerArmSourceRectangle.Width = LowerArmSpriteDimensions.X;
            DrawingLowerArmSourceRectangle.Height = LowerArmSpriteDimensions.Y;

            DrawingLowerArmDestinationRectangle.X = (int)Shoulder.X;
            DrawingLowerArmDestinationRectangle.Y = (int)Shoulder.Y;
            DrawingLowerArmDestinationRectangle.Width = (int)(LowerArmLength * LowerArmWidthPercentage);
            DrawingLowerArmDestinationRectangle.Height = (int)(LowerArmLength);

            DrawingLowerArmOrigin.X = LowerArmSpriteDimensions.X / 2.0f;
            // The lower arm pivots at the bottom centre of its sprite, which is placed at the
            // shoulder.
            DrawingLowerArmOrigin.Y = LowerArmSpriteDimensions.Y;

            // Initialize some status variables
            this.IsPunching = false;
            this.IsRetreiving = false;
            this.IsVibrating = false;
            this.UserControlled = true;
            this.IsMoving = false;
            this.HaveGamePad = false;

            // A player name
            this.PlayerName = "";

            // Artificial intelligence sucks
            this.MinBallDistance = this.MinRadiusReach;
            // ScreenSafeZone.Width / 2 is integer division. Example: width 800 and MinRadiusReach
            // 240 give 400 + 120 = 520.
            this.MaxBallDistance = this.ScreenSafeZone.Width / 2 + 0.5f * MinRadiusReach;
            this.MinAbsBallSpeed = RetrieveScalarSpeed * 1.25f;
            // Ball speeds at or below MinAbsBallSpeed (6.25) add no attention.
            this.MaxAbsBallSpeed = BouncingBall.MaxSpeed;

            // Compute initial values for composite vars
            UpdateRealAngle();
            UpdatePaddle();
            UpdateElbow();
        }

        /// <summary>
        /// Does nothing without a gamepad, or while a rumble is already running. Update stops the
        /// rumble after VibrationTime calls.
        /// </summary>
        public void Vibrate(float VibrationPercentage)
        {
            // If can vibrate, do it!
            if (HaveGamePad)
            {
                // If not already vibrating, vibrate
                if (!IsVibrating)
                {
                    GamePad.SetVibration(GamePadIndex, VibrationPercentage, VibrationPercentage);
                    VibrationCounter = 0;
                    IsVibrating = true;
                }
            }
        }

        public void Reset()
        {
            // The paddle goes back to minimum reach, pointing straight right.
            CurrentRadiusReach = MinRadiusReach;
            CurrentAbsAngle = MathHelper.PiOver2;

            // Initialize some status variables
            this.IsPunching = false;
            this.IsRetreiving = false;
            // Update stops no rumble once the flag is cleared, so a running one is stopped here.
            if (IsVibrating)
            {
                GamePad.SetVibration(GamePadIndex, 0.0f, 0.0f);
            }
            this.IsVibrating = false;
            this.IsMoving = false;

            // PlayerName shows the assigned pad, prompts for START while no pad is assigned, or
            // marks an AI player.
            if (UserControlled)
            {
                if (HaveGamePad)
                {
                    // Determine player name
                    if (GamePadIndex == PlayerIndex.One)
                        PlayerName = "P1";
                    else if (GamePadIndex == PlayerIndex.Two)
                        PlayerName = "P2";
                    else if (GamePadIndex == PlayerIndex.Three)
                        PlayerName = "P3";
                    else if (GamePadIndex == PlayerIndex.Four)
                        PlayerName = "P4";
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

            // Makes the AI aim straight ahead until it first notices the ball.
            AbsAimingAngle = MathHelper.PiOver2;

            UpdateRealAngle();
            UpdatePaddle();
            UpdateElbow();
        }

        /// <summary>
        /// Example: an abs angle of π/2 gives 2π, which is not above 2π and is kept; 3π/4 gives
        /// 9π/4, which wraps to π/4. The result stays within (0, 2π] for abs angles up to π/2 above
        /// zero.
        /// </summary>
        public void UpdateRealAngle()
        {
            // Update current REAL angle variable
            CurrentRealAngle = 3 * MathHelper.PiOver2 + CurrentAbsAngle;
            if (CurrentRealAngle > MathHelper.TwoPi)
                CurrentRealAngle -= MathHelper.TwoPi;
        }

        /// <summary>
        /// Y is subtracted because screen Y grows downward. Example: a real angle of π/4 puts the
        /// paddle up and to the right of the core.
        /// </summary>
        public void UpdatePaddle()
        {
            // Given angle and distance, find paddle center
            CurrentPaddleCenter.X = CoreCenter.X + CurrentRadiusReach * (float)Math.Cos(CurrentRealAngle);
            CurrentPaddleCenter.Y = CoreCenter.Y - CurrentRadiusReach * (float)Math.Sin(CurrentRealAngle);
        }

        /// <summary>
        /// Places the elbow where a circle of radius LowerArmLength around the shoulder meets a
        /// circle of radius UpperArmRealLength around the paddle. It reads CurrentPaddleCenter, so
        /// UpdatePaddle must run first.
        /// </summary>
        public void UpdateElbow()
        {
            // We'll do a compass&ruler solution here

            Vector2 PaddleShoulderVector = CurrentPaddleCenter - Shoulder;
            // Rotating (X, Y) to (−Y, X) turns a rightward shoulder-to-paddle vector into a
            // downward one, so the elbow always bends to that side of the line.
            Vector2 PaddleShoulderPerpendicularVector = new Vector2(-PaddleShoulderVector.Y, PaddleShoulderVector.X);
            PaddleShoulderPerpendicularVector.Normalize();

            // 'x' is the distance between the SHOULDER and the projection of the ELBOW over the segment
            //      formed by the SHOULDER and the PADDLE
            // 'h' is the height of the triangle

            float AbsPaddleShoulderVector = PaddleShoulderVector.Length();
            // Law of cosines. Example: d = 10, lower arm 6, upper arm 8 gives x = (100 + 36 − 64)
            // / 20 = 3.6.
            float x = (AbsPaddleShoulderVector * AbsPaddleShoulderVector + LowerArmLength * LowerArmLength - UpperArmRealLength * UpperArmRealLength) / 
                (2 * AbsPaddleShoulderVector);
            // Continuing the example, h = √(36 − 12.96) = 4.8. If the paddle is farther away than
            // the two segments can span, x exceeds LowerArmLength and Math.Sqrt returns NaN.
            float h = (float)Math.Sqrt(LowerArmLength * LowerArmLength - x * x);

            PaddleShoulderPerpendicularVector *= h;
            PaddleShoulderVector.Normalize();

            // The elbow is the foot point on the shoulder-to-paddle line, plus h along the
            // perpendicular.
            Elbow = Shoulder + PaddleShoulderVector * x + PaddleShoulderPerpendicularVector;            
            return;
        }

        /// <summary>
        /// Turns the right stick toward a target angle and starts a punch on the right trigger. If
        /// the pad is lost, it drops the pad; without a pad, it hands assignment to CurrentReality.
        /// </summary>
        public void ManageInputGamePad()
        {
            // If there is a gamepad, use it, otherwise, try to assign one
            if (HaveGamePad)
            {
                CurrentGamePadState = GamePad.GetState(GamePadIndex);

                if (CurrentGamePadState.IsConnected)
                {
                    // Reset stuff
                    bool ArmMoved = false;
                    
                    // Query joystick
                    ThumbVector.X = CurrentGamePadState.ThumbSticks.Right.X;
                    ThumbVector.Y = CurrentGamePadState.ThumbSticks.Right.Y;
                    ThumbScalar = ThumbVector.Length();

                    // Get angle from thumb vector
                    float NormalizedAngle = CurrentReality.GetRealAngle(ThumbVector);

                    // Now the question is, is this movement valid at that angle?
                    float AdaptedAngle = NormalizedAngle + MathHelper.PiOver2;

                    // Adding π/2 maps stick directions onto the abs-angle scale: stick right
                    // becomes π/2, straight ahead; stick up becomes π, beyond the top limit; stick
                    // down-right becomes π/4.
                    if (AdaptedAngle > MathHelper.TwoPi)
                        AdaptedAngle -= MathHelper.TwoPi;

                    // Targets above 3π/2 come from the lower-left stick quadrant. They are read as
                    // below zero, so the arm turns downward. Example: target 7π/4 with current
                    // angle π/2 gives −(π/4 + π/2) = −3π/4.
                    if (AdaptedAngle > 3 * MathHelper.PiOver2)
                    {                        
                        CurrentAbsAngleSpeed = -(MathHelper.TwoPi - AdaptedAngle + CurrentAbsAngle);
                    }
                    else
                    {                        
                        CurrentAbsAngleSpeed = AdaptedAngle - CurrentAbsAngle;
                    }

                    // Large differences become a fixed step scaled by stick deflection. A
                    // half-pushed stick turns 1 degree per call; a centred stick (ThumbScalar 0)
                    // stops the arm unless the target is already within one step, which is then
                    // taken whole.
                    if (Math.Abs(CurrentAbsAngleSpeed) > MaxAbsAngleSpeed)
                    {
                        if (CurrentAbsAngleSpeed < 0)
                        {                            
                            CurrentAbsAngleSpeed = -ThumbScalar * MaxAbsAngleSpeed;
                        }
                        else if (CurrentAbsAngleSpeed > 0)
                        {                            
                            CurrentAbsAngleSpeed = ThumbScalar * MaxAbsAngleSpeed;
                        }
                    }

                    // Hitting a limit clamps the angle and reports no movement, even though the
                    // angle changed by part of a step.
                    if (CurrentAbsAngleSpeed != 0)
                    {
                        ArmMoved = true;

                        // Translate that speed to a new angle
                        CurrentAbsAngle += CurrentAbsAngleSpeed;

                        if (CurrentAbsAngle > MaxAbsAngle)
                        {                            
                            CurrentAbsAngle = MaxAbsAngle;
                            ArmMoved = false;
                            CurrentAbsAngleSpeed = 0.0f;
                        }
                        else if (CurrentAbsAngle < MinAbsAngle)
                        {                            
                            CurrentAbsAngle = MinAbsAngle;
                            ArmMoved = false;
                            CurrentAbsAngleSpeed = 0.0f;
                        }
                    
                        UpdateRealAngle();
                        UpdatePaddle();
                        UpdateElbow();
                    }

                    // Store movement status
                    // If arm moved, but it was already moving, nothing to do

                    if (IsMoving)
                    {
                        // Together with the else branch, IsMoving ends each call equal to
                        // ArmMoved.
                        if (!ArmMoved)
                        {
                            IsMoving = false;
                        }
                    }

                    // If arm moved, but it was not already moving, it starts moving
                    else 
                    {
                        if (ArmMoved)
                        {
                            IsMoving = true;
                        }
                    }     

                    // Check if punch or retrieve
                    if (!IsPunching && !IsRetreiving)
                    {
                        if (CurrentGamePadState.IsButtonDown(Buttons.RightTrigger))
                        {
                            // Here's where we play a random sound

                            switch (CurrentReality.RandomNumber.Next() % 3)
                            {
                                // Next() % 3 chooses the first cue, the second cue, or silence, so
                                // about one punch in three is silent.
                                case 0:
                                    CurrentReality.soundBank.PlayCue("MonkeySound1");
                                    break;

                                case 1:
                                    CurrentReality.soundBank.PlayCue("MonkeySound2");
                                    break;

                                default:
                                    break;
                            }

                            IsPunching = true;
                        }
                    }
                }
                else
                {
                    // The pad was disconnected; the next call goes to the assignment branch below.
                    HaveGamePad = false;
                    PlayerName = "Press START";
                }
            }
            else
            {
                // Pad assignment is left to CurrentReality.
                CurrentReality.AssignLeftPlayerPad();
            }
        }

        /// <summary>
        /// Keyboard control: Q raises the arm, Z lowers it, A punches. The angle speed is cleared
        /// each call, so the arm moves only while a key is held.
        /// </summary>
        public void ManageInputKeyboard()
        {
            bool ArmMoved = false;

            CurrentKeyboardState = Keyboard.GetState();

            // Normal speed is zero
            CurrentAbsAngleSpeed = 0.0f;

            // Check input for NorthClockWise and NorthCounterClockWise
            if ( CurrentKeyboardState.IsKeyDown( Keys.Q ) )
            {
                CurrentAbsAngleSpeed = MaxAbsAngleSpeed;
            }

            // Checked after Q, so Z wins when both keys are held.
            if ( CurrentKeyboardState.IsKeyDown( Keys.Z ) )
            {
                CurrentAbsAngleSpeed = -MaxAbsAngleSpeed;
            }

            // If center can move, move it!
            if (CurrentAbsAngleSpeed != 0)
            {
                // Translate that speed to a new angle
                CurrentAbsAngle += CurrentAbsAngleSpeed;

                ArmMoved = true;
                // The limit clamps match the gamepad path: the angle is clamped, speed is zeroed,
                // and the call does not count as movement.
                if (CurrentAbsAngle < MinAbsAngle)
                {
                    CurrentAbsAngle = MinAbsAngle;
                    CurrentAbsAngleSpeed = 0.0f;
                    ArmMoved = false;
                }
                else if (CurrentAbsAngle > MaxAbsAngle)
                {
                    CurrentAbsAngle = MaxAbsAngle;
                    CurrentAbsAngleSpeed = 0.0f;
                    ArmMoved = false;
                }                

                UpdateRealAngle();
                UpdatePaddle();
                UpdateElbow();
            }
            
            // Store movement status
            // If arm moved, but it was already moving, nothing to do

            if (IsMoving)
            {
                if (!ArmMoved)
                {
                    IsMoving = false;
                }
            }

            // If arm moved, but it was not already moving, it starts moving
            else
            {
                if (ArmMoved)
                {
                    IsMoving = true;
                }
            }

            if (!IsPunching && !IsRetreiving)
            {
                // A punch starts only when no punch or retrieve is in progress, matching the
                // trigger in the gamepad path.
                if (CurrentKeyboardState.IsKeyDown(Keys.A))
                {
                    switch (CurrentReality.RandomNumber.Next() % 3)
                    {
                        case 0:
                            CurrentReality.soundBank.PlayCue("MonkeySound1");
                            break;

                        case 1:
                            CurrentReality.soundBank.PlayCue("MonkeySound2");
                            break;

                        default:
                            break;
                    }

                    IsPunching = true;
                }
            }
        }

        /// <summary>
        /// Steers toward the ball with a random chance of noticing it, and sometimes punches. It
        /// does nothing while the ball is not in the table.
        /// </summary>
        public void UpdateArtificialIntelligence()
        {
            // Stupid AI begin         

            if (CurrentReality.TheBall.IsInTheTable)
            {
                // While the ball is not out, do this
                // Calculate attention and based on that, either follow or not
                // the ball with the paddle
                CurrentBallDistance = Math.Abs( (CurrentReality.TheBall.CurrentCenterPosition - CoreCenter).Length() );
                CurrentAbsBallSpeed = Math.Abs( CurrentReality.TheBall.CurrentSpeed.Length() );
                
                // Speed attention rises linearly from 0 at MinAbsBallSpeed to AttentionDeficit
                // (0.10) at MaxAbsBallSpeed.
                float AttentionBySpeed = 0.0f;
                if (CurrentAbsBallSpeed > MinAbsBallSpeed )
                {
                    AttentionBySpeed = AttentionDeficit * (CurrentAbsBallSpeed - MinAbsBallSpeed)
                        / (MaxAbsBallSpeed - MinAbsBallSpeed);
                }

                // Distance attention rises linearly from 0 at MaxBallDistance to 0.10 at
                // MinBallDistance, and above 0.10 when closer. Example: limits 520 and 240 with
                // the ball at 380 give 0.1 × 140 / 280 = 0.05.
                float AttentionByDistance = 0.0f;
                if (CurrentBallDistance < MaxBallDistance)
                {
                    AttentionByDistance = AttentionDeficit
                        * (MaxBallDistance - CurrentBallDistance)
                        / (MaxBallDistance - MinBallDistance);
                }

                // The larger of the two terms is the per-call chance of re-aiming; otherwise the
                // previous AbsAimingAngle is kept.
                AttentionIndicator = Math.Max( AttentionBySpeed, AttentionByDistance);

                if ( CurrentReality.RandomNumber.NextDouble() <= AttentionIndicator )
                {
                    AimingVector = (CurrentReality.TheBall.CurrentCenterPosition - CoreCenter);
                    AimingVector.Normalize();
                    // Y is flipped to match the up-positive thumbstick readings that the gamepad
                    // path passes to GetRealAngle.
                    AimingVector.Y *= -1;

                    AbsAimingAngle = CurrentReality.GetRealAngle(AimingVector);
                    // This is the same +π/2 mapping as the gamepad path, without its
                    // lower-quadrant case.
                    AbsAimingAngle = MathHelper.PiOver2 + AbsAimingAngle;

                    if (AbsAimingAngle > MathHelper.TwoPi)
                    {
                        AbsAimingAngle -= MathHelper.TwoPi;
                    }
                }

                // Update angle
                CurrentAbsAngleSpeed = AbsAimingAngle - CurrentAbsAngle;

                // The step is capped at 2 degrees per call, without thumbstick scaling.
                if (Math.Abs(CurrentAbsAngleSpeed) > MaxAbsAngleSpeed)
                {
                    if (CurrentAbsAngleSpeed < 0)
                    {
                        CurrentAbsAngleSpeed = -MaxAbsAngleSpeed;
                    }
                    else if (CurrentAbsAngleSpeed > 0)
                    {
                        CurrentAbsAngleSpeed = MaxAbsAngleSpeed;
                    }
                }

                // if it can move, then move it
                if (CurrentAbsAngleSpeed != 0)
                {
                    // Translate that speed to a new angle
                    CurrentAbsAngle += CurrentAbsAngleSpeed;

                    // The AI respects the same angle limits as the human inputs.
                    if (CurrentAbsAngle > MaxAbsAngle)
                    {
                        CurrentAbsAngle = MaxAbsAngle;
                        CurrentAbsAngleSpeed = 0.0f;
                    }
                    else if (CurrentAbsAngle < MinAbsAngle)
                    {
                        CurrentAbsAngle = MinAbsAngle;
                        CurrentAbsAngleSpeed = 0.0f;
                    }
                }

                // If there's a possibility, punch, o no punchy
                // A thousandth of a pixel covers float rounding, so a ball that Reset placed at
                // exactly full reach counts as within it.
                if (CurrentReality.RandomNumber.NextDouble() <= AttentionDeficit
                    && (CurrentReality.TheBall.CurrentCenterPosition - CoreCenter).Length() <= MaxRadiusReach + 0.001f )
                {
                    // As with human players, a punch cannot start while one is in progress.
                    if (!IsPunching && !IsRetreiving)
                    {
                        switch (CurrentReality.RandomNumber.Next() % 3)
                        {
                            case 0:
                                CurrentReality.soundBank.PlayCue("MonkeySound1");
                                break;

                            case 1:
                                CurrentReality.soundBank.PlayCue("MonkeySound2");
                                break;

                            default:
                                break;
                        }

                        IsPunching = true;
                    }
                }

                // Runs every call while the ball is in the table, even when the angle did not
                // change.
                UpdateRealAngle();
                UpdatePaddle();
                UpdateElbow();
            }
        }

        /// <summary>
        /// Call once per frame, after input or AI. It runs the punch state machine and then
        /// recomputes all drawing values from the current paddle and elbow.
        /// </summary>
        public void Update()
        {
            // OK, so first we move the core, if needed
            if (IsPunching)
            {
                // If the paddle is out
                if (CurrentRadiusReach > MaxRadiusReach)
                {
                    // The reach is clamped only on the call after it first exceeds the maximum.
                    // Example: from 240 with maximum 384, five steps reach 385, and the sixth call
                    // clamps to 384 and starts the retrieve.
                    CurrentRadiusReach = MaxRadiusReach;
                    IsPunching = false;
                    IsRetreiving = true;

                    UpdatePaddle();
                    UpdateElbow();

                    // Monkey returns
                }
                else
                {
                    CurrentRadiusReach += PunchScalarSpeed;

                    UpdatePaddle();
                    UpdateElbow();
                }
            }
            else if (IsRetreiving)
            {
                // If the paddle is near
                if (CurrentRadiusReach < MinRadiusReach)
                {
                    // Continuing the example, retrieving from 384 takes 29 steps of 5 to reach
                    // 239, and the 30th call clamps to 240 and ends the punch.
                    CurrentRadiusReach = MinRadiusReach;
                    IsRetreiving = false;

                    UpdatePaddle();
                    UpdateElbow();
                }
                else
                {
                    CurrentRadiusReach -= RetrieveScalarSpeed;

                    UpdatePaddle();
                    UpdateElbow();
                }
            }
            
            // OK!, now we update drawing variables!

            // Paddle position
            DrawingPaddleRectangle.X = (int)(CurrentPaddleCenter.X - PaddleRadius);
            // The paddle rectangle is centred on the paddle point.
            DrawingPaddleRectangle.Y = (int)(CurrentPaddleCenter.Y - PaddleRadius);

            // Upper arm position and rotation
            DrawingUpperArmDestinationRectangle.X = (int)Elbow.X;
            DrawingUpperArmDestinationRectangle.Y = (int)Elbow.Y;
            DrawingUpperArmCenterPosition = Elbow;

            float DeltaX = CurrentPaddleCenter.X - Elbow.X;
            float DeltaY = CurrentPaddleCenter.Y - Elbow.Y;
            // DeltaY is negated so that GetRealAngle gets an up-positive vector, as in the input
            // and AI paths.
            float AbsRotation = CurrentReality.GetRealAngle(DeltaX, -DeltaY);

            // Converts the angle into a sprite rotation: an angle of π/2 gives rotation 0 and an
            // angle of 0 gives π/2. A single wrap brings the result back into [0, 2π].
            DrawingUpperArmRotation = MathHelper.PiOver2 - AbsRotation;
            if (DrawingUpperArmRotation < 0)
            {
                DrawingUpperArmRotation += MathHelper.TwoPi;
            }
            else if (DrawingUpperArmRotation > MathHelper.TwoPi)
            {
                DrawingUpperArmRotation -= MathHelper.TwoPi;
            }

            // Lower arm position and rotation
            DrawingLowerArmCenterPosition = Shoulder;

            // The lower arm uses the same conversion for the shoulder-to-elbow vector.
            DeltaX = Elbow.X - Shoulder.X;
            DeltaY = Elbow.Y - Shoulder.Y;
            AbsRotation = CurrentReality.GetRealAngle(DeltaX, -DeltaY);

            DrawingLowerArmRotation = MathHelper.PiOver2 - AbsRotation;
            if (DrawingLowerArmRotation < 0)
            {
                DrawingLowerArmRotation += MathHelper.TwoPi;
            }
            else if (DrawingLowerArmRotation > MathHelper.TwoPi)
            {
                DrawingLowerArmRotation -= MathHelper.TwoPi;
            }


            if (IsVibrating)
            {
                // Vibrate sets the counter to 0, so rumble stops on the eleventh Update call after
                // it starts.
                if (VibrationCounter == VibrationTime)
                {
                    GamePad.SetVibration(GamePadIndex, 0.0f, 0.0f);
                    IsVibrating = false;
                }
                else
                {
                    ++VibrationCounter;
                }
            }
        }
    }
}
