/*
 * Moves a sprite sideways by Speed on each update, at half that step while Slowed, and flags it
 * once it leaves the visible width; Bounds.X is copied from Location.X so the collision rectangle
 * follows the movement.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlockDefense.Classes
{
    public class Asteroid : Sprite
    {
        public bool Slowed { get; set; }
        public bool OutOfBounds { get; private set; }
        public float Speed { get; set; }

        public Asteroid(Texture2D texture, Vector2 location, float speed) : base(texture, location)
        {
            Speed = speed;
            Depth = .5f;
            Slowed = false;
        }

        public override void Update(GameTime gameTime, Rectangle clientBounds)
        {
            // Speed is added as given, so its sign sets the direction; for example, a speed of -4
            // moves 4 pixels left, or 2 while Slowed.
            if (Slowed)
            {
                Location.X += .5f * Speed;
            }
            else
            {
                Location.X += Speed;
            }

            //The Asteroid is out of bounds if it is not visible on the users end
            if (Location.X < -Texture.Width || Location.X > clientBounds.Width + Texture.Width)
            {
                // With a 50-pixel-wide texture and an 800-wide window, this happens once X is
                // below -50 or above 850; nothing here sets the flag back to false.
                OutOfBounds = true;
            }

            Bounds.X = (int)Location.X;
            base.Update(gameTime, clientBounds);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
