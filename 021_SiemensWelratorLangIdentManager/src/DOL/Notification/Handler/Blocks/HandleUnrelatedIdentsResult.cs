// ReSharper disable PossibleUnintendedLinearSearchInSet

using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Blocks
{
    /// <summary>
    /// Carries the outcome of the unrelated-ident pass: the main data-block ident that was found or
    /// adopted, whether its external link still needs reloading (true by default), and a second
    /// flag that starts false.
    /// </summary>
    internal class HandleUnrelatedIdentsResult
    {
        public bool PerformReloadOfExternalObject { get; set; }
        public bool AdaptInterfaceAccessIdents { get; set; }
        public TypeOperand MainBlock { get; set; }

        public HandleUnrelatedIdentsResult(TypeOperand mainBlock)
        {
            PerformReloadOfExternalObject = true;
            AdaptInterfaceAccessIdents = false;
            MainBlock = mainBlock;
        }
    }
}
