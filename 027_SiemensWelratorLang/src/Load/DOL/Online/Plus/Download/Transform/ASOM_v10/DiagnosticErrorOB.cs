/*
 * Reuses the v09 DiagnosticErrorOB unchanged except for its Parent link.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// element of class DiagnosticErrorOB
    /// </summary>
    internal class DiagnosticErrorOB : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.DiagnosticErrorOB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DiagnosticErrorOB()
        {
            // Runs after the v09 base constructor, so this new OB replaces any Parent the base
            // set.
            Parent = new OB();
        }
    }
}
