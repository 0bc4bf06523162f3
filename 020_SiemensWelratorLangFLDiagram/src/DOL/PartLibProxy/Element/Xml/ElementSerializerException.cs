/*
 * Defines an internal, serializable exception type derived from NetException that adds no fields
 * or behavior of its own. Its three constructors pass nothing, a message, or a message plus an
 * inner exception to the matching base constructors, so a thrower chooses how much context to
 * attach.
 */
using System;
using Siemens.Welrator.Lang.BlockIf;
using Siemens.Welrator.Lang.BlockIf.FLD;
using Siemens.Welrator.Lang.BlockIfInternal.FLD;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.FLD.LADText;
using Siemens.Welrator.Lang.FLD.LADText.Parser;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.SwTarget.HwDataExtAccess;
using Siemens.Welrator.Lang.SwTarget.CpuCWK;
using Siemens.Welrator.Lang.SwTarget.CpuCWK.CM;
using Siemens.Welrator.Lang.ILC;
using Siemens.Welrator.Lang.FLD.LADText.Utils;
using Siemens.Welrator.Lang.FLD.Utils;
using Siemens.Welrator.PL.ST;
using Siemens.Welrator.Lang.LibXReference;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.LibSymbols;
using Siemens.Welrator.Lang.CodeGenPlus.CG_;
using Siemens.Welrator.Lang.FLDiagram.ElementOperationDispatchers;
using Siemens.Welrator.Lang.FLDiagram.ElementOperationDispatchers.LAD.Common;
using Siemens.Welrator.Lang.FLDiagram.ElementOperationDispatchers.OperationDispatchers.Common;
using Siemens.Welrator.Lang.FLDiagram.ElementCompilers.LAD.Common;
using Siemens.Welrator.Lang.FLD.NFP;
using Siemens.Welrator.Lang.FLD.Elements.StandardFBElement;
using Siemens.Welrator.Lang.Symbols.TypeExplorer;
using Siemens.Welrator.Lang.FLD.LADText.Utils.Interface;
using Siemens.Welrator.Lang.FLD.Elements;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Caches;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.LibraryInterface;
using Siemens.Welrator.Lang.BlockHandling.Implementation;
using Siemens.Welrator.Lang.Block.CG_;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockLogic.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.ILC.ILGen;
using Siemens.Welrator.Lang.FLDiagram.ElementCompilers.LAD.Common.ElementGenerators.Util;
using Siemens.Welrator.Lang.FLD.ElementsInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml {

    /// <summary>
    /// The attribute marks the type for runtime serialization; the class declares no fields, so it
    /// adds nothing to what gets serialized.
    /// </summary>
    [Serializable]
    class ElementSerializerException : NetException {
        /// <summary>
        /// The empty body means the base parameterless constructor runs implicitly, so no message
        /// or inner exception is set here.
        /// </summary>
        public ElementSerializerException() {


        }

        /// <summary>
        /// The message goes to the base constructor unchecked, so a null or empty message is passed
        /// on as given.
        /// </summary>
        public ElementSerializerException(string message) : base(message) {
        }

        /// <summary>
        /// The causing exception goes to the base constructor alongside the message, letting a
        /// caller wrap a lower-level failure rather than discard it.
        /// </summary>
        public ElementSerializerException(string message, Exception innerException) : base(message, innerException) {

        }
    }
}
