/*
 * Extends the earlier ControllerArea transformer for a named controller memory area. After the
 * inherited transformation it adds the runtime modification timestamp, an optional tag count and
 * the actual-value setting. The area name given to the constructor goes to the base, and
 * m_AreaName is then used to look up both the timestamp and the member count. IArea and MArea
 * create instances named "IArea" and "MArea".
 */
using System;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf.Prim;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic;
using OmsDataAccessFactory = Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic.AsomDataAccessFactory;
using Siemens.Welrator.Lang.Compiler.Msg.Interface.Internal;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Interface;
using Siemens.Welrator.Lang.Fingerprint.Internal;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class ControllerArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.ControllerArea
    {
        public ControllerArea(string areaName)
            : base(areaName)
        {
            this.Parent = new DataInterface();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            // The writer must be an IControllerAreaWriter, or the guard throws before the base
            // transformation runs.
            IControllerAreaWriter enhancedAsWriter = Guard.ThrowIfArgumentIsNotOfType<IControllerAreaWriter>(simpleWriter, "simpleWriter");

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);

            if (result.Failed)
            {
                return result;
            }

            // The timestamp is looked up by area name in the load context and written as a ulong.
            ulong modified = transformator.GetTimestampForArea(m_AreaName);
            result = enhancedAsWriter.SetRuntimeModified(modified);
            if (result.Failed)
            {
                return result;
            }

            // The tag count is written only when the MDD download attributes, cast to
            // IMDDPlusServiceDownload, enable TagsCount. The explicit cast throws if the
            // attributes are of another type.
            if (((IMDDPlusServiceDownload)transformator.MddService.DownloadAttributes).TagsCount)
            {
                // The member count of the area's type-info object is cast to uint.
                uint newTagsCount = (uint)transformator.GetMemberCountOfTypeInfoObject(m_AreaName);
                result = enhancedAsWriter.SetTagsCount(newTagsCount);
                if (result.Failed)
                {
                    return result;
                }
            }

            // This step runs last, so it is reached only when every earlier write succeeded.
            return SetValueInitialAsValueActual(enhancedAsWriter);
        }

        /// <summary>
        /// Virtual hook, so a subclass can change how the actual value is set; here it only calls
        /// SetValueActual.
        /// </summary>
        internal virtual IDataAccessResult SetValueInitialAsValueActual(IControllerAreaWriter writer)
        {
            return writer.SetValueActual();
        }
    }
}
