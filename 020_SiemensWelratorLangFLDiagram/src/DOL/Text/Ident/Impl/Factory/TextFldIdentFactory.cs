/*
 * Creates idents, labels, constants, named-value idents, type operands and instructions for text
 * FLD import. Each method gets the ident manager and a cross-reference location for the given uId
 * from the base class, then calls the ident manager's factory. Instructions are first resolved
 * through the PLC library service, and the names in SpecialInstructions are excluded.
 * ProcessLiteralConstant turns a comma-separated index string into ref ids: it tries each part as
 * a literal constant and falls back to an ident.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using static Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using IIECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Impl.Factory
{
    internal class TextFldIdentFactory : IdentFactoryBase, ITextFldIdentFactory
    {
        /// <summary>
        /// Case-sensitive, culture-invariant set of names for which CreateInstruction returns null
        /// even when a library element exists.
        /// </summary>
        private readonly HashSet<string> SpecialInstructions = new HashSet<string>(StringComparer.InvariantCulture) { "EQ_TypeOfDB", "NE_TypeOfDB", "AssignmentAttempt", "Scale", "S_Move" };

        public TextFldIdentFactory(ICompileUnit compileUnit) : base(compileUnit)
        {
        }

        /// <summary>
        /// Wraps the single name in a one-element path and uses the path overload.
        /// </summary>
        public IIdent CreateIdent(string pathElementName, int uId, OperandScope operandScope)
        {
            PathElement pathElement = new PathElement(pathElementName);
            PathElement[] pathElements = new[] { pathElement };
            return CreateIdent(pathElements, uId, operandScope);
        }

        public IIdent CreateIdent(PathElement[] pathElements, Int32 uId, OperandScope operandScope)
        {
            IIdentManager identManager = GetIdentManager();
            CrossRefLocation location = GetLocation(uId);
            IIdent ident = identManager.IdentFactory.CreateIdent(location, pathElements, operandScope, AccessModifier.Default);
            return ident;
        }

        /// <summary>
        /// Marks the location's access kind as Dlp before creating the label; the result is cast
        /// with as, so it is null if the factory returns something other than an ILabel.
        /// </summary>
        public ILabel CreateLabel(string name, int uId)
        {
            IIdentManager identManager = GetIdentManager();
            CrossRefLocation location = GetLocation(uId);
            location.AccessKind = CrossRefAccessKind.Dlp;
            ILabel label = identManager.IdentFactory.CreateIdent(location, name, LabelName) as ILabel;
            return label;
        }

        public IConstant CreateConstant(string display, int uId, IInitInfo initInfo, FormatFlags formatFlags)
        {
            IIdentManager identManager = GetIdentManager();
            CrossRefLocation location = GetLocation(uId);
            // Cast with as, so a factory result that is not an IConstant becomes null.
            IConstant constant = identManager.IdentFactory.CreateConstant(location, display, initInfo, formatFlags) as IConstant;

            return constant;
        }

        public IIdent CreateNamedValueIdent(PathElement[] pathElements, string namedValue, int uId, OperandScope operandScope)
        {
            IIdentManager identManager = GetIdentManager();
            CrossRefLocation location = GetLocation(uId);
            IIdent ident = identManager.IdentFactory.CreateNamedValueIdent(location, pathElements, namedValue, operandScope);
            return ident;
        }

        /// <summary>
        /// Returns null when no library element is found or when the name is special; the library
        /// lookup runs before the special-name check.
        /// </summary>
        public IInstruction CreateInstruction(string instructionName, int uId)
        {
            VELVOTROLibraryElement library = GetPLCLibraryElement(instructionName);
            if (library == null || IsSpecialInstruction(instructionName)) // The understanding is that special instruction is parsed via special-case handling
            {
                return null;
            }
            IIdentManager identManager = GetIdentManager();
            CrossRefLocation location = GetLocation(uId);
            IInstruction instruction = identManager.IdentFactory.CreateInstruction(location, library.CoreObject);

            return instruction;
        }

        /// <summary>
        /// Looks up the name, with a version prefix when one is given, for the PLC's controller
        /// target and in the namespace chosen by the block kind.
        /// </summary>
        public VELVOTROLibraryElement GetPLCLibraryElement(string name, string elementVersion = null)
        {
            string lookupName = GetLookupName(name, elementVersion);
            var plFLibraryService = PLC.Services.Get<VELVOTROLibraryServiceInternal>();
            VELVOTROLibraryElement element = plFLibraryService.FindPlcLibraryElement(lookupName, PLC.ControllerTarget, GetLibraryNamespace());
            return element;
        }

        /// <summary>
        /// Returns one entry per comma-separated part, in order, and parts are not trimmed.
        /// Example: "3,#i" with value 7 first tries "3" as a constant and stores its RefId if the
        /// constant is valid; "#i" is not a valid constant, so it becomes an ident named "i" with
        /// Local scope and uId 7. A 0 entry means neither attempt produced an id.
        /// </summary>
        public IList<int> ProcessLiteralConstant(string arrayIndex, int value)
        {
            List<int> refIDs = new List<int>();
            string[] indexes = arrayIndex.Split(',');
            foreach(string index in indexes)
            {
                int id = CreateLiteralConstant(index, value);
                if(id == 0)
                {
                    string name = index;
                    // Scope stays None unless the part starts with '#', which is stripped and
                    // gives Local scope.
                    OperandScope operandScope = None;
                    if(name.StartsWith("#"))
                    {
                        operandScope = Local;
                        name = name.Remove(0, 1);
                    }
                    List<PathElement> pathElements = new List<PathElement>()
                        {
                            new PathElement(name),
                        };
                    var ident = CreateIdent(pathElements.ToArray(), value, operandScope);
                    id = ident == null ? 0 : ident.RefId;
                }
                refIDs.Add(id);
            }
            return refIDs;
        }

        public IIdent CreateTypeOperand(int uId, BlockClass blockType, int blockNumber)
        {
            IIdentManager identManager = GetIdentManager();
            CrossRefLocation location = GetLocation(uId);
            return identManager.IdentFactory.CreateTypeOperand(location, blockType, blockNumber, false);
        }

        #region Private methods

        private string GetLookupName(string name, string elementVersion)
        {
            string lookupName = name;
            if (!string.IsNullOrEmpty(elementVersion))
            {
                // Adds a "V" only when there is no leading V in either case. Example: name "Foo"
                // with "1.0" gives "DVER:Foo:V1.0", while "v2" is kept as is, giving
                // "DVER:Foo:v2".
                string version = elementVersion.ToUpperInvariant().StartsWith("V") ? elementVersion : "V" + elementVersion;
                lookupName = "DVER:" + name + ":" + version;
            }
            return lookupName;
        }
        private LibraryElementNamespace GetLibraryNamespace()
        {
            // A global data block searches the Data namespace; every other block kind searches
            // Platform.
            return ((IIECPLObject)Block).Kind == Blocks.DOLExternal.BlockKind.DataBlockGlobal ? LibraryElementNamespace.Data : LibraryElementNamespace.Platform;
        }

        private bool IsSpecialInstruction(string instructionName)
        {
            return SpecialInstructions.Contains(instructionName);
        }

        /// <summary>
        /// Returns 0 when the parsed init info is invalid or no constant is created; otherwise it
        /// forces the data type to Virtual before creating the constant and returns its RefId.
        /// </summary>
        private int CreateLiteralConstant(string constantValue, int uid)
        {
            IInitInfo constantInitInfo = TextFldNetworkCreationHelper.Instance.GetConstantInitInfo(CompileUnit, constantValue);

            if (IsInvalidConstantInfo(constantInitInfo))
            {
                return 0;
            }

            constantInitInfo.DataType = TypeClass.Virtual;

            IConstant constant = CreateConstant(constantValue, uid, constantInitInfo, FormatFlags.None);

            return constant != null ? constant.RefId : 0;
        }

        private bool IsInvalidConstantInfo(IInitInfo constantInitInfo)
        {
            // Info is invalid when it is null or its data type equals default(TypeClass).
            return (constantInitInfo == null || constantInitInfo.DataType == default(TypeClass));

        }
        #endregion
    }
}
