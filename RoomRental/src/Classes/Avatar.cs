/*
 * Keeps an avatar playing an endless chain of preset animations, each chosen at random to suit its
 * current mood. On every frame, Update advances the current clip without looping. When the clip
 * reaches its end, NewAnimation reads State and hands off to a picker for that state. Each picker
 * either builds a preset directly or passes a female/male pair to GenderAnimation, which chooses
 * by the description's body type. Renderer, Animation and Description must be set before Update
 * runs, because they are read without null checks, and a change to State only shows once the
 * running clip finishes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace RoomRental.Classes
{
    /// <summary>
    ///     Represents an avatar.
    /// </summary>
    class Avatar
    {
        /// <summary>
        /// One generator per avatar, reused for every pick so that successive clips vary instead of
        /// repeating the same choice.
        /// </summary>
        private Random random = new Random();

        private AvatarAnimation[] avatarCelebrateAnimation = new AvatarAnimation[4];

        /// <summary>
        ///     Gets or sets the avatar description.
        /// </summary>
        public AvatarDescription Description { get; set; }

        /// <summary>
        ///     Gets or sets the avatar appearance.
        /// </summary>
        public AvatarRenderer Renderer { get; set; }

        /// <summary>
        ///     Gets or sets the avatar animation.
        /// </summary>
        public AvatarAnimation Animation { get; set; }

        /// <summary>
        ///     Gets or sets the avatar rotation.
        /// </summary>
        public float Rotation { get; set; }

        /// <summary>
        ///     Gets or sets the position.
        /// </summary>
        public Vector2 Position { get; set; }

        /// <summary>
        /// Chooses which picker NewAnimation uses. Setting it does not interrupt the running clip;
        /// the new mood appears only after that clip reaches its end.
        /// </summary>
        public AvatarState State { get; set; }

        /// <summary>
        ///     Updates the avatar animation.
        /// </summary>        
        internal void Update(TimeSpan elapsedAnimationTime)
        {
            // Skips all work once the renderer is disposed, so an avatar that has been torn down
            // stops advancing its animation.
            if (Renderer.IsDisposed) return;

            // The clip is advanced with looping off, so its position stops at Length. Reaching
            // that exact value is the signal to pick the next clip before advancing again.
            if (Animation.CurrentPosition == Animation.Length)
                NewAnimation();

            // The false argument turns looping off. That is what lets the end-of-clip check above
            // fire, instead of the same clip repeating forever.
            Animation.Update(elapsedAnimationTime, false);
        }

        /// <summary>
        ///     Gets a new avatar animation.
        /// </summary>        
        internal void NewAnimation()
        {
            // A State value not matched by any case leaves Animation as it is. The finished clip
            // then stays at its end, and this dispatch runs again on every following Update.
            switch (State)
            {
                case AvatarState.Idle:
                {
                    NewIdleAnimation();
                    break;
                }
                case AvatarState.Win:
                {
                    WinAnimation();
                    break;
                }
                case AvatarState.Lose:
                {
                    NewLoseAnimation();
                    break;
                }
                case AvatarState.Happy:
                {
                    NewHappyAnimation();
                    break;
                }
                case AvatarState.Sad:
                {
                    NewSadAnimation();
                    break;
                }
            }
        }
        
        /// <summary>
        ///     Gets a new idle avatar animation.
        /// </summary>
        private void NewIdleAnimation()
        {
            // Next(13) yields 0 to 12 with equal odds. Eight of the 13 outcomes are plain standing
            // poses, one is a wave, and four depend on body type.
            switch (random.Next(13))
            {
                case 0:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Stand0);
                    break;
                case 1:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Stand1);
                    break;
                case 2:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Stand2);
                    break;
                case 3:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Stand3);
                    break;
                case 4:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Stand4);
                    break;
                case 5:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Stand5);
                    break;
                case 6:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Stand6);
                    break;
                case 7:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Stand7);
                    break;
                case 8:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Wave);
                    break;
                case 9:
                    // GenderAnimation reads Description.BodyType, so Description must be set
                    // before an idle pick can land on cases 9 to 12.
                    GenderAnimation(AvatarAnimationPreset.FemaleIdleCheckNails,
                        AvatarAnimationPreset.MaleIdleCheckHand);
                    break;
                // Cases 10 and 11 both give male avatars MaleIdleLookAround, so a male avatar gets
                // that clip with odds of 2 in 13, while a female avatar gets two different clips
                // from these cases.
                case 10:
                    GenderAnimation(AvatarAnimationPreset.FemaleIdleFixShoe,
                        AvatarAnimationPreset.MaleIdleLookAround);
                    break;
                case 11:
                    GenderAnimation(AvatarAnimationPreset.FemaleIdleLookAround,
                        AvatarAnimationPreset.MaleIdleLookAround);
                    break;
                case 12:
                    GenderAnimation(AvatarAnimationPreset.FemaleIdleShiftWeight,
                        AvatarAnimationPreset.MaleIdleShiftWeight);
                    break;
            }
        }

        /// <summary>
        ///     Gets a celebration avatar animation.
        /// </summary>
        internal void WinAnimation()
        {
            if (random.Next(1) != 0)
                return;

            Animation =
                new AvatarAnimation(AvatarAnimationPreset.Celebrate);
        }

        /// <summary>
        ///     Gets a new losing avatar animation.
        /// </summary>
        private void NewLoseAnimation()
        {
            // Each of the three outcomes has a one-in-three chance. NewSadAnimation uses the same
            // three pairs with the same odds, so the Lose and Sad states draw from an identical
            // set.
            switch (random.Next(3))
            {
                case 0:
                    GenderAnimation(AvatarAnimationPreset.FemaleCry,
                        AvatarAnimationPreset.MaleCry);
                    break;
                case 1:
                    GenderAnimation(AvatarAnimationPreset.FemaleAngry,
                        AvatarAnimationPreset.MaleAngry);
                    break;
                case 2:
                    GenderAnimation(AvatarAnimationPreset.FemaleConfused,
                        AvatarAnimationPreset.MaleConfused);
                    break;
            }
        }

        /// <summary>
        ///     Gets a new happy avatar animation.
        /// </summary>
        private void NewHappyAnimation()
        {
            // Two of the three outcomes are presets shared by every body type; only the laugh, at
            // odds of 1 in 3, differs by body type.
            switch (random.Next(3))
            {
                case 0:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Celebrate);
                    break;
                case 1:
                    Animation =
                        new AvatarAnimation(AvatarAnimationPreset.Clap);
                    break;
                case 2:
                    GenderAnimation(AvatarAnimationPreset.FemaleLaugh,
                        AvatarAnimationPreset.MaleLaugh);
                    break;
            }
        }

        /// <summary>
        ///     Gets a new sad avatar animation.
        /// </summary>
        private void NewSadAnimation()
        {
            switch (random.Next(3))
            {
                case 0:
                    GenderAnimation(AvatarAnimationPreset.FemaleCry,
                        AvatarAnimationPreset.MaleCry);
                    break;
                case 1:
                    GenderAnimation(AvatarAnimationPreset.FemaleAngry,
                        AvatarAnimationPreset.MaleAngry);
                    break;
                case 2:
                    GenderAnimation(AvatarAnimationPreset.FemaleConfused,
                        AvatarAnimationPreset.MaleConfused);
                    break;
            }
        }

        /// <summary>
        ///     Gets an animation based on gender.
        /// </summary>
        private void GenderAnimation(AvatarAnimationPreset femaleAnimationPreset,
            AvatarAnimationPreset maleAnimationPreset)
        {
            // Only Female selects the female preset; every other BodyType value gets the male one.
            if (Description.BodyType == AvatarBodyType.Female)
                Animation = new AvatarAnimation(femaleAnimationPreset);
            else
                Animation = new AvatarAnimation(maleAnimationPreset);
        }
    }
}
