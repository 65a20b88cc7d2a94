/*
 * Keeps the stack of screens. Each frame it reads the input once, updates every screen from the
 * top down, gives the input to the top screen that is on or coming on, and tells each screen
 * whether a screen above it covers it. Draw draws every screen that is not hidden, bottom to top.
 * It also holds what the screens share: the sprite batch, the font, the shared textures, the random
 * numbers and the sound.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObnoRen.Audio;
using ObnoRen.Input;
using ObnoRen.Storage;

namespace ObnoRen.Menu
{
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        Texture2D blankTexture;
        AudioManager audio;

        bool isInitialized;

        #endregion

        #region Properties

        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// The font menus draw with; a screen may set its own.
        /// </summary>
        public SpriteFont Font { get; set; }

        public Texture2D BackgroundTexture { get; private set; }

        public Texture2D PlayerIndexTexture { get; private set; }

        /// <summary>
        /// The signed-in gamers' pictures, by seat.
        /// </summary>
        public Texture2D[] PlayerTexture { get; private set; }

        public Random Rand { get; private set; }

        #endregion

        #region Initialization

        public ScreenManager(Game game)
            : base(game)
        {
            Rand = new Random();
            PlayerTexture = new Texture2D[4];
        }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        /// <summary>
        /// Loads the shared content first, then the content of every screen added so far.
        /// </summary>
        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = content.Load<SpriteFont>("Fonts/MainMenu");
            blankTexture = content.Load<Texture2D>("Textures/blank");
            BackgroundTexture = content.Load<Texture2D>("Textures/background");
            PlayerIndexTexture = content.Load<Texture2D>("Textures/PlayerIndex");
            audio = new AudioManager(content);

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            input.Update();

            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                }
            }
        }

        #endregion

        #region Public Methods

        public void AddScreen(GameScreen screen)
        {
            AddScreen(screen, null);
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen at once, without its transition; ExitScreen lets it go off first.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// A copy of the screen stack, bottom first.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// A new match: no gamer pictures yet.
        /// </summary>
        public void UpdatePlayers()
        {
            PlayerTexture = new Texture2D[4];
        }

        /// <summary>
        /// Darkens the whole screen; alpha runs from 0 (unchanged) to 255 (black).
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin();
            SpriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                             Color.Black * (alpha / 255f));
            SpriteBatch.End();
        }

        /// <summary>
        /// Plays a sound effect while the saved options have sound effects on.
        /// </summary>
        public void PlayEffect(string name)
        {
            IGameOptions options = (IGameOptions)Game.Services.GetService(typeof(IGameOptions));
            if (options.SaveInfo.SoundEffects)
            {
                audio.PlayEffect(name);
            }
        }

        public void PlayCue(int index)
        {
            audio.PlayCue(index);
        }

        public void StopMusic()
        {
            audio.StopMusic();
        }

        #endregion
    }
}
