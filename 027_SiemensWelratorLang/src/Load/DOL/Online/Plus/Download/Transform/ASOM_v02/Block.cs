/*
 * Extends the earlier Block transformer so that, after the inherited transformation, the AS block
 * gets copy-protection data, type info and the unlinked flag. The steps run in a fixed order:
 * first the binding mode from the general binding data attribute set, then the serial number the
 * load context derives from that mode, then the binding ID, the type info and the unlinked
 * attribute. Each writer call returns a result, and the first failure is returned at once, so any
 * later attributes stay unwritten.
 */
using System;
using System.Security.Cryptography;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.GlobalFunctions;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.InstanceToType;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf.Prim;
using OmsDataAccessFactory = Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic.AsomDataAccessFactory;
using Siemens.Welrator.Lang.Compiler.Msg.Interface.Internal;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Interface;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Fingerprint.Internal;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class Block : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.Block
    {
        public Block()
        {
            // DataInterface is the parent here, so the data-interface steps sit between this block
            // step and the SW object.
            this.Parent = new DataInterface();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, "esObject");
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            // The writer must be an IBlockWriter, which provides the binding, type-info and
            // unlinked setters used below.
            IBlockWriter writer = Guard.ThrowIfArgumentIsNotOfType<IBlockWriter>(simpleWriter, "simpleWriter");

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);

            if (result.Failed)
            {
                return result;
            }

            IBlock iecplBlock = IecplUtilities.GetIECPLObject(esObject) as IBlock;

            // An engineering object whose IECPL object is missing or is not an IBlock returns a
            // generic OMSP error result instead of throwing.
            if (iecplBlock == null)
            {
                return DataAccessResult.FromOmspErrorCode(Siemens.Automation.OMSPlus.Managed.ErrorCode.GenericError);
            }

            IGeneralBindingData data = esObject.GetAttributeSet<IGeneralBindingData>(false);

            // If data is null, we can set the binding mode to None.
            BindingMode bindingMode = (data != null) ? data.CopyProtectionMode : BindingMode.None;
            // The enum is written as its integer value.
            result = writer.SetBindingMode((int)bindingMode);

            if (result.Failed)
            {
                return result;
            }

            (IDataAccessResult result, string value) serialNumber = transformator.GetSerialNumber(bindingMode, data);
            // GetSerialNumber returns a result and a value as a tuple. The value is taken out
            // before the failure check but is only written when the call succeeded.
            result = serialNumber.result;
            string serialNumberCertificate = serialNumber.value;

            if (result.Failed)
            {
                return result;
            }

            // we do not need to be modelaccess/encryption classagnostic as we are in a classdependent code part
            result = writer.SetBindingID(serialNumberCertificate);
            if (result.Failed)
            {
                return result;
            }

            // The load context builds the type info from this IECPL block, and it is written only
            // after the binding ID succeeded.
            result = writer.SetTypeInfo(transformator.GetTypeInfo(iecplBlock));
            if (result.Failed)
            {
                return result;
            }

            // The unlinked flag is the last attribute written, and its result becomes the method's
            // result.
            bool isUnlinked = iecplBlock.GetBlockAttribute(BlockAttribute.Unlinked);
            return writer.SetUnlinked(isUnlinked);
        }
    }
}
