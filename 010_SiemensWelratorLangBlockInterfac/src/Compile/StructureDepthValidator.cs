using System;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.TypeData;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// Provides methods used during block interface compile to validate usage of struct/UDT/FBTsTs inside blocks.
    /// </summary>
    internal class StructureDepthValidator : IStructureDepthValidator
    {
        public void CheckStructureDepth(IDeclaration declaration, CompileResult compileResult)
        {
            // A missing MDD means no depth limit is known, so the check is skipped rather than
            // failing.
            if (declaration == null)
                throw new ArgumentNullException(nameof(declaration));

            var mdd = declaration.GetMDD();
            if (mdd == null)
                return;

            int maxAllowedDepth = mdd.MaxStructureNesting;

            //After the IO variable area of a block is filled (enter, insert or append new element), the offsets are computed.
            //The depth of a struct is calculated here. If the offsets are not yet determined, the depth is 'invalid' (-1).
            if (IsOverallStructureDepthOrComplexIoMemberIsViolated(declaration, maxAllowedDepth))
                return;

            var structView = declaration.ServiceProvider.CreateStructuralView(declaration, ViewElements.HierarchyPositionIO | ViewElements.HierarchyPositionParameterInOut | ViewElements.HierarchyPositionStaticTemp | ViewElements.HierarchyPositionStaticInludingStat | ViewElements.HierarchyPositionTemp | ViewElements.HierarchyPositionReturn | ViewElements.Datatype | ViewElements.InitialValue | ViewElements.Parameterattribute);
            // The return section stays in the walk, because the fast path falls back here when it
            // is too deep.
            structView.SwitchViewElements(ViewElements.HierarchyPositionReturn, true);

            int parentStructDepth = 0; //start counting with zero since the IO element itself is the holder of the struct instance (safer as all underlying members are in the xml list)
            ValidateStructDepth(structView, maxAllowedDepth, parentStructDepth, declaration, compileResult);
        }

        private void ValidateStructDepth(IMemberContainer parent, int maxAllowedDepth, int parentStructDepth, IDeclaration declaration, CompileResult compileResult)
        {
            foreach (IMember member in parent)
            {
                int currentMemberDepth = parentStructDepth; //write in a variable for better debugability

                if (RequiresDepthCheck(member, currentMemberDepth, maxAllowedDepth))
                {
                    ITypeData typeData = member.TypeData;

                    // When the limit is above 8, an array counts three levels and any other nested
                    // member counts one.
                    if (typeData.IsArray && maxAllowedDepth > 8)
                        currentMemberDepth += 3;
                    else
                        ++currentMemberDepth;

                    // At or past the limit only non-elementary types are reported. Under a limit
                    // above 8, an array that overshoots the limit is reported too, even if
                    // elementary.
                    if (currentMemberDepth >= maxAllowedDepth)
                    {
                        if (typeData.IsValid)
                        {
                            if (!typeData.IsElementary() ||
                                (maxAllowedDepth > 8
                                 && typeData.IsArray
                                 && currentMemberDepth != maxAllowedDepth))
                            {
                                ReportError(declaration, compileResult, member);
                            }
                        }
                    }
                    else if (member is IMemberContainer children && children.Children != null)
                        ValidateStructDepth(member, maxAllowedDepth, currentMemberDepth, declaration, compileResult);
                }
            }
        }

        private void ReportError(IDeclaration declaration, CompileResult compileResult, IMember member)
        {
            // The error goes on the nearest user-visible ancestor, because hidden members cannot
            // show errors. If no ancestor is visible, this dereferences null.
            var errorMember = GetUserVisibleParentMember(member);
            var error = declaration.GetError(errorMember.MemberID, MemberProperty.Type);
            if (error == null)
            {
                var newError = CompilerErrorFactory.CreateTypeError("MsgTypeDepth", errorMember.Name);
                declaration.SetError(errorMember.MemberID, MemberProperty.Type, newError);
                compileResult?.Messages.Add(newError);
            }

            // Offsets are invalidated on every depth error, including when the error was already
            // stored.
            if (declaration.HasOffsets)
                declaration.InvalidateOffsets(true);
        }

        /// <summary>
        /// A limit of exactly 8 compares the structure depth; any other limit compares the path
        /// length. Both comparisons are strict.
        /// </summary>
        private static bool maxDepth(int maxAllowedDepth, int structureDepth, int pathLength)
        {
            if (maxAllowedDepth == 8)
                return structureDepth > maxAllowedDepth;
            else
                return pathLength > maxAllowedDepth;
        }

        //Hierarchicy Position In(Parameter IN, Static IN (stat in), Temp IN (temp in), Parameter IN_OUT, Static IN_OUT (stat in out, Temp IN_OUT (temp in out),
        //has to be checked if only the overall depth of the whole struct (stat in, stat in out, temp in, temp in out) or an element of type String, WString, Struct 
        //or ITS exceeds the maximum.  OUT/Hier Pos Parameter OUT, static OUT (stat out, temp OUT (temp out)) does not exceed because the whole struct is copied into an 
        //older structure, where all elements (parameter OUT, static OUT, temp OUT) are handled as a whole function return structure and this one is checked,
        private static bool IsOverallStructureDepthOrComplexIoMemberIsViolated(IDeclaration declaration, int maxAllowedDepth)
        {
            // Returns true only when offsets exist for an FB or FC other than CEM, the overall
            // depth is within limits, every child-capable member of the third section stays below
            // the limit, and a return section exists within limits. Every other case falls back to
            // the full walk.
            if (!declaration.HasOffsetStorage || (declaration.BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.FUNCTION_BLOCK && declaration.BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.FUNCTION) || declaration.BlockType == BlockClass.CEM)
                return false;

            IXmlPartRoot root = declaration.StorageManager.Root;
            if (maxDepth(maxAllowedDepth, root.StructDepth, root.PathLength))
                return false;

            // With two or fewer members the section read below is not consulted.
            if (root.TotalMemberCount <= 2)
                return false;

            bool isStructDepthOrContentValid = true;

            // Collection index 2 is the section scanned as the input area; the root must hold at
            // least three collections.
            XmlPartLine inputStorageLink = root.LineCollection[2];
            foreach (ILine currentMember in inputStorageLink.Lines)
            {
                //check only elements of type String, WString, Struct or UDT
                if (currentMember.TypeData.CanHaveChildren())
                {
                    if (maxAllowedDepth == 8)
                    {
                        if (currentMember.ChildrenPart.StructDepth >= maxAllowedDepth)
                        {
                            isStructDepthOrContentValid = false;
                            break;
                        }
                    }
                    else
                    {
                        if (currentMember.ChildrenPart.PathLength >= maxAllowedDepth)
                        {
                            isStructDepthOrContentValid = false;
                            break;
                        }
                    }
                }
            }

            if (isStructDepthOrContentValid)
            {
                //check return value
                var returnMember = Utilities.GetSection(declaration, Section.Return);
                // A missing return section forces the full walk.
                isStructDepthOrContentValid = false;
                if (returnMember != null && !maxDepth(maxAllowedDepth, returnMember.ChildrenPart.StructDepth, returnMember.ChildrenPart.PathLength))
                {
                    isStructDepthOrContentValid = true;
                }
            }

            return isStructDepthOrContentValid;
        }

        private IMember GetUserVisibleParentMember(IMember member)
        {
            if (member == null)
                return null;

            if (member.IsUserVisible)
                return member;

            return GetUserVisibleParentMember(member.Parent as IMember);
        }

        //continue if maximum depth is not exceeded yet and the parameter type is not REFERENCE or ANY/variant or an element inside a sloppassing structure. The sloppassing case is not handled here
        private static bool RequiresDepthCheck(IMember m, int currentMemberDepth, int maxAllowedDepth)
        {
            // References and external-type members passed as ANY or VARIANT pointers are not
            // counted.
            return ((currentMemberDepth < maxAllowedDepth) &&
                    !m.TypeData.IsReference &&
                    !InsideSlotPassing(m));
        }

        //check for slot passing (like ANY or VARIANT)
        private static bool InsideSlotPassing(IMember member)
        {
            // True for top-level members, or for members whose parent is a multi-instance.
            bool isInsideAnparameter = !(member.MemberID.Depth > 1 && !member.Parent.TypeData.IsMultiInstance);
            var parameterAccess = member.ParameterAccess;
            bool slotPassingIsUsed = parameterAccess == ParameterAccess.AnyPointer ||
                                     parameterAccess == ParameterAccess.VariantPointer;

            return ((isInsideAnparameter) &&
                    slotPassingIsUsed &&
                    member.TypeData.IsExternalType);
        }
    }
}
