/*
 * Answers questions about a generic instruction's template by reading the XML target node that
 * GetTargetNode returns for an interface and a controller target: EN/ENO flags, the operand types
 * allowed for a template parameter, allowed operations, cardinalities and the compilers the node
 * contains. Each child of the target node is a code entry with a "Code" attribute and selector
 * children. FilterCodeBlock narrows these entries to a requested code block, resolving absolute
 * names such as FB or SFC plus a number into a part name. IsRightPrivateCompiler narrows them to
 * one compiler through a leading PrivateCompilerSelector. Type lookups are cached in a
 * least-recently-used cache, and CheckMddAttributesForPLCArray screens candidate types against the
 * target's MDD data, checking part availability once for each run of equal Code values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Library.SystemLibrary.Impl;
using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    internal sealed partial class PLCLibraryService : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase, VELVOTROLibraryServicePrivate
        , Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal 
        , Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROLibraryService 
        , Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternalUpgrade              
        , Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObjectFactory
        , Siemens.Automation.ObjectFrame.BusinessLogic.IDeletingHook 
        , Siemens.Automation.ObjectFrame.BusinessLogic.ICoreHook 
        , Siemens.Automation.ObjectFrame.BusinessLogic.IDeleteHook
    {
        /// <summary>
        /// Two-level map whose outer key is a controller target and whose inner map pairs core
        /// objects with core objects.
        /// </summary>
        private readonly PEDictionary<ICoreObject, PEDictionary<ICoreObject,ICoreObject>> m_ControllerTargetLibraryCodeBlockProjLibElementHtHt = new PEDictionary<ICoreObject, PEDictionary<ICoreObject, ICoreObject>>();
        /// <summary>
        /// Holds one set of integers for each controller target.
        /// </summary>
        private readonly PEDictionary<ICoreObject, ISet<int>> m_ControllerTargetBlockedNumbersHt = new PEDictionary<ICoreObject, ISet<int>>();
        /// <summary>
        /// Least-recently-used cache holding at most 50 XML documents, keyed by Guid.
        /// </summary>
        private readonly PELeastRecentlyUsedCache<Guid, XmlDocument> m_VersionGuidPLCArrayHt = new PELeastRecentlyUsedCache<Guid, XmlDocument>(50 /* maxSize */);
        /// <summary>
        /// Least-recently-used cache of at most 500 type lists, keyed by the composite string that
        /// GetTemplateParameterTypeValues builds. Lists go in as copies and come out as copies, so
        /// callers never hold a reference to a cached list.
        /// </summary>
        private readonly PELeastRecentlyUsedCache<string, List<ISplSwType>> m_KeyReferenceListOperandSoftwareTypeHt = new PELeastRecentlyUsedCache<string, List<ISplSwType>>(500 /* maxSize */);

        /// <summary>
        /// Result of matching a code entry's selectors against a compiler. Callers scan the
        /// selectors only on TRUE, so both FALSE and TRUE_NO_OTHER_TEMPLATES make them skip the
        /// entry.
        /// </summary>
        private enum IsRightPrivateCompilerState
        {
            TRUE = 0,
            FALSE = 1,
            TRUE_NO_OTHER_TEMPLATES = 2,
        }

        /// <summary>
        /// Reads the ENENO attribute of the target node. The result is false when there is no node
        /// or no attribute.
        /// </summary>
        bool Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal.GetEnEno(
            Siemens.Welrator.Lang.Model.Idents.IGenericInterfaceData genIf, ICoreObject controllerTarget)
        {
            XmlNode node = this.GetTargetNode(genIf, controllerTarget);
            XmlAttribute xmlAttribute = node != null ? node.Attributes["ENENO"] : null;
            if (xmlAttribute == null)
            {
                return false;
            }

            bool enEno;
            // TryParse leaves enEno false for any value other than a case-insensitive "true" or
            // "false", so a value such as "yes" yields false without an exception.
            bool.TryParse(xmlAttribute.Value, out enEno);

            return enEno;
        }

        /// <summary>
        /// Returns an empty list when the interface has no target node. Otherwise it delegates
        /// using the interface version as the version string, the whitelist namespace and the
        /// library element as the instruction, with the part check always enabled.
        /// </summary>
        System.Collections.Generic.List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal.GetTemplateParameterTypes
        (
            Siemens.Welrator.Lang.Model.Idents.IGenericInterfaceData genIf,
            string templateParameterName1,
            string templateParameterName2,
            string templateParameterTyp2,
            string filterCodeBlock,
            ICoreObject controllerTarget,
            string typeOfCompiler,
            ICoreObject libraryElement
        )
        {
            XmlNode node = this.GetTargetNode(genIf, controllerTarget);
            if (node == null)
            {
                return new List<ISplSwType>();
            }

            return GetTemplateParameterTypeValues(node, templateParameterName1, templateParameterName2, templateParameterTyp2, filterCodeBlock, genIf.Version.ToString(), controllerTarget, typeOfCompiler, LibraryElementNamespace.WhiteList, libraryElement, true);
        }

        /// <summary>
        /// Collects the operand types a template parameter accepts, across the code entries that
        /// pass the code-block and compiler filters. Types of the TypeSelector named
        /// templateParameterName1 go straight into the result when templateParameterName2 is null.
        /// When it is given, they are kept only if the same entry also has a selector named
        /// templateParameterName2 that lists the resolved templateParameterTyp2. Both
        /// filterCodeBlock and typeOfCompiler are passed by ref to helpers, so a value rewritten
        /// for one entry carries over to later entries, while the cache key keeps the values first
        /// passed in.
        /// </summary>
        private List<ISplSwType> GetTemplateParameterTypeValues
        (
            XmlNode node,
            string templateParameterName1,
            string templateParameterName2,
            string templateParameterTyp2,
            string filterCodeBlock,
            string versionGuid,
            ICoreObject controllerTarget,
            string typeOfCompiler,
            Siemens.Welrator.PlcLanguages.BlockLogic.LibraryElementNamespace libraryElementNamespace,
            ICoreObject instruction,
            bool checkPart
        )
        {
            // A target node without code entries yields a single Undef type. This result is
            // returned before the cache key exists, so it is never cached.
            if (!node.HasChildNodes)
            {
                var tsw = Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory();
                var swType = tsw.CreateType(TypeClass.UNDEF, 0, "Undef");

                return new List<ISplSwType>() { swType }; 
            }

            #region GetTargetInfo(controllerTarget)VELVOTROInfo
            var targetInfoContainer = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetTargetInfo(controllerTarget);
            var iTargetInfoContainer = (Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo)targetInfoContainer;
            #endregion GetTargetInfo(controllerTarget)VELVOTROInfo

            #region Assemble keyReferenceListOperandSoftwareTypeHt
            var velvoTroVersionInfo = iTargetInfoContainer.VersionInfo;
            var velvoTroVersionInfoAllPlcs = (VelvoTroVersionInfoAllPlcs)velvoTroVersionInfo;

            // The key joins the configuration type name and version with every input that shapes
            // the result, separated by "_$_". String concatenation turns a null argument into an
            // empty segment, so null and "" give the same key.
            string keyReferenceListOperandSoftwareTypeHt = velvoTroVersionInfoAllPlcs.ConfigTypeName +
                    "_$_"+ velvoTroVersionInfoAllPlcs.ConfigTypeVersion +
                    "_$_"+ templateParameterName1 +
                    "_$_"+ templateParameterName2 +
                    "_$_"+ templateParameterTyp2 +
                    "_$_"+ filterCodeBlock +
                    "_$_"+ versionGuid +
                    "_$_"+ typeOfCompiler +
                    "_$_"+ libraryElementNamespace.ToString() +
                    "_$_"+ checkPart.ToString();
            #endregion Assemble keyReferenceListOperandSoftwareTypeHt

            List<ISplSwType> listInSplSw;
            if (m_KeyReferenceListOperandSoftwareTypeHt.TryGetValue(keyReferenceListOperandSoftwareTypeHt, out listInSplSw))
            {
                // Hands out a copy, so a caller that edits its list cannot change what later
                // callers get from the cache.
                return new List<ISplSwType>(listInSplSw);
            }

            // set list to undefined type, if return without other values applies
            var tsw1 = Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory();
            var swType1 = tsw1.CreateType(TypeClass.UNDEF, 0, "Undef");
            // The result is seeded with Undef, and found types are appended after it. Undef
            // therefore stays first, and every result has at least one element.
            listInSplSw = new List<ISplSwType>() { swType1 };

            var iMddService = iTargetInfoContainer.MDD;

            // isChecked and checkResult let CheckMddAttributesForPLCArray run its part lookup once
            // and reuse the outcome for consecutive entries with the same Code value. previousCode
            // detects when that value changes.
            bool isChecked = false;
            bool checkResult = false;
            string previousCode = null;

            #region foreach node in node.ChildNodes
            foreach (XmlNode childNode in node.ChildNodes)
            {
                bool filterIsInvalid = false;
                List<ISplSwType> filteredListInSplSw = null;

                // Every code entry must carry a Code attribute; without one, reading Value throws
                // NullReferenceException.
                string codeBlock = childNode.Attributes["Code"].Value;

                #region Filter Activity, part 1
                // Resetting on a change of Code forces a new part check. For entries with codes A,
                // A, B, the part is looked up once for A and once for B.
                if (previousCode == null || !previousCode.Equals(codeBlock))
                {
                    isChecked = false;
                }

                previousCode = (string)codeBlock.Clone();
                #endregion Filter Activity, part 1

                if (childNode.HasChildNodes)
                {
                    // FilterCodeBlock may replace filterCodeBlock with a resolved part name, and
                    // that replacement is what the later entries are compared against.
                    if (this.FilterCodeBlock(childNode, ref filterCodeBlock, versionGuid, controllerTarget))
                    {
                        XmlNodeList selectors = childNode.ChildNodes;

                        IsRightPrivateCompilerState isRight = IsRightPrivateCompilerState.TRUE;
                        // The compiler is checked when no code-block filter is set or a compiler
                        // type is given. With a filter and no compiler type, isRight stays TRUE.
                        if (filterCodeBlock == null || typeOfCompiler != null)
                        {
                            // GetCompiler receives typeOfCompiler by ref. If it is still null
                            // afterwards, the whole lookup ends with the single Undef result,
                            // which is cached under the key.
                            this.GetCompiler(ref typeOfCompiler, node);
                            if (typeOfCompiler == null)
                            {
                                // set list to undefined type, if return with no other type applies
                                var tsw = Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory();
                                var swType = tsw.CreateType(TypeClass.UNDEF, 0, "Undef");
                                listInSplSw = new List<ISplSwType>() { swType };

                                m_KeyReferenceListOperandSoftwareTypeHt.Add(keyReferenceListOperandSoftwareTypeHt, new List<ISplSwType>(listInSplSw));

                                return listInSplSw;
                            }
                            isRight = IsRightPrivateCompiler(selectors, typeOfCompiler);
                        }

                        // Only TRUE scans the selectors. FALSE and TRUE_NO_OTHER_TEMPLATES leave
                        // the entry without contributing types.
                        if (isRight == IsRightPrivateCompilerState.TRUE)
                        {
                            #region foreach XmlNode selector in selectors
                            foreach (XmlNode selector in selectors)
                            {
                                if (selector.Name == "TypeSelector")
                                {
                                    var selectorNameValue = selector.Attributes["Name"].Value;
                                    if (selectorNameValue == templateParameterName1)
                                    {
                                        // Started fresh for each matching selector. It is merged
                                        // into the result in part 3 only when the same entry
                                        // confirms the second parameter.
                                        filteredListInSplSw = new List<ISplSwType>();

                                        var iSplSwTypeWalker = EnumerateSupportedOperands(selector, iTargetInfoContainer);
                                        // Each supported operand passes only if
                                        // CheckMddAttributesForPLCArray accepts its type class,
                                        // rendered as a string. Within one run of equal Code
                                        // values, that check shares isChecked and checkResult.
                                        foreach (var splSwType in iSplSwTypeWalker)
                                        {
                                            // filter activity, part 2
                                            if (CheckMddAttributesForPLCArray(iMddService, Siemens.Welrator.PlcLanguages.Public.BlockInterface.OperandTypeUtilites.AsString(splSwType.TypeClass,true,true), instruction, codeBlock, controllerTarget, checkPart, ref isChecked, ref checkResult))
                                            {
                                                // Without a second parameter there is nothing to
                                                // confirm, so accepted types go directly into the
                                                // result, without duplicates.
                                                if (templateParameterName2 == null)
                                                {
                                                    if (!listInSplSw.Contains(splSwType))
                                                    {
                                                        listInSplSw.Add(splSwType);
                                                    }
                                                }
                                                else if (!filteredListInSplSw.Contains(splSwType))
                                                {

                                                    filteredListInSplSw.Add(splSwType);
                                                }
                                            }
                                        }
                                    }
                                    else if (selectorNameValue == templateParameterName2)
                                    {
                                        // Resolves templateParameterTyp2 through the target info
                                        // and compares it case-insensitively with this selector's
                                        // operands. The first match sets filterIsInvalid to true.
                                        var typeName = iTargetInfoContainer.ResolveType(templateParameterTyp2).Name;

                                        var iSplSwTypeWalker = EnumerateSupportedOperands(selector, iTargetInfoContainer);
                                        foreach (var splSwType in iSplSwTypeWalker)
                                        {
                                            if (splSwType.Name.Equals(typeName, System.StringComparison.OrdinalIgnoreCase))
                                            {
                                                filterIsInvalid = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion foreach XmlNode selector in selectors
                        }
                    }

                }

                #region Filter Activity, part 3

                // Both selectors are found within the same entry's loop, so their order inside the
                // entry does not matter. For example, if the first parameter's selector gives INT
                // and DINT and the second lists INT while templateParameterTyp2 resolves to INT,
                // then INT and DINT are added after Undef.
                if (filterIsInvalid && filteredListInSplSw != null)
                {
                    foreach (var splSwType in filteredListInSplSw)
                    {
                        if (!listInSplSw.Contains(splSwType))
                        {
                            listInSplSw.Add(splSwType);
                        }
                    }
                }

                #endregion Filter Activity, part 3
            }
            #endregion foreach node in node.ChildNodes

            // The final list, Undef plus the collected types, is cached as a copy under the key
            // built before the loop.
            m_KeyReferenceListOperandSoftwareTypeHt.Add(keyReferenceListOperandSoftwareTypeHt, new List<ISplSwType>(listInSplSw));

            return listInSplSw;
        }

        /// <summary>
        /// Validates that all four lists are non-null. It then returns null as soon as any
        /// parameter type's class name, uppercased, is missing from the MDD's reachable data types.
        /// An empty paramType list passes this check and goes straight to GetReferenceNodeInternal.
        /// </summary>
        public XmlNode GetReferenceNode
        (
            Siemens.Welrator.Lang.Model.Idents.IGenericInterfaceData genIf,
            IList<string> paramName,
            IList<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> paramType,
            IList<string> operationName,
            IList<string> operationType,
            string typeOfCompiler,
            ICoreObject controllerTarget
        )
        {
            if (paramName == null)
            {
                throw new ArgumentNullException("paramName");
            }

            if (paramType == null)
            {
                throw new ArgumentNullException("paramType");
            }

            if (operationName == null)
            {
                throw new ArgumentNullException("operationName");
            }

            if (operationType == null)
            {
                throw new ArgumentNullException("operationType");
            }

            Siemens.Welrator.PlcLanguages.BlockLogic.IMDDService iMddService = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetTargetInfo(controllerTarget).MDD;
            var allAndSysReachableDataTypes = iMddService.EditAttributes.AllAndSysReachableDataTypes;
            foreach (var splType in paramType)
            {
                if (!allAndSysReachableDataTypes.Contains(Siemens.Welrator.PlcLanguages.Public.BlockInterface.OperandTypeUtilites.AsString(splType.TypeClass,true,true).ToUpperInvariant()))
                {
                    return null;
                }
            }

            return this.GetReferenceNodeInternal(genIf, paramName, paramType, operationName, operationType, typeOfCompiler, controllerTarget);

        }

        /// <summary>
        /// Throws for a null interface. Returns false when there is no target node or no DeactENO
        /// attribute.
        /// </summary>
        bool Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal.GetIsEnoDeactivateableFromPLCArray(IGenericInterfaceData genIf, ICoreObject controllerTarget)
        {
            if (genIf == null)
            {
                throw new ArgumentNullException("genIf");
            }

            XmlNode node = GetTargetNode(genIf, controllerTarget);
            XmlAttribute xmlAttribute = node != null ? node.Attributes["DeactENO"] : null;
            // bool.Parse accepts only "true" or "false", ignoring case and surrounding white
            // space. Any other value throws FormatException instead of yielding false.
            return xmlAttribute != null && bool.Parse(xmlAttribute.Value);
        }

        /// <summary>
        /// Gathers the distinct operations listed by every OperationSelector named
        /// templateOperationName, across the code entries that pass the filters. Unlike the type
        /// lookup, the compiler check runs here only when no code-block name is set.
        /// </summary>
        List<string> Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal.GetTemplateOperations
        (
            Siemens.Welrator.Lang.Model.Idents.IGenericInterfaceData genIf,
            string templateOperationName,
            string codeBlockName,
            string typeOfCompiler,
            string versionGuid,
            ICoreObject controllerTarget
        )
        {
            XmlNode target = this.GetTargetNode(genIf, controllerTarget);
            if (target == null)
            {
                return new List<string>();
            }

            List<string> operations = new List<string>();
            foreach (XmlNode codeNode in target.ChildNodes)
            {
                if (codeNode.HasChildNodes && this.FilterCodeBlock(codeNode, ref codeBlockName, versionGuid, controllerTarget))
                {
                    XmlNodeList childNodes = codeNode.ChildNodes;
                    PLCLibraryService.IsRightPrivateCompilerState isRightPrivateCompilerState = PLCLibraryService.IsRightPrivateCompilerState.TRUE;
                    if (codeBlockName == null)
                    {
                        string compiler = this.GetCompiler(ref typeOfCompiler, target);
                        // A null compiler type after GetCompiler ends the whole lookup with an
                        // empty list, discarding any operations already collected.
                        if (typeOfCompiler == null)
                        {
                            return new List<string>();
                        }

                        isRightPrivateCompilerState = IsRightPrivateCompiler(childNodes, typeOfCompiler);
                    }

                    if (isRightPrivateCompilerState == PLCLibraryService.IsRightPrivateCompilerState.TRUE)
                    {
                        foreach (XmlNode selector in childNodes)
                        {
                            if ("OperationSelector" == selector.Name)
                            {
                                XmlAttribute nameAttribute = selector.Attributes["Name"];
                                XmlAttribute valueAttribute = selector.Attributes["Value"];
                                // Every OperationSelector must have Name and Value attributes; a
                                // missing one throws NullReferenceException.
                                if (nameAttribute.Value == templateOperationName)
                                {
                                    // The value is split on single spaces: "ADD SUB" yields ADD
                                    // and SUB. An operation listed by several entries is added
                                    // only once, in first-seen order.
                                    foreach (string operation in valueAttribute.Value.Split(new char[] { ' ' }))
                                    {
                                        if (!operations.Contains(operation))
                                        {
                                            operations.Add(operation);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return operations;
        }

        /// <summary>
        /// Removes the block-class prefix and parses the rest, ignoring surrounding white space.
        /// "FC 12" with 2 removed becomes " 12" and yields 12, while "FCMain" yields -1, so it is
        /// treated as a plain name.
        /// </summary>
        private static int GetNumberFromAbsoluteFilterCodeBlock(string filterCodeBlock, int prefixSignsToRemove)
        {
            filterCodeBlock = filterCodeBlock.Remove(0, prefixSignsToRemove);
            int codeNumber;
            if (!int.TryParse(filterCodeBlock.Trim(), out codeNumber))
            {
                codeNumber = -1;

            }
            

            return codeNumber;
        }

        /// <summary>
        /// Decides whether a code entry matches the requested code block. A null filter always
        /// matches. An absolute filter such as "FB5" is first resolved, when possible, to the name
        /// of the matching part of the library element found by version, and the ref parameter
        /// keeps that name for the caller. The entry matches if any of its attribute values equals
        /// the filter exactly.
        /// </summary>
        private bool FilterCodeBlock(XmlNode childNode, ref string filterCodeBlock, string versionGuid, ICoreObject controllerTarget)
        {
            // return true, if filter is deactivated
            if (filterCodeBlock == null)
            {
                return true;
            }

            if (childNode == null)
            {
                throw new ArgumentNullException("childNode");
            }

            int numberFromAbsoluteFilterCodeBlock = -1;
            // This default only matters when a number is parsed, and every branch that parses one
            // also sets the block class.
            BlockClass blockClassAbsFilter = BlockClass.SFC;
            if (filterCodeBlock.StartsWith("SFC", StringComparison.OrdinalIgnoreCase))
            {
                blockClassAbsFilter = BlockClass.SFC;
                numberFromAbsoluteFilterCodeBlock = GetNumberFromAbsoluteFilterCodeBlock(filterCodeBlock, 3);
            }
            else if(filterCodeBlock.StartsWith("SFB", StringComparison.OrdinalIgnoreCase))
            {
                blockClassAbsFilter = BlockClass.SFB;
                numberFromAbsoluteFilterCodeBlock = GetNumberFromAbsoluteFilterCodeBlock(filterCodeBlock, 3);
            }
            else if(filterCodeBlock.StartsWith("FC", StringComparison.OrdinalIgnoreCase))
            {
                blockClassAbsFilter = BlockClass.FC;
                numberFromAbsoluteFilterCodeBlock = GetNumberFromAbsoluteFilterCodeBlock(filterCodeBlock, 2);
            }
            else if(filterCodeBlock.StartsWith("FB", StringComparison.OrdinalIgnoreCase))
            {
                blockClassAbsFilter = BlockClass.FB;
                numberFromAbsoluteFilterCodeBlock = GetNumberFromAbsoluteFilterCodeBlock(filterCodeBlock, 2);
            }

            if (-1 != numberFromAbsoluteFilterCodeBlock)
            {
                // absolute code block filter and values

                // get the FB or FC number
                string versionGuidParam = "VGUID:"+versionGuid;
                // Looks up the library element project-wide through the version string prefixed
                // with "VGUID:". If the element or the part is not found, the filter keeps its
                // original text.
                var swTargetPart = FindLibElementInternal(versionGuidParam, controllerTarget, LibraryElementNamespace.ProjectWide);

                if (swTargetPart != null)
                {
                    var partFromIECPLInstruction = GetPartFromIECPLInstruction(swTargetPart, blockClassAbsFilter, numberFromAbsoluteFilterCodeBlock, controllerTarget);
                    if (partFromIECPLInstruction != null)
                    {
                        filterCodeBlock = partFromIECPLInstruction.GetName();
                    }

                }
                // continue with normal comparison of  filterCodeBlock == code attribute  
            }


            // Every attribute is compared, not only Code, and the comparison is case-sensitive.
            foreach (XmlAttribute codeAttribute in childNode.Attributes)
            {
                if (codeAttribute.Value == filterCodeBlock)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the space-separated compiler names from the ContainedCompiler attribute. It
        /// returns an empty list when there is no target node. Without the attribute, the names are
        /// derived from the code entries.
        /// </summary>
        List<string> Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal.GetPrivateCompiler(
            Siemens.Welrator.Lang.Model.Idents.IGenericInterfaceData genIf, ICoreObject controllerTarget)
        {
            System.Xml.XmlNode node = this.GetTargetNode(genIf, controllerTarget);
            if (node == null)
            {
                return new List<string>();
            }

            string containedCompilers = node.Attributes["ContainedCompiler"]?.Value;
            if (containedCompilers == null)
            {
                containedCompilers = TemporaryFallBackRetrieverUntilAllProjectsPerformedARemoveAllLibraryElementsGetCompiler(node);
            }

            // Splitting an empty string gives a list with one empty entry, not an empty list.
            var parts = containedCompilers.Split(new char[] { ' ' });
            var result = parts.ToList();
            return result;
        }

        /// <summary>
        /// Builds the compiler list from the code entries. An entry whose first child is a
        /// PrivateCompilerSelector contributes that selector's Value. An entry whose first child is
        /// some other selector, or that has no children, contributes the default compiler name.
        /// Names are kept once in first-seen order and joined with spaces, so the caller's split
        /// gets them back.
        /// </summary>
        private static string TemporaryFallBackRetrieverUntilAllProjectsPerformedARemoveAllLibraryElementsGetCompiler(XmlNode node)
        {
            var result = new List<string>();
            foreach (System.Xml.XmlNode node2 in node.ChildNodes)
            {
                if (node2.HasChildNodes)
                {
                    string value;
                    if (node2.ChildNodes[0].Name == "PrivateCompilerSelector")
                    {
                        value = node2.ChildNodes[0].Attributes["Value"].Value;
                    }
                    else
                    {
                        value = "Siemens.Simatic.IECPL";
                    }

                    if (!result.Contains(value))
                    {
                        result.Add(value);
                    }
                }
                else
                {
                    // Children without selectors add IECPL once, so the joined list does not
                    // repeat it. Children with selectors are deduplicated.
                    if (!result.Contains("Siemens.Simatic.IECPL"))
                    {
                        result.Add("Siemens.Simatic.IECPL");
                    }
                }
            }

            return String.Join(" ", result);
        }


        /// <summary>
        /// Only the first selector decides. The list must not be empty, which the callers ensure by
        /// checking HasChildNodes first. For example, [PrivateCompilerSelector X] with compiler X
        /// gives TRUE_NO_OTHER_TEMPLATES, and [PrivateCompilerSelector X, TypeSelector] gives TRUE.
        /// An entry without a compiler selector is TRUE only for the default compiler.
        /// </summary>
        private static IsRightPrivateCompilerState IsRightPrivateCompiler(XmlNodeList selectors, string typeOfCompiler)
        {
            if ("PrivateCompilerSelector" == selectors[0].Name)
            {
                if (selectors[0].Attributes["Value"].Value != typeOfCompiler)
                {
                    return IsRightPrivateCompilerState.FALSE;
                }

                if(1 == selectors.Count)
                {
                    return IsRightPrivateCompilerState.TRUE_NO_OTHER_TEMPLATES;
                }
            }
            else if("Siemens.Simatic.IECPL" != typeOfCompiler)
            {
                return IsRightPrivateCompilerState.FALSE;
            }

            return IsRightPrivateCompilerState.TRUE;
        }


        /// <summary>
        /// Looks up the reference node for the given parameters and operations, then reads the
        /// CardinalitySelector named templateCardinalityName. The result is -1 when there is no
        /// reference node or no such selector.
        /// </summary>
        int Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal.GetTemplateCardinality
        (
            Siemens.Welrator.Lang.Model.Idents.IGenericInterfaceData genIf,
            string templateCardinalityName,
            List<string> paramName,
            List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> paramType,
            IList<string> operationName,
            IList<string> operationType,
            string typeOfCompiler,
            ICoreObject controllerTarget
        )
        {
            XmlNode referenceNodeInternal = this.GetReferenceNodeInternal(genIf, paramName, paramType, operationName, operationType, typeOfCompiler, controllerTarget);
            if (referenceNodeInternal == null)
            {
                return -1;
            }

            foreach (XmlNode selector in referenceNodeInternal.ChildNodes)
            {
                if (selector.Name == "CardinalitySelector")
                {
                    var attributeName = selector.Attributes["Name"];
                    if (attributeName == null)
                    {
                        // A CardinalitySelector without a Name or Value attribute is treated as
                        // malformed data and stops the lookup with an exception.
                        throw new BlockLogicException("Error getting Name of OperandSelector child!");
                    }

                    var attributeValue = selector.Attributes["Value"];
                    if (attributeValue == null)
                    {
                        throw new BlockLogicException("Error getting Value of OperandSelector child!");
                    }

                    if (templateCardinalityName == attributeName.Value)
                    {
                        byte cardinality;
                        // The value must fit a byte. "3" gives 3, while "300" or "n" give 0, so 0
                        // can mean either a real zero or an unreadable value.
                        return byte.TryParse(attributeValue.Value, out cardinality) ? cardinality : 0;
                    }
                    
                }
            }

            return -1;
        }

        /// <summary>
        /// All three arguments are required. The part counts as available when the instruction has
        /// a reference node for the part's original name within the target's library PLC family.
        /// </summary>
        bool Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal.IsPartAvailableForPLC(ICoreObject instructionProxy, ICoreObject part, ICoreObject controllerTarget)
        {
            if (instructionProxy == null)
            {
                throw new ArgumentNullException("instructionProxy");
            }

            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            var iGeneralBlockSourceData = part.GetAttributeSet<IGeneralBlockSourceData>();

            // check if the referenced part is available for the library family defined in controllerTarget
            return this.GetReferenceNodeByName(instructionProxy, iGeneralBlockSourceData.OriginalPartName, LCSDefines.GetLibraryPLCFamily(controllerTarget))!=null;

        }

        /// <summary>
        /// Accepts an operand type only when an instruction is given and the type, uppercased, is
        /// among the MDD's reachable data types. With checkPart set, the first call in a run of
        /// equal Code values looks up the instruction's part named partName and stores the outcome
        /// in checkResult. Later calls in that run return checkResult without another lookup.
        /// Without checkPart, every reachable type is accepted.
        /// </summary>
        private bool CheckMddAttributesForPLCArray(
            Siemens.Welrator.PlcLanguages.BlockLogic.IMDDService iMddService,
            string operandType, 
            ICoreObject instruction,
            string partName, 
            ICoreObject controllerTarget,
            bool checkPart,
            ref bool isChecked,
            ref bool checkResult)
        {

            operandType = operandType.ToUpperInvariant();
            if (instruction != null && iMddService.EditAttributes.AllAndSysReachableDataTypes.Contains(operandType))
            {
                if (checkPart)
                {
                    if (!isChecked)
                    {
                        isChecked = true;
                        var part = this.GetPartFromIECPLInstruction(instruction, partName, controllerTarget, false);
                        if (part == null)
                        {
                            checkResult = false;
                            return false;
                        }
                        else
                        {
                            checkResult = true;
                        }
                    }
                    else
                    {
                        return checkResult;
                    }
                }

                // Reached on the first checked call once the part was found, or whenever checkPart
                // is false.
                return true;
            }

            return false;
        }
    }
}
