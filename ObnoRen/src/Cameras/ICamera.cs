/*
 * What the 3D drawing needs from a camera: its view and projection.
 */
using Microsoft.Xna.Framework;

namespace ObnoRen.Cameras
{
    public interface ICamera
    {
        Matrix ViewMatrix { get; }
        Matrix ProjectionMatrix { get; }
    }
}
