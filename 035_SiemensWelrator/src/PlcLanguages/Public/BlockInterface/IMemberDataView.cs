using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    ///   Data-oriented view that filters out all view elements (like overlay members, hidden members, ...).
    ///   You can get a IMemberDataview via IMemberView.CreateDataView().
    /// </summary>
    [PublicUse]
    public interface IMemberDataView : IMemberView
    {
        /// <summary>Lookup for members in all global DBs and data types.</summary>
        /// <returns>
        ///   returns an instance of AccessResult (if you have an error you don't need to do anything
        ///   we automatically take care about the error context.
        /// </returns>
        AccessResult Lookup(AccessPath accessPath);
    }
}
