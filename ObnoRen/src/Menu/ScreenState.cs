/*
 * The stages of a screen's life: coming on, on, going off, and off.
 */
namespace ObnoRen.Menu
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
