/*
 * Contract exposing a single settable Visible flag for presentation objects.
 */
namespace RoomRental.Interfaces
{
    interface IGamePresentation
    {
        bool Visible { get; set; }
    }
}
