/*
 * Adds no behaviour to Sprite, so it stays where placed and only draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlockDefense.Classes
{
    public class Shield : Sprite
    {
        public Shield(Texture2D texture, Vector2 location, float depth) : base(texture, location, depth)
        {
        }
    }
}
