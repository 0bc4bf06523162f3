/*
 * Extends the earlier ASObjectES transformer so that, after the inherited transformation succeeds,
 * the AS object also gets the block comment of the engineering object in each language the IFR
 * manager returns. The constructor links it to this namespace's ASObjectSimple as parent. The
 * override runs the base transformation first and stops if it fails. It then turns the culture
 * keys into numeric LCIDs and hands the map to SetComment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Comments.Itf;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.InstanceToType;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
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
using Siemens.Welrator.Lang.Fingerprint.Internal;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class ASObjectES : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.ASObjectES
    {
        public ASObjectES()
        {
            // This ASObjectSimple sets its own Parent to null, so the parent chain ends one step
            // after this transformer.
            this.Parent = new ASObjectSimple();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, "esObject");
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            // The writer must also implement IASObjectESWriter, because SetComment lives there;
            // any other writer makes the guard throw before anything is written.
            IASObjectESWriter writer = Guard.ThrowIfArgumentIsNotOfType<IASObjectESWriter>(simpleWriter, "simpleWriter");

            // The base work runs first, so the comment is written only after the inherited
            // attributes were written without failure.
            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);

            if (result.Failed)
            {
                return result;
            }

            IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(esObject);
            IDictionary<System.Globalization.CultureInfo, string> ifrs = transformator.IfrManager.GetIfrForBlockComment(iecplObject);

            // Each culture key becomes its LCID as uint, e.g. a culture with LCID 1033 becomes key
            // 1033u. An empty IFR dictionary gives an empty map.
            Dictionary<UInt32, string> contents = ifrs.ToDictionary(kvp => (uint)kvp.Key.LCID, kvp => kvp.Value);

            return writer.SetComment(contents);
        }
    }
}
