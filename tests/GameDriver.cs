using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObnoRen.Input;
using ObnoRen.Menu;
using ObnoRen.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoomRental.Tests
{
    /// <summary>
    /// Runs a RoomRentalGame frame by frame, with its storage folder in a temporary folder, and
    /// hands key presses to the screen on top.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        public RoomRentalGame Game { get; private set; }

        public string StorageRoot { get; private set; }

        public GameDriver(string storageRoot = null)
        {
            StorageRoot = storageRoot ?? Directory.CreateTempSubdirectory("roomrental").FullName;
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", StorageRoot);
            Game = new RoomRentalGame();
            Frames(40);
        }

        public ScreenManager ScreenManager
        {
            get { return Game.Components.OfType<ScreenManager>().Single(); }
        }

        public IGameOptions Options
        {
            get { return (IGameOptions)Game.Services.GetService(typeof(IGameOptions)); }
        }

        public GameScreen[] Screens
        {
            get { return ScreenManager.GetScreens(); }
        }

        public GameScreen Top
        {
            get { return Screens.Last(); }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// One new key press by the player, handed to the top screen, then the frames after it.
        /// </summary>
        public void Press(Keys key, PlayerIndex player = PlayerIndex.One, int frames = 40)
        {
            Top.HandleInput(Input(key, player));
            Frames(frames);
        }

        public static InputState Input(Keys key, PlayerIndex player = PlayerIndex.One)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[player] = new KeyboardState(key);
            return input;
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
