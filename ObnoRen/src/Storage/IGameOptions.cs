/*
 * The game service that holds the saved settings, the storage device they are kept on, and the
 * seat each player's pad takes.
 */
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Storage;

namespace ObnoRen.Storage
{
    public interface IGameOptions
    {
        ISaveInfo SaveInfo { get; set; }
        StorageDevice StorageDevice { get; set; }
        bool StorageEnabled { get; set; }
        Collection<int> PlayerIndex { get; }
    }
}
