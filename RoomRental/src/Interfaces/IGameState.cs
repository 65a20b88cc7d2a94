/*
 * Read-only view of a game: board state, players, current and last player and an end flag, plus
 * turn execution and position queries.
 */
using RoomRental.Classes;
using RoomRental.GameComponents;

namespace RoomRental.Interfaces
{
    interface IGameState
    {
        BoardState BoardState { get; }

        IPlayer[] Players { get; }

        bool EndGame { get; }

        IPlayer CurrentPlayer { get; }

        IPlayer LastPlayer { get; }

        int ExecuteTurn(Turn turn);

        int Owner(int x, int y);

        bool IsPlaced(int selectedX, int selectedY, int selectedWall);
    }
}
