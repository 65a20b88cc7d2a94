/*
 * Checks which wall BotPlayer picks at each difficulty on boards set up by hand, with both seats
 * held by bots of the same difficulty, and that a bot reports its turn finished only after a wait.
 * Place sets walls without ExecuteTurn, so the first seat stays the one to move.
 */
using System.Threading;
using RoomRental.Classes;
using RoomRental.GameComponents;
using Xunit;

namespace RoomRental.Tests
{
    public class BotPlayerTests
    {
        static GameState NewGame(int difficulty, int width, int height)
        {
            GameState state = new GameState(2, width, height);
            state.Players[0] = new BotPlayer(difficulty);
            state.Players[1] = new BotPlayer(difficulty);
            return state;
        }

        /// <summary>
        /// Places a wall on both cells that share it, as ExecuteTurn does, without passing the turn.
        /// </summary>
        static void Place(GameState state, int x, int y, int wall)
        {
            // The neighbour gets the opposite wall, (wall + 2) % 4, so wall 0 pairs with 2 and
            // wall 1 with 3. Without it the two cells would disagree about their shared wall.
            state.BoardState.Cells[x][y].Walls[wall].PlaceWall();
            Cell neighbour = state.BoardState.Neighbour(x, y, wall);
            if (neighbour != null)
            {
                neighbour.Walls[(wall + 2) % 4].PlaceWall();
            }
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void MeanAndHardTakeTheClosingWall(int difficulty)
        {
            GameState state = NewGame(difficulty, 3, 3);
            // Three walls on the corner cell (2,2) leave only wall 3, which closes the room.
            Place(state, 2, 2, 0);
            Place(state, 2, 2, 1);
            Place(state, 2, 2, 2);

            Turn turn = state.CurrentPlayer.DetermineTurn(state, null);

            Assert.True(turn.EqualPosition(2, 2, 3));
        }

        [Fact]
        public void HardGivesNoNeighbourItsThirdWallWhileAnotherMoveExists()
        {
            // 2 x 1: the right cell has two walls; only the left cell's outer walls are safe.
            for (int i = 0; i < 20; i++)
            {
                // The check runs twenty times, so one lucky pick among the allowed moves cannot
                // make it pass.
                GameState state = NewGame(2, 2, 1);
                Place(state, 1, 0, 0);
                Place(state, 1, 0, 2);

                Turn turn = state.CurrentPlayer.DetermineTurn(state, null);

                Assert.Equal(0, turn.X);
                // Wall 1 of (0,0) is the wall shared with (1,0), and it would give that cell its
                // third wall.
                Assert.NotEqual(1, turn.Wall);
            }
        }

        [Fact]
        public void ExpertSearchesAheadWhenOnlyRiskyMovesAreLeft()
        {
            // Every room has two walls: no safe move, so Expert looks ahead through GetBestMove.
            GameState state = NewGame(3, 2, 2);
            // Each of the four cells gets exactly its two outer walls. Every free wall is then an
            // inner one that gives two rooms their third wall.
            Place(state, 0, 0, 2);
            Place(state, 0, 0, 3);
            Place(state, 1, 0, 2);
            Place(state, 1, 0, 1);
            Place(state, 0, 1, 3);
            Place(state, 0, 1, 0);
            Place(state, 1, 1, 1);
            Place(state, 1, 1, 0);

            Turn turn = state.CurrentPlayer.DetermineTurn(state, null);

            Assert.NotNull(turn);
            // Only a legal free wall is required here, not a particular one.
            Assert.False(state.IsPlaced(turn.X, turn.Y, turn.Wall));
        }

        [Fact]
        public void TurnIsFinishedOnlyAfterTheWait()
        {
            GameState state = NewGame(0, 3, 3);
            BotPlayer bot = (BotPlayer)state.CurrentPlayer;

            // The first call starts the turn, and both it and an immediate second call report the
            // turn unfinished.
            Turn turn = bot.DetermineTurn(state, null);
            Assert.False(turn.Finished);
            Assert.False(bot.DetermineTurn(state, null).Finished);

            // After 1100 ms the turn reads as finished, and LastTurn still holds the object the
            // first call returned.
            Thread.Sleep(1100);
            Assert.True(bot.DetermineTurn(state, null).Finished);
            Assert.Same(turn, bot.LastTurn);
        }
    }
}
