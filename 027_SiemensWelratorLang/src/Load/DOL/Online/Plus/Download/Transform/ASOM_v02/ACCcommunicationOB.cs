using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Fingerprint.Internal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.InstanceToType;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using SrcInfo = Siemens.Automation.DomainServices.SourceInfo;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class ACCcommunicationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.ACCcommunicationOB
    {
        /// <summary>
        /// Replaces the version 1 parent with the version 2 OB transformer, so this block is
        /// written with the OB steps of this layout.
        /// </summary>
        public ACCcommunicationOB()
        {
            Parent = new OB();
        }
    }
}
