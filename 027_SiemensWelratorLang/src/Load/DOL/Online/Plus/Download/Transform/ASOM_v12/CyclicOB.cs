/*
 * ASOM_v12 CyclicOB, inheriting all transformation from ASOM_v11 and only replacing its Parent
 * object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.Siapi;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class CyclicOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.CyclicOB
    {
        /// <summary>
        /// The base constructor runs first, so this OB replaces any Parent it set.
        /// </summary>
        public CyclicOB() : base()
        {
            Parent = new OB();
        }
    }
}
