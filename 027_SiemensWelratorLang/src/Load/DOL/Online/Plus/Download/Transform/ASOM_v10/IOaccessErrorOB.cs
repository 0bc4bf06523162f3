/*
 * Reuses the v09 IOaccessErrorOB unchanged except for its Parent link.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// element of class IOaccessErrorOB
    /// </summary>
    internal class IOaccessErrorOB : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.IOaccessErrorOB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public IOaccessErrorOB()
        {
            // Runs after the v09 base constructor, so this new OB replaces any Parent the base
            // set.
            Parent = new OB();
        }
    }
}
