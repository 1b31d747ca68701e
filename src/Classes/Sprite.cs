/*
 * Base for every drawn object: holds a texture, a float Location, an integer Bounds rectangle and
 * a layer depth, and draws the texture unscaled and untinted at Location. Identity comes from a
 * counter shared by all instances, so Equals and GetHashCode use Id only. Subclasses override
 * Update to move Location and must copy the change into Bounds themselves.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlockDefense.Classes
{
    public class Sprite
    {
        /// <summary>
        /// Shared counter; each constructor takes its current value and then increments it, so ids
        /// start at 0.
        /// </summary>
        private static int _Id = 0;
        public int Id { get; private set; }
        public Texture2D Texture { get; protected set; }
        public Vector2 Location;
        public Rectangle Bounds;
        public float Depth { get; protected set; }

        public Sprite(Texture2D texture, Vector2 location)
        {
            Id = _Id++;
            Texture = texture;
            Location = location;
            // The cast truncates, so a location of (12.7, 3.9) gives a rectangle at (12, 3) sized
            // to the texture.
            Bounds = new Rectangle((int)Location.X, (int)Location.Y, texture.Width, texture.Height);
        }

        public Sprite(Texture2D texture, Vector2 location, float depth)
        {
            Id = _Id++;
            Texture = texture;
            Location = location;
            Depth = depth;
            Bounds = new Rectangle((int)Location.X, (int)Location.Y, texture.Width, texture.Height);
        }

        public virtual void Update(GameTime gameTime, Rectangle clientBounds)
        {
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Texture, Location, null, Color.White, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, Depth);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else
            {
                Sprite other = obj as Sprite;
                if (other == null)
                {
                    return false;
                }
                else
                {
                    return other.Id == this.Id;
                }
            }
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
