/*
 * Five avatar states with explicit values, numbered 0 through 4.
 */
namespace RoomRental.Classes
{
    enum AvatarState
    {
        Idle = 0,
        Win = 1,
        Lose = 2,
        Happy = 3,
        Sad = 4
    }
}
