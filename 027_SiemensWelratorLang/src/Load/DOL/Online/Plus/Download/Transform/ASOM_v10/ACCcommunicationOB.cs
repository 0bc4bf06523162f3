/*
 * Reuses the v09 ACCcommunicationOB unchanged except for its Parent link.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// element of class ACCcommunicationOB
    /// </summary>
    internal class ACCcommunicationOB : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.ACCcommunicationOB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ACCcommunicationOB()
        {
            // Runs after the v09 base constructor, so this new OB replaces any Parent the base
            // set.
            Parent = new OB();
        }
    }
}
