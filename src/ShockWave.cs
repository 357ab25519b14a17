/*
 * Models one expanding ring: each Update grows CurrentRadius by 4.5 from 80 and sets
 * CurrentIntensity to 255·80²/r², so it fades with the square of the radius, and Dies turns true
 * once the radius reaches 160.
 */
namespace MonkeyAirBoard_Particles
{
    // -- LIBRARIES --
    using Microsoft.Xna.Framework;

    // -- CLASS --
    class ShockWave
    {
        // -- CONSTANTS --
        public const float RadiusIncrease = 4.50f;
        public const byte MaxIntensity = 255;
        public const float MinRadius = 80;
        public const float MaxRadius = 160;
        public enum SpriteTypes { Type1 = 1 }

        // -- VARIABLES --
        public float CurrentRadius;
        public float CurrentIntensity;
        
        public Vector2 Center;
        
        public byte SpriteType;

        // -- FUNCTIONS --
        public ShockWave(Vector2 Center, byte SpriteType)
        {
            this.Center = Center;
            this.SpriteType = SpriteType;
            this.CurrentRadius = MinRadius;
        }
        
        public bool Dies()
        {
            return (CurrentRadius >= MaxRadius );
        }

        public void Update()
        {
            CurrentRadius += RadiusIncrease;
            // Example: after the first Update, r = 84.5 and intensity ≈ 228.6; after 18 updates, r
            // = 161 and intensity ≈ 63. Intensity stays 0 until the first Update.
            CurrentIntensity = (MaxIntensity * MinRadius * MinRadius) / (CurrentRadius * CurrentRadius );
        }
    }
}
