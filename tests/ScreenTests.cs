/*
 * Drives the whole game through GameDriver by pressing keys, running frames and calling
 * HandleInput, then checks the screen stack through Top and Screens, the saved options and the
 * match state. Choose selects a menu entry by its label and presses Enter, and most tests are
 * built from it. StartMatch goes through Play and Match Options and returns the live GameState
 * from the game services, which FinishMatch then fills directly before handing the last wall to
 * the computer. RunUntil pumps frames against wall-clock time because the computer waits in real
 * time. Guide.IsTrialMode is static and shared, so the one test that clears it sets it back
 * afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ObnoRen.Menu;
using RoomRental.Classes;
using RoomRental.GameComponents;
using RoomRental.Screens;
using Xunit;

namespace RoomRental.Tests
{
    /// <summary>
    /// One test a job of the game, run through RoomRentalGame as it starts.
    /// </summary>
    public class ScreenTests
    {
        /// <summary>
        /// Gets the text of a message box by reading its private "message" field through
        /// reflection. If that field is renamed, GetField returns null and this call throws.
        /// </summary>
        static string Message(MessageBoxScreen box)
        {
            return (string)typeof(MessageBoxScreen).GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        /// <summary>
        /// Single throws when no entry, or more than one entry, has exactly this label. A failed
        /// match therefore fails the test at this point instead of pressing Enter on the wrong
        /// entry.
        /// </summary>
        static void Choose(GameDriver driver, string entry)
        {
            // The top screen must be a MenuScreen, or the cast throws.
            MenuScreen menu = (MenuScreen)driver.Top;
            menu.SelectedEntry = menu.MenuEntries.IndexOf(menu.MenuEntries.Single(e => e.Text == entry));
            driver.Press(Keys.Enter);
        }

        static RoomRentalSaveInfo SaveInfo(GameDriver driver)
        {
            return (RoomRentalSaveInfo)driver.Options.SaveInfo;
        }

        /// <summary>
        /// Play, then Continue on Match Options: the match is on once its screen is on top.
        /// </summary>
        static GameState StartMatch(GameDriver driver)
        {
            Choose(driver, Resources.Play);
            Assert.Equal(Resources.MatchOptions, ((MenuScreen)driver.Top).MenuTitle);
            Choose(driver, Resources.Continue);
            // The gameplay screen is not checked at once; forty frames run first.
            driver.Frames(40);
            Assert.IsType<GameplayScreen>(driver.Top);
            // The state is fetched under IGameState and cast to GameState, so tests can read and
            // change the board directly.
            return (GameState)driver.Game.Services.GetService(typeof(RoomRental.Interfaces.IGameState));
        }

        /// <summary>
        /// Runs frames until done, for at most ten seconds: a computer waits a second of wall-clock
        /// time before each wall it places.
        /// </summary>
        static void RunUntil(GameDriver driver, Func<bool> done)
        {
            // Stopwatch measures real time, not game time, so a computer's one-second wait still
            // passes. The loop stops quietly after ten seconds, so callers check the result
            // themselves.
            Stopwatch clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                driver.Frames(1);
            }
        }

        static void UntilHumanTurn(GameDriver driver, GameState state)
        {
            RunUntil(driver, () => !state.CurrentPlayer.Bot);
            Assert.False(state.CurrentPlayer.Bot);
        }

        /// <summary>
        /// Places every wall but one that is still free, then gives the turn to the computer,
        /// which places that last wall through the screen.
        /// </summary>
        static void FinishMatch(GameDriver driver, GameState state)
        {
            // The first free turn is kept for the computer, and every other free turn is executed
            // directly on the state. With no free turns left, the [0] index throws.
            Turn last = state.BoardState.GetPossibleTurns()[0];
            foreach (Turn turn in state.BoardState.GetPossibleTurns().Skip(1))
            {
                state.ExecuteTurn(turn);
            }
            // This gives the turn to the first seat whose player is a bot. FindIndex returns -1
            // when there is no such seat.
            state.PlayersTurn = Array.FindIndex(state.Players, p => p.Bot);
            RunUntil(driver, () => driver.Top is EndOfGameScreen);
            // The kept wall must have been placed by the computer, and that placement must have
            // ended the game.
            Assert.True(state.IsPlaced(last.X, last.Y, last.Wall));
            Assert.True(state.EndGame);
            // The end screen must still be on top after forty more frames.
            driver.Frames(40);
            Assert.IsType<EndOfGameScreen>(driver.Top);
        }

        [Fact]
        public void StartShowsTheBackgroundAndTheMainMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                // Screens[0] is the bottom of the stack: the background sits under the main menu.
                Assert.IsType<BackgroundScreen>(driver.Screens[0]);
                MainMenuScreen menu = Assert.IsType<MainMenuScreen>(driver.Screens[1]);
                Assert.Equal("Room Rental", menu.MenuTitle);
            }

            // A corrupt options file keeps the defaults, and the file is closed again.
            string root = Directory.CreateTempSubdirectory("roomrental").FullName;
            string file = Path.Combine(root, "RoomRental", "options.sav");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "<RoomRentalSaveInfo><Width>");
            using (GameDriver driver = new GameDriver(root))
            {
                Assert.IsType<MainMenuScreen>(driver.Top);
                Assert.Equal(3, SaveInfo(driver).Width);
                // Opening the file with FileShare.None throws if the game still holds a handle to
                // it, so this line checks that the file was closed.
                File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            }
        }

        [Fact]
        public void MainMenuWrapsPurchaseAsksToSignInAndExitAsksFirst()
        {
            using (GameDriver driver = new GameDriver())
            {
                MenuScreen menu = (MenuScreen)driver.Top;
                Assert.Equal(new[] { "Play", "Options", "How to Play", "Purchase", "Credits", "Exit" },
                             menu.MenuEntries.Select(e => e.Text));
                // The selection wraps: Down from the last entry goes to 0, and Up from 0 goes back
                // to the last entry.
                menu.SelectedEntry = menu.MenuEntries.Count - 1;
                driver.Press(Keys.Down);
                Assert.Equal(0, menu.SelectedEntry);
                driver.Press(Keys.Up);
                Assert.Equal(menu.MenuEntries.Count - 1, menu.SelectedEntry);

                Choose(driver, Resources.Purchase);
                Assert.Equal("Please sign in to purchase the game.", Message((MessageBoxScreen)driver.Top));
                driver.Press(Keys.Enter);
                // Closing the box returns to the same menu instance, not a new one.
                Assert.Same(menu, driver.Top);

                bool exiting = false;
                // Escape cancels the exit question without raising Exiting. Only a confirmed
                // second try raises it.
                driver.Game.Exiting += (sender, e) => exiting = true;
                Choose(driver, Resources.Exit);
                Assert.Equal("Are you sure you want to exit this application?", Message((MessageBoxScreen)driver.Top));
                driver.Press(Keys.Escape);
                Assert.Same(menu, driver.Top);
                Assert.False(exiting);

                Choose(driver, Resources.Exit);
                driver.Press(Keys.Enter, PlayerIndex.One, 2);
                Assert.True(exiting);
            }
        }

        [Fact]
        public void MenuSelectionCarriesThePlayerThatPressed()
        {
            using (GameDriver driver = new GameDriver())
            {
                ((MenuScreen)driver.Top).SelectedEntry = 1;
                driver.Press(Keys.Space, PlayerIndex.Two);

                Assert.IsType<OptionsMenuScreen>(driver.Top);
                Assert.Equal(PlayerIndex.Two, driver.Top.ControllingPlayer);
            }
        }

        [Fact]
        public void PurchaseBoxRaisesPurchasedOnSelectAndCanceledOnEscape()
        {
            using (GameDriver driver = new GameDriver())
            {
                // raised starts as null, and concatenating onto null acts like an empty string. So
                // "Purchased Three" proves that only Purchased fired, and that Accepted did not.
                string raised = null;
                MessageBoxScreen box = new MessageBoxScreen("?") { ShowPurchase = true };
                box.Accepted += (sender, e) => raised += "Accepted";
                box.Purchased += (sender, e) => raised += "Purchased " + e.PlayerIndex;
                box.Canceled += (sender, e) => raised += "Canceled";
                driver.ScreenManager.AddScreen(box);

                driver.Press(Keys.Enter, PlayerIndex.Three);
                Assert.Equal("Purchased Three", raised);
                // Choosing an entry also removes the box from the stack.
                Assert.DoesNotContain(box, driver.Screens);

                raised = null;
                MessageBoxScreen second = new MessageBoxScreen("?") { ShowPurchase = true };
                second.Canceled += (sender, e) => raised += "Canceled";
                driver.ScreenManager.AddScreen(second);
                // Escape on the second box raises Canceled, with Enter never pressed.
                driver.Press(Keys.Escape);
                Assert.Equal("Canceled", raised);
            }
        }

        [Fact]
        public void OptionsToggleLockInTrialAndAreSavedForTheNextStart()
        {
            string root;
            using (GameDriver driver = new GameDriver())
            {
                root = driver.StorageRoot;
                Choose(driver, Resources.Options);
                MenuScreen options = (MenuScreen)driver.Top;
                Assert.Equal("Default Options", options.MenuTitle);

                // Each toggle label shows the current value, and choosing it flips that value.
                // Bonus Tiles therefore becomes Classic, and Off becomes On.
                Choose(driver, "Mode: Bonus Tiles");
                Choose(driver, "Vibration: Off");
                Choose(driver, "Music: On");
                Choose(driver, "Sound Effects: On");
                Assert.Equal(new[] { "Mode: Classic", "Vibration: On", "Music: Off", "Sound Effects: Off" },
                             options.MenuEntries.Skip(4).Take(4).Select(e => e.Text));
                // Music and sound effects are written to the save info at once, before the options
                // are left.
                Assert.False(SaveInfo(driver).Music);
                Assert.False(SaveInfo(driver).SoundEffects);

                // In trial mode, choosing the width opens a purchase box instead of changing the
                // width. Accepting it while signed out shows the not-signed-in error, and the
                // width label stays at 3.
                Choose(driver, Resources.WidthMenu + "3");
                MessageBoxScreen purchase = Assert.IsType<MessageBoxScreen>(driver.Top);
                Assert.True(purchase.ShowPurchase);
                driver.Press(Keys.Enter);
                Assert.Equal(Resources.ErrorNotSignedIn, Message((MessageBoxScreen)driver.Top));
                driver.Press(Keys.Enter);
                Assert.Equal(Resources.WidthMenu + "3", options.MenuEntries[0].Text);

                // Leaving with Back writes options.sav under the storage root. A second driver
                // started on that root reads it back: Mode 0 is Classic and Vibration 1f is On.
                Choose(driver, Resources.Back);
                Assert.True(File.Exists(Path.Combine(root, "RoomRental", "options.sav")));
                Assert.IsType<MainMenuScreen>(driver.Top);
            }

            using (GameDriver driver = new GameDriver(root))
            {
                RoomRentalSaveInfo saved = SaveInfo(driver);
                Assert.Equal(0, saved.Mode);
                Assert.Equal(1f, saved.Vibration);
                Assert.False(saved.Music);
                Assert.False(saved.SoundEffects);
            }
        }

        [Fact]
        public void PaidGameCyclesTheBoardWidth()
        {
            // The static flag is cleared so the width can change, and the finally block restores
            // trial mode for the other tests.
            Guide.IsTrialMode = false;
            try
            {
                using (GameDriver driver = new GameDriver())
                {
                    Choose(driver, Resources.Options);
                    MenuScreen options = (MenuScreen)driver.Top;
                    // Seven presses step the width from 3 up to 10; the eighth wraps it back to 3.
                    for (int width = 4; width <= 10; width++)
                    {
                        // HandleInput is called directly, with no frames run in between.
                        driver.Top.HandleInput(GameDriver.Input(Keys.Enter));
                        Assert.Equal(Resources.WidthMenu + width, options.MenuEntries[0].Text);
                    }
                    driver.Top.HandleInput(GameDriver.Input(Keys.Enter));
                    Assert.Equal(Resources.WidthMenu + "3", options.MenuEntries[0].Text);
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void HumanPlacesAnEmptyWallAndIsRefusedAPlacedOne()
        {
            using (GameDriver driver = new GameDriver())
            {
                // The default match is 3 by 3, with a human in seat 0 and the computer in seat 1.
                GameState state = StartMatch(driver);
                Assert.Equal(3, state.BoardState.Width);
                Assert.Equal(3, state.BoardState.Height);
                Assert.IsType<HumanPlayer>(state.Players[0]);
                Assert.IsType<BotPlayer>(state.Players[1]);

                UntilHumanTurn(driver, state);
                // If the computer moved first and took the starting wall (1,1,0), Home turns the
                // selection to (1,1,1), which is still free: only one wall stands.
                int wall = state.IsPlaced(1, 1, 0) ? 1 : 0;
                if (wall == 1)
                {
                    driver.Top.HandleInput(GameDriver.Input(Keys.Home));
                    driver.Frames(1);
                }
                // Counting the free turns before and after shows the placement took exactly one
                // wall. The turn then passes to the computer.
                int free = state.BoardState.GetPossibleTurns().Count;
                driver.Top.HandleInput(GameDriver.Input(Keys.Enter));
                driver.Frames(1);
                Assert.True(state.IsPlaced(1, 1, wall));
                Assert.Equal(free - 1, state.BoardState.GetPossibleTurns().Count);
                Assert.True(state.CurrentPlayer.Bot);

                UntilHumanTurn(driver, state);
                free = state.BoardState.GetPossibleTurns().Count;
                // Pressing Enter again without moving aims at a wall that is already placed. The
                // test expects the free count to stay the same and the human to keep the turn.
                driver.Top.HandleInput(GameDriver.Input(Keys.Enter));
                driver.Frames(1);
                Assert.Equal(free, state.BoardState.GetPossibleTurns().Count);
                Assert.False(state.CurrentPlayer.Bot);
            }
        }

        [Fact]
        public void BonusModePlacesMirroredTilesAndClassicNone()
        {
            using (GameDriver driver = new GameDriver())
            {
                GameState state = StartMatch(driver);
                // Cells are indexed [x][y]. On a 3 by 3 board each value must equal its mirror
                // across both axes; for example, (0,1) must match (2,1), and (1,0) must match
                // (1,2). The default mode places tiles.
                Cell[][] cells = state.BoardState.Cells;
                // A later tile may cover an earlier one, so either kind may be gone.
                Assert.Contains(cells.SelectMany(c => c), c => c.Value != 1);
                for (int x = 0; x < 3; x++)
                {
                    for (int y = 0; y < 3; y++)
                    {
                        Assert.Equal(cells[x][y].Value, cells[2 - x][y].Value);
                        Assert.Equal(cells[x][y].Value, cells[x][2 - y].Value);
                    }
                }
            }
            using (GameDriver driver = new GameDriver())
            {
                // Setting Mode to 0 on the save info before the match gives Classic, in which
                // every cell keeps the value 1.
                SaveInfo(driver).Mode = 0;
                GameState state = StartMatch(driver);
                Assert.All(state.BoardState.Cells.SelectMany(c => c), c => Assert.Equal(1, c.Value));
            }
        }

        [Fact]
        public void EndOfGameOffersANewGameAndTheWayBackToTheMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                GameState state = StartMatch(driver);
                FinishMatch(driver, state);
                Assert.Equal(new[] { "New game", "Back to menu" }, ((MenuScreen)driver.Top).MenuEntries.Select(e => e.Text));

                // Enter picks the first entry, "New game".
                driver.Press(Keys.Enter);
                driver.Frames(40);
                Assert.IsType<GameplayScreen>(driver.Top);
                GameState fresh = (GameState)driver.Game.Services.GetService(typeof(RoomRental.Interfaces.IGameState));
                // The new match gets a new GameState instance, and every cell's Owner is back at
                // -1.
                Assert.NotSame(state, fresh);
                Assert.All(fresh.BoardState.Cells.SelectMany(c => c), c => Assert.Equal(-1, c.Owner));

                FinishMatch(driver, fresh);
                Choose(driver, "Back to menu");
                Assert.IsType<BackgroundScreen>(driver.Screens[0]);
                Assert.IsType<MainMenuScreen>(driver.Top);
                // Going back to the menu removes the gameplay screen, so only the background and
                // the main menu remain.
                Assert.DoesNotContain(driver.Screens, s => s is GameplayScreen);
            }
        }

        [Fact]
        public void PauseResumesOpensMatchOptionsAndQuitsToTheMainMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                StartMatch(driver);
                GameScreen gameplay = driver.Top;

                driver.Press(Keys.Escape);
                PauseMenuScreen pause = Assert.IsType<PauseMenuScreen>(driver.Top);
                Choose(driver, "Resume Game");
                // Resuming returns to the same gameplay screen instance.
                Assert.Same(gameplay, driver.Top);

                driver.Press(Keys.Escape);
                Choose(driver, Resources.Options);
                Assert.Equal(Resources.MatchOptions, ((MenuScreen)driver.Top).MenuTitle);
                // Continue on Match Options opened from pause returns to the pause menu instead of
                // starting a new match.
                Choose(driver, Resources.Continue);
                Assert.IsType<PauseMenuScreen>(driver.Top);

                Choose(driver, "Quit Game");
                Assert.Equal("Are you sure you want to quit this game?", Message((MessageBoxScreen)driver.Top));
                driver.Press(Keys.Enter);
                driver.Frames(40);
                Assert.IsType<BackgroundScreen>(driver.Screens[0]);
                Assert.IsType<MainMenuScreen>(driver.Top);
                // After quitting, exactly two screens remain: the background and the main menu.
                Assert.Equal(2, driver.Screens.Length);
            }
        }

        [Theory]
        [InlineData("How to Play", typeof(HelpScreen))]
        [InlineData("Credits", typeof(CreditsScreen))]
        public void HowToPlayAndCreditsOpenAndCloseWithBack(string entry, Type screen)
        {
            using (GameDriver driver = new GameDriver())
            {
                Choose(driver, entry);
                Assert.IsType(screen, driver.Top);
                // Enter and Escape each close the screen; the theory runs once for each entry.
                driver.Press(Keys.Enter);
                Assert.IsType<MainMenuScreen>(driver.Top);

                Choose(driver, entry);
                driver.Press(Keys.Escape);
                Assert.IsType<MainMenuScreen>(driver.Top);
            }
        }

        [Fact]
        public void JoinedPadTakesTheComputerSeatAndLeavingGivesItBack()
        {
            using (GameDriver driver = new GameDriver())
            {
                GameState state = StartMatch(driver);
                // Seat 1 takes a pad index. On the next frame that seat in the same Players array
                // becomes a HumanPlayer for pad Two.
                driver.Options.PlayerIndex[1] = (int)PlayerIndex.Two;
                driver.Frames(1);
                HumanPlayer joined = Assert.IsType<HumanPlayer>(state.Players[1]);
                Assert.Equal(PlayerIndex.Two, joined.PlayerIndex);

                // Setting the seat back to NotIngame gives it to a BotPlayer again on the next
                // frame.
                driver.Options.PlayerIndex[1] = (int)PlayerAI.NotIngame;
                driver.Frames(1);
                Assert.IsType<BotPlayer>(state.Players[1]);
            }
        }
    }
}
