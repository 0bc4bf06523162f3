using System;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf.Prim;
using OmsDataAccessFactory = Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic.AsomDataAccessFactory;
using Siemens.Welrator.Lang.Compiler.Msg.Interface.Internal;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Interface;
using Siemens.Welrator.Lang.Fingerprint.Internal;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class ASObjectSimple : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.ASObjectSimple
    {
        /// <summary>
        /// A null parent marks the root of the parent chain, so no further base node is transformed
        /// above this one.
        /// </summary>
        public ASObjectSimple()
        {
            this.Parent = null;
        }
    }
}
