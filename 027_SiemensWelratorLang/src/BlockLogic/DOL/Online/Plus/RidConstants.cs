namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// Ids of fixed objects below a PLC program, as the download looks them up.
    /// </summary>
    internal static class RidConstants
    {
        /// <summary>The folder of the links between the program's interfaces and events.</summary>
        public const uint RID_LINK = 10u;
    }
}
