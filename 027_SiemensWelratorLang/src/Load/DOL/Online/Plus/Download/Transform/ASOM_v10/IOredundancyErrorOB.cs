/*
 * Reuses the v09 IOredundancyErrorOB unchanged except for its Parent link.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// element of class IOredundancyErrorOB
    /// </summary>
    internal class IOredundancyErrorOB : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.IOredundancyErrorOB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public IOredundancyErrorOB()
        {
            // Runs after the v09 base constructor, so this new OB replaces any Parent the base
            // set.
            Parent = new OB();
        }
    }
}
