/*
 * A camera that stands at Position and looks at Target, with a perspective projection for the
 * game's viewport.
 */
using Microsoft.Xna.Framework;

namespace ObnoRen.Cameras
{
    public class FixedCamera : GameComponent, ICamera
    {
        /// <summary>
        /// Far enough to see all of the largest board from above it.
        /// </summary>
        const float FarPlane = 10000f;

        public FixedCamera(Game game)
            : base(game)
        { }

        public Vector3 Position { get; set; }

        public Vector3 Target { get; set; }

        public Matrix ViewMatrix
        {
            get { return Matrix.CreateLookAt(Position, Target, Vector3.Up); }
        }

        public Matrix ProjectionMatrix
        {
            get
            {
                float aspectRatio = Game.GraphicsDevice.Viewport.AspectRatio;
                return Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 1f, FarPlane);
            }
        }
    }
}
