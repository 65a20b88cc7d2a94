/*
 * Checks GameState.ExecuteTurn and the board queries around it, with bots of difficulty 0 in every
 * seat; these bots are never asked to move. Place here sets walls on one cell only and leaves its
 * neighbours untouched, so a test can give a cell any count of walls. Rooms then close only
 * through ExecuteTurn, whose returned points, owners and PlayersTurn are asserted.
 */
using System.Collections.Generic;
using System.Linq;
using RoomRental.Classes;
using RoomRental.GameComponents;
using RoomRental.Interfaces;
using Xunit;

namespace RoomRental.Tests
{
    public class GameStateTests
    {
        static GameState NewGame(int players, int width, int height)
        {
            GameState state = new GameState(players, width, height);
            for (int i = 0; i < players; i++)
            {
                state.Players[i] = new BotPlayer(0);
            }
            return state;
        }

        /// <summary>
        /// Places the walls on the board alone, as if played before: no turn passes.
        /// </summary>
        static void Place(GameState state, int x, int y, params int[] walls)
        {
            foreach (int wall in walls)
            {
                // Unlike ExecuteTurn and the BotPlayerTests helper, this does not set the
                // neighbour's matching wall.
                state.BoardState.Cells[x][y].Walls[wall].PlaceWall();
            }
        }

        [Fact]
        public void SharedWallIsPlacedOnBothCellsAndOnlyOnce()
        {
            GameState state = NewGame(2, 3, 3);

            // Wall 0 of (1,1) is wall 2 of (1,2), and wall 1 of (1,1) is wall 3 of (2,1). Neither
            // closes a room, so both turns score 0.
            Assert.Equal(0, state.ExecuteTurn(new Turn(1, 1, 0, true)));
            Assert.True(state.IsPlaced(1, 2, 2));
            Assert.Equal(0, state.ExecuteTurn(new Turn(1, 1, 1, true)));
            Assert.True(state.IsPlaced(2, 1, 3));
            int turn = state.PlayersTurn;

            // Playing a placed wall again from the other cell returns -1 and leaves the turn where
            // it was.
            Assert.Equal(-1, state.ExecuteTurn(new Turn(2, 1, 3, true)));
            Assert.Equal(turn, state.PlayersTurn);
            // A 3 by 3 board has 2 * 3 * 3 + 3 + 3 = 24 distinct walls: two per cell plus one
            // outer row and one outer column. Two are placed, which leaves 22.
            Assert.Equal(2 * 3 * 3 + 3 + 3 - 2, state.BoardState.GetPossibleTurns().Count);
        }

        [Fact]
        public void ClosingARoomRentsItAndKeepsTheTurnOtherwiseTheTurnWraps()
        {
            GameState state = NewGame(3, 2, 2);
            state.PlayersTurn = 2;
            // Starting at seat 2 of 3, a wall that closes nothing wraps the turn to (2 + 1) % 3 =
            // 0, and LastPlayer is the seat that played.
            Assert.Equal(0, state.ExecuteTurn(new Turn(0, 0, 2, true)));
            Assert.Equal(0, state.PlayersTurn);
            Assert.Same(state.Players[2], state.LastPlayer);

            // Walls 0 and 3, plus the wall 2 already played, leave (0,0) needing only wall 1.
            // Playing it rents the room to seat 0, scores its value of 1 and keeps the turn with
            // seat 0.
            Place(state, 0, 0, 0, 3);
            Assert.Equal(1, state.ExecuteTurn(new Turn(0, 0, 1, true)));
            Assert.Equal(0, state.Owner(0, 0));
            Assert.Equal(0, state.PlayersTurn);
            // (1,0) received only wall 3 from that turn, so it stays unrented at -1.
            Assert.Equal(-1, state.Owner(1, 0));
        }

        [Fact]
        public void BonusTileScoresTenDoublerDoublesAndOneWallCanCloseTwoRooms()
        {
            GameState state = NewGame(2, 2, 1);
            state.BoardState.Cells[0][0].Value = 10;
            // Each cell has three walls, so the shared wall closes both rooms at once. The points
            // are 10 for the bonus cell plus 1 for the other, 11 in all, and both rooms go to seat
            // 0.
            Place(state, 0, 0, 0, 2, 3);
            Place(state, 1, 0, 0, 1, 2);
            Assert.Equal(11, state.ExecuteTurn(new Turn(0, 0, 1, true)));
            Assert.Equal(0, state.Owner(1, 0));

            GameState doubled = NewGame(2, 2, 1);
            doubled.CurrentPlayer.Score = 5;
            // Doubler 2 marks a doubling room, and its Value of 0 leaves the left room's 1 as the
            // only points before doubling.
            doubled.BoardState.Cells[1][0].Doubler = 2;
            doubled.BoardState.Cells[1][0].Value = 0;
            Place(doubled, 0, 0, 0, 2, 3);
            Place(doubled, 1, 0, 0, 1, 2);
            // Twice (5 + 1), less the 5 already scored.
            Assert.Equal(7, doubled.ExecuteTurn(new Turn(1, 0, 3, true)));
        }

        [Fact]
        public void EndGameOnlyWhenEveryRoomIsRentedAndInnerWallsOnlyBetweenOneOwner()
        {
            GameState state = NewGame(2, 2, 1);
            state.BoardState.Cells[0][0].Owner = 1;
            // One rented room out of two is not yet the end.
            Assert.False(state.EndGame);
            Assert.False(state.BoardState.IsInnerWall(0, 0, 1));

            state.BoardState.Cells[1][0].Owner = 0;
            Assert.True(state.EndGame);
            // A wall between rooms of different owners is not inner.
            Assert.False(state.BoardState.IsInnerWall(0, 0, 1));

            state.BoardState.Cells[1][0].Owner = 1;
            // Once both rooms belong to seat 1, the shared wall is inner from either side, but the
            // outer wall 3 of (0,0) is not.
            Assert.True(state.BoardState.IsInnerWall(0, 0, 1));
            Assert.True(state.BoardState.IsInnerWall(1, 0, 3));
            Assert.False(state.BoardState.IsInnerWall(0, 0, 3));
        }

        [Fact]
        public void PossibleTurnsListEachFreeWallOnceAndByPlacedWalls()
        {
            GameState state = NewGame(2, 4, 3);
            List<Turn> turns = state.BoardState.GetPossibleTurns();
            // A 4 by 3 board gives 2 * 4 * 3 + 4 + 3 = 31 walls, each listed once even though most
            // belong to two cells.
            Assert.Equal(2 * 4 * 3 + 4 + 3, turns.Count);
            foreach (Turn turn in turns)
            {
                Assert.Single(turns, t => t.EqualPosition(turn.X, turn.Y, turn.Wall));
            }

            Place(state, 2, 1, 0, 1, 3);
            // Given 3, the list holds only wall 2 of (2,1), the free wall of the one cell with
            // three walls placed.
            Turn last = Assert.Single(state.BoardState.GetPossibleTurns(3));
            Assert.True(last.EqualPosition(2, 1, 2));
        }

        [Fact]
        public void TurnsOnACloneLeaveTheOriginalBoard()
        {
            GameState state = NewGame(2, 3, 3);
            GameState clone = (GameState)state.Clone();

            // A wall placed on the clone must not show on the original's (0,0) or on its neighbour
            // (0,1), while both states hold the same player objects.
            clone.ExecuteTurn(new Turn(0, 0, 0, true));

            Assert.False(state.IsPlaced(0, 0, 0));
            Assert.False(state.IsPlaced(0, 1, 2));
            Assert.Same(state.Players[0], clone.Players[0]);
        }
    }
}
