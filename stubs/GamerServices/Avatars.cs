/*
 * Stand-in for the avatars of XNA 4.0's GamerServices, which MonoGame lacks. There is no avatar
 * system here: descriptions are plain values, the renderer draws nothing, and an animation only
 * keeps its clock so callers can tell when it has ended.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female,
        Male
    }

    public enum AvatarAnimationPreset
    {
        Stand,
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Stand4,
        Stand5,
        Stand6,
        Stand7,
        Wave,
        Clap,
        Celebrate,
        FemaleIdleCheckNails,
        FemaleIdleFixShoe,
        FemaleIdleLookAround,
        FemaleIdleShiftWeight,
        FemaleCry,
        FemaleAngry,
        FemaleConfused,
        FemaleLaugh,
        MaleIdleCheckHand,
        MaleIdleLookAround,
        MaleIdleShiftWeight,
        MaleCry,
        MaleAngry,
        MaleConfused,
        MaleLaugh
    }

    public struct AvatarExpression
    {
    }

    public sealed class AvatarDescription
    {
        static readonly Random random = new Random();

        AvatarDescription(AvatarBodyType bodyType)
        {
            BodyType = bodyType;
        }

        public AvatarBodyType BodyType { get; private set; }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription(random.Next(2) == 0 ? AvatarBodyType.Female : AvatarBodyType.Male);
        }

        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            // The gamer is ignored and a random description comes back, where XNA returns that
            // gamer's own avatar.
            return CompletedAsyncResult.Finish(CreateRandom(), callback, state);
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return (AvatarDescription)((CompletedAsyncResult)result).Value;
        }
    }

    public sealed class AvatarRenderer
    {
        public AvatarRenderer(AvatarDescription description)
        {
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public bool IsDisposed
        {
            // Fixed at false in this stub, whereas XNA's renderer reports true once it has been
            // disposed.
            get { return false; }
        }

        /// <summary>
        /// Draws nothing: there is no avatar renderer here.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }
    }

    public sealed class AvatarAnimation
    {
        public AvatarAnimation(AvatarAnimationPreset preset)
        {
            // The preset is ignored: every animation lasts two seconds and has no bone transforms,
            // unlike XNA, whose presets have their own lengths and bones.
            Length = TimeSpan.FromSeconds(2);
            BoneTransforms = new ReadOnlyCollection<Matrix>(new Matrix[0]);
        }

        public TimeSpan Length { get; private set; }

        public TimeSpan CurrentPosition { get; private set; }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        public AvatarExpression Expression { get; private set; }

        /// <summary>
        /// Moves the clock on; without looping it stops exactly at Length.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = CurrentPosition + elapsedAnimationTime;
            if (position >= Length)
            {
                position = loop ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : Length;
            }
            CurrentPosition = position;
        }
    }
}
