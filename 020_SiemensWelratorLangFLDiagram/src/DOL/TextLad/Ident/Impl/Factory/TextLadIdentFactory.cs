/*
 * Creates idents, labels, constants, named-value idents and instructions through the parent
 * block's ident manager, and tags each with a cross-reference location built from the given uId.
 * Creating an instruction first resolves a PLC library element by name, with an optional version,
 * in the OB or system namespace depending on the block kind. Names in a fixed special set are
 * refused. ProcessLiteralConstant turns a comma-separated array index into reference ids, trying
 * each element as a constant before falling back to a tag ident.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Impl.Factory
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad;
    using Siemens.Welrator.Lang.Identifiers;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Identifiers.Idents;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;
    using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
    using PathElement = Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement;
    using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;
    using XRefAccessKind = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind;

    internal class TextLadIdentFactory : IdentFactoryBase, ITextLadIdentFactory
    {
        /// <summary>
        /// These names can have a library element, but CreateInstruction still returns null for
        /// them; they are compared without case.
        /// </summary>
        private readonly HashSet<string> SpecialInstructions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "EQ_TypeOfDB",
            "NE_TypeOfDB",
            "AssignmentAttempt",
            "Scale",
            "S_Move"
        };

        public TextLadIdentFactory(ICompileUnit compileUnit)
            : base(compileUnit)
        {
        }

        /// <summary>
        /// Wraps the single name in a one-element path and uses the multi-element overload.
        /// </summary>
        public IIdent CreateIdent(string pathElementName, int uId, OperandScope operandScope)
        {
            var pathElement = new PathElement(pathElementName);
            var pathElements = new[] { pathElement };

            return this.CreateIdent(pathElements, uId, operandScope);
        }

        public IIdent CreateIdent(PathElement[] pathElements, int uId, OperandScope operandScope)
        {
            var identManager = this.GetIdentManager();
            var location = this.GetLocation(uId);

            return identManager.IdentFactory.CreateIdent(location, pathElements, operandScope, AccessModifier.None);
        }

        public ILabel CreateLabel(string name, int uId)
        {
            var identManager = this.GetIdentManager();
            var location = this.GetLocation(uId);
            // Labels are recorded as instruction read accesses. The cast yields null if the
            // created ident is not a label.
            location.AccessKind = XRefAccessKind.InstructionReadAccess;

            return identManager.IdentFactory.CreateIdent(location, name, OperandScope.Label, AccessModifier.None) as ILabel;
        }

        public IConstant CreateConstant(string display, int uId, IInitInfo initInfo, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags formatFlags)
        {
            var identManager = this.GetIdentManager();
            var location = this.GetLocation(uId);

            return identManager.IdentFactory.CreateConstant(location, display, initInfo, formatFlags);
        }

        public IIdent CreateNamedValueIdent(
            IdentManager.DOLExternal.Factory.PathElement[] pathElements,
            string namedValue,
            int uId,
            OperandScope operandScope)
        {
            var identManager = this.GetIdentManager();
            var location = this.GetLocation(uId);

            return identManager.IdentFactory.CreateNamedValueIdent(location, pathElements, namedValue, operandScope);
        }

        /// <summary>
        /// Returns null when no library element exists or when the name is special. The library
        /// search runs before the special-name check.
        /// </summary>
        public IInstruction CreateInstruction(string instructionName, int uId)
        {
            var pLCLibraryElement = this.GetPLCLibraryElement(instructionName);
            if (pLCLibraryElement == null || this.IsSpecialInstruction(instructionName))
            {
                return null;
            }

            var identManager = this.GetIdentManager();
            var location = this.GetLocation(uId);

            return identManager.IdentFactory.CreateInstruction(location, pLCLibraryElement.CoreObject);
        }

        public VELVOTROLibraryElement GetPLCLibraryElement(string name, string elementVersion = null)
        {
            var libraryLookupName = this.GetLookupName(name, elementVersion);

            var plcLibraryService = this.PLC.Services.Get<VELVOTROLibraryServiceInternal>();
            // The search uses the PLC's controller target and the namespace that
            // GetLibraryNamespace chooses from the block kind.
            return plcLibraryService.FindPlcLibraryElement(libraryLookupName, this.PLC.ControllerTarget, this.GetLibraryNamespace());
        }

        /// <summary>
        /// Each comma-separated element produces one entry, in order. An element is first tried as
        /// a literal constant. A result of 0 means it was not one, and it is then created as a tag
        /// ident, where a leading # gives local tag scope. Elements are not trimmed. Example:
        /// "2,#i" gives the constant's RefId, then the RefId of local tag i. An element that is
        /// neither gives 0. The value argument serves as the uId.
        /// </summary>
        public IList<int> ProcessLiteralConstant(string arrayIndex, int value)
        {
            var arrayIndexes = new List<int>();
            var elements = arrayIndex.Split(',');
            foreach (var element in elements)
            {
                var index = this.CreateLiteralConstant(element, value);
                if (index == 0)
                {
                    var elem = element;
                    var operandScope = OperandScope.None;
                    if (elem.StartsWith("#"))
                    {
                        operandScope = OperandScope.LocalTag;
                        elem = elem.Remove(0, 1); // Remove #
                    }

                    var elems = new List<IdentManager.DOLExternal.Factory.PathElement> { new IdentManager.DOLExternal.Factory.PathElement(elem) };
                    var ident = this.CreateIdent(elems.ToArray(), value, operandScope);
                    index = ident?.RefId ?? 0;
                }

                arrayIndexes.Add(index);
            }

            return arrayIndexes;
        }

        /// <summary>
        /// Without a version, the name is used as it is. With a version, it becomes
        /// DVER:name:version, and V is added unless the version already starts with v or V.
        /// Example: MyFb with 1.0 gives DVER:MyFb:V1.0, while v2 gives DVER:MyFb:v2.
        /// </summary>
        private string GetLookupName(string name, string elementVersion)
        {
            var lookupName = name;

            if (!string.IsNullOrEmpty(elementVersion))
            {
                var modifiedElementVersion = elementVersion.ToUpperInvariant().StartsWith("V") ? elementVersion : "V" + elementVersion;
                lookupName = "DVER:" + name + ":" + modifiedElementVersion;
            }

            return lookupName;
        }

        private LibraryElementNamespace GetLibraryNamespace()
        {
            // Only OB blocks use the OB library namespace; every other block kind uses the system
            // namespace.
            if (this.Block.Kind != BlockKind.OB)
            {
                return LibraryElementNamespace.LibraryElementSystem;
            }

            return LibraryElementNamespace.LibraryElementOB;
        }

        /// <summary>
        /// Checks if valid instruction name is special instruction
        /// </summary>
        /// <param name="instructionName">instruction name</param>
        /// <returns>special instruction or not</returns>
        private bool IsSpecialInstruction(string instructionName)
        {
            return this.SpecialInstructions.Contains(instructionName);
        }

        /// <summary>
        /// Returns the constant's RefId, or 0 when the text has no usable init info or when
        /// creation yields null. ProcessLiteralConstant reads 0 as "not a constant".
        /// </summary>
        private int CreateLiteralConstant(string constantValue, int uid)
        {
            var constantInitInfo = TextLadNetworkCreationHelper.Instance.GetConstantInitInfo(this.CompileUnit, constantValue);
            if (this.IsInvalidConstantInfo(constantInitInfo))
            {
                return 0;
            }

            // The parsed data type only decides validity, because it is replaced with Variant
            // before the constant is created.
            constantInitInfo.DataType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Variant;

            var constant = this.CreateConstant(constantValue, uid, constantInitInfo, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None);

            return constant != null ? constant.RefId : 0;
        }

        private bool IsInvalidConstantInfo(IInitInfo constantInitInfo)
        {
            return constantInitInfo == null || constantInitInfo.DataType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.None;
        }
    }
}
