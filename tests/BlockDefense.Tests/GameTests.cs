/*
 * Each test drives the real game through GameRun.Play with a lambda that gets the frame number,
 * the game's library and the pad, sets inputs and checks the library's lists and flags. Inputs set
 * at frame n reach the game in frame n+1, so each check looks one frame after its press. Menu
 * presses are spaced 20 frames apart, which clears the menu's wait between presses. Several tests
 * clear the library's asteroids and place their own, so a collision happens in a known frame.
 * QuitEndsTheGame passes stepEnds false because the game, not the step, ends that run.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BlockDefense.Classes;
using Xunit;

namespace BlockDefense.Tests
{
    /// <summary>
    /// A press set in a step is read by the game in the next frame; the menus take a press
    /// only 200 ms (13 frames) after the last one. A at frame 1 starts a run at frame 2.
    /// </summary>
    public class GameTests
    {
        [Fact]
        public void StartLoadsTheContent()
        {
            GameRun.Play((frame, library, pad) =>
            {
                // Returning true at frame 0 ends the run after the game's first update, so only
                // what loading put in the library is checked.
                Assert.Equal(11, library.Textures.Count);
                Assert.Equal(3, library.Static.Count);
                return true;
            });
        }

        [Fact]
        public void StickAndAMoveThroughTheMenus()
        {
            // Down, A: Instructions; A: back; Up, Up, A: Start, as Up on Start stays there.
            GameRun.Play((frame, library, pad) =>
            {
                switch (frame)
                {
                    case 20: pad.SetStickY(-1); break;
                    case 40: pad.SetA(true); break;
                    case 60: pad.SetA(true); break;
                    // No defender yet shows that the A at frame 60 returned to the title menu and
                    // did not start a run.
                    case 80: Assert.Null(library.Defender); pad.SetStickY(1); break;
                    case 100: pad.SetStickY(1); break;
                    case 120: pad.SetA(true); break;
                    // The A set at frame 120 is read in frame 121's update, which has already
                    // placed the shields.
                    case 121: Assert.Equal(32, library.Shields.Count); return true;
                }
                return false;
            });
        }

        [Fact]
        public void QuitEndsTheGame()
        {
            GameLibrary library = GameRun.Play((frame, l, pad) =>
            {
                // Two Downs move two entries below Start, and the A at frame 60 picks that entry.
                if (frame == 20 || frame == 40)
                    pad.SetStickY(-1);
                if (frame == 60)
                    pad.SetA(true);
                return false;
            }, false);

            // Quit is read from the library the run returns, after the game has exited.
            Assert.True(library.Quit);
        }

        [Fact]
        public void StartPlacesTheDefenderAndShieldsAndAsteroidsComeIn()
        {
            GameRun.Play((frame, library, pad) =>
            {
                if (frame == 1)
                    pad.SetA(true);
                if (frame == 2)
                {
                    Assert.Equal(32, library.Shields.Count);
                    // The defender starts at x 140 and y 268.
                    Assert.Equal(new Vector2(140, 300 - 32), library.Defender.Location);
                }
                // This is the first frame after any asteroid has spawned.
                if (frame > 2 && library.Asteroids.Count > 0)
                {
                    // Spawned at x 801 and moved once.
                    Asteroid asteroid = (Asteroid)library.Asteroids[0];
                    // Speed is negative, between -4 and -2; with -3, the asteroid spawned at 801
                    // is at 798.
                    Assert.InRange(-asteroid.Speed, 2, 4);
                    Assert.Equal(801 + asteroid.Speed, asteroid.Location.X);
                    return true;
                }
                return false;
            });
        }

        [Fact]
        public void TheStickMovesTheDefenderBetweenTheBorders()
        {
            GameRun.Play((frame, library, pad) =>
            {
                if (frame == 1)
                    pad.SetA(true);
                if (frame == 4)
                    Assert.Equal(258, library.Defender.Location.Y);
                if (frame == 40)
                    Assert.Equal(37, library.Defender.Location.Y);
                if (frame == 100)
                {
                    // Down has been held since frame 40, yet y stays at 499.
                    Assert.Equal(600 - 37 - 64, library.Defender.Location.Y);
                    return true;
                }
                // The pad is released before every step, so the stick must be set again each
                // frame.
                if (frame >= 3)
                    pad.SetStickY(frame < 40 ? 1 : -1);
                return false;
            });
        }

        [Fact]
        public void AsteroidsTurnBackCrashAndBreakShields()
        {
            // These are declared outside the lambda so that later frames can check the asteroids
            // placed at frame 2.
            Asteroid turned = null, crashing = null, incoming = null, onShield = null, escaping = null;
            List<Sprite> overlapping = new List<Sprite>();

            GameRun.Play((frame, library, pad) =>
            {
                List<Sprite> asteroids = library.Asteroids;
                Texture2D texture = library.Textures["Asteroid"];

                switch (frame)
                {
                    case 1:
                        pad.SetA(true);
                        break;
                    case 2:
                        // The defender moves up 10 and the asteroid left 3: they touch by a pixel.
                        pad.SetStickY(1);
                        // Clearing first means only the hand-placed asteroids are in play in frame
                        // 3.
                        asteroids.Clear();
                        asteroids.Add(turned = new Asteroid(texture, new Vector2(158, library.Defender.Location.Y - 41), -3));
                        // This asteroid and the next one are 10 apart and move toward each other;
                        // frame 3 shows that neither is left.
                        asteroids.Add(crashing = new Asteroid(texture, new Vector2(400, 500), 3));
                        asteroids.Add(incoming = new Asteroid(texture, new Vector2(410, 500), -3));
                        // The next two asteroids overlap but move the same way; frame 3 shows that
                        // both stay.
                        overlapping.Add(new Asteroid(texture, new Vector2(500, 100), -3));
                        overlapping.Add(new Asteroid(texture, new Vector2(510, 100), -2));
                        asteroids.AddRange(overlapping);
                        // Frame 3 shows that this asteroid, placed on the first shield, is gone
                        // and that the shields went from 32 to 31.
                        asteroids.Add(onShield = new Asteroid(texture, library.Shields[0].Location, -2));
                        // This asteroid starts at x -31 and moves left; frame 4 shows that it is
                        // gone.
                        asteroids.Add(escaping = new Asteroid(texture, new Vector2(-31, 40), -3));
                        break;
                    case 3:
                        Assert.DoesNotContain(crashing, asteroids);
                        Assert.DoesNotContain(incoming, asteroids);
                        Assert.Contains(overlapping[0], asteroids);
                        Assert.Contains(overlapping[1], asteroids);
                        Assert.DoesNotContain(onShield, asteroids);
                        Assert.Equal(31, library.Shields.Count);
                        break;
                    case 4:
                        // The speed went from -3 to 3 after touching the defender.
                        Assert.Equal(3, turned.Speed);
                        Assert.DoesNotContain(escaping, asteroids);
                        return true;
                }
                return false;
            });
        }

        [Fact]
        public void TheDriveSlowsIncomingAsteroidsOnlyWithPower()
        {
            Asteroid incoming = null;

            GameRun.Play((frame, library, pad) =>
            {
                Texture2D texture = library.Textures["Asteroid"];

                // The trigger is set again each frame from 2 on, because the pad is released
                // before every step; the game reads it from frame 3.
                if (frame >= 2)
                    pad.SetTrigger(true);

                switch (frame)
                {
                    case 1:
                        pad.SetA(true);
                        break;
                    case 2:
                        library.Asteroids.Clear();
                        library.Asteroids.Add(incoming = new Asteroid(texture, new Vector2(600, 100), -4));
                        break;
                    case 3:
                        // No power: full speed.
                        Assert.False(incoming.Slowed);
                        // 600 less the speed of 4 is 596, so no slowing happened.
                        Assert.Equal(596, incoming.Location.X);
                        break;
                    case 50:
                        // 768 ms into the run; turning one back gives power 2.
                        library.Asteroids.Add(new Asteroid(texture, new Vector2(130, library.Defender.Location.Y), -4));
                        break;
                    case 51:
                        Assert.True(incoming.Slowed);
                        // 48 full-speed updates from 596 would give 404; 406 shows the asteroid
                        // moved 2 less.
                        Assert.Equal(406, incoming.Location.X);
                        break;
                    case 53:
                        // Drained at 1 a frame.
                        Assert.False(incoming.Slowed);
                        break;
                    case 90:
                        // Past the 1 s spawn interval, but the drive reset it.
                        Assert.Equal(2, library.Asteroids.Count);
                        break;
                    case 130:
                        // Held with no power, the drive no longer holds the spawns.
                        Assert.Equal(3, library.Asteroids.Count);
                        return true;
                }
                return false;
            });
        }

        [Fact]
        public void LosingTheLastShieldOrBackEndsTheRunThenRetryOrMenu()
        {
            GameRun.Play((frame, library, pad) =>
            {
                Texture2D texture = library.Textures["Asteroid"];

                // A is held for frames 40 to 45.
                if (frame >= 40 && frame < 46)
                    pad.SetA(true);

                switch (frame)
                {
                    case 1:
                        pad.SetA(true);
                        break;
                    case 2:
                        library.Asteroids.Clear();
                        // One asteroid is placed on each shield, so every shield breaks in frame
                        // 3.
                        foreach (Sprite shield in library.Shields)
                            library.Asteroids.Add(new Asteroid(texture, shield.Location, -1));
                        break;
                    case 3:
                        // Game over: A takes Retry at once.
                        Assert.Empty(library.Shields);
                        pad.SetA(true);
                        break;
                    case 4:
                        // The A set at frame 3 started a new run with all 32 shields.
                        Assert.Equal(32, library.Shields.Count);
                        library.Asteroids.Add(new Asteroid(texture, library.Shields[0].Location, -1));
                        break;
                    case 5:
                        Assert.Equal(31, library.Shields.Count);
                        // Back, read in frame 6, ends the run with 31 shields left.
                        pad.SetBack(true);
                        break;
                    case 20:
                        // Down moves the game-over choice from Retry to Menu.
                        pad.SetStickY(-1);
                        break;
                    case 60:
                        // A held for 6 frames on Menu shows the title menu and starts nothing; A there starts.
                        Assert.Equal(31, library.Shields.Count);
                        pad.SetA(true);
                        break;
                    case 61:
                        // 32 shields show that a new run started.
                        Assert.Equal(32, library.Shields.Count);
                        return true;
                }
                return false;
            });
        }
    }
}
