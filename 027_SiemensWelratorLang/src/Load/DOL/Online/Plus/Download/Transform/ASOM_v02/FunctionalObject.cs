using System;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.ModelAccess.FunctionalObjects;
using Siemens.Welrator.Lang.ModelAccess.OrgBlocks;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.InstanceToType;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf.Prim;
using OmsDataAccessFactory = Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic.AsomDataAccessFactory;
using Siemens.Welrator.Lang.Compiler.Msg.Interface.Internal;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Interface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Fingerprint.Internal;
using Siemens.Welrator.Lang.SwTarget.Model.Tags;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.ModelAccess.ExecutableFlags;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.IDownloadAttributes" /> to see for which elements a representation
    /// exists in the download ASOM.
    /// </summary>
    internal class FunctionalObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.FunctionalObject
    {
        public FunctionalObject()
        {
            // Functional objects build on the block transformer, which writes the binding and the
            // type info.
            this.Parent = new Block();
        }
    }
}
