using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BlockDefense.Classes;
using BlockDefense.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlockDefense.Tests
{
    /// <summary>
    /// Runs the real game with a virtual pad. After the game's own update, each frame releases
    /// the pad and calls the test's step, which sets the pad (read by the game the next frame),
    /// checks what it likes, and returns true to end the run; stepEnds false: the game ends it.
    /// </summary>
    static class GameRun
    {
        public const int MaxFrames = 1500;

        public static GameLibrary Play(Func<int, GameLibrary, VirtualGamePad, bool> step, bool stepEnds = true)
        {
            BlockDefense game = new BlockDefense();
            Steps steps = new Steps(game, new VirtualGamePad(), step);

            try
            {
                game.Components.Add(steps);
                game.Run();
            }
            finally
            {
                game.Dispose();
                // MonoGame deletes the old GL context only in the next game's loop, which crashes.
                typeof(GraphicsDevice).GetMethod("DisposeContexts", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }

            Assert.True(steps.Frame < MaxFrames, "the run did not end");
            Assert.Equal(stepEnds, steps.Ended);
            return game.Library;
        }

        class Steps : GameComponent
        {
            public int Frame { get; private set; }
            public bool Ended { get; private set; }
            private VirtualGamePad Pad;
            private Func<int, GameLibrary, VirtualGamePad, bool> Step;

            public Steps(BlockDefense game, VirtualGamePad pad, Func<int, GameLibrary, VirtualGamePad, bool> step) : base(game)
            {
                Pad = pad;
                Step = step;
            }

            public override void Update(GameTime gameTime)
            {
                Pad.SetStickY(0);
                Pad.SetA(false);
                Pad.SetBack(false);
                Pad.SetTrigger(false);

                Ended = Step(Frame, ((BlockDefense)Game).Library, Pad);

                if (Ended || ++Frame >= MaxFrames)
                    Game.Exit();
            }
        }
    }
}
