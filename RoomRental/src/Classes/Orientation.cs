/*
 * Four compass directions, numbered clockwise from North 0 to West 3.
 */
namespace RoomRental.Classes
{
    enum Orientation
    {
        North = 0,
        East = 1,
        South = 2,
        West = 3,
    }
}
