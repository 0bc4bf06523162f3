/*
 * Writes the global constants of the offline target into an AS source-info object. This class
 * derives from the generic Transformer with an SWObject parent instead of from an earlier version
 * of itself. EStoAS passes straight to TransformEStoAS, which writes the last-modified time and
 * then filters the download constant list. After that it writes the list's count, the IFR line
 * comments as secondary container 1 and the global-constant symbolics as the main container. The
 * load memory size is the sum of both byte arrays, and a failed write stops the method so no later
 * value is written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.OMS;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.InstanceToType;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf.Prim;
using OmsDataAccessFactory = Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic.AsomDataAccessFactory;
using SrcInfo = Siemens.Automation.DomainServices.SourceInfo;
using Siemens.Welrator.Lang.Compiler.Msg.Interface.Internal;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Interface;
using Siemens.Welrator.Lang.Fingerprint.Internal;
using Siemens.Welrator.Lang.SwTarget.Itf.DataTypes;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class ConstantsGlobal : Transformer<SWObject>
    {
        public ConstantsGlobal()
        {
            this.Parent = new SWObject();
        }

        /// <summary>
        /// Only calls TransformEStoAS with the same arguments; Parent is not consulted in this
        /// method.
        /// </summary>
        public override IDataAccessResult EStoAS(ICoreObject esObject, IASObjectSimpleWriter writer, ILoadContextWithoutOms transformator)
        {
            return TransformEStoAS(esObject, writer, transformator);
        }

        /// <summary>
        /// The timestamp and the constants are taken from transformator.OfflineTarget rather than
        /// from esObject.
        /// </summary>
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            // The writer must implement IEsSourceInfoWriter, which carries the constant-specific
            // setters.
            IEsSourceInfoWriter sourceWriter = Guard.ThrowIfArgumentIsNotOfType<IEsSourceInfoWriter>(simpleWriter, "simpleWriter");

            DateTime lastModifiedTime = transformator.TagService.GetLoadRelevantModifiedTimeForConstants(transformator.OfflineTarget);
            IDataAccessResult result = sourceWriter.SetLastModified(lastModifiedTime);
            if (result.Failed)
            {
                return result;
            }

            IList constantList = transformator.GetConstantListForDownload(transformator.OfflineTarget);
            // The list is filtered in place, so the count, the comments and the symbolics below
            // all work on the same reduced list.
            FilterOutSystemConstants(constantList);

            result = sourceWriter.SetConstantsCount((uint)constantList.Count);
            if (result.Failed)
            {
                return result;
            }

            byte[] commentsIfr = transformator.IfrManager.GetIfrLineCommentsForTags(constantList);
            // The comments go in the secondary container under key 1u.
            result = sourceWriter.SetSecondaryContainer(new Dictionary<uint, byte[]> { { 1u, commentsIfr } });
            if (result.Failed)
            {
                return result;
            }

            byte[] constants = transformator.IfrManager.GetSymbolicsForGlobalConstants(constantList, transformator.OfflineTarget);
            result = sourceWriter.SetMainContainer(constants);
            if (result.Failed)
            {
                return result;
            }

            // Example: 40 bytes of comment IFR plus 120 bytes of symbolics give a load memory size
            // of 160.
            uint loadMemorySize = (uint)(commentsIfr.Length + constants.Length);
            return simpleWriter.SetLoadMemorySize(loadMemorySize);
        }

        /// <summary>
        /// Remove all system constants and all tags whose data type or name is not valid.
        /// </summary>
        /// <param name="constants">List of constants</param>
        private static void FilterOutSystemConstants(IList constants)
        {
            // The loop runs backwards so that RemoveAt(i) does not shift the indexes still to be
            // visited. Entries that are not IBLTag are kept.
            for (int i = constants.Count - 1; i >= 0; i--)
            {
                IBLTag tag = constants[i] as IBLTag;
                if (tag != null)
                {
                    if (tag.IsSystemDefined)
                    {
                        constants.RemoveAt(i);
                    }
                    else
                    {
                        // Only an attribute state of 0 keeps the tag. A non-zero DataType state or
                        // a null data type removes it, and only when both pass is the Name state
                        // checked the same way.
                        long saKeyState = tag.GetAttributeState("DataType");
                        if (saKeyState != 0L)
                        {
                            constants.RemoveAt(i);
                        }
                        else if (tag.DataType is null)
                        {
                            constants.RemoveAt(i);
                        }
                        else
                        {
                            saKeyState = tag.GetAttributeState("Name");
                            if (saKeyState != 0L)
                            {
                                constants.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }
    }
}
