/*
 * Runs an XNA two-player table game whose textures, audio, menu controller, two players, ball and
 * five effect frameworks are all built in LoadContent and linked through one shared Reality object
 * that each of them holds and that holds each of them. Each frame, Update reads menu input, then
 * either input or computer logic for each player, advances the menu controller and, while GameMode
 * is set, moves players, ball and effects before running the ball's wall and paddle collisions.
 * Draw always lays down the background, then the current menu screen while MenuMode is set,
 * otherwise, while GameMode is set, the table, effects, players, ball and score line. Initialize
 * must run before LoadContent because the object constructors take the screen size and safe zone
 * it computes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MonkeyAirBoard_Particles
{
    /// This is the main type for your game
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Shared hub: LoadContent hands every game object this same instance and stores each
        /// object back in it; Draw reads the scores and background rectangle from it, and Update
        /// calls the collision checks on it.
        /// </summary>
        private Reality CurrentReality;
        /// <summary>
        /// Viewport size in pixels, read only after the back-buffer change is applied; passed to
        /// the controller, players, ball and Reality constructors.
        /// </summary>
        private Vector2 ScreenDimensions;
        /// <summary>
        /// Title-safe part of the viewport; the table, every menu screen and all text anchors are
        /// laid out inside it.
        /// </summary>
        private Rectangle ScreenSafeZone;
        /// <summary>
        /// Owns the back-buffer settings changed in Initialize.
        /// </summary>
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private AudioEngine audioEngine;
        private WaveBank waveBank;
        private SoundBank soundBank;
        /// <summary>
        /// Font for the score line, the timer and the end-of-game results.
        /// </summary>
        private SpriteFont Font1;
        // BackGround && Table :
        private Texture2D BackgroundSprite;
        private Texture2D GameTableSprite;
        private Texture2D ArmTopSprite;
        private Texture2D ArmBottomSprite;
        private Texture2D PaddleSprite;
        private Texture2D BallSprite;
        // Smoke , Flash and ShockWave :
        private Texture2D FlashSprite;
        private Texture2D ShockWaveSprite;
        private Texture2D Smoke1Sprite;
        private Texture2D Smoke2Sprite;
        // Particles :
        private Texture2D NonDirectedParticleSprite;
        private Texture2D DirectedParticleSprite;
        // Menus :
        private Texture2D MenuArrowSprite;
        private Texture2D LockSprite;
        private Texture2D LogoMenuSprite;
        private Texture2D MainMenuSprite;
        private Texture2D ChoosePlayerMenuSprite;
        private Texture2D ControlsMenuSprite;
        private Texture2D PauseMenuSprite;
        private Texture2D CreditsMenuSprite;
        private Texture2D EndGameMenuSprite;
        private Texture2D NoControlSprite;
        // Sounds :
        private Cue Track1;
        // Game Mannagment :
        private GameMannager GameControl;
        private RightPlayer RightMonkey;
        private LeftPlayer LeftMonkey;
        private BouncingBall TheBall;
        // Smoke , Flash and ShockWave Management :
        private SmokeFramework Smokes;
        /// <summary>
        /// Each effect framework keeps a slot list that may hold nulls plus an active count, and
        /// Draw uses that count to bound its scan of the list.
        /// </summary>
        private DirectedFlashFramework DirectedFlashes;
        private ShockWaveFramework ShockWaves;
        // Particle Managment :
        private NonDirectedParticleFramework NonDirectedParticles;
        private DirectedParticleFramework DirectedParticles;
        // Misc :
        private int ObjectCounter;
        /// <summary>
        /// ObjectCounter walks slot indices and ObjectsCounted counts the non-null slots seen;
        /// every draw loop in Draw resets and reuses this pair.
        /// </summary>
        private int ObjectsCounted;
        /// <summary>
        /// Hold the list entry currently being drawn, so Draw can read its sprite type or plasma
        /// flag.
        /// </summary>
        private ShockWave CurrentShockWave;
        private Smoke CurrentSmoke;
        private DirectedFlash CurrentDirectedFlash;
        private DirectedParticle CurrentDirectedParticle;
        private NonDirectedParticle CurrentNonDirectedParticle;
        /// <summary>
        /// Text anchors computed once in Initialize from the safe zone.
        /// </summary>
        private Vector2 RightMonkeyScorePosition;
        private Vector2 LeftMonkeyScorePosition;
        private Vector2 TimePosition;
        private Vector2 End1Position;
        private Vector2 End2Position;
        private Vector2 End3Position;
        // The guide :
        // http://msdn.microsoft.com/en-gb/library/microsoft.xna.framework.gamerservices.signedinguide.aspx
        private Microsoft.Xna.Framework.GamerServices.GamerServicesComponent GamerServices;
        // The drawing tips :
        const float Flash1DiameterPercentage = 1.0f / 4.0f;     // 25% of the game screen height
        // Texts :
        const float RightScorePercentageX = 3.0f / 5.0f;  // 60% from the left in X : left minus down 
        const float LeftScorePercentageX = 1.0f / 10.0f ;   // 10% from the left in X : right minus down
        const float TimePercentageX = 0.45f;       // 45% from the left in X : middle up
        /// CONSTRUCTOR :
        public Game1()
        {
            // Created in the constructor so the graphics device exists by the time Initialize
            // reads the viewport.
            graphics = new GraphicsDeviceManager(this);
            // Asset names passed to Content.Load, such as Sprites\Table, resolve under this
            // folder.
            Content.RootDirectory = "Content";
        }
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        protected override void Initialize()
        {
            // Objects Initialization
            this.ScreenDimensions = new Vector2();
            this.ScreenSafeZone = new Rectangle();
            // Screen Definition
            graphics.IsFullScreen = true;
            // Requests a 960 by 720 full-screen back buffer; ApplyChanges runs before the viewport
            // is read, so the sizes below reflect the applied mode.
            graphics.PreferredBackBufferWidth = 960;
            graphics.PreferredBackBufferHeight = 720;
            graphics.ApplyChanges();
            ScreenDimensions.X = graphics.GraphicsDevice.Viewport.Width;
            ScreenDimensions.Y = graphics.GraphicsDevice.Viewport.Height;
            // TitleSafeArea can be smaller than the viewport, so every position below is an offset
            // from it rather than from the screen edge.
            ScreenSafeZone = this.graphics.GraphicsDevice.Viewport.TitleSafeArea;
            // Worked example: with a safe zone at X 0, Y 0 and width 960, the right score starts
            // at X 576, the left score at 96 and the timer at 432, all on the row at Y 50.
            this.RightMonkeyScorePosition = new Vector2(ScreenSafeZone.X + ScreenSafeZone.Width*RightScorePercentageX, ScreenSafeZone.Y + 50);
            this.LeftMonkeyScorePosition = new Vector2(ScreenSafeZone.X + ScreenSafeZone.Width * LeftScorePercentageX, ScreenSafeZone.Y + 50);
            this.TimePosition = new Vector2(ScreenSafeZone.X + ScreenSafeZone.Width * TimePercentageX, ScreenSafeZone.Y + 50);
            // The three end-of-game lines share the left score's X and sit 50, 100 and 150 pixels
            // below the safe-zone top, one each for the left score, the right score and the
            // result.
            this.End1Position = new Vector2(LeftMonkeyScorePosition.X, ScreenSafeZone.Y + 50);
            this.End2Position = new Vector2(LeftMonkeyScorePosition.X, ScreenSafeZone.Y + 100);
            this.End3Position = new Vector2(LeftMonkeyScorePosition.X, ScreenSafeZone.Y + 150);
            // The guide :
            // http://msdn.microsoft.com/en-gb/library/microsoft.xna.framework.gamerservices.signedinguide.aspx
            this.GamerServices = new GamerServicesComponent(this); 
            // Added before base.Initialize so the component is initialized with the others;
            // base.Initialize then calls LoadContent, which relies on the screen fields set above.
            this.Components.Add(this.GamerServices);
            base.Initialize();
        }
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Audio Initialization           
            this.audioEngine = new AudioEngine("Content\\Audio\\GameAudio.xgs");
            // The wave and sound banks are bound to the engine created just above, so it must
            // exist first; the sound bank is later handed to Reality.
            this.waveBank = new WaveBank(audioEngine, "Content\\Audio\\Wave Bank.xwb");
            this.soundBank = new SoundBank(audioEngine, "Content\\Audio\\Sound Bank.xsb");
            // The sprite batch made above is released before it is replaced.
            spriteBatch.Dispose();
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            this.Font1 = Content.Load<SpriteFont>("Fonts\\SpriteFont1");
            // Graphics Initialization
            BackgroundSprite = Content.Load<Texture2D>("Sprites\\GamePlayBackground");
            GameTableSprite = Content.Load<Texture2D>("Sprites\\Table");
            ArmTopSprite = Content.Load<Texture2D>("Sprites\\ArmTop");
            ArmBottomSprite = Content.Load<Texture2D>("Sprites\\ArmBottom");
            PaddleSprite = Content.Load<Texture2D>("Sprites\\Paddle");
            BallSprite = Content.Load<Texture2D>("Sprites\\Ball");
            FlashSprite = Content.Load<Texture2D>("Sprites\\Flash2");
            ShockWaveSprite = Content.Load<Texture2D>("Sprites\\shockwave1");
            Smoke1Sprite = Content.Load<Texture2D>("Sprites\\Smoke1");
            Smoke2Sprite = Content.Load<Texture2D>("Sprites\\Smoke2");
            NonDirectedParticleSprite = Content.Load<Texture2D>("Sprites\\NonDirectedParticle3");
            DirectedParticleSprite = Content.Load<Texture2D>("Sprites\\DirectedParticle4");
            // Menus :
            MenuArrowSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\Arrow");
            LockSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\Lock");
            LogoMenuSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\MenuLogo");
            MainMenuSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\MenuPrincipal");
            ChoosePlayerMenuSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\MenuChoosePlayer");
            PauseMenuSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\PauseMenu");
            ControlsMenuSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\MenuControls");
            CreditsMenuSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\Credits");
            EndGameMenuSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\MenuEndGame");
            NoControlSprite = Content.Load<Texture2D>(@"Sprites\GameMenu\NoControl");
            // The ambient cue starts once, during loading, and is not restarted when the game
            // moves between menus and play; audioEngine.Update in Update services it each frame.
            Track1 = soundBank.GetCue("AmbientTrack");
            Track1.Play();
            // The Studio :
            GameControl = new GameMannager(ScreenDimensions, ScreenSafeZone); 
            // The Players :
            LeftMonkey = new LeftPlayer(ScreenDimensions, ScreenSafeZone, new Point(ArmTopSprite.Width, ArmTopSprite.Height), new Point(ArmBottomSprite.Width, ArmBottomSprite.Height));
            // Both players take the top and bottom arm texture sizes, so those textures must
            // already be loaded at this point.
            RightMonkey = new RightPlayer(ScreenDimensions, ScreenSafeZone, new Point(ArmTopSprite.Width, ArmTopSprite.Height), new Point(ArmBottomSprite.Width, ArmBottomSprite.Height));
            // The Ball (to be played with)
            TheBall = new BouncingBall(ScreenDimensions, ScreenSafeZone);
            // Smokes , Flashes and ShockWaves
            ShockWaves = new ShockWaveFramework(new Point(ShockWaveSprite.Width, ShockWaveSprite.Height));
            // Every framework that needs sprite sizes gets them here from the loaded textures; the
            // non-directed particle framework is the only one built without any.
            Smokes = new SmokeFramework(new Point(Smoke1Sprite.Width, Smoke1Sprite.Height), new Point(Smoke2Sprite.Width, Smoke2Sprite.Height));
            // The flash diameter is a quarter of the safe-zone height; a safe zone 720 pixels high
            // gives 180.
            DirectedFlashes = new DirectedFlashFramework(new Point(FlashSprite.Width, FlashSprite.Height), Flash1DiameterPercentage * ScreenSafeZone.Height);
            NonDirectedParticles = new NonDirectedParticleFramework();
            DirectedParticles = new DirectedParticleFramework(new Point(DirectedParticleSprite.Width, DirectedParticleSprite.Height));
            // The Reality :
            this.CurrentReality = new Reality(ScreenDimensions, ScreenSafeZone);
            CurrentReality.soundBank = soundBank;
            // Data to the Techniciens :
            GameControl.CurrentReality = CurrentReality;
            // Every object gets the same Reality before the first Update, and Reality gets every
            // object back below, forming the two-way links that Update and Draw use.
            LeftMonkey.CurrentReality = CurrentReality;
            RightMonkey.CurrentReality = CurrentReality;
            TheBall.CurrentReality = CurrentReality;
            // Flash , Smoke and ShockWave Data
            ShockWaves.CurrentReality = CurrentReality;
            Smokes.CurrentReality = CurrentReality;
            DirectedFlashes.CurrentReality = CurrentReality;
            // Particle Framework
            NonDirectedParticles.CurrentReality = CurrentReality;
            DirectedParticles.CurrentReality = CurrentReality;
            // Players Data :
            CurrentReality.GameController = GameControl;
            CurrentReality.LeftMonkey = LeftMonkey;
            CurrentReality.RightMonkey = RightMonkey;
            // Interactable object
            CurrentReality.TheBall = TheBall;
            // Details Like the ShockWaves
            CurrentReality.ShockWaves = ShockWaves;
            CurrentReality.Smokes = Smokes;
            CurrentReality.DirectedFlashes = DirectedFlashes;
            CurrentReality.NonDirectedParticles = NonDirectedParticles;
            // All of Reality's links are set before GameControl.Initialize runs, so that call
            // finds them filled in.
            CurrentReality.DirectedParticles = DirectedParticles;
            // Loading Complete , Initialize :
            GameControl.Initialize();
            // The guide :
            // http://msdn.microsoft.com/en-gb/library/microsoft.xna.framework.gamerservices.signedinguide.aspx
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = false;
        }
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        protected override void UnloadContent()
        {
        }
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Re-read every frame so the controller follows the current trial state; Draw uses it
            // to show the lock on the Start Game option.
            GameControl.TrialVersion = Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
            GameControl.ManageInputGamePad();
            // Both input paths share ButtonDown, and each clears it while its own buttons are up,
            // so the keyboard drives the menus only while no pad holds them.
            if (GameControl.HasPlayerIndex == false)
            {
                GameControl.ManageInputKeyboard();
            }
            if (GameControl.EndGame == true)
            {
                // Exit only requests shutdown; the rest of this Update still runs for the current
                // frame.
                Exit();
            }
            if (GameControl.GameMode)
            {
                // Computer Movement : Either in Autopilot (Computer) or Manipulator (Human)
                if (LeftMonkey.UserControlled == true)
                {
                    // A human-controlled player takes pad input first; the keyboard is read only
                    // when HaveGamePad is false after that call, so the keyboard is used only for
                    // a player without a pad.
                    LeftMonkey.ManageInputGamePad();
                    if (LeftMonkey.HaveGamePad == false)
                    {
                        LeftMonkey.ManageInputKeyboard();
                    }
                }
                else
                {
                    // A player not under user control is moved by the computer logic each frame
                    // instead of by input.
                    LeftMonkey.UpdateArtificialIntelligence();
                }
                if (RightMonkey.UserControlled == true)
                {
                    RightMonkey.ManageInputGamePad();
                    if (RightMonkey.HaveGamePad == false)
                    {
                        RightMonkey.ManageInputKeyboard();
                    }
                }
                else
                {
                    RightMonkey.UpdateArtificialIntelligence();
                }
            }
            // Needed for the Sounds
            audioEngine.Update();
            // Runs every frame, in menus too; GameMode is read again after this call, so the
            // object updates below follow the value the controller leaves.
            GameControl.Update();
            if (GameControl.GameMode)
            {
                // Update the Players in Game
                LeftMonkey.Update();
                // Players move before the ball and effects, and all of them update before the
                // collision checks, so the checks see this frame's state.
                RightMonkey.Update();
                // Update the Ball
                TheBall.Update();
                // Update the particals (Shockwaves, Smokes, Flashes etc)
                Smokes.Update();
                ShockWaves.Update();
                DirectedFlashes.Update();
                NonDirectedParticles.Update();
                DirectedParticles.Update();
                // Management of Collisions :
                if (TheBall.IsInTheTable == true)
                {
                    // The wall test runs first; the paddle test re-checks IsInTheTable instead of
                    // sharing one check, so it sees the value as it stands after the wall test.
                    CurrentReality.BallVSWallCollision();
                }
                if (TheBall.IsInTheTable == true)
                {
                    CurrentReality.BallVSPaddleCollision();
                }
            }
            // Updates the registered components, including the gamer services component added in
            // Initialize.
            base.Update(gameTime);
        }
        /// This is called when the game should draw itself.
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Begin with no arguments draws sprites in call order, so each later Draw call appears
            // on top of earlier ones; the layer depth 0 passed below does not change that order.
            spriteBatch.Begin();
            // SpriteBatch :
            // Goodies :
            spriteBatch.Draw(BackgroundSprite, CurrentReality.BackgroundDrawingRectangle, Color.White);
            // Game Menu :
            if (GameControl.MenuMode == true)
            {
                // CurrentMenu is an int compared against MenuStates values; a value with no
                // matching case leaves only the background on screen.
                switch (GameControl.CurrentMenu)
                {
                    case (int)GameMannager.MenuStates.GamePlayIntro:
                        // The intro screen is the only menu state drawn without checking
                        // HasPlayerIndex.
                        spriteBatch.Draw(LogoMenuSprite, GameControl.ScreenSafeZone, Color.White);
                        break;
                    case (int)GameMannager.MenuStates.Main:
                        // Without a pad holding the menus, each menu state below shows the
                        // NoControl screen in place of its own.
                        if (GameControl.HasPlayerIndex == true)
                        {
                            spriteBatch.Draw(MainMenuSprite, GameControl.ScreenSafeZone, Color.White);
                            if (GameControl.TrialVersion == true)
                            {
                                // In trial mode the lock replaces the arrow only while it points
                                // at Start Game; every other option keeps the normal arrow.
                                if (GameControl.ArrowPointingOption == (int)GameMannager.MainMenuOptions.StartGame)
                                {
                                    spriteBatch.Draw(LockSprite, GameControl.DrawingArrowRectangle, Color.White);
                                }
                                else
                                {
                                    spriteBatch.Draw(MenuArrowSprite, GameControl.DrawingArrowRectangle, Color.White);
                                }
                            }
                            else
                            {
                                spriteBatch.Draw(MenuArrowSprite, GameControl.DrawingArrowRectangle, Color.White);
                            }
                        }
                        else
                        {
                            spriteBatch.Draw(NoControlSprite, GameControl.ScreenSafeZone, Color.White);
                        }
                        break;
                    case (int)GameMannager.MenuStates.Credits:
                        if (GameControl.HasPlayerIndex == true)
                        {
                            spriteBatch.Draw(CreditsMenuSprite, GameControl.ScreenSafeZone, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(NoControlSprite, GameControl.ScreenSafeZone, Color.White);
                        }
                        break;
                    case (int)GameMannager.MenuStates.ChoosePlayer:
                        if (GameControl.HasPlayerIndex == true)
                        {
                            spriteBatch.Draw(ChoosePlayerMenuSprite, GameControl.ScreenSafeZone, Color.White);
                            // Menus with selectable options draw the arrow over the screen image;
                            // Credits and Controls draw none.
                            spriteBatch.Draw(MenuArrowSprite, GameControl.DrawingArrowRectangle, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(NoControlSprite, GameControl.ScreenSafeZone, Color.White);
                        }
                        break;
                    case (int)GameMannager.MenuStates.Controls:
                        if (GameControl.HasPlayerIndex == true)
                        {
                            spriteBatch.Draw(ControlsMenuSprite, GameControl.ScreenSafeZone, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(NoControlSprite, GameControl.ScreenSafeZone, Color.White);
                        }
                        break;
                    case (int)GameMannager.MenuStates.Pause:
                        if (GameControl.HasPlayerIndex == true)
                        {
                            spriteBatch.Draw(PauseMenuSprite, GameControl.ScreenSafeZone, Color.White);
                            spriteBatch.Draw(MenuArrowSprite, GameControl.DrawingArrowRectangle, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(NoControlSprite, GameControl.ScreenSafeZone, Color.White);
                        }
                        break;
                    case (int)GameMannager.MenuStates.EndGame:
                        if (GameControl.HasPlayerIndex == true)
                        {
                            spriteBatch.Draw(EndGameMenuSprite, GameControl.ScreenSafeZone, Color.White);
                            // Worked example: scores 5 and 3 print both scores then LEFT MONKEY
                            // WINS, scores 3 and 5 print RIGHT MONKEY WINS, and equal scores fall
                            // through to the last branch and print TIE.
                            if (CurrentReality.LeftPlayerScore > CurrentReality.RightPlayerScore)
                            {
                                spriteBatch.DrawString(Font1, "LEFT MONKEY: " + CurrentReality.LeftPlayerScore, this.End1Position, Color.Yellow);
                                spriteBatch.DrawString(Font1, "RIGHT MONKEY: " + CurrentReality.RightPlayerScore, this.End2Position,  Color.Yellow);
                                spriteBatch.DrawString(Font1, "LEFT MONKEY WINS !", this.End3Position, Color.Yellow);
                            }
                            else
                            {
                                if (CurrentReality.RightPlayerScore > CurrentReality.LeftPlayerScore)
                                {
                                    spriteBatch.DrawString(Font1, "LEFT MONKEY: " + CurrentReality.LeftPlayerScore, this.End1Position, Color.Yellow);
                                    spriteBatch.DrawString(Font1, "RIGHT MONKEY: " + CurrentReality.RightPlayerScore, this.End2Position, Color.Yellow);
                                    spriteBatch.DrawString(Font1, "RIGHT MONKEY WINS !", this.End3Position, Color.Yellow);
                                }
                                else
                                {
                                    spriteBatch.DrawString(Font1, "LEFT MONKEY: " + CurrentReality.LeftPlayerScore, this.End1Position, Color.Yellow);
                                    spriteBatch.DrawString(Font1, "RIGHT MONKEY: " + CurrentReality.RightPlayerScore, this.End2Position, Color.Yellow);
                                    spriteBatch.DrawString(Font1, "TIE !", this.End3Position, Color.Yellow);
                                }
                            }
                        }
                        else
                        {
                            spriteBatch.Draw(NoControlSprite, GameControl.ScreenSafeZone, Color.White);
                        }
                        break;
                }
            }
            else
            {
                // Reached only while MenuMode is false; if GameMode is false as well, only the
                // background is drawn this frame.
                if (GameControl.GameMode)
                {
                    // Dessining of the table :
                    spriteBatch.Draw(GameTableSprite, ScreenSafeZone, Color.White);
                    // Dessining SmokeS
                    for (ObjectCounter = 0, ObjectsCounted = 0; ObjectsCounted != Smokes.ActiveSmokes; ObjectCounter++)
                    {
                        // The scan starts at slot 0, skips null slots and stops once it has seen
                        // ActiveSmokes non-null entries, so ActiveSmokes must equal the number of
                        // non-null entries in SmokeList; with zero active the body never runs.
                        // Smokes are drawn first so they lie under the ball and players.
                        CurrentSmoke = Smokes.SmokeList[ObjectCounter];
                        if (CurrentSmoke != null)
                        {
                            // Fills the framework's Drawing fields for this index; they are read
                            // right after, before the next index overwrites them.
                            Smokes.GetDrawingProperties(ObjectCounter);
                            // The Sprites
                            switch (CurrentSmoke.SpriteType)
                            {
                                // SpriteType chooses between the two smoke textures; a type with
                                // no case draws nothing but is still counted toward ActiveSmokes.
                                case (int)Smoke.SpriteTypes.Type1:
                                    spriteBatch.Draw(this.Smoke1Sprite, Smokes.DrawingDestinationRectangle, Smokes.DrawingSourceRectangle, Smokes.DrawingColor,
                                        Smokes.DrawingRotation, Smokes.DrawingOrigin, SpriteEffects.None, 0);  // Depth : 0 to 1 Normal
                                    break;
                                case (int)Smoke.SpriteTypes.Type2:
                                    spriteBatch.Draw(this.Smoke2Sprite, Smokes.DrawingDestinationRectangle, Smokes.DrawingSourceRectangle, Smokes.DrawingColor,
                                        Smokes.DrawingRotation, Smokes.DrawingOrigin, SpriteEffects.None, 0);  // Depth : 0 to 1 Normal
                                    break;
                            }
                            ObjectsCounted++;
                        }
                    }
                    // Draw the Ball , if it needs to be drawed...
                    if (TheBall.IsInTheTable == true)
                    {
                        // The ball is skipped while it is outside the table, the same flag that
                        // gates the collision checks in Update.
                        spriteBatch.Draw(this.BallSprite, TheBall.DrawingRectangle, Color.White);
                    }
                    // Draw the RightPlayer
                    spriteBatch.Draw(this.PaddleSprite, RightMonkey.DrawingPaddleRectangle, Color.White);
                    // Each player's paddle is drawn, then the lower arm, then the upper arm, so
                    // the upper arm overlaps the others; both arm pieces rotate about the origins
                    // the player supplies.
                    spriteBatch.Draw(this.ArmBottomSprite, RightMonkey.DrawingLowerArmDestinationRectangle, RightMonkey.DrawingLowerArmSourceRectangle, Color.White,
                        RightMonkey.DrawingLowerArmRotation, RightMonkey.DrawingLowerArmOrigin, SpriteEffects.None, 0);
                    spriteBatch.Draw(this.ArmTopSprite, RightMonkey.DrawingUpperArmDestinationRectangle, RightMonkey.DrawingUpperArmSourceRectangle, Color.White,
                        RightMonkey.DrawingUpperArmRotation, RightMonkey.DrawingUpperArmOrigin, SpriteEffects.None, 0);
                    // Draw the LeftPlayer
                    spriteBatch.Draw(this.PaddleSprite, LeftMonkey.DrawingPaddleRectangle, Color.White);
                    spriteBatch.Draw(this.ArmBottomSprite, LeftMonkey.DrawingLowerArmDestinationRectangle, LeftMonkey.DrawingLowerArmSourceRectangle, Color.White,
                        LeftMonkey.DrawingLowerArmRotation, LeftMonkey.DrawingLowerArmOrigin, SpriteEffects.None, 0);
                    spriteBatch.Draw(this.ArmTopSprite, LeftMonkey.DrawingUpperArmDestinationRectangle, LeftMonkey.DrawingUpperArmSourceRectangle, Color.White,
                        LeftMonkey.DrawingUpperArmRotation, LeftMonkey.DrawingUpperArmOrigin, SpriteEffects.None, 0);
                    // Dessining NonDirected Particles
                    for (ObjectCounter = 0, ObjectsCounted = 0; ObjectsCounted != NonDirectedParticles.ActiveNonDirectedParticles; ObjectCounter++)
                    {
                        // Same bounded scan as the smoke loop, limited by
                        // ActiveNonDirectedParticles; plasma particles are tinted LawnGreen and
                        // the rest are drawn untinted with a plain rectangle.
                        CurrentNonDirectedParticle = NonDirectedParticles.NonDirectedParticleList[ObjectCounter];
                        if (CurrentNonDirectedParticle != null)
                        {
                            NonDirectedParticles.GetDrawingProperties(ObjectCounter);
                            if (CurrentNonDirectedParticle.IsPlasmaParticle == true)
                            {
                                spriteBatch.Draw(this.NonDirectedParticleSprite, NonDirectedParticles.DrawingDestinationRectangle, Color.LawnGreen);
                            }
                            else
                            {
                                spriteBatch.Draw(this.NonDirectedParticleSprite, NonDirectedParticles.DrawingDestinationRectangle, Color.White);
                            }
                            ObjectsCounted++;
                        }
                    }
                    // Dessining Direceted Particles
                    for (ObjectCounter = 0, ObjectsCounted = 0; ObjectsCounted != DirectedParticles.ActiveDirectedParticles; ObjectCounter++)
                    {
                        // Same bounded scan, limited by ActiveDirectedParticles; unlike the
                        // non-directed ones, these are drawn with a source rectangle, rotation and
                        // origin.
                        CurrentDirectedParticle = DirectedParticles.DirectedParticleList[ObjectCounter];
                        if (CurrentDirectedParticle != null)
                        {
                            DirectedParticles.GetDrawingProperties(ObjectCounter);
                            if (CurrentDirectedParticle.IsPlasmaParticle == true)
                            {
                                spriteBatch.Draw(this.DirectedParticleSprite, DirectedParticles.DrawingDestinationRectangle, DirectedParticles.DrawingSourceRectangle, Color.LawnGreen,
                                            DirectedParticles.DrawingRotation, DirectedParticles.DrawingOrigin, SpriteEffects.None, 0);
                            }
                            else
                            {
                                spriteBatch.Draw(this.DirectedParticleSprite, DirectedParticles.DrawingDestinationRectangle, DirectedParticles.DrawingSourceRectangle, Color.White,
                                            DirectedParticles.DrawingRotation, DirectedParticles.DrawingOrigin, SpriteEffects.None, 0);
                            }
                            ObjectsCounted++;
                        }
                    }
                    // Dessining Of Shock Waves
                    for (ObjectCounter = 0, ObjectsCounted = 0; ObjectsCounted != ShockWaves.ActiveShockWaves; ObjectCounter++)
                    {
                        // Shock waves follow the particles and flashes come last, so flashes
                        // appear above every effect and only the score text covers them.
                        CurrentShockWave = ShockWaves.ShockWaveList[ObjectCounter];
                        if (CurrentShockWave != null)
                        {
                            ShockWaves.GetDrawingProperties(ObjectCounter);
                            // The Sprite
                            switch (CurrentShockWave.SpriteType)
                            {
                                // Only one shock wave sprite type is handled; an entry of another
                                // type is counted but not drawn.
                                case (int)ShockWave.SpriteTypes.Type1:
                                    spriteBatch.Draw(this.ShockWaveSprite, ShockWaves.DrawingDestinationRectangle, ShockWaves.DrawingColor);
                                    break;
                            }
                            ObjectsCounted++;
                        }
                    }
                    // Dessining Of Flashes
                    for (ObjectCounter = 0, ObjectsCounted = 0; ObjectsCounted != DirectedFlashes.ActiveDirectedFlashes; ObjectCounter++)
                    {
                        // Same bounded scan, limited by ActiveDirectedFlashes; the source
                        // rectangle, rotation and origin come from GetDrawingProperties for each
                        // index.
                        CurrentDirectedFlash = DirectedFlashes.DirectedFlashList[ObjectCounter];
                        if (CurrentDirectedFlash != null)
                        {
                            DirectedFlashes.GetDrawingProperties(ObjectCounter);
                            // The Sprite
                            switch (CurrentDirectedFlash.SpriteType)
                            {
                                    // The Ultimate Sprite Selection Process
                                case (int)DirectedFlash.SpriteTypes.Type1:
                                    spriteBatch.Draw(this.FlashSprite, DirectedFlashes.DrawingDestinationRectangle, DirectedFlashes.DrawingSourceRectangle, DirectedFlashes.DrawingColor,
                                        DirectedFlashes.DrawingRotation, DirectedFlashes.DrawingOrigin, SpriteEffects.None, 0);  // Depth : 0 to 1 Normal
                                    break;
                            }
                            ObjectsCounted++;
                        }
                    }
                    // Score Printing
                    spriteBatch.DrawString(Font1, "Left Monkey (" + LeftMonkey.PlayerName + "): " + CurrentReality.LeftPlayerScore, this.LeftMonkeyScorePosition, Color.White);
                    // The score line and timer are drawn last, so text stays above every effect
                    // and player.
                    spriteBatch.DrawString(Font1, "Right Monkey (" + RightMonkey.PlayerName + "): " + CurrentReality.RightPlayerScore, this.RightMonkeyScorePosition, Color.White);
                    // Remaining time is the controller's total GameTime minus the elapsed
                    // GameTimer.
                    int RemainingTime = GameMannager.GameTime - GameControl.GameTimer;
                    // The value is split at 100 into two parts; 1234 prints as [12:34].
                    spriteBatch.DrawString(Font1, "[" + ((RemainingTime)/ 100 ) + ":" + (RemainingTime%100)  + "]", this.TimePosition, Color.Blue);
                }
            }
            // End flushes the batch; every sprite of this frame is drawn between Begin and End.
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
