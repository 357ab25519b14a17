/*
 * Runs the menu and match state machine for a two-sided game: it reads one gamepad or the
 * keyboard, moves between numbered menu screens, and starts, pauses and ends matches on a shared
 * CurrentReality object. The constructor stores the screen safe zone, and Initialize turns the
 * fractional layout constants into pixel offsets and puts the machine on the logo screen. After
 * that, the input methods and Update do the work on each call. The input methods change
 * CurrentMenu, ArrowPointingOption and the mode flags, while Update advances the logo and match
 * timers and places DrawingArrowRectangle beside the highlighted option. Two latches, ButtonDown
 * and ArrowMoving, are shared by both input paths so that a held button or stick acts only once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
namespace MonkeyAirBoard_Particles
{
    class GameMannager
    {
        /// <summary>
        /// Counted in Update calls, not in seconds: GameTimer goes up by one per Update call in
        /// game mode, and the match ends on the call where it equals this value.
        /// </summary>
        public const int GameTime = 5000; //1min & 20secs
        /// <summary>
        /// Fraction of the safe zone used for both arrow sides, applied separately to width and
        /// height. With a 1000x800 safe zone, Initialize gives an arrow of 100x80 pixels.
        /// </summary>
        public const float ArrowPercentage = 0.1f;
        /// <summary>
        /// Number of Update calls the logo screen (menu 1) stays up before Update moves to the main
        /// menu. MenuTimer counts up to this exact value.
        /// </summary>
        public const int LogoTime = 200;
        /// <summary>
        /// The CurrentMenu values, in the order of the CurrentMenu comment.
        /// </summary>
        public enum MenuStates { GamePlayIntro = 1, Main, Credits, ChoosePlayer, Controls, Pause, EndGame }
        /// <summary>
        /// The main menu option that a trial copy rejects.
        /// </summary>
        public enum MainMenuOptions { StartGame = 2 }

        //In Menu Screen FraC)s para M2
        public Reality CurrentReality;
        /// <summary>
        /// Fractions of the safe zone for the four main-menu options (CurrentMenu 2). The X value
        /// is where the arrow's right edge sits, and each Y value is the vertical centre of one
        /// option. The Y values grow from option 1 to 4, so option 1 is the top one, which is why
        /// "up" input decrements ArrowPointingOption.
        /// </summary>
        public const float M2PointintPositionXPercentage = 0.33009708f;
        public const float M2PointingPosition1YPercentage = 0.34005037f;
        public const float M2PointingPosition2YPercentage = 0.48740554f;
        public const float M2PointingPosition3YPercentage = 0.6221663f;
        public const float M2PointingPosition4YPercentage = 0.74811083f;

        //In Menu Screen FraC)s para M4
        public const float M4PointintPositionXPercentage = 0.3398058f; 
        /// <summary>
        /// Menu 4 has two options, so there are only two Y fractions. Option 1 is above option 2,
        /// matching the smaller fraction.
        /// </summary>
        public const float M4PointingPosition1YPercentage = 0.32367757f;
        public const float M4PointingPosition2YPercentage = 0.5415617f;

        //In Menu Screen FraC)s para M6
        public const float M6PointintPositionXPercentage = 0.30582523f;
        /// <summary>
        /// Menu 6 also has two options. The same order holds: option 1 (continue) above option 2
        /// (main menu).
        /// </summary>
        public const float M6PointingPosition1YPercentage = 0.37783375f;
        public const float M6PointingPosition2YPercentage = 0.58564234f;


        public Vector2 ScreenDimensions;
        /// <summary>
        /// Every menu and arrow position is computed from this rectangle: the fractions scale by
        /// its width and height, and Update then adds its X and Y origin.
        /// </summary>
        public Rectangle ScreenSafeZone;

        /// <summary>
        /// Only meaningful while HasPlayerIndex is true. This class never sets MainPlayerIndex and
        /// never sets HasPlayerIndex to true; it only clears the flag, in Initialize and when the
        /// pad disconnects.
        /// </summary>
        public PlayerIndex MainPlayerIndex;
        public bool HasPlayerIndex;

        /// <summary>
        /// Overwritten on every ManageInputGamePad call that has a player index. Between calls it
        /// holds the last polled pad state.
        /// </summary>
        public GamePadState CurrentGamePadState;
        /// <summary>
        /// Overwritten at the start of every ManageInputKeyboard call.
        /// </summary>
        public KeyboardState CurrentKeyboardState;
        
        /// <summary>
        /// Set to true only by the main menu's Exit option, and cleared only by Initialize. This
        /// class never acts on it; it is left for outside code to read.
        /// </summary>
        public bool EndGame;
        /// <summary>
        /// False from the constructor, and never set to true by this class. Only the gamepad main
        /// menu reads it; the keyboard path ignores it.
        /// </summary>
        public bool TrialVersion;
        /// <summary>
        /// MenuMode and GameMode are always changed together to opposite values by the transitions
        /// here. Update runs the match timer when GameMode is set, and the menu logic only when
        /// GameMode is clear and MenuMode is set.
        /// </summary>
        public bool MenuMode;
        public bool GameMode;
        
        /// <summary>
        /// Counts Update calls on the logo screen. It is reset to zero by Initialize and whenever B
        /// or Escape returns to the logo, so the logo always shows for the full LogoTime.
        /// </summary>
        public int MenuTimer;
        /// <summary>
        /// Reset to zero whenever a match starts. It is not reset on pause, so a paused match keeps
        /// its elapsed time when it resumes.
        /// </summary>
        public int GameTimer;
        
        /// <summary>
        /// Set to 1 or 2 only by the gamepad main menu. Menu 4 reads it to decide whether the side
        /// not chosen is computer-driven (1) or still user-controlled (2). Any other value leaves
        /// menu 4's choice with no effect.
        /// </summary>
        public byte ActivePlayers;
        /// <summary>
        /// Holds a MenuStates value as a raw byte (1 to 7). The switches compare it with number
        /// literals rather than the enum.
        /// </summary>
        public byte CurrentMenu;
        /// <summary>
        /// One-based index of the highlighted option. It ranges over 1 to 4 on menu 2, and 1 to 2
        /// on menus 4 and 6. The up/down handlers wrap it inside those ranges, and Update only
        /// places the arrow for those values.
        /// </summary>
        public byte ArrowPointingOption;
        public Vector2 ArrowPointingPosition;
        
        /// <summary>
        /// Movement latch: after one step it stays true until the stick and D-pad (or the arrow
        /// keys) return to neutral, so holding a direction moves the arrow one option rather than
        /// one option per call.
        /// </summary>
        public bool ArrowMoving;
        /// <summary>
        /// Press latch shared by the gamepad and keyboard paths. An action fires only while it is
        /// false, and it is cleared only after every button or key that screen watches is released.
        /// Without it, a held A would carry through menu 2, then menu 4, then menu 5 on successive
        /// calls and start a match from a single press.
        /// </summary>
        public bool ButtonDown;
        
        /// <summary>
        /// Pixel offsets from the safe zone's top-left corner. They are filled by Initialize and
        /// stay zero until it runs.
        /// </summary>
        public float M2PointingPositionX;
        public float M2PointingPosition1Y;
        public float M2PointingPosition2Y;
        public float M2PointingPosition3Y;
        public float M2PointingPosition4Y;

        public float M4PointingPositionX;
        public float M4PointingPosition1Y;
        public float M4PointingPosition2Y;

        public float M6PointingPositionX;
        public float M6PointingPosition1Y;
        public float M6PointingPosition2Y;
        //Position of the arrow on the menu screens.
        public Rectangle DrawingArrowRectangle;
        /// <summary>
        /// Starts equal to the safe zone, so the menu image is drawn over the whole safe zone.
        /// </summary>
        public Rectangle DrawingMenuRectangle;//A imagem que é mostrada

        /// <summary>
        /// Leaves DrawingArrowRectangle at zero size and CurrentReality unset. CurrentReality must
        /// be assigned before either input method or Update runs, because they read its sound bank,
        /// ball, monkeys and scores. Initialize must also run before any arrow is drawn.
        /// </summary>
        public GameMannager(Vector2 ScreenDimensions, Rectangle ScreenSafeZone)
        {
            this.ScreenDimensions = ScreenDimensions;
            this.ScreenSafeZone = ScreenSafeZone;
            DrawingMenuRectangle = this.ScreenSafeZone;
            DrawingArrowRectangle = new Rectangle();
            ArrowPointingPosition = new Vector2();
            TrialVersion = false;
        }

        /// <summary>
        /// Turns the layout fractions into pixels and resets the machine to the logo screen in menu
        /// mode. It does not touch GameTimer, ButtonDown, ArrowPointingOption or ActivePlayers. If
        /// the safe zone size changes, this must be called again, since the offsets are computed
        /// only here.
        /// </summary>
        public void Initialize()
        {
            
            // The cast truncates. With a 1000x800 safe zone the arrow becomes 100x80. With
            // 1280x720 it becomes 128x72.
            DrawingArrowRectangle.Width = (int)(ArrowPercentage * ScreenSafeZone.Width);
            DrawingArrowRectangle.Height = (int)(ArrowPercentage * ScreenSafeZone.Height);

            // Example with a 1000x800 safe zone: X = 0.33009708*1000 = 330.1, option 1 Y =
            // 0.34005037*800 = 272.04, and option 2 Y = 389.92. These stay floats; Update adds the
            // safe zone origin and truncates.
            M2PointingPositionX = M2PointintPositionXPercentage * ScreenSafeZone.Width;
            M2PointingPosition1Y = M2PointingPosition1YPercentage * ScreenSafeZone.Height;
            M2PointingPosition2Y = M2PointingPosition2YPercentage * ScreenSafeZone.Height;
            M2PointingPosition3Y = M2PointingPosition3YPercentage * ScreenSafeZone.Height;
            M2PointingPosition4Y = M2PointingPosition4YPercentage * ScreenSafeZone.Height;

            M4PointingPositionX = M4PointintPositionXPercentage * ScreenSafeZone.Width; 
            M4PointingPosition1Y = M4PointingPosition1YPercentage * ScreenSafeZone.Height;
            M4PointingPosition2Y = M4PointingPosition2YPercentage * ScreenSafeZone.Height;

            M6PointingPositionX = M6PointintPositionXPercentage * ScreenSafeZone.Width;
            M6PointingPosition1Y = M6PointingPosition1YPercentage * ScreenSafeZone.Height;
            M6PointingPosition2Y = M6PointingPosition2YPercentage * ScreenSafeZone.Height;
            
            // Start state: menu mode on the logo screen with its timer at zero. Update advances
            // from here to the main menu after LogoTime calls.
            EndGame = false;
            GameMode = false;
            MenuMode = true;
            // Clearing the index makes the next ManageInputGamePad call go to
            // CurrentReality.AssignMainPlayer instead of reading any pad.
            HasPlayerIndex = false;
            CurrentMenu = 1;
            MenuTimer = 0;
        }

        #region InputManager

        /// <summary>
        /// Handles one poll of the main player's pad. With no player index it asks CurrentReality
        /// to assign one. If the pad is disconnected it drops the index. In game mode it watches
        /// only for Start (pause). Otherwise it runs the current menu screen. Each screen first
        /// handles up/down with the ArrowMoving latch, then A/B with the ButtonDown latch, so one
        /// call can both move the arrow and confirm the option it just moved to.
        /// </summary>
        public void ManageInputGamePad()
        {
            #region PreCheck
            if (HasPlayerIndex)
            {
                // Only the pad at MainPlayerIndex is read; other pads have no effect on the menus
                // here.
                CurrentGamePadState = GamePad.GetState( MainPlayerIndex );
                // A pad that was assigned but is now unplugged makes the whole state machine skip
                // input until a player is assigned again.
                if (CurrentGamePadState.IsConnected)
                {
                    if (GameMode)
                    {
                        #region GameMode
                        // During play the latch is cleared only when A, B and Start are all up.
                        // Start is included so that the press that resumed the match from the
                        // pause menu does not pause it again on the next call.
                        if (ButtonDown)
                        {
                            if (CurrentGamePadState.IsButtonUp(Buttons.A) &&
                                CurrentGamePadState.IsButtonUp(Buttons.B) &&
                                CurrentGamePadState.IsButtonUp(Buttons.Start))
                            {
                                ButtonDown = false;
                            }
                        }
                        else
                        {
                            // Pausing switches to the pause menu (6) with "continue" highlighted.
                            // GameTimer is left unchanged, and Update stops counting it while
                            // MenuMode is set.
                            if (CurrentGamePadState.IsButtonDown(Buttons.Start))
                            {
                                ButtonDown = true;
                                CurrentReality.soundBank.PlayCue("MenuSelect");
                                GameMode = false;
                                MenuMode = true;
                                CurrentMenu = 6;
                                ArrowMoving = false;
                                ArrowPointingOption = 1;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // Menus 4 and 5 exist only on this path's flow: the gamepad main menu
                        // leads 2 to 4 (side choice) to 5 (confirm) to game mode.
                        switch (CurrentMenu)
                        {
                            case 1:
                                {
                                    //Logo Screen. No need to do anything
                                    break;
                                }
                            // Main menu with four options, wrapping: 1 one player, 2 two players,
                            // 3 about, 4 exit.
                            case 2:
                                {
                                    if (ArrowMoving)
                                    {
                                        // Exactly zero on both sticks' Y axes is required,
                                        // together with both D-pad directions up, before another
                                        // step is allowed. Any leftover stick tilt keeps the latch
                                        // set.
                                        if ((CurrentGamePadState.ThumbSticks.Left.Y == 0) &&
                                           (CurrentGamePadState.ThumbSticks.Right.Y == 0) &&
                                           (CurrentGamePadState.IsButtonUp(Buttons.DPadUp)) &&
                                           (CurrentGamePadState.IsButtonUp(Buttons.DPadDown)))
                                        {
                                            ArrowMoving = false;
                                        }
                                    }
                                    else
                                    {
                                        // Positive thumbstick Y means pushed up. Up is tested
                                        // first, so if up and down are both active in one call,
                                        // only the up step happens.
                                        if ((CurrentGamePadState.ThumbSticks.Left.Y > 0) ||
                                            (CurrentGamePadState.ThumbSticks.Right.Y > 0) ||
                                            (CurrentGamePadState.IsButtonDown(Buttons.DPadUp)))
                                        {
                                            CurrentReality.soundBank.PlayCue("MenuMove");
                                            ArrowMoving = true;
                                            ArrowPointingOption--;
                                            // Wraps from the top option to the bottom one: 1
                                            // decremented gives 0, which becomes 4. Going down, 4
                                            // incremented gives 5, which becomes 1.
                                            if (ArrowPointingOption == 0)
                                            {
                                                ArrowPointingOption = 4;
                                            }
                                        }
                                        else
                                        {
                                            if ((CurrentGamePadState.ThumbSticks.Left.Y < 0) ||
                                                (CurrentGamePadState.ThumbSticks.Right.Y < 0) ||
                                                (CurrentGamePadState.IsButtonDown(Buttons.DPadDown)))
                                            {
                                                CurrentReality.soundBank.PlayCue("MenuMove");
                                                ArrowMoving = true;
                                                ArrowPointingOption++;
                                                if (ArrowPointingOption == 5)
                                                {
                                                    ArrowPointingOption = 1;
                                                }
                                            }
                                        }
                                    }
                                    // Runs after the arrow handling, so A here confirms the option
                                    // as it stands after any step taken in this same call.
                                    if (ButtonDown)
                                    {
                                        if (CurrentGamePadState.IsButtonUp(Buttons.A) &&
                                            CurrentGamePadState.IsButtonUp(Buttons.B))
                                        {
                                            ButtonDown = false;
                                        }
                                    }
                                    else
                                    {
                                        if (CurrentGamePadState.IsButtonDown(Buttons.A))
                                        {
                                            ButtonDown = true;
                                            // In a trial copy, option 2 gets the "move" cue
                                            // instead of "select" as feedback, and its case below
                                            // does nothing, so the screen stays on the main menu.
                                            if (TrialVersion == true)
                                            {
                                                if (ArrowPointingOption == 2)
                                                {
                                                    CurrentReality.soundBank.PlayCue("MenuMove");
                                                }
                                                else
                                                {
                                                    CurrentReality.soundBank.PlayCue("MenuSelect");
                                                }
                                            }
                                            else
                                            {
                                                CurrentReality.soundBank.PlayCue("MenuSelect");
                                            }
                                            switch (ArrowPointingOption)
                                            {
                                                // Records one player and goes to the side-choice
                                                // menu with its first option highlighted. The arrow
                                                // latch is cleared so the next stick push moves at
                                                // once on the new screen.
                                                case 1://1 Player 
                                                    {
                                                        ActivePlayers = 1;
                                                        CurrentMenu = 4;
                                                        ArrowPointingOption = 1;
                                                        ArrowMoving = false;
                                                        break;
                                                    }
                                                case 2://2 Players 
                                                    {
                                                        if (TrialVersion == true)
                                                        {
                                                            //Nothing
                                                        }
                                                        else
                                                        {
                                                            ActivePlayers = 2;
                                                            CurrentMenu = 4;
                                                            ArrowPointingOption = 1;
                                                            ArrowMoving = false;
                                                        }
                                                        break;
                                                    }
                                                // ArrowPointingOption is left at 3 here. The about
                                                // screen's B handler puts it back to 1 on return.
                                                case 3://About
                                                    {
                                                        CurrentMenu = 3;
                                                        break;
                                                    }
                                                // Only raises the flag; the menu and mode stay as
                                                // they are.
                                                case 4://Exit 
                                                    {
                                                        EndGame = true;
                                                        break;
                                                    }
                                            }
                                        }
                                        else
                                        {
                                            // B goes back to the logo screen, and Update will
                                            // return to the main menu after another LogoTime
                                            // calls.
                                            if (CurrentGamePadState.IsButtonDown(Buttons.B))
                                            {
                                                ButtonDown = true;
                                                CurrentReality.soundBank.PlayCue("MenuSelect");
                                                CurrentMenu = 1;
                                                MenuTimer = 0;
                                            }
                                        }
                                    }
                                    break;
                                }
                            // About screen: only B does anything, returning to the main menu with
                            // option 1 highlighted. A still has to be released before the latch
                            // clears.
                            case 3://Menu "sobre" 
                                {
                                    if (ButtonDown)
                                    {
                                        if (CurrentGamePadState.IsButtonUp(Buttons.A) &&
                                            CurrentGamePadState.IsButtonUp(Buttons.B))
                                        {
                                            ButtonDown = false;
                                        }
                                    }
                                    else
                                    {
                                        if (CurrentGamePadState.IsButtonDown(Buttons.B))
                                        {
                                            ButtonDown = true;
                                            CurrentReality.soundBank.PlayCue("MenuSelect");
                                            CurrentMenu = 2;
                                            ArrowPointingOption = 1;
                                            ArrowMoving = false;
                                        }
                                    }
                                    break;
                                }
                            // Side-choice menu with two options: 1 puts the main pad on the left
                            // monkey, 2 on the right. The up/down handling is the same as on the
                            // main menu, wrapping over 1..2 instead of 1..4.
                            case 4://Menu para escolher o lado do jogador 1 se jogar sozinho
                                {
                                    if (ArrowMoving)
                                    {
                                        if ((CurrentGamePadState.ThumbSticks.Left.Y == 0) &&
                                            (CurrentGamePadState.ThumbSticks.Right.Y == 0) &&
                                           (CurrentGamePadState.IsButtonUp(Buttons.DPadUp)) &&
                                           (CurrentGamePadState.IsButtonUp(Buttons.DPadDown)))
                                        {
                                            ArrowMoving = false;
                                        }
                                    }
                                    else
                                    {
                                        if ((CurrentGamePadState.ThumbSticks.Left.Y > 0) ||
                                            (CurrentGamePadState.ThumbSticks.Right.Y > 0) ||
                                            (CurrentGamePadState.IsButtonDown(Buttons.DPadUp)))
                                        {
                                            CurrentReality.soundBank.PlayCue("MenuMove");
                                            ArrowMoving = true;
                                            ArrowPointingOption--;
                                            if (ArrowPointingOption == 0)
                                            {
                                                ArrowPointingOption = 2;
                                            }
                                        }
                                        else
                                        {
                                            if ((CurrentGamePadState.ThumbSticks.Left.Y < 0) ||
                                                (CurrentGamePadState.ThumbSticks.Right.Y < 0) ||
                                                (CurrentGamePadState.IsButtonDown(Buttons.DPadDown)))
                                            {
                                                CurrentReality.soundBank.PlayCue("MenuMove");
                                                ArrowMoving = true;
                                                ArrowPointingOption++;
                                                // Two options, so the downward wrap is 2 to 3, which
                                                // becomes 1, and the upward one is 1 to 0, which
                                                // becomes 2.
                                                if (ArrowPointingOption == 3)
                                                {
                                                    ArrowPointingOption = 1;
                                                }
                                            }
                                        }
                                    }
                                    if (ButtonDown)
                                    {
                                        if (CurrentGamePadState.IsButtonUp(Buttons.A) &&
                                            CurrentGamePadState.IsButtonUp(Buttons.B))
                                        {
                                            ButtonDown = false;
                                        }
                                    }
                                    else
                                    {
                                        if (CurrentGamePadState.IsButtonDown(Buttons.A))
                                        {
                                            ButtonDown = true;
                                            CurrentReality.soundBank.PlayCue("MenuSelect");
                                            switch (ArrowPointingOption)
                                            {
                                                // One player: the chosen side is user-controlled
                                                // through the main pad, and the other side is set to
                                                // not user-controlled with no pad. Either way the
                                                // screen moves to menu 5.
                                                case 1://Left 
                                                    {
                                                        if (ActivePlayers == 1)
                                                        {
                                                            CurrentReality.RightMonkey.UserControlled = false;
                                                            CurrentReality.RightMonkey.HaveGamePad = false;
                                                            CurrentReality.LeftMonkey.UserControlled = true;
                                                            CurrentReality.LeftMonkey.GamePadIndex = MainPlayerIndex;
                                                            CurrentReality.LeftMonkey.HaveGamePad = true;
                                                            CurrentMenu = 5;
                                                        }
                                                        else
                                                        {
                                                            // Two players: both sides are user-controlled, but
                                                            // only the chosen side gets the main pad. The other
                                                            // side is marked as having no pad, and how it is
                                                            // driven is not decided here.
                                                            if (ActivePlayers == 2)
                                                            {
                                                                CurrentReality.RightMonkey.UserControlled = true;
                                                                CurrentReality.RightMonkey.HaveGamePad = false;
                                                                CurrentReality.LeftMonkey.UserControlled = true;
                                                                CurrentReality.LeftMonkey.GamePadIndex = MainPlayerIndex;
                                                                CurrentReality.LeftMonkey.HaveGamePad = true;
                                                                CurrentMenu = 5;
                                                            }
                                                        }
                                                        break;
                                                    }
                                                // Mirror of the left case with the sides swapped.
                                                case 2://Right
                                                    {
                                                        if (ActivePlayers == 1)
                                                        {
                                                            CurrentReality.LeftMonkey.UserControlled = false;
                                                            CurrentReality.LeftMonkey.HaveGamePad = false;
                                                            CurrentReality.RightMonkey.UserControlled = true;
                                                            CurrentReality.RightMonkey.GamePadIndex = MainPlayerIndex;
                                                            CurrentReality.RightMonkey.HaveGamePad = true;
                                                            CurrentMenu = 5;
                                                        }
                                                        else
                                                        {
                                                            if (ActivePlayers == 2)
                                                            {
                                                                CurrentReality.LeftMonkey.UserControlled = true;
                                                                CurrentReality.LeftMonkey.HaveGamePad = false;
                                                                CurrentReality.RightMonkey.UserControlled = true;
                                                                CurrentReality.RightMonkey.GamePadIndex = MainPlayerIndex;
                                                                CurrentReality.RightMonkey.HaveGamePad = true;
                                                                CurrentMenu = 5;
                                                            }
                                                        }
                                                        break;
                                                    }
                                            }
                                        }
                                        else
                                        {
                                            // B returns to the main menu. ActivePlayers keeps its
                                            // value until the next main-menu choice.
                                            if (CurrentGamePadState.IsButtonDown(Buttons.B))
                                            {
                                                ButtonDown = true;
                                                CurrentReality.soundBank.PlayCue("MenuSelect");
                                                CurrentMenu = 2;
                                                ArrowPointingOption = 1;
                                                ArrowMoving = false;
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Confirm screen: A starts the match and B goes back to side choice.
                            // Nothing else on this screen reads ArrowPointingOption.
                            case 5://Menu para IR para o jogo 
                                {
                                    if (ButtonDown)
                                    {
                                        if (CurrentGamePadState.IsButtonUp(Buttons.A) &&
                                            CurrentGamePadState.IsButtonUp(Buttons.B))
                                        {
                                            ButtonDown = false;
                                        }
                                    }
                                    else
                                    {
                                        if (CurrentGamePadState.IsButtonDown(Buttons.A))
                                        {
                                            ButtonDown = true;
                                            CurrentReality.soundBank.PlayCue("MenuSelect");
                                            // Clears both scores, resets both monkeys and the
                                            // ball, and zeroes GameTimer so a new match always
                                            // gets the full GameTime. CurrentMenu stays 5, which
                                            // does not matter while GameMode is set, and a pause
                                            // later sets it to 6.
                                            CurrentReality.TheBall.Reset(1);
                                            CurrentReality.LeftPlayerScore = 0;
                                            CurrentReality.RightPlayerScore = 0;
                                            CurrentReality.RightMonkey.Reset();
                                            CurrentReality.LeftMonkey.Reset();
                                            CurrentReality.TheBall.Reset(1);
                                            GameTimer = 0;
                                            MenuMode = false;
                                            GameMode = true;   
                                        }
                                        else
                                        {
                                            // Back to side choice with option 1 highlighted, so
                                            // the player picks a side again before returning here.
                                            if (CurrentGamePadState.IsButtonDown(Buttons.B))
                                            {
                                                ButtonDown = true;
                                                CurrentReality.soundBank.PlayCue("MenuSelect");
                                                CurrentMenu = 4;
                                                ArrowMoving = false;
                                                ArrowPointingOption = 1;
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Pause menu reached by Start (or Escape) during play. Option 1
                            // resumes and option 2 leaves for the main menu. B also resumes.
                            case 6://Menu "end game"
                                {
                                    if (ArrowMoving)
                                    {
                                        if ((CurrentGamePadState.ThumbSticks.Left.Y == 0) &&
                                            (CurrentGamePadState.ThumbSticks.Right.Y == 0) &&
                                           (CurrentGamePadState.IsButtonUp(Buttons.DPadUp)) &&
                                           (CurrentGamePadState.IsButtonUp(Buttons.DPadDown)))
                                        {
                                            ArrowMoving = false;
                                        }
                                    }
                                    else
                                    {
                                        if ((CurrentGamePadState.ThumbSticks.Left.Y > 0) ||
                                            (CurrentGamePadState.ThumbSticks.Right.Y > 0) ||
                                            (CurrentGamePadState.IsButtonDown(Buttons.DPadUp)))
                                        {
                                            CurrentReality.soundBank.PlayCue("MenuMove");
                                            ArrowMoving = true;
                                            ArrowPointingOption--;
                                            if (ArrowPointingOption == 0)
                                            {
                                                ArrowPointingOption = 2;
                                            }
                                        }
                                        else
                                        {
                                            if ((CurrentGamePadState.ThumbSticks.Left.Y < 0) ||
                                                (CurrentGamePadState.ThumbSticks.Right.Y < 0) ||
                                                (CurrentGamePadState.IsButtonDown(Buttons.DPadDown)))
                                            {
                                                CurrentReality.soundBank.PlayCue("MenuMove");
                                                ArrowMoving = true;
                                                ArrowPointingOption++;
                                                if (ArrowPointingOption == 3)
                                                {
                                                    ArrowPointingOption = 1;
                                                }
                                            }
                                        }
                                    }
                                    if (ButtonDown)
                                    {
                                        if (CurrentGamePadState.IsButtonUp(Buttons.A) &&
                                            CurrentGamePadState.IsButtonUp(Buttons.B))
                                        {
                                            ButtonDown = false;
                                        }
                                    }
                                    else
                                    {
                                        if (CurrentGamePadState.IsButtonDown(Buttons.A))
                                        {
                                            ButtonDown = true;
                                            CurrentReality.soundBank.PlayCue("MenuSelect");
                                            switch (ArrowPointingOption)
                                            {
                                                // Resuming leaves GameTimer where it was, so the
                                                // remaining match time carries on from the pause.
                                                case 1://Continue 
                                                    {
                                                        GameMode = true;
                                                        MenuMode = false;
                                                        break;
                                                    }
                                                // Leaving a paused match stops rumble on every side
                                                // that holds a pad, since game mode is left without
                                                // reaching the end-of-match code in Update. The
                                                // match state itself is not reset here; it is reset
                                                // when the next match starts from menu 5.
                                                case 2://Main menu
                                                    {
                                                        if (CurrentReality.LeftMonkey.HaveGamePad)
                                                        {
                                                            GamePad.SetVibration(CurrentReality.LeftMonkey.GamePadIndex, 0, 0);
                                                        }
                                                        if (CurrentReality.RightMonkey.HaveGamePad)
                                                        {
                                                            GamePad.SetVibration(CurrentReality.RightMonkey.GamePadIndex, 0, 0);
                                                        }

                                                        CurrentMenu = 2;
                                                        ArrowPointingOption = 1;
                                                        ArrowMoving = false;
                                                        GameMode = false;
                                                        MenuMode = true;
                                                        break;
                                                    }
                                            }
                                        }
                                        else
                                        {
                                            // B is a shortcut for "continue": same result as
                                            // option 1, whatever option is highlighted.
                                            if (CurrentGamePadState.IsButtonDown(Buttons.B))
                                            {
                                                ButtonDown = true;
                                                CurrentReality.soundBank.PlayCue("MenuSelect");
                                                GameMode = true;
                                                MenuMode = false;
                                            }
                                        }
                                    }
                                    break;
                                }
                            // End-of-match screen set by Update. Only A leaves it, going to the
                            // main menu. Update enters it with ButtonDown already true, so A must
                            // first be released and pressed again.
                            case 7://Menu "thanks for playing" 
                                {
                                    if (ButtonDown)
                                    {
                                        if (CurrentGamePadState.IsButtonUp(Buttons.A) &&
                                            CurrentGamePadState.IsButtonUp(Buttons.B))
                                        {
                                            ButtonDown = false;
                                        }
                                    }
                                    else
                                    {
                                        if (CurrentGamePadState.IsButtonDown(Buttons.A))
                                        {
                                            ButtonDown = true;
                                            CurrentReality.soundBank.PlayCue("MenuSelect");
                                            CurrentMenu = 2;
                                            ArrowPointingOption = 1;
                                            ArrowMoving = false;
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    // Next call sees no player index and asks CurrentReality to assign one. Until
                    // then every menu and the pause button are ignored.
                    HasPlayerIndex = false;
                }
            }
            else
            {
                // Choosing and recording a main player is left to CurrentReality. This method
                // reads no pad input on this call.
                CurrentReality.AssignMainPlayer();
            }
            #endregion
        }

        public void ManageInputKeyboard()
        {
            // The keyboard path reads its own state each call and shares ButtonDown and
            // ArrowMoving with the gamepad path. Each path clears ButtonDown while its own keys or
            // buttons are up, so Game1 calls this only while no pad holds the menus.
            CurrentKeyboardState = Keyboard.GetState();

        #region GameMode
            // During play only Escape matters. The latch is cleared when Enter and Escape are both
            // up, so an Escape held from the pause menu's "resume" does not pause again.
            if (GameMode)
            {
                if (ButtonDown)
                {
                    if (CurrentKeyboardState.IsKeyUp(Keys.Enter) &&
                        CurrentKeyboardState.IsKeyUp(Keys.Escape))
                    {
                        ButtonDown = false;
                    }
                }
                else
                {
                    // Same pause as the gamepad's Start: menu 6 with "continue" highlighted, and
                    // GameTimer kept.
                    if (CurrentKeyboardState.IsKeyDown(Keys.Escape))
                    {
                        ButtonDown = true;
                        CurrentReality.soundBank.PlayCue("MenuSelect");
                        CurrentMenu = 6;
                        ArrowMoving = false;
                        ArrowPointingOption = 1;
                        GameMode = false;
                        MenuMode = true;
                    }
                }

            }

            #endregion

            else
            {
                // Same screen numbers as the gamepad path, with Up/Down for the arrow, Enter in
                // place of A and Escape in place of B. The main menu here differs from the gamepad
                // one, as its cases show.
                switch (CurrentMenu)
                {
                    case 1:
                        {
                            //Logo Screen. No need to do anything
                            break;
                        }
                    // Arrow handling as in the gamepad main menu, with wrapping over 1..4, driven
                    // by the Up and Down keys only.
                    case 2:
                        {
                            if (ArrowMoving)
                            {
                                if ((CurrentKeyboardState.IsKeyUp(Keys.Up)) &&
                                    (CurrentKeyboardState.IsKeyUp(Keys.Down)))
                                {
                                    ArrowMoving = false;
                                }
                            }
                            else
                            {
                                // Up is checked before Down, so with both held only the upward
                                // step happens, as on the gamepad path.
                                if (CurrentKeyboardState.IsKeyDown(Keys.Up))
                                {
                                    CurrentReality.soundBank.PlayCue("MenuMove");
                                    ArrowMoving = true;
                                    ArrowPointingOption--;
                                    if (ArrowPointingOption == 0)
                                    {
                                        ArrowPointingOption = 4;
                                    }
                                }
                                else
                                {
                                    if (CurrentKeyboardState.IsKeyDown(Keys.Down))
                                    {
                                        CurrentReality.soundBank.PlayCue("MenuMove");
                                        ArrowMoving = true;
                                        ArrowPointingOption++;
                                        if (ArrowPointingOption == 5)
                                        {
                                            ArrowPointingOption = 1;
                                        }
                                    }
                                }
                            }
                            if (ButtonDown)
                            {
                                if (CurrentKeyboardState.IsKeyUp(Keys.Enter) &&
                                    CurrentKeyboardState.IsKeyUp(Keys.Escape))
                                {
                                    ButtonDown = false;
                                }
                            }
                            else
                            {
                                // Unlike the gamepad path, this ignores TrialVersion and does not
                                // set ActivePlayers.
                                if (CurrentKeyboardState.IsKeyDown(Keys.Enter))
                                {
                                    ButtonDown = true;
                                    CurrentReality.soundBank.PlayCue("MenuSelect");
                                    switch (ArrowPointingOption)
                                    {
                                        // Starts a match at once, skipping the side-choice and
                                        // confirm menus: the right monkey becomes user-controlled
                                        // and the left one does not. Pad ownership (HaveGamePad,
                                        // GamePadIndex) is left unchanged. The reset steps match
                                        // menu 5's.
                                        case 1://1 Player 
                                            {

                                                CurrentReality.RightMonkey.UserControlled = true;
                                                CurrentReality.LeftMonkey.UserControlled = false;
                                                CurrentReality.TheBall.Reset(1);
                                                CurrentReality.LeftPlayerScore = 0;
                                                CurrentReality.RightPlayerScore = 0;
                                                CurrentReality.RightMonkey.Reset();
                                                CurrentReality.LeftMonkey.Reset();
                                                CurrentReality.TheBall.Reset(1);
                                                GameTimer = 0;
                                                MenuMode = false;
                                                GameMode = true;
                                                break;
                                            }
                                        // Both sides become user-controlled and the match starts
                                        // at once, with the same resets as the one-player case.
                                        case 2://2 Players 
                                            {

                                                CurrentReality.RightMonkey.UserControlled = true;
                                                CurrentReality.LeftMonkey.UserControlled = true;
                                                CurrentReality.TheBall.Reset(1);
                                                CurrentReality.LeftPlayerScore = 0;
                                                CurrentReality.RightPlayerScore = 0;
                                                CurrentReality.RightMonkey.Reset();
                                                CurrentReality.LeftMonkey.Reset();
                                                CurrentReality.TheBall.Reset(1);
                                                GameTimer = 0;
                                                MenuMode = false;
                                                GameMode = true;
                                                break;
                                            }
                                        case 3://About
                                            {
                                                CurrentMenu = 3;
                                                break;
                                            }
                                        case 4://Exit 
                                            {
                                                EndGame = true;
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    // Escape returns to the logo screen and restarts its timer, as
                                    // B does on the gamepad.
                                    if (CurrentKeyboardState.IsKeyDown(Keys.Escape))
                                    {
                                        ButtonDown = true;
                                        CurrentReality.soundBank.PlayCue("MenuSelect");
                                        CurrentMenu = 1;
                                        MenuTimer = 0;
                                    }
                                }
                            }
                            break;
                        }
                    // About screen: Escape returns to the main menu with option 1 highlighted.
                    case 3://Menu "sobre" 
                        {
                            if (ButtonDown)
                            {
                                if (CurrentKeyboardState.IsKeyUp(Keys.Enter) &&
                                    CurrentKeyboardState.IsKeyUp(Keys.Escape))
                                {
                                    ButtonDown = false;
                                }
                            }
                            else
                            {
                                if (CurrentKeyboardState.IsKeyDown(Keys.Escape))
                                {
                                    ButtonDown = true;
                                    CurrentReality.soundBank.PlayCue("MenuSelect");
                                    CurrentMenu = 2;
                                    ArrowPointingOption = 1;
                                    ArrowMoving = false;
                                }
                            }
                            break;
                        }
                    case 4://Menu para escolher o lado do jogador 1 se jogar sozinho
                        {

                            break;
                        }
                    case 5://Menu para IR para o jogo 
                        {
                            if (ButtonDown)
                            {
                                if (CurrentKeyboardState.IsKeyUp(Keys.Enter) &&
                                    CurrentKeyboardState.IsKeyUp(Keys.Escape))
                                {
                                    ButtonDown = false;
                                }
                            }
                            else
                            {
                                if (CurrentKeyboardState.IsKeyDown(Keys.Enter))
                                {
                                    ButtonDown = true;
                                    CurrentReality.soundBank.PlayCue("MenuSelect");
                                }
                                else
                                {
                                    if (CurrentKeyboardState.IsKeyDown(Keys.Escape))
                                    {
                                        ButtonDown = true;
                                        CurrentReality.soundBank.PlayCue("MenuSelect");
                                        CurrentMenu = 2;
                                        ArrowMoving = false;


                                    }
                                }
                            }
                            break;
                        }
                    // Pause menu on the keyboard: same options and wrapping as the gamepad
                    // version, with Enter to choose and Escape to resume.
                    case 6://Menu "end game"
                        {
                            if (ArrowMoving)
                            {
                                if ((CurrentKeyboardState.IsKeyUp(Keys.Up)) &&
                                    (CurrentKeyboardState.IsKeyUp(Keys.Down)))
                                {
                                    ArrowMoving = false;
                                }
                            }
                            else
                            {
                                if (CurrentKeyboardState.IsKeyDown(Keys.Up))
                                {
                                    CurrentReality.soundBank.PlayCue("MenuMove");
                                    ArrowMoving = true;
                                    ArrowPointingOption--;
                                    if (ArrowPointingOption == 0)
                                    {
                                        ArrowPointingOption = 2;
                                    }
                                }
                                else
                                {
                                    if (CurrentKeyboardState.IsKeyDown(Keys.Down))
                                    {
                                        CurrentReality.soundBank.PlayCue("MenuMove");
                                        ArrowMoving = true;
                                        ArrowPointingOption++;
                                        if (ArrowPointingOption == 3)
                                        {
                                            ArrowPointingOption = 1;
                                        }
                                    }
                                }
                            }
                            if (ButtonDown)
                            {
                                if (CurrentKeyboardState.IsKeyUp(Keys.Enter) &&
                                    CurrentKeyboardState.IsKeyUp(Keys.Escape))
                                {
                                    ButtonDown = false;
                                }
                            }
                            else
                            {
                                // Enter acts on the option as it stands after any arrow step taken
                                // earlier in this same call.
                                if (CurrentKeyboardState.IsKeyDown(Keys.Enter))
                                {
                                    ButtonDown = true;
                                    CurrentReality.soundBank.PlayCue("MenuSelect");
                                    switch (ArrowPointingOption)
                                    {
                                        case 1://Continue 
                                            {
                                                GameMode = true;
                                                MenuMode = false;
                                                break;
                                            }
                                        case 2://Main menu
                                            {
                                                // As in the gamepad branch, rumble is stopped for
                                                // every side that holds a pad.
                                                if (CurrentReality.LeftMonkey.HaveGamePad)
                                                {
                                                    GamePad.SetVibration(CurrentReality.LeftMonkey.GamePadIndex, 0, 0);
                                                }
                                                if (CurrentReality.RightMonkey.HaveGamePad)
                                                {
                                                    GamePad.SetVibration(CurrentReality.RightMonkey.GamePadIndex, 0, 0);
                                                }

                                                CurrentMenu = 2;
                                                ArrowPointingOption = 1;
                                                ArrowMoving = false;
                                                GameMode = false;
                                                MenuMode = true;
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    // Escape resumes the match whatever option is highlighted, as
                                    // B does on the gamepad.
                                    if (CurrentKeyboardState.IsKeyDown(Keys.Escape))
                                    {
                                        ButtonDown = true;
                                        CurrentReality.soundBank.PlayCue("MenuSelect");
                                        GameMode = true;
                                        MenuMode = false;
                                    }
                                }
                            }
                            break;
                        }
                    // End-of-match screen: Enter returns to the main menu. Update enters this
                    // screen with ButtonDown set, so Enter and Escape must both be released first.
                    case 7://Menu "thanks for playing" 
                        {
                            if (ButtonDown)
                            {
                                if (CurrentKeyboardState.IsKeyUp(Keys.Enter) &&
                                    CurrentKeyboardState.IsKeyUp(Keys.Escape))
                                {
                                    ButtonDown = false;
                                }
                            }
                            else
                            {
                                if (CurrentKeyboardState.IsKeyDown(Keys.Enter))
                                {
                                    ButtonDown = true;
                                    CurrentReality.soundBank.PlayCue("MenuSelect");
                                    CurrentMenu = 2;
                                    ArrowPointingOption = 1;
                                    ArrowMoving = false;
                                }
                            }
                            break;
                        }
                }
            }
        }

        #endregion

        /// <summary>
        /// Advances time and layout once per call. In game mode it counts GameTimer and ends the
        /// match when it reaches GameTime. In menu mode it runs the logo countdown and recomputes
        /// the arrow rectangle for the menus that have an arrow (2, 4, 6). It reads the state the
        /// input methods left, so an option change shows in the arrow position on the same call if
        /// input is handled first.
        /// </summary>
        public void Update()
        {
            
            if (GameMode)
            {
                #region GameMode

                // Equality rather than >= is used. GameTimer starts at 0 and gains 1 per call, so
                // after GameTime calls it equals 5000 and the next call ends the match. A value
                // already past GameTime would keep counting.
                if (GameTimer == GameTime)
                {
                    // Rumble is stopped only for sides that hold a pad, using each side's own pad
                    // index, so a side with no pad causes no call.
                    if (CurrentReality.LeftMonkey.HaveGamePad)
                    {
                        GamePad.SetVibration(CurrentReality.LeftMonkey.GamePadIndex, 0, 0);
                    }
                    if (CurrentReality.RightMonkey.HaveGamePad)
                    {
                        GamePad.SetVibration(CurrentReality.RightMonkey.GamePadIndex, 0, 0);
                    }
                    GameMode = false;
                    MenuMode = true;
                    // ButtonDown is set so the end screen waits until A and B are released, and a
                    // button held during play does not leave it at once.
                    ButtonDown = true;
                    // The match ends on the "thanks for playing" screen. Scores and monkeys are
                    // left as they were, and they are reset only when a new match starts.
                    CurrentMenu = 7;
                }
                else
                {
                    // Paused matches are not counted, since this branch runs only while GameMode
                    // is set.
                    GameTimer++; //Se estiver no tempo previsto de jogo assume que este tem de acabar
                }
                #endregion
            }
            else
            {
                if (MenuMode)
                {
                    #region Actualizar menu
                    switch (CurrentMenu)
                    {
                        // Logo screen: MenuTimer counts up to LogoTime. When it reaches it, the
                        // main menu opens with option 1 highlighted and both latches cleared, so
                        // input works there at once.
                        case 1:
                            {
                                //Ambiente do logÃ³tipo do jogo

                                if (MenuTimer == LogoTime) //Se estiver no tempo previsto de display do logÃ³tipo do jogo avanÃ§ar para o prÃ³ximo display
                                {
                                    CurrentMenu = 2;
                                    ArrowPointingOption = 1;
                                    ArrowMoving = false;
                                    ButtonDown = false;
                                }
                                else
                                {
                                    MenuTimer++;
                                }
                                break;
                            }
                        // Places the arrow to the left of the highlighted main-menu option. Its
                        // right edge touches the pointing X and it is centred on the option's Y.
                        case 2:
                            {
                                // Example with the safe zone at (0,0) and 1000x800: 0 + 330.1 -
                                // 100 = 230.1, which truncates to X = 230.
                                DrawingArrowRectangle.X = (int)(ScreenSafeZone.X + M2PointingPositionX - DrawingArrowRectangle.Width);
                                switch (ArrowPointingOption)
                                {
                                    case 1:
                                        {
                                            // Same example for option 1: 0 + 272.04 - 80/2 =
                                            // 232.04, which truncates to Y = 232. Option 2 gives
                                            // 389.92 - 40 = 349.92, or Y = 349.
                                            DrawingArrowRectangle.Y = (int)(ScreenSafeZone.Y + M2PointingPosition1Y - DrawingArrowRectangle.Height / 2f);
                                            break;
                                        }
                                    case 2:
                                        {
                                            DrawingArrowRectangle.Y = (int)(ScreenSafeZone.Y + M2PointingPosition2Y - DrawingArrowRectangle.Height / 2f);
                                            break;
                                        }
                                    case 3:
                                        {
                                            DrawingArrowRectangle.Y = (int)(ScreenSafeZone.Y + M2PointingPosition3Y - DrawingArrowRectangle.Height / 2f);
                                            break;
                                        }
                                    case 4:
                                        {
                                            DrawingArrowRectangle.Y = (int)(ScreenSafeZone.Y + M2PointingPosition4Y - DrawingArrowRectangle.Height / 2f);
                                            break;
                                        }
                                }
                                break;
                            }
                        case 3:
                            {
                                //Nothing to Update
                                break;
                            }
                        // Same placement rule as the main menu, using the menu 4 offsets. Only
                        // options 1 and 2 move the arrow; any other value leaves Y where it was.
                        case 4:
                            {
                                DrawingArrowRectangle.X = (int)(ScreenSafeZone.X + M4PointingPositionX - DrawingArrowRectangle.Width);
                                switch (ArrowPointingOption)
                                {
                                    case 1:
                                        {
                                            DrawingArrowRectangle.Y = (int)(ScreenSafeZone.Y + M4PointingPosition1Y - DrawingArrowRectangle.Height / 2f);
                                            break;
                                        }
                                    case 2:
                                        {
                                            DrawingArrowRectangle.Y = (int)(ScreenSafeZone.Y + M4PointingPosition2Y - DrawingArrowRectangle.Height / 2f);
                                            break;
                                        }
                                }
                                break;
                            }
                        case 5:
                            {
                                break;
                            }
                        // Same placement rule with the pause-menu offsets. X is recomputed on
                        // every call even though it does not change between options.
                        case 6:
                            {
                                DrawingArrowRectangle.X = (int)(ScreenSafeZone.X + M6PointingPositionX - DrawingArrowRectangle.Width);
                                switch (ArrowPointingOption)
                                {
                                    case 1:
                                        {
                                            DrawingArrowRectangle.Y = (int)(ScreenSafeZone.Y + M6PointingPosition1Y - DrawingArrowRectangle.Height / 2f);
                                            break;
                                        }
                                    case 2:
                                        {
                                            DrawingArrowRectangle.Y = (int)(ScreenSafeZone.Y + M6PointingPosition2Y - DrawingArrowRectangle.Height / 2f);
                                            break;
                                        }
                                }
                                break;
                            }
                        // The end screen has no arrow, so DrawingArrowRectangle keeps its last
                        // position here.
                        case 7://Menu "thanks for playing" 
                            {
                                break;
                            }
                    }
                    #endregion
                }
            }
        }
    }
}
