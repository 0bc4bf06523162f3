/*
 * Lets label cross-reference browsables be stored and restored through the common object id
 * framework. LabelXRefCommonObjectIdSupport writes a browsable as a single Int32, its RefId, and
 * returns its RootObject. LabelXRefCommonObjectIdResolver reads that Int32 back and builds a new
 * LabelXRefBrowsable from it and a parent core object. The written and read payloads must stay in
 * step: one Int32 and nothing else.
 */
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.TIADevice;
using Siemens.Welrator.PlcLanguages.TIADescribedDevice;
using Siemens.Welrator.PlcLanguages.TIADevice.DataTypes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.DataRecordEditor;
using System;

namespace Siemens.Welrator.Lang.CrossReference.Services.CommonObjectIdResolver
{
    /// <summary>
    /// Companion class to support common object id for label xref browsables.
    /// </summary>
    internal class LabelXRefCommonObjectIdSupport : AbstractDlc, ICommonObjectIdSupport
    {
        /// <summary>
        /// Identifies, by DLC id, the resolver that reads back what WriteId writes.
        /// </summary>
        string ICommonObjectIdSupport.ResolverDlcId
        {
            get { return "Welrator.Lang.CrossReference.LabelXRefCommonObjectIdResolver"; }
        }

        /// <summary>
        /// The argument checks run in order, so a commonObject that is not a LabelXRefBrowsable
        /// throws the cross-reference exception before a null writer is noticed; format is not
        /// used.
        /// </summary>
        object ICommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer)
        {
            var typed = commonObject as LabelXRefBrowsable;
            if (typed == null)
            {
                throw new IECPL_XRefException("CommonObjectIdSupport.WriteId: Expected commonObject as label browsable");
            }

            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            
            writer.WriteInt32(typed.RefId);
            // RootObject is returned as the object the id is relative to; Resolve below needs its
            // parent to be an ICoreObject to rebuild the browsable.
            return typed.RootObject;
        }
    }

    /// <summary>
    /// Common object id resolver companion ensures label xref browsables to existing in the common object id resolver framework.
    /// </summary>
    internal class LabelXRefCommonObjectIdResolver : AbstractDlc, ICommonObjectIdResolver, IStrongCommonObjectIdResolver
    {
        // Legacy
        object ICommonObjectIdResolver.Resolve(CommonObjectIdFormat format, ICommonObjectIdReader reader, object parent)
        {
            // Ignores format and delegates to the strong overload, so both entry points behave the
            // same.
            return ((IStrongCommonObjectIdResolver)this).Resolve(reader, parent);
        }

        object IStrongCommonObjectIdResolver.Resolve(ICommonObjectIdReader reader, object parent)
        {
            ICoreObject source = parent as ICoreObject;
            // The parent is checked before the reader, so a non-core parent throws the
            // cross-reference exception even when reader is null.
            if ((source == null))
            {
                throw new IECPL_XRefException("Resolve common object id: parent object must be a core object instance");
            }

            source.GetTarget();

            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Reads exactly the single Int32 that WriteId wrote.
            int refId = reader.ReadInt32();

            // A new browsable is created on every call; nothing is cached.
            LabelXRefBrowsable labelXrefBrowsable = new LabelXRefBrowsable(source, refId);

            return labelXrefBrowsable;
        }
    }
}
