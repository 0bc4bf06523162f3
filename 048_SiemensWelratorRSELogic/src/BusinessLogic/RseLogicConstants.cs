namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>Constants of the RSE logic.</summary>
    internal static class RseLogicConstants
    {
        /// <summary>The length of an empty text or list.</summary>
        internal const int ZeroLength = 0;
    }
}
