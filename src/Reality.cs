/*
 * Applies the ball rules of a two-player paddle-and-ball game. It keeps the ball inside a
 * safe-zone rectangle, scores goals through gaps in the side walls, and sends the ball away from
 * either player's round paddle when they touch. The ball, both players, the game manager, the
 * sound bank and the effect frameworks are public fields that the constructor leaves unset, so
 * they must be assigned before any method that uses them runs. Collisions play sounds, vibrate
 * controllers and spawn shock waves, flashes, smoke and particle bursts through those frameworks.
 * Separate methods poll up to four gamepads to bind a controller to the main player or to one
 * side.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MonkeyAirBoard_Particles
{
    class Reality
    {
        #region Fields
            
        #region Game constants

        //When the ball hits a paddle, it adopts the speed of the paddle
        //This percentage is much lower when the paddle is moving but isnt punching
        private const float ImpactPush = 1.6f;
        /// <summary>
        /// ImpactPush multiplies PunchScalarSpeed when a punching paddle meets a slower ball.
        /// MovementPush multiplies the paddle's arc speed when a moving paddle meets a slower ball.
        /// </summary>
        private const float MovementPush = 1.2f;
        
        //Shockwaves are given birth to when the ball hits a paddle, touches a wall
        //In the last 2 cases, this happens only if the ball' speed is high enough
        private const float ShockWaveSpeed = 10.0f;
        
        #endregion

        //Miscelanous
        public Rectangle BackgroundDrawingRectangle;

        #region Reality tools
        /// <summary>
        /// One shared generator supplies every random speed and direction for the particle and
        /// smoke bursts.
        /// </summary>
        public Random RandomNumber;
        /// <summary>
        /// Every collision and pad-assignment method plays a cue through this, so it must be set
        /// before any of them runs.
        /// </summary>
        public SoundBank soundBank;
        #endregion

        #region Players
        /// <summary>
        /// The pad methods write ButtonDown and the main player index into this object.
        /// </summary>
        public GameMannager GameController;
        public RightPlayer RightMonkey;
        public LeftPlayer LeftMonkey;
        #endregion

        #region Characters
        /// <summary>
        /// The collision methods read and overwrite the ball's centre and speed in place.
        /// </summary>
        public BouncingBall TheBall;
        /// <summary>
        /// The effect frameworks are only ever asked to add new effects here, at positions computed
        /// from the safe zone or the contact point.
        /// </summary>
        public SmokeFramework Smokes;
        public DirectedFlashFramework DirectedFlashes;
        public ShockWaveFramework ShockWaves;
        public NonDirectedParticleFramework NonDirectedParticles;
        public DirectedParticleFramework DirectedParticles;
        #endregion

        #region Game variables
        #region Screen Dimensions
        /// <summary>
        /// Used only to size the background rectangle.
        /// </summary>
        private Vector2 ScreenDimensions;
        /// <summary>
        /// The playing area. Every wall, goal line and smoke origin is measured from its edges, not
        /// from the full screen.
        /// </summary>
        private Rectangle ScreenSafeZone;
        #endregion

        #region temporary Variables
        /// <summary>
        /// Scratch vector shared by both paddle checks. It holds the ball centre minus the paddle
        /// centre and is then normalized into the outward contact direction.
        /// </summary>
        private Vector2 BallPaddleCollisionVector;
        /// <summary>
        /// Distance between the ball centre and the paddle centre, recomputed for each paddle.
        /// </summary>
        private float RadialDistance;
        /// <summary>
        /// Incremented only in BallVSWallCollision when a goal is detected.
        /// </summary>
        public int LeftPlayerScore;
        public int RightPlayerScore;
        #endregion
        #endregion

        #region Constants
        public const float PI = (float)Math.PI;
        #endregion

        #endregion
            
        #region Constructors
        public Reality(Vector2 ScreenDimensions, Rectangle ScreenSafeZone)
        {
            this.ScreenDimensions = ScreenDimensions;
            this.ScreenSafeZone = ScreenSafeZone;

            // Covers the whole screen from the origin. The casts drop any fractional part of the
            // dimensions.
            BackgroundDrawingRectangle = new Rectangle(0, 0, (int)ScreenDimensions.X, (int)ScreenDimensions.Y);

            RandomNumber = new Random();

            BallPaddleCollisionVector = new Vector2();

            LeftPlayerScore = 0;
            RightPlayerScore = 0;
        } 
        #endregion

        #region Necessary methods
        /// <summary>
        /// Returns the angle of the vector (AdjacentSide, OppositeSide) in radians within [0, 2π).
        /// It takes the acute angle from Atan of the absolute ratio and moves it into the right
        /// quadrant. Example: (-1, 1) gives π - π/4 = 3π/4.
        /// </summary>
        public float GetRealAngle(float AdjacentSide, float OppositeSide)
        {
            float TrueAngle = 0;
            
            // Axis cases come first, so the division below never divides by zero. When both sides
            // are zero, this branch returns 1.5π, because a zero opposite side falls into the
            // else.
            if (AdjacentSide == 0)
            {
                if (OppositeSide > 0)
                {
                    TrueAngle = (float)(0.5f * Math.PI);
                }
                else
                {
                    TrueAngle = (float)(1.5f * Math.PI);
                }
            }
            else if (OppositeSide == 0)
            {
                if (AdjacentSide > 0)
                {
                    TrueAngle = 0;
                }
                else
                {
                    TrueAngle = (float)(Math.PI);
                }
            }
            else if (AdjacentSide > 0 && OppositeSide > 0)
            {
                TrueAngle = (float)(Math.Atan(Math.Abs(OppositeSide / AdjacentSide)));
                TrueAngle += 0;
            }
            else if (AdjacentSide > 0 && OppositeSide < 0)
            {
                TrueAngle = (float)(Math.Atan(Math.Abs(OppositeSide / AdjacentSide)));
                // Fourth quadrant: measured back from a full turn. For example, (1, -1) gives 2π -
                // π/4 = 7π/4.
                TrueAngle = (float)((2.0f * Math.PI) - TrueAngle);
            }
            else if (AdjacentSide < 0 && OppositeSide > 0)
            {
                TrueAngle = (float)(Math.Atan(Math.Abs(OppositeSide / AdjacentSide)));
                TrueAngle = (float)(Math.PI - TrueAngle);
            }
            else if (AdjacentSide < 0 && OppositeSide < 0)
            {
                TrueAngle = (float)(Math.Atan(Math.Abs(OppositeSide / AdjacentSide)));
                TrueAngle = (float)(Math.PI + TrueAngle);
            }
            
            return TrueAngle;
        }

        /// <summary>
        /// Same quadrant mapping as the two-float overload, with X as the adjacent side and Y as
        /// the opposite side.
        /// </summary>
        public float GetRealAngle(Vector2 Slope)
        {
            float TrueAngle = 0;

            if (Slope.X == 0)
            {
                if (Slope.Y > 0)
                {
                    TrueAngle = (float)(0.5f * Math.PI);
                }
                else
                {
                    TrueAngle = (float)(1.5f * Math.PI);
                }
            }
            else if (Slope.Y == 0)
            {
                if (Slope.X > 0)
                {
                    TrueAngle = 0;
                }
                else
                {
                    TrueAngle = (float)(Math.PI);
                }
            }
            else if (Slope.X > 0 && Slope.Y > 0)
            {
                TrueAngle = (float)(Math.Atan(Math.Abs(Slope.Y / Slope.X)));
                TrueAngle += 0;
            }
            else if (Slope.X > 0 && Slope.Y < 0)
            {
                TrueAngle = (float)(Math.Atan(Math.Abs(Slope.Y / Slope.X)));
                TrueAngle = (float)((2.0f * Math.PI) - TrueAngle);
            }
            else if (Slope.X < 0 && Slope.Y > 0)
            {
                TrueAngle = (float)(Math.Atan(Math.Abs(Slope.Y / Slope.X)));
                TrueAngle = (float)(Math.PI - TrueAngle);
            }
            else if (Slope.X < 0 && Slope.Y < 0)
            {
                TrueAngle = (float)(Math.Atan(Math.Abs(Slope.Y / Slope.X)));
                TrueAngle = (float)(Math.PI + TrueAngle);
            }

            return TrueAngle;
        }

        /// <summary>
        /// Binds the first pad, in order One to Four, that has Start or A held to the left player.
        /// A pad already bound to the right player is skipped. If no pad qualifies, nothing
        /// changes, so the caller can poll again.
        /// </summary>
        public void AssignLeftPlayerPad()
        {
            for(PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                // Skips index i only when the right player already owns it. With no right pad
                // bound, every index is eligible.
                if (!RightMonkey.HaveGamePad || !(i == RightMonkey.GamePadIndex))
                {
                    if (GamePad.GetState(i).Buttons.Start == ButtonState.Pressed || 
                         GamePad.GetState(i).Buttons.A == ButtonState.Pressed)
                    {
                        soundBank.PlayCue("MenuSelect");
                        GameController.ButtonDown = true;
                        LeftMonkey.GamePadIndex = i;
                        LeftMonkey.HaveGamePad = true;
                        // The display name follows the pad index, for example "P3" for
                        // PlayerIndex.Three.
                        switch (i)
                        {
                            case PlayerIndex.One:
                                LeftMonkey.PlayerName = "P1";
                                break;
                            case PlayerIndex.Two:
                                LeftMonkey.PlayerName = "P2";
                                break;
                            case PlayerIndex.Three:
                                LeftMonkey.PlayerName = "P3";
                                break;
                            case PlayerIndex.Four:
                                LeftMonkey.PlayerName = "P4";
                                break;
                        }
                        // Stops after the first qualifying pad, so two pads pressed in the same
                        // poll bind only the lower index.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of AssignLeftPlayerPad for the right player. It skips the pad owned by the left
        /// player.
        /// </summary>
        public void AssignRightPlayerPad()
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (!LeftMonkey.HaveGamePad || !(i == LeftMonkey.GamePadIndex))
                {
                    if (GamePad.GetState(i).Buttons.Start == ButtonState.Pressed ||
                         GamePad.GetState(i).Buttons.A == ButtonState.Pressed)
                    {
                        soundBank.PlayCue("MenuSelect");
                        GameController.ButtonDown = true;
                        RightMonkey.GamePadIndex = i;
                        RightMonkey.HaveGamePad = true;
                        switch (i)
                        {
                            case PlayerIndex.One:
                                RightMonkey.PlayerName = "P1";
                                break;
                            case PlayerIndex.Two:
                                RightMonkey.PlayerName = "P2";
                                break;
                            case PlayerIndex.Three:
                                RightMonkey.PlayerName = "P3";
                                break;
                            case PlayerIndex.Four:
                                RightMonkey.PlayerName = "P4";
                                break;
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Any of the four pads may become the main player. The lowest index with Start or A held
        /// wins, and ButtonDown is raised on the controller as well.
        /// </summary>
        public void AssignMainPlayer()
        {
            //chose the main player
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (GamePad.GetState(i).Buttons.Start == ButtonState.Pressed || 
                    GamePad.GetState(i).Buttons.A == ButtonState.Pressed)
                {
                    soundBank.PlayCue("MenuSelect");
                    GameController.ButtonDown = true;
                    GameController.MainPlayerIndex = i;
                    GameController.HasPlayerIndex = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Spawns 20 particles at Origin, each with a random direction over the full circle and a
        /// lifetime of 45. The IsPlasma flag is passed through unchanged.
        /// </summary>
        public void StartNonDirectedParticleExplosion(Vector2 Origin, bool IsPlasma)
        {
            float NDP_Speed;

            float NDP_Direction;

            int NDP_LifeTimer;

            for (int i = 1; i <= 20; i++)
            {
                // NextDouble lies in [0, 1), so the speed lies in [10, 20). For example, 0.5 gives
                // 10 + 5 = 15.
                NDP_Speed = (float)(10.0 + 20.0 * RandomNumber.NextDouble() / 2.0);
                NDP_Direction = (float)(MathHelper.TwoPi * RandomNumber.NextDouble());
                NDP_LifeTimer = 45;
                NonDirectedParticles.AddNonDirectedParticle(Origin, NDP_Direction, NDP_Speed, false, true, true, IsPlasma, NDP_LifeTimer);
            }
        }

        /// <summary>
        /// Same burst pattern as the non-directed version, but with 20 directed particles, a
        /// lifetime of 40 and faster speeds.
        /// </summary>
        public void StartDirectedParticleExplosion(Vector2 Origin, bool IsPlasma)
        {
            float DP_Speed;

            float DP_Direction;

            int DP_LifeTimer;

            for (int i = 1; i <= 20; i++)
            {
                // Speed lies in [12.5, 25). For example, 0.2 gives 12.5 + 2.5 = 15.
                DP_Speed = (float)(12.5 + 25.0 * RandomNumber.NextDouble() / 2.0);
                DP_Direction = (float)(MathHelper.TwoPi * RandomNumber.NextDouble());
                DP_LifeTimer = 40;
                DirectedParticles.AddDirectedParticle(Origin, DP_Direction, DP_Speed, false, true, IsPlasma, DP_LifeTimer);
            }
        }

        /// <summary>
        /// Emits 41 smoke puffs (i runs 0 through 40) from the midpoint of a goal edge, fanned over
        /// a half circle. Player 0 uses the left edge and Player 1 the right. Any other value emits
        /// nothing.
        /// </summary>
        public void StartSmokeExplosion(byte Player)
        {
            float SmokeDirection;
            switch (Player)
            {
                case 0:
                    for (int i = 0; i <= 40; i++)
                    {
                        // Start at 1.5π and add up to π, then wrap anything past 2π. The fan
                        // covers the half circle whose cosine is positive, from 1.5π through 0 to
                        // 0.5π. For example, 0.75 gives 2.25π, which wraps to 0.25π.
                        SmokeDirection = (float)(((3.0f * Math.PI) / 2.0f) + RandomNumber.NextDouble() * Math.PI);
                        if (SmokeDirection > MathHelper.TwoPi)
                        {
                            SmokeDirection -= MathHelper.TwoPi;
                        }
                        Smokes.AddSmoke(new Vector2(ScreenSafeZone.X, (ScreenSafeZone.Y + ScreenSafeZone.Height / 2.0f)), SmokeDirection);
                    }
                    break;
                case 1:
                    for (int i = 0; i <= 40; i++)
                    {
                        // This half circle runs from 0.5π to 1.5π, so the wrap below never
                        // triggers.
                        SmokeDirection = (float)((Math.PI / 2.0f) + RandomNumber.NextDouble() * Math.PI);
                        if (SmokeDirection > MathHelper.TwoPi)
                        {
                            SmokeDirection -= MathHelper.TwoPi;
                        }
                        Smokes.AddSmoke(new Vector2((ScreenSafeZone.X + ScreenSafeZone.Width), (ScreenSafeZone.Y + ScreenSafeZone.Height / 2.0f)), SmokeDirection);
                    }
                    break;
            }
        }

        /// <summary>
        /// Bounces the ball off the four safe-zone walls by clamping its centre and flipping one
        /// speed component. It then checks for a goal. A wall hit faster than ShockWaveSpeed also
        /// spawns a shock wave on the wall line.
        /// </summary>
        public void BallVSWallCollision()
        {
            // The side walls exist only in the top and bottom thirds. The middle third is the goal
            // opening. With Y = 0 and Height = 600, the sides bounce only for Y < 200 or Y > 400.
            if(TheBall.CurrentCenterPosition.Y < (ScreenSafeZone.Y + (ScreenSafeZone.Height / 3.0f)) ||
                TheBall.CurrentCenterPosition.Y > (ScreenSafeZone.Y + (2 * ScreenSafeZone.Height) / 3.0f))
            {
                if (TheBall.CurrentCenterPosition.X < ScreenSafeZone.X + TheBall.Radius)
                {
                    soundBank.PlayCue("BallWallSound");
                    // Clamping the centre back to one radius inside the wall stops the ball from
                    // staying past the wall and flipping its speed again on the next check.
                    TheBall.CurrentCenterPosition.X = (ScreenSafeZone.X + TheBall.Radius);
                    TheBall.CurrentSpeed.X *= -1.0f;
                    if (TheBall.CurrentSpeed.Length() > ShockWaveSpeed)
                    {
                        ShockWaves.AddShockWave(new Vector2(ScreenSafeZone.X, TheBall.CurrentCenterPosition.Y));
                    }
                }
                else if (TheBall.CurrentCenterPosition.X > (ScreenSafeZone.X + ScreenSafeZone.Width - TheBall.Radius))
                {
                    soundBank.PlayCue("BallWallSound");
                    TheBall.CurrentCenterPosition.X = (ScreenSafeZone.X + ScreenSafeZone.Width - TheBall.Radius);
                    TheBall.CurrentSpeed.X *= -1.0f;
                    if (TheBall.CurrentSpeed.Length() > ShockWaveSpeed)
                    {
                        ShockWaves.AddShockWave(new Vector2(ScreenSafeZone.X + ScreenSafeZone.Width, TheBall.CurrentCenterPosition.Y));
                    }
                }
            }
            // The top and bottom walls span the full width, so they are tested independently of
            // the side checks above.
            if (TheBall.CurrentCenterPosition.Y < ScreenSafeZone.Y + TheBall.Radius)
            {
                soundBank.PlayCue("BallWallSound");
                TheBall.CurrentCenterPosition.Y = ScreenSafeZone.Y + TheBall.Radius;
                TheBall.CurrentSpeed.Y *= -1.0f;
                if (TheBall.CurrentSpeed.Length() > ShockWaveSpeed)
                {
                    ShockWaves.AddShockWave(new Vector2(TheBall.CurrentCenterPosition.X, ScreenSafeZone.Y));
                }
            }
            else if (TheBall.CurrentCenterPosition.Y > ScreenSafeZone.Y + ScreenSafeZone.Height - TheBall.Radius)
            {
                soundBank.PlayCue("BallWallSound");
                TheBall.CurrentCenterPosition.Y = ScreenSafeZone.Y + ScreenSafeZone.Height - TheBall.Radius;
                TheBall.CurrentSpeed.Y *= -1.0f;
                if (TheBall.CurrentSpeed.Length() > ShockWaveSpeed)
                {
                    ShockWaves.AddShockWave(new Vector2(TheBall.CurrentCenterPosition.X, ScreenSafeZone.Y + ScreenSafeZone.Height));
                }
            }

            // A goal counts only once the whole ball has left the safe zone, with its centre more
            // than one radius past its edge. A ball leaving on the left scores for the right
            // player.
            if (TheBall.CurrentCenterPosition.X < ScreenSafeZone.X - TheBall.Radius)
            {
                // A goal resets the ball with the scored-on side's index, then bursts smoke and
                // particles from the midpoint of that goal edge.
                RightPlayerScore++;
                soundBank.PlayCue("GoalSound");
                LeftMonkey.Vibrate(0.6f);
                TheBall.Reset(0);
                StartSmokeExplosion(0);
                StartNonDirectedParticleExplosion(new Vector2(ScreenSafeZone.X, ScreenSafeZone.Y + ScreenSafeZone.Height / 2.0f), false);
            }
            else if (TheBall.CurrentCenterPosition.X > ScreenSafeZone.X + ScreenSafeZone.Width + TheBall.Radius)
            {
                LeftPlayerScore++;
                soundBank.PlayCue("GoalSound");
                RightMonkey.Vibrate(0.6f);
                TheBall.Reset(1);
                StartSmokeExplosion(1);
                StartNonDirectedParticleExplosion(new Vector2(ScreenSafeZone.X + ScreenSafeZone.Width, ScreenSafeZone.Y + ScreenSafeZone.Height / 2.0f), false);
            }
        }
        /// <summary>
        /// Tests the left paddle, then the right, each as a circle against the ball circle. On
        /// overlap, the ball is sent straight out along the line from the paddle centre through the
        /// ball centre. The paddle's state chooses the new speed. The right paddle test sees any
        /// speed the left test has just written.
        /// </summary>
        public void BallVSPaddleCollision()
        {
            BallPaddleCollisionVector.X = TheBall.CurrentCenterPosition.X - LeftMonkey.CurrentPaddleCenter.X;
            BallPaddleCollisionVector.Y = TheBall.CurrentCenterPosition.Y - LeftMonkey.CurrentPaddleCenter.Y;
            // Euclidean distance between the centres. Contact means it is below the sum of the two
            // radii.
            RadialDistance = ((float)(Math.Sqrt((BallPaddleCollisionVector.X * BallPaddleCollisionVector.X) + (BallPaddleCollisionVector.Y * BallPaddleCollisionVector.Y))));

            if (RadialDistance < (TheBall.Radius + LeftMonkey.PaddleRadius))
            {
                // After this, the vector is the unit direction from the paddle centre toward the
                // ball.
                BallPaddleCollisionVector.Normalize();
                Vector2 CurrentBallDirection = TheBall.CurrentSpeed;
                CurrentBallDirection.Normalize();
                float CurrentBallAbsSpeed = TheBall.CurrentSpeed.Length();

                // If the ball already moves exactly along the outward direction, it is left
                // untouched. This avoids boosting it again while it is still overlapping on its
                // way out.
                if(CurrentBallDirection != BallPaddleCollisionVector)
                {
                    // The speed becomes the unit contact direction here. Each branch below scales
                    // it back up by the chosen magnitude, so the old heading is discarded rather
                    // than reflected.
                    TheBall.CurrentSpeed = BallPaddleCollisionVector;
                    
                    //the paddle might be punching, moving or casualy retreiving at the moment the ball hits it
                    if (LeftMonkey.IsPunching)
                    {
                        // A punch only boosts a ball slower than PunchScalarSpeed. For example, 10
                        // becomes 1.6 × 10 = 16. A faster ball keeps its speed but still gets the
                        // new direction, vibration and sound.
                        if (CurrentBallAbsSpeed < LeftPlayer.PunchScalarSpeed)
                        {
                            CurrentBallAbsSpeed = ImpactPush * LeftPlayer.PunchScalarSpeed;
                            TheBall.IsMoving = true;
                            // Y is negated before taking the angle, so the flash angle is measured
                            // with Y pointing the other way from screen coordinates.
                            float FlashAngle = GetRealAngle(BallPaddleCollisionVector.X, -BallPaddleCollisionVector.Y);
                            ShockWaves.AddShockWave(LeftMonkey.CurrentPaddleCenter + (LeftMonkey.PaddleRadius * BallPaddleCollisionVector));
                            DirectedFlashes.AddDirectedFlash(LeftMonkey.CurrentPaddleCenter + (LeftMonkey.PaddleRadius * BallPaddleCollisionVector), FlashAngle);
                            StartDirectedParticleExplosion(LeftMonkey.CurrentPaddleCenter + (LeftMonkey.PaddleRadius * BallPaddleCollisionVector), false);
                        }
                        LeftMonkey.Vibrate(1.0f);
                        soundBank.PlayCue("PaddleBallSound");
                        // Speed is now the unit direction times the chosen magnitude.
                        TheBall.CurrentSpeed *= CurrentBallAbsSpeed;
                    }
                    else if (LeftMonkey.IsMoving)
                    {
                        // Arc speed of the paddle tip, reach × |angular speed|. For example, a
                        // reach of 100 and 0.15 give 15. A ball at 5 then leaves at 1.2 × 15 = 18.
                        float RadialSpeed = LeftMonkey.CurrentRadiusReach * Math.Abs(LeftMonkey.CurrentAbsAngleSpeed);

                        if (CurrentBallAbsSpeed < RadialSpeed)
                        {
                            CurrentBallAbsSpeed = MovementPush * RadialSpeed;
                            TheBall.IsMoving = true;
                            if (CurrentBallAbsSpeed > ShockWaveSpeed)
                            {
                                ShockWaves.AddShockWave(LeftMonkey.CurrentPaddleCenter + (LeftMonkey.PaddleRadius * BallPaddleCollisionVector));
                                LeftMonkey.Vibrate(0.4f);
                            }
                        }
                        soundBank.PlayCue("BallWallSound");
                        TheBall.CurrentSpeed *= CurrentBallAbsSpeed;
                    }
                    else if (LeftMonkey.IsRetreiving)
                    {
                        // Retrieving raises a slower ball to exactly RetrieveScalarSpeed, with no
                        // multiplier.
                        if (CurrentBallAbsSpeed < LeftPlayer.RetrieveScalarSpeed)
                        {
                            CurrentBallAbsSpeed = LeftPlayer.RetrieveScalarSpeed;
                            TheBall.IsMoving = true;
                            ShockWaves.AddShockWave(LeftMonkey.CurrentPaddleCenter + (LeftMonkey.PaddleRadius * BallPaddleCollisionVector));
                        }
                        soundBank.PlayCue("BallWallSound");
                        TheBall.CurrentSpeed *= CurrentBallAbsSpeed;
                    }
                    else
                    {
                        // A resting paddle keeps the ball's speed and only changes its direction.
                        // Sound, shock wave and vibration happen only above ShockWaveSpeed.
                        if (CurrentBallAbsSpeed > ShockWaveSpeed)
                        {
                            ShockWaves.AddShockWave(LeftMonkey.CurrentPaddleCenter + (LeftMonkey.PaddleRadius * BallPaddleCollisionVector));
                            soundBank.PlayCue("BallWallSound");
                            LeftMonkey.Vibrate(0.4f);
                        }
                        TheBall.CurrentSpeed *= CurrentBallAbsSpeed;
                    }
                } 
            }
            
            // Same test for the right paddle, reusing the scratch fields. The ball speed may
            // already have been rewritten by the left paddle in this call.
            BallPaddleCollisionVector.X = TheBall.CurrentCenterPosition.X - RightMonkey.CurrentPaddleCenter.X;
            BallPaddleCollisionVector.Y = TheBall.CurrentCenterPosition.Y - RightMonkey.CurrentPaddleCenter.Y;
            RadialDistance = ((float)(Math.Sqrt((BallPaddleCollisionVector.X * BallPaddleCollisionVector.X) + (BallPaddleCollisionVector.Y * BallPaddleCollisionVector.Y))));

            if (RadialDistance < (TheBall.Radius + RightMonkey.PaddleRadius))
            {
                BallPaddleCollisionVector.Normalize();
                Vector2 CurrentBallDirection = TheBall.CurrentSpeed;
                CurrentBallDirection.Normalize();
                float CurrentBallAbsSpeed = TheBall.CurrentSpeed.Length();

                // Same guard and branch order as for the left paddle: punching, then moving, then
                // retrieving, then resting.
                if (CurrentBallDirection != BallPaddleCollisionVector)
                {
                    TheBall.CurrentSpeed = BallPaddleCollisionVector;

                    //the paddle might be punching, moving or casualy retreiving at the moment the ball hits it
                    if (RightMonkey.IsPunching)
                    {
                        if (CurrentBallAbsSpeed < RightPlayer.PunchScalarSpeed)
                        {
                            CurrentBallAbsSpeed = ImpactPush * RightPlayer.PunchScalarSpeed;
                            TheBall.IsMoving = true;
                            float FlashAngle = GetRealAngle(BallPaddleCollisionVector.X, -BallPaddleCollisionVector.Y);
                            ShockWaves.AddShockWave(RightMonkey.CurrentPaddleCenter + (RightMonkey.PaddleRadius * BallPaddleCollisionVector));
                            DirectedFlashes.AddDirectedFlash(RightMonkey.CurrentPaddleCenter + (RightMonkey.PaddleRadius * BallPaddleCollisionVector), FlashAngle);
                            StartDirectedParticleExplosion(RightMonkey.CurrentPaddleCenter + (RightMonkey.PaddleRadius * BallPaddleCollisionVector), false);
                        }
                        RightMonkey.Vibrate(1.0f);
                        soundBank.PlayCue("PaddleBallSound");
                        TheBall.CurrentSpeed *= CurrentBallAbsSpeed;
                    }
                    else if (RightMonkey.IsMoving)
                    {
                        float RadialSpeed = RightMonkey.CurrentRadiusReach * Math.Abs(RightMonkey.CurrentAbsAngleSpeed);

                        if (CurrentBallAbsSpeed < RadialSpeed)
                        {
                            CurrentBallAbsSpeed = MovementPush * RadialSpeed;
                            TheBall.IsMoving = true;
                            if (CurrentBallAbsSpeed > ShockWaveSpeed)
                            {
                                ShockWaves.AddShockWave(RightMonkey.CurrentPaddleCenter + (RightMonkey.PaddleRadius * BallPaddleCollisionVector));
                                RightMonkey.Vibrate(0.4f);
                            }
                        }
                        soundBank.PlayCue("BallWallSound");
                        TheBall.CurrentSpeed *= CurrentBallAbsSpeed;
                    }
                    else if (RightMonkey.IsRetreiving)
                    {
                        if (CurrentBallAbsSpeed < RightPlayer.RetrieveScalarSpeed)
                        {
                            CurrentBallAbsSpeed = RightPlayer.RetrieveScalarSpeed;
                            TheBall.IsMoving = true;
                            ShockWaves.AddShockWave(RightMonkey.CurrentPaddleCenter + (RightMonkey.PaddleRadius * BallPaddleCollisionVector));
                        }
                        soundBank.PlayCue("BallWallSound");
                        TheBall.CurrentSpeed *= CurrentBallAbsSpeed;
                    }
                    else
                    {
                        if (CurrentBallAbsSpeed > ShockWaveSpeed)
                        {
                            soundBank.PlayCue("BallWallSound");
                            ShockWaves.AddShockWave(RightMonkey.CurrentPaddleCenter + (RightMonkey.PaddleRadius * BallPaddleCollisionVector));
                            RightMonkey.Vibrate(0.4f);
                        }
                        TheBall.CurrentSpeed *= CurrentBallAbsSpeed;
                    }
                } 
            }
        }

        /// <summary>
        /// Has an empty body, so calling it changes nothing.
        /// </summary>
        public void ParticleVSWallCollision()
        {
        }
        #endregion
    }
}
