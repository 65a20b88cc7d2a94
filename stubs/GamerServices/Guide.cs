/*
 * Stand-in for Microsoft.Xna.Framework.GamerServices.Guide from XNA 4.0, which MonoGame lacks. There
 * is no store here: the game always runs as the unpaid trial, no guide is ever shown, and the
 * marketplace opens nothing. Only the tests may switch the trial off.
 */
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static Guide()
        {
            IsTrialMode = true;
        }

        public static bool IsTrialMode { get; internal set; }

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}
