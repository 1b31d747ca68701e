using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BlockDefense.Stubs
{
    static class Program
    {
        /// <summary>
        /// Starts the game as src/Program.cs does, with the keyboard working the virtual gamepad.
        /// </summary>
        static void Main(string[] args)
        {
            using (BlockDefense game = new BlockDefense())
            {
                game.Components.Add(new KeyboardGamePad(game, new VirtualGamePad()));
                game.Run();
            }
        }
    }

    /// <summary>
    /// Sets the pad from the keyboard at each update: Up / Down = stick full up / down,
    /// Enter = A, Escape = Back, Space = right trigger pulled.
    /// </summary>
    class KeyboardGamePad : GameComponent
    {
        private VirtualGamePad Pad;

        public KeyboardGamePad(Game game, VirtualGamePad pad) : base(game)
        {
            Pad = pad;
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();

            Pad.SetStickY(keys.IsKeyDown(Keys.Up) ? 1 : keys.IsKeyDown(Keys.Down) ? -1 : 0);
            Pad.SetA(keys.IsKeyDown(Keys.Enter));
            Pad.SetBack(keys.IsKeyDown(Keys.Escape));
            Pad.SetTrigger(keys.IsKeyDown(Keys.Space));
            base.Update(gameTime);
        }
    }
}
