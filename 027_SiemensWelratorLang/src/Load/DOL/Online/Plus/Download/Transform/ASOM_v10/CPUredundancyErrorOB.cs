/*
 * Reuses the v09 CPUredundancyErrorOB unchanged except for its Parent link.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// element of class CPUredundancyErrorOB
    /// </summary>
    internal class CPUredundancyErrorOB : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.CPUredundancyErrorOB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CPUredundancyErrorOB()
        {
            // Runs after the v09 base constructor, so this new OB replaces any Parent the base
            // set.
            Parent = new OB();
        }
    }
}
