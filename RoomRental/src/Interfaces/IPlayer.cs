/*
 * Player contract: score, color, name, sign-in, rotation and bot flags, the last turn, and
 * choosing a turn from the game and input state.
 */
using ObnoRen.Input;
using Microsoft.Xna.Framework;

namespace RoomRental.Interfaces
{
    interface IPlayer
    {
        bool Rotated { get; set; }

        RoomRental.GameComponents.Turn DetermineTurn(IGameState gameState, InputState inputState);

        bool Bot { get; }

        int Score { get; set; }

        RoomRental.GameComponents.Turn LastTurn { get; }

        Color Color { get; set; }

        string Name { get; set; }

        bool SignedIn { get; set; }
    }
}
