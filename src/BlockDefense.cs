using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BlockDefense.Classes;

namespace BlockDefense
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class BlockDefense : Game
    {
        public GraphicsDeviceManager Graphics { get; private set; }
        public SpriteBatch SpriteBatch { get; private set; }
        public GameLibrary Library { get; private set; }

        public BlockDefense()
        {
            Graphics = new GraphicsDeviceManager(this);
            // The layout is drawn for an 800 x 600 back buffer.
            Graphics.PreferredBackBufferHeight = 600;
            Content.RootDirectory = "Content";
            // GameLibrary owns the game state; this class only forwards the loop calls to it.
            Library = new GameLibrary();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Runs before base.Initialize, which calls LoadContent, so the library is initialized
            // before Library.LoadContent.
            Library.Initialize();
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            // SpriteBatch is created first because drawing later depends on it; the library loads
            // its assets through the shared ContentManager rooted at "Content".
            Library.LoadContent(Content);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (Library.Quit)
                Exit();

            // Window.ClientBounds is read every frame, so sprites use the current window size for
            // clamping and out-of-bounds checks.
            Library.Update(gameTime, Window.ClientBounds);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clearing every frame keeps moved sprites from leaving trails.
            GraphicsDevice.Clear(Color.Black);

            // Deferred mode draws in call order and ignores each sprite's Depth.
            this.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            Library.Draw(gameTime, this.SpriteBatch);

            this.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
