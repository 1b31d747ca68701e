/*
 * Drives a gamepad-controlled game as a four-state machine (menu, instructions, play and game
 * over), where Update changes state and Draw renders whichever state is current. Initialize must
 * run before LoadContent, because it fills the asset list that LoadContent turns into the texture
 * dictionary and the font that every later lookup by name depends on. Starting or retrying calls
 * _SetInitialState to rebuild the defender and shield rows and clear the asteroids. During play
 * each Update spawns asteroids on a timer, turns defender, asteroid and shield overlaps into
 * score, multiplier and power changes, removes destroyed sprites and then moves what remains. A
 * single Time counter serves as the input delay on menus and as the spawn timer in play.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BlockDefense.Classes {
  /// <summary>
  /// Selects which branch both Update and Draw take; Menu is the starting value set in the
  /// constructor.
  /// </summary>
  public enum GameState {
    Menu,
    Instructions,
    InGame,
    GameOver
  }

  /// <summary>
  /// Highlighted entry on the main menu; the thumbstick moves it one step at a time between Start
  /// and Quit without wrapping.
  /// </summary>
  public enum MenuState {
    Start,
    Instructions,
    Quit
  }

  /// <summary>
  /// Highlighted entry on the game-over screen; _SetInitialState does not reset it, so the last
  /// choice stays highlighted after the next game.
  /// </summary>
  public enum GameOverState {
    Retry,
    Menu,
    Quit
  }

  public class GameLibrary {
    public List<Asset> Assets { get; private set; }
    public bool Quit { get; private set; }
    public Defender Defender { get; private set; }
    public List<Sprite> Asteroids { get; private set; }
    public List<Sprite> Shields { get; private set; }
    public List<Sprite> Static { get; private set; }
    public Dictionary<string, Texture2D> Textures { get; private set; }

    private bool Initialized { get; set; }

    /// <summary>
    /// Divisor applied to Rate at each level-up; 1.05 shortens the spawn interval by about 4.8% per
    /// level.
    /// </summary>
    private float Density { get; set; }
    /// <summary>
    /// Spawn interval in seconds: a new asteroid appears once Time exceeds 1000 * Rate
    /// milliseconds.
    /// </summary>
    private float Rate { get; set; }

    private GameState State { get; set; }
    private GameOverState GoState { get; set; }

    /// <summary>
    /// Asteroids spawned since the last level-up; the level advances when it passes 15, that is on
    /// every sixteenth spawn.
    /// </summary>
    private int Count { get; set; }
    private int Level { get; set; }
    private int Multiplier { get; set; }
    /// <summary>
    /// Drive power from 0 to 100: gains are clamped at 100 and it is only decremented while above
    /// 0.
    /// </summary>
    private int Power { get; set; }
    private int Score { get; set; }
    /// <summary>
    /// Milliseconds since the last accepted input on the menu screens, or since the last spawn
    /// during play.
    /// </summary>
    private int Time { get; set; }
    private int PowerTime { get; set; }

    private MenuState MenuState { get; set; }
    private Random Rand { get; set; }

    private SpriteFont Font { get; set; }

    /// <summary>
    /// Play values such as Rate and Level are overwritten by _SetInitialState when a game starts,
    /// and Time starts at 200 so the first menu input is accepted once any time has passed.
    /// </summary>
    public GameLibrary() {
      Assets = new List<Asset>();
      Asteroids = new List<Sprite>();
      Rand = new Random();
      Shields = new List<Sprite>();
      Static = new List<Sprite>();
      Textures = new Dictionary<string, Texture2D>();

      Count = 0;
      Density = 1.05f;
      Initialized = false;
      Level = 1;
      Multiplier = 1;
      Score = 0;
      Rate = 0.01f;
      Time = 200;
      Power = 0;
      PowerTime = 2000;
      State = GameState.Menu;
    }

    /// <summary>
    /// Only queues asset descriptions; nothing is loaded until LoadContent.
    /// </summary>
    public void Initialize() {
      _LoadAssetList();
    }

    /// <summary>
    /// Dictionary.Add throws if two textures share a name, and if several fonts are listed the last
    /// one loaded is kept.
    /// </summary>
    public void LoadContent(ContentManager content) {
      foreach (Asset a in Assets) {
        switch (a.Type) {
          case "Texture2D":
            Textures.Add(a.Name, content.Load<Texture2D>(a.Path));
            break;
          case "SpriteFont":
            Font = content.Load<SpriteFont>(a.Path);
            break;
        }
      }

      // These lookups need the Background and Border entries from the asset list; the static
      // sprites are drawn beneath every screen in Draw.
      Static.Add(new Sprite(Textures["Background"], new Vector2(0, 0), 1));
      Static.Add(new Sprite(Textures["Border"], new Vector2(0, 30), 1));
      Static.Add(new Sprite(Textures["Border"], new Vector2(0, 565), 1));
    }

    public void Update(GameTime gameTime, Rectangle clientBounds) {
      GamePadState gamepad = GamePad.GetState(PlayerIndex.One);

      // Sprites destroyed this frame are collected here and removed only after the loop, since
      // changing Asteroids inside its foreach would throw.
      List<Sprite> remove = new List<Sprite>();
      List<Sprite> crashed;
      Rectangle overlap;
      Sprite shield;

      switch (State) {
        case GameState.Menu:
          // Input counts only after more than 200 ms since the last accepted input, so a held
          // button or stick moves the selection once per interval rather than every frame.
          Time += gameTime.ElapsedGameTime.Milliseconds;

          if (gamepad.Buttons.A == ButtonState.Pressed && Time > 200) {
            switch (MenuState) {
              case MenuState.Start:
                Time = 0;
                _SetInitialState(clientBounds);
                State = GameState.InGame;
                break;
              case MenuState.Instructions:
                Time = 0;
                State = GameState.Instructions;
                break;
              case MenuState.Quit:
                Quit = true;
                break;
            }
          }
          else if (gamepad.ThumbSticks.Left.Y > 0 && Time > 200) {
            // Stick up moves the highlight one entry toward Start and stops there.
            Time = 0;

            switch (MenuState) {
              case MenuState.Start:
                break;
              case MenuState.Instructions:
                MenuState = MenuState.Start;
                break;
              case MenuState.Quit:
                MenuState = MenuState.Instructions;
                break;
            }
          }
          else if (gamepad.ThumbSticks.Left.Y < 0 && Time > 200) {
            // Stick down moves the highlight one entry toward Quit and stops there.
            Time = 0;

            switch (MenuState) {
              case MenuState.Start:
                MenuState = MenuState.Instructions;
                break;
              case MenuState.Instructions:
                MenuState = MenuState.Quit;
                break;
              case MenuState.Quit:
                break;
            }
          }

          break;
        case GameState.Instructions:
          Time += gameTime.ElapsedGameTime.Milliseconds;

          if (gamepad.Buttons.A == ButtonState.Pressed && Time > 200) {
            Time = 0;
            State = GameState.Menu;
          }

          break;
        case GameState.InGame:
          // Back switches to GameOver, but the rest of this case still runs for the current frame.
          if (gamepad.Buttons.Back == ButtonState.Pressed)
            State = GameState.GameOver;

          Time += gameTime.ElapsedGameTime.Milliseconds;
          PowerTime += gameTime.ElapsedGameTime.Milliseconds;

          // After a new game Rate is 1, so an asteroid spawns every 1000 ms; after sixteen spawns
          // Rate becomes 1/1.05 and the interval drops to about 952 ms.
          if (Time > 1000 * Rate) {
            Time = 0;
            // Spawns just past the right edge at a random height: with a 600-pixel client and a
            // 32-pixel texture, Rand.Next(494) + 37 gives y from 37 to 530. Speed is -Clamp(r * 4,
            // 2, 4), between -4 and -2; r = 0.3 gives 1.2, clamped to 2, so speed is -2.
            Asteroids.Add(new Asteroid(Textures["Asteroid"], new Vector2(clientBounds.Width + 1, Rand.Next(clientBounds.Height - 74 - Textures["Asteroid"].Height) + 37), -MathHelper.Clamp((float)Rand.NextDouble() * 4.0f, 2, 4)));
            ++Count;

            if (Count > 15) {
              Count = 0;
              Rate /= Density;
              ++Level;
            }
          }

          // A held trigger spends 1 Power per frame and resets the spawn timer, so no asteroids
          // spawn while the drive is held and has power. The 2000 ms gate is met from the start
          // because PowerTime only ever grows.
          if (PowerTime > 2000 && gamepad.Triggers.Right > 0 && Power > 0) {
            Time = 0;
            --Power;
          }

          // A negative Speed marks an asteroid still moving left; one reflected by the defender
          // has a positive Speed.
          foreach (Asteroid ast in Asteroids) {
            if (ast.OutOfBounds) {
              // Losing a leftward asteroid off the screen costs one multiplier step, never
              // dropping below 1.
              if (Math.Sign(ast.Speed) == -1) {
                --Multiplier;

                if (Multiplier < 1)
                  Multiplier = 1;
              }

              remove.Add(ast);
              continue;
            }

            // Rectangle.Intersect returns an empty rectangle when the bounds do not meet, so a
            // nonzero width or height means contact.
            overlap = Rectangle.Intersect(Defender.Bounds, ast.Bounds);

            // Only leftward asteroids bounce; reversing the sign stops the same asteroid from
            // scoring again on later frames while it still overlaps.
            if (Math.Sign(ast.Speed) == -1 && (overlap.Width != 0 || overlap.Height != 0)) {
              ast.Speed = -ast.Speed;

              Score += Multiplier * 10;
              Power += 2;

              if (Power > 100)
                Power = 100;
            }

            // Finds the other asteroids this one has hit. Two leftward asteroids are ignored, a
            // pair moving in opposite directions or both rightward can collide, and anything
            // already marked for removal is skipped, so one wreck is not counted twice.
            crashed = Asteroids.FindAll(
              delegate(Sprite s) {
                bool rm = remove.Exists(delegate(Sprite t) { return t.Id == s.Id || t.Id == ast.Id; });
                // The sign of the quotient is -1 only when the two speeds have opposite signs.
                bool canCollide = Math.Sign(ast.Speed / ((Asteroid)s).Speed) == -1 || (Math.Sign(ast.Speed) == 1 && Math.Sign(((Asteroid)s).Speed) == 1);

                overlap = Rectangle.Intersect(s.Bounds, ast.Bounds);

                return s.Id != ast.Id && canCollide && !rm && (overlap.Width != 0 || overlap.Height != 0);
              }
            );

            // A crash scores 20 times the multiplier before raising it: at 3x it adds 60 and the
            // multiplier becomes 4.
            if (crashed.Count != 0) {
              Score += Multiplier * 20;
              ++Multiplier;

              remove.Add(ast);
              remove.AddRange(crashed);

              Power += 4;

              if (Power > 100)
                Power = 100;
            }

            // Takes the first overlapping shield; only that shield is destroyed, together with the
            // asteroid.
            shield = Shields.Find(
              delegate(Sprite s) {
                overlap = Rectangle.Intersect(s.Bounds, ast.Bounds);

                return overlap.Width != 0 || overlap.Height != 0;
              }
            );

            if (shield != null) {
              remove.Add(shield);
              remove.Add(ast);

              // Halves the multiplier with integer division and floors it at 1: 5 becomes 2, and 1
              // stays 1.
              if (Multiplier / 2 == 0)
                Multiplier = 1;
              else
                Multiplier /= 2;
            }
          }

          // List.Remove returns false for an item the list does not hold, so each sprite can be
          // tried against both lists.
          foreach (Sprite s in remove) {
            Asteroids.Remove(s);
            Shields.Remove(s);
          }

          remove.Clear();
          Defender.Update(gameTime, clientBounds);

          foreach (Asteroid ast in Asteroids) {
            // Slowed is re-evaluated every frame, so releasing the trigger or running out of power
            // frees all asteroids at once; rightward asteroids are never slowed.
            if (gamepad.Triggers.Right > 0 && Math.Sign(ast.Speed) == -1 && Power > 0)
              ast.Slowed = true;
            else
              ast.Slowed = false;
            ast.Update(gameTime, clientBounds);
          }

          // With every shield gone play ends; Time is set to 200 so the game-over menu accepts
          // input on the next frame with nonzero elapsed time.
          if (Shields.Count == 0) {
            State = GameState.GameOver;
            Time = 200;
          }

          break;
        case GameState.GameOver:
          Time += gameTime.ElapsedGameTime.Milliseconds;

          // Same delayed selection as the main menu, but Retry calls _SetInitialState and starts a
          // fresh game directly.
          if (gamepad.Buttons.A == ButtonState.Pressed && Time > 200) {
            switch (GoState) {
              case GameOverState.Retry:
                Time = 0;
                _SetInitialState(clientBounds);
                State = GameState.InGame;
                break;
              case GameOverState.Menu:
                Time = 0;
                State = GameState.Menu;
                break;
              case GameOverState.Quit:
                Quit = true;
                break;
            }
          }
          else if (gamepad.ThumbSticks.Left.Y > 0 && Time > 200) {
            Time = 0;

            switch (GoState) {
              case GameOverState.Retry:
                break;
              case GameOverState.Menu:
                GoState = GameOverState.Retry;
                break;
              case GameOverState.Quit:
                GoState = GameOverState.Menu;
                break;
            }
          }
          else if (gamepad.ThumbSticks.Left.Y < 0 && Time > 200) {
            Time = 0;

            switch (GoState) {
              case GameOverState.Retry:
                GoState = GameOverState.Menu;
                break;
              case GameOverState.Menu:
                GoState = GameOverState.Quit;
                break;
              case GameOverState.Quit:
                break;
            }
          }
          break;
      }
    }

    public void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
      foreach (Sprite s in Static)
        s.Draw(gameTime, spriteBatch);

      // Static sprites are drawn first in every state, so everything drawn after them lands on
      // top.
      switch (State) {
        case GameState.Menu:
          spriteBatch.Draw(Textures["Title"], new Vector2(0, 0), Color.White);

          // The selected entry is drawn in red and the others in white.
          switch (MenuState) {
            case MenuState.Start:
              spriteBatch.DrawString(Font, "Start", new Vector2(375, 300), Color.Red);
              spriteBatch.DrawString(Font, "Instructions", new Vector2(345, 330), Color.White);
              spriteBatch.DrawString(Font, "Quit", new Vector2(378, 360), Color.White);
              break;
            case MenuState.Instructions:
              spriteBatch.DrawString(Font, "Start", new Vector2(375, 300), Color.White);
              spriteBatch.DrawString(Font, "Instructions", new Vector2(345, 330), Color.Red);
              spriteBatch.DrawString(Font, "Quit", new Vector2(378, 360), Color.White);
              break;
            case MenuState.Quit:
              spriteBatch.DrawString(Font, "Start", new Vector2(375, 300), Color.White);
              spriteBatch.DrawString(Font, "Instructions", new Vector2(345, 330), Color.White);
              spriteBatch.DrawString(Font, "Quit", new Vector2(378, 360), Color.Red);
              break;
          }

          break;
        case GameState.Instructions:
          spriteBatch.Draw(Textures["Instructions"], new Vector2(0, 0), Color.White);
          break;
        case GameState.InGame:
          Defender.Draw(gameTime, spriteBatch);

          foreach (Sprite s in Asteroids)
            s.Draw(gameTime, spriteBatch);

          foreach (Sprite s in Shields)
            s.Draw(gameTime, spriteBatch);

          // The source rectangle clips the Power texture to Power * 8 pixels wide: 25 power shows
          // 200 pixels, and the full 100 shows 800.
          spriteBatch.Draw(Textures["Power"], new Vector2(0, 0), new Rectangle(0, 0, Power * 8, 30), Color.White);

          spriteBatch.DrawString(Font, "Level: " + Level.ToString() + " Multiplier: " + Multiplier.ToString() + "x Score: " + Score.ToString(),
            new Vector2(5, 575), Color.White);

          spriteBatch.DrawString(Font, "Temporal Displacment Drive Power", new Vector2(5, 5), Color.White);

          break;
        case GameState.GameOver:
          spriteBatch.DrawString(Font, "GAME OVER", new Vector2(348, 200), Color.White);
          spriteBatch.DrawString(Font, "Score : " + Score.ToString(), new Vector2(348, 230), Color.White);

          switch (GoState) {
            case GameOverState.Retry:
              spriteBatch.DrawString(Font, "Retry", new Vector2(375, 300), Color.Red);
              spriteBatch.DrawString(Font, "Menu", new Vector2(374, 330), Color.White);
              spriteBatch.DrawString(Font, "Quit", new Vector2(378, 360), Color.White);
              break;
            case GameOverState.Menu:
              spriteBatch.DrawString(Font, "Retry", new Vector2(375, 300), Color.White);
              spriteBatch.DrawString(Font, "Menu", new Vector2(374, 330), Color.Red);
              spriteBatch.DrawString(Font, "Quit", new Vector2(378, 360), Color.White);
              break;
            case GameOverState.Quit:
              spriteBatch.DrawString(Font, "Retry", new Vector2(375, 300), Color.White);
              spriteBatch.DrawString(Font, "Menu", new Vector2(374, 330), Color.White);
              spriteBatch.DrawString(Font, "Quit", new Vector2(378, 360), Color.Red);
              break;
          }
          break;
      }
    }

    /// <summary>
    /// Rebuilds a game around the vertical centre cy of the client area; Power, PowerTime, Density
    /// and GoState keep their values.
    /// </summary>
    private void _SetInitialState(Rectangle clientBounds) {
      int cy = clientBounds.Height / 2;

      Time = 0;

      Defender = new Defender(Textures["Defender"], new Vector2(140, cy - Textures["Defender"].Height / 2), 0);

      Shields.Clear();

      // Builds four rows above and four below the centre, each row a base at x 0 with red, yellow
      // and green shields at x 64, 82 and 100, making 32 sprites. With a base height of 20 and cy
      // 300, the first rows start at y 279 and 301 and the next at 257 and 323, leaving 2 pixels
      // between neighbouring rows.
      for (int i = 0; i < 4; ++i) {
        Shields.Add(new Shield(Textures["Base"], new Vector2(0, cy - (Textures["Base"].Height) * (i + 1) - (2 * i + 1)), 0));
        Shields.Add(new Shield(Textures["RedShield"], new Vector2(64, cy - (Textures["Base"].Height) * (i + 1) - (2 * i + 1)), 0));
        Shields.Add(new Shield(Textures["YellowShield"], new Vector2(82, cy - (Textures["Base"].Height) * (i + 1) - (2 * i + 1)), 0));
        Shields.Add(new Shield(Textures["GreenShield"], new Vector2(100, cy - (Textures["Base"].Height) * (i + 1) - (2 * i + 1)), 0));

        Shields.Add(new Shield(Textures["Base"], new Vector2(0, cy + (Textures["Base"].Height) * i + (2 * i + 1)), 0));
        Shields.Add(new Shield(Textures["RedShield"], new Vector2(64, cy + (Textures["Base"].Height) * i + (2 * i + 1)), 0));
        Shields.Add(new Shield(Textures["YellowShield"], new Vector2(82, cy + (Textures["Base"].Height) * i + (2 * i + 1)), 0));
        Shields.Add(new Shield(Textures["GreenShield"], new Vector2(100, cy + (Textures["Base"].Height) * i + (2 * i + 1)), 0));
      }
      Asteroids.Clear();

      Count = 0;
      // Level restarts at 0 and Rate at 1, so the first spawn interval of the new game is 1000 ms.
      Level = 0;
      Score = 0;
      Multiplier = 1;
      Rate = 1;
    }

    /// <summary>
    /// Each entry holds a name, a content path and a type; the name becomes the key in Textures,
    /// and the type picks the loader in LoadContent.
    /// </summary>
    private void _LoadAssetList() {
      Assets.Add(new Asset("Asteroid", @"Images/Asteroid", "Texture2D"));
      Assets.Add(new Asset("Background", @"Images/Background", "Texture2D"));
      Assets.Add(new Asset("Base", @"Images/Base", "Texture2D"));
      Assets.Add(new Asset("Border", @"Images/Border", "Texture2D"));
      Assets.Add(new Asset("Defender", @"Images/Defender", "Texture2D"));
      Assets.Add(new Asset("GreenShield", @"Images/GreenShield", "Texture2D"));
      Assets.Add(new Asset("YellowShield", @"Images/YellowShield", "Texture2D"));
      Assets.Add(new Asset("RedShield", @"Images/RedShield", "Texture2D"));
      Assets.Add(new Asset("Power", @"Images/Power", "Texture2D"));
      Assets.Add(new Asset("Title", @"Images/Title", "Texture2D"));
      Assets.Add(new Asset("Instructions", @"Images/Instructions", "Texture2D"));

      // This entry goes through the SpriteFont case, so its name is never used as a key.
      Assets.Add(new Asset("Arial", @"Fonts/Arial", "SpriteFont"));
    }
  }
}
