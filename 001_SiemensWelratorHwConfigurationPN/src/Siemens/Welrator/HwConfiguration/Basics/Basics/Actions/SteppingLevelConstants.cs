namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The steps of an action an ACF registers for.</summary>
    public static class SteppingLevelConstants
    {
        public enum Levels
        {
            /// <summary>The step the ACFs' own methods run in (e.g. the prepare of an edit).</summary>
            Method = 1000,

            /// <summary>The step after the action's main work (e.g. after an import or upload put the objects in place).</summary>
            PostAction = 9000
        }
    }
}
