/*
 * Moves a sprite up or down by 10 pixels per update while player one's left thumbstick is tilted,
 * keeping Y inside a band of the window; only Location.Y and Bounds.Y change.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BlockDefense.Classes
{
    public class Defender : Sprite
    {
        public Defender(Texture2D texture, Vector2 location, float depth) : base (texture, location, depth)
        {
        }
        public override void Update(GameTime gameTime, Rectangle clientBounds)
        {
            // Tilting up lowers Y; with a 600-high window and a 100-high texture, moving up is
            // capped at 480 and moving down at 463, with 37 as the top limit either way.
            if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y > 0)
                Location.Y = (MathHelper.Clamp(Location.Y - 10, 37, clientBounds.Height - 20 - Texture.Height));
            else if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y < 0)
                Location.Y = (MathHelper.Clamp(Location.Y + 10, 37, clientBounds.Height - 37 - Texture.Height));

            Bounds.Y = (int)Location.Y;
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
