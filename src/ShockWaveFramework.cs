/*
 * Keeps up to ten shock waves in a fixed slot array. AddShockWave fills the first empty slot,
 * Update advances live waves and clears dead ones, and GetDrawingProperties copies one slot's
 * geometry and fade into shared drawing fields.
 */
namespace MonkeyAirBoard_Particles
{
    // -- LIBRARIES --
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    // -- CLASS --
    class ShockWaveFramework
    {
        // -- CONSTANTS --
        public const int ShockWaveListSize = 10;

        // -- VARIABLES --
        public Reality CurrentReality;
        public ShockWave[] ShockWaveList;
        /// <summary>
        /// Must equal the number of non-null slots; the Update loop relies on it to know when to
        /// stop.
        /// </summary>
        public int ActiveShockWaves;

        public Point Sprite1Dimensions;
        public Rectangle DrawingDestinationRectangle;
        public Color DrawingColor;

        // To optimize loop
        int ObjectCounter;
        int ObjectsCounted;
        ShockWave CurrentShockWave;
        bool LookingForSpace;

        // -- FUNCTIONS --
        public ShockWaveFramework(Point Sprite1Dimensions)
        {
            ShockWaveList = new ShockWave[ShockWaveListSize];
            ActiveShockWaves = 0;

            this.Sprite1Dimensions = Sprite1Dimensions;
            this.DrawingDestinationRectangle = new Rectangle(0, 0, 0, 0);
            this.DrawingColor = new Color(0xFF, 0xFF, 0xFF);
        }

        /// <summary>
        /// Fills DrawingDestinationRectangle and DrawingColor for one slot. For an empty slot or an
        /// index outside 0–9, the values from the previous call stay in place.
        /// </summary>
        public void GetDrawingProperties(int ObjectIndex)
        {
            // Check if index is OK
            if (ObjectIndex >= 0 && ObjectIndex < ShockWaveListSize)
            {
                // Get shock wave
                CurrentShockWave = ShockWaveList[ObjectIndex];

                // Check if non-null
                if (CurrentShockWave is ShockWave)
                {
                    if (CurrentShockWave.SpriteType == 1)
                    {
                        // Compute drawing information
                        DrawingDestinationRectangle.X = (int)(CurrentShockWave.Center.X - CurrentShockWave.CurrentRadius);
                        DrawingDestinationRectangle.Y = (int)(CurrentShockWave.Center.Y - CurrentShockWave.CurrentRadius);
                        DrawingDestinationRectangle.Width = (int)(2 * CurrentShockWave.CurrentRadius);
                        DrawingDestinationRectangle.Height = (int)(2 * CurrentShockWave.CurrentRadius);
                        // Only alpha changes. Intensity runs from 255 down to about 63, so the
                        // truncating byte cast stays in range.
                        DrawingColor.A = (byte)CurrentShockWave.CurrentIntensity;
                    }
                }
            }

            // Else, we don't have information to be drawn
            return;
        }
        
        /// <summary>
        /// Places the new wave in the lowest free slot. When all ten slots are full, the wave is
        /// dropped without notice.
        /// </summary>
        public void AddShockWave(Vector2 Position)
        {
            LookingForSpace = true;
            ObjectCounter = 0;

            while (LookingForSpace)
            {
                // If there's space here
                if ( ShockWaveList[ObjectCounter] == null )
                {
                    LookingForSpace = false;

                    ShockWaveList[ObjectCounter] = new ShockWave(Position, 1);
                    ++ActiveShockWaves;
                }
                else
                {
                    ObjectCounter++;

                    if (ObjectCounter == ShockWaveListSize)
                    {
                        LookingForSpace = false;
                    }
                }
            }
        }

        public void Update()
        {
            ObjectCounter = 0;
            ObjectsCounted = 0;

            // Walks slots until it has updated ActiveShockWaves live waves. Because dead waves
            // decrement that count without being counted, the loop still ends after the last live
            // slot.
            while (ObjectsCounted < ActiveShockWaves)
            {
                CurrentShockWave = ShockWaveList[ObjectCounter];

                if (CurrentShockWave is ShockWave)
                {
                    // Dies is checked before Update, so a wave that has just reached 161 is drawn
                    // once at that radius before its slot is cleared.
                    if (CurrentShockWave.Dies())
                    {
                        // Clear it!
                        ShockWaveList[ObjectCounter] = null;
                        --ActiveShockWaves;
                    }
                    else
                    {
                        // Update it!
                        CurrentShockWave.Update();   
                        ++ObjectsCounted;
                    }
                }

                ObjectCounter++;
            }            
        }

    }
}
