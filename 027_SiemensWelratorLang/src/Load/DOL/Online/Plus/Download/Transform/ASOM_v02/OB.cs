/*
 * Extends the earlier OB transformer so that, after the inherited transformation, the PIP value of
 * the block is written to the AS object. The constructor links it to FunctionalObjectWithDB. The
 * cyclic and error OB transformers in this namespace use this class as their parent, so each of
 * them ends with this PIP step.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using IOBWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IOBWriter;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf;
using Siemens.Welrator.PlcLanguages.SwTarget.Itf.Prim;
using OmsDataAccessFactory = Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic.AsomDataAccessFactory;
using Siemens.Welrator.Lang.Compiler.Msg.Interface.Internal;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Interface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Fingerprint.Internal;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class OB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.OB
    {
        public OB()
        {
            this.Parent = new FunctionalObjectWithDB();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, "esObject");
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            // The writer is checked against the ASOM_v03 IOBWriter alias, which provides SetPIP;
            // any other writer makes the guard throw.
            IOBWriter writer = Guard.ThrowIfArgumentIsNotOfType<IOBWriter>(simpleWriter, "simpleWriter");

            // now we need to set the PIP after the inherent functionality.
            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            // If the IECPL object is not an IPlusCodeBlock or has no OBData, the null-conditional
            // chain yields null and GetValueOrDefault gives 0, so PIP 0 is written. A present
            // value such as 3 is cast to ushort and written as 3.
            ushort pip = (ushort)((IecplUtilities.GetIECPLObject(esObject) as IPlusCodeBlock)?.OBData?.PIP).GetValueOrDefault();
            return writer.SetPIP(pip);
        }
    }
}
