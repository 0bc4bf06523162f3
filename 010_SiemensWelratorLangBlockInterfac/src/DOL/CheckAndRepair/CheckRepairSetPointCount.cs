using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.LangToolbox.ModelElements;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcSuite.DataTypes;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    /// <summary>
    /// Special SetPointCount repair code which is triggered when opening interface. It is sometimes necessary.
    /// If a user uses a tia version before 14SP1Update3 and before, in some case the setpointCount is wrong because of
    /// a bug in the interfaceModel wokflow. An example of such a case is a type library inside a single file project.
    /// With this code, the setpointcount is corrected the next time the programmer opens the interface of the new version
    /// by ourselves or another user and saves it.
    /// </summary>
    /// <remarks>
    /// If an IEC block has SetPointCount, but not because a member has a weired setpoint flag
    /// but rather of unknown other reasons. With this function reProgenitor can set SPC for this block
    /// and the compiler will recognize this.
    /// </remarks>
    internal class CheckRepairSetPointCount
    {
        // we shouldnt use a magic value here, but given the fact that the setpoints are internally stored as uint16 the calculated int value is
        // always >= 0, not even an negative integer can collect this.
        private const int s_InvalidSetPoint = -1;

        /// <summary>
        /// Recomputed by Check; stays -1 until Check has run, which Repair depends on to refuse
        /// running first.
        /// </summary>
        private IDeclaration Declaration { get; }
        public int CalculatedSetPointCount{ get;set; }

        public CheckRepairSetPointCount([ArgumentNotNull] IDeclaration decl)
        {
            this.Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
            CalculatedSetPointCount = s_InvalidSetPoint;
        }

        /// <summary>
        /// Returns true when the stored setpoint count matches the recomputed one for the root and
        /// for every version element sharing the same interface-modified timestamp. Skipped blocks
        /// always report true.
        /// </summary>
        public bool Check()
        {
            if (Skip())
                return true;

            IXmlPartRoot root = Declaration.RootPart;

            // Failsafe blocks always get a count of 0, whatever their member flags say.
            if (Declaration.IsFailsafe)
                CalculatedSetPointCount = 0;
            else
            {
                var linesRelevantForSPC = GetLinesRelevantForSetPointCount(root);

                CalculatedSetPointCount = CalculateSetPointCountOverLines(linesRelevantForSPC);
            }

            if (CalculatedSetPointCount != root.SetPointCount)
                return false;

            // all version for this block should share same setpoint count. If they don't some version is modified after
            // the interface is modified.
            // This happens only rarely e.g.: when pressing Storage module N -times however repair section
            // will fix this issue.
            var interfaceModified = Declaration.BlockTimestamps.InterfaceModified;
            // Version elements with another interface-modified timestamp may legitimately hold
            // another count, so only those with the same timestamp are compared.
            foreach (var allVersionElementsInSameModule in InterfaceModelHelper.EnumerateAllVersionElements(Declaration.CoreObject))
            {
                if (allVersionElementsInSameModule == root.PartCoreObject) // we are only recalculating for Frst and we know already that its correct
                    continue;

                var rootData = allVersionElementsInSameModule.GetRootData();
                if (rootData.InterfaceModified != interfaceModified)
                    continue; // its a different interface modification so we can skip since there could be different setpoint counts

                if (rootData.SetPointCount != CalculatedSetPointCount)
                    return false; // found a different set point count which was not updated while interface was modified
            }

            return true;
        }

        /// <summary>
        /// Must follow Check, because it uses the count computed there. Repairs the current version
        /// root first, then ages the sibling version elements.
        /// </summary>
        public void Repair()
        {
            if (Skip())
                return;

            // -1 is never a valid computed count, so it marks that Check has not run.
            if (CalculatedSetPointCount == s_InvalidSetPoint)
                throw new InvalidOperationException("Check has not been called yet hence CalculatedSetPoint is not valid");

            // Convert.ToUInt16 throws OverflowException if the count exceeds 65535 instead of
            // wrapping it.
            ushort calculatedSetPointCount = Convert.ToUInt16(CalculatedSetPointCount);

            RepairCurrentInterfaceVersionRootData(calculatedSetPointCount);

            RepairBlockToVersionElements();
        }

        /// <summary>
        /// Instance DBs, library blocks or IDBs, and Graph blocks are neither checked nor repaired.
        /// </summary>
        private bool Skip()
        {
            return Declaration.IsInstanceDB || Declaration.IsLibraryBlockOrIDB || Declaration.BlockTypeFamily == BlockTypeFamily.Graph;
        }

        private void RepairCurrentInterfaceVersionRootData(ushort calculatedSetPointCount)
        {
            IXmlPartRoot root = Declaration.RootPart;

            // No write when the count already matches, so the block is neither dirtied nor marked
            // for recompile.
            if (root.VersionData.SetPointCount == calculatedSetPointCount)
                return;

            bool isTypeLibrary = IecplUtilities.IsInsideTypeLibrary(Declaration.CoreObject);

            // Outside a type library a free version element is requested before the root data is
            // changed.
            if (isTypeLibrary == false)
                VersionElementWorkflowHandler.Instance.GetFreeVersionElement(Declaration.StorageManager);

            root.VersionData.SetPointCount = calculatedSetPointCount;
            root.SetDirty(true);
            // Resetting the implementation timestamp and lowering the compile state to
            // DLModuleInfo marks the block for recompilation.
            Declaration.BlockTimestamps.Set(Timestamps.Implementation, default);
            Declaration.BlockLogicObject.BuildInfo.CompileState = CompileArtefacts.DLModuleInfo;

            ICoreObject rootInterfaceCO = Declaration.RootPart.PartCoreObject;
            // Type libraries and constant version roots also have the block attributes copied onto
            // the interface version root.
            if (isTypeLibrary || rootInterfaceCO.GetCoreAttributes().IsConstant)
            {
                VersionElementWorkflowHandler.Instance.SetBlockAttributesToInterfaceVersionRoot(Declaration.CoreObject, rootInterfaceCO, true);
            }
        }

        /// <summary>
        /// Siblings that shared the root's interface timestamp get it moved back one tick. They
        /// then compare as older than the repaired root while staying as close to it as possible.
        /// </summary>
        private void RepairBlockToVersionElements()
        {
            ICoreObject block = Declaration.CoreObject;
            ICoreObject usedVersion = Declaration.RootPart.PartCoreObject;
            var usedVersionRootData = Declaration.RootPart.VersionData;

            foreach (var version in InterfaceModelHelper.EnumerateAllVersionElements(block))
            {
                if(version == usedVersion)
                    continue;

                var rootData = version.GetRootData();

                if (rootData.InterfaceModified != usedVersionRootData.InterfaceModified)
                    continue;

                // we are only setting the timestamp by one tick smaller than the interface in root in order to avoid the problem that a change in one blocktimestamp
                // could be theoretically too small to be seen that the interface is outdated.
                rootData.InterfaceModified = rootData.InterfaceModified.AddTicks(-1);
            }
        }


        /// <summary>
        /// Only Input, In_Out and the line with Id 49 contribute setpoints.
        /// </summary>
        private static IEnumerable<ILine> GetLinesRelevantForSetPointCount(IXmlPartRoot root)
        {
            IEnumerable<ILine> lines = root.LineCollection;
            lines = lines.Where(section => section.Section == Section.Input || section.Section == Section.In_Out || section.Id == 49u);

            return lines;
        }

        /// <summary>
        /// Counts recursively. A leaf line with the CompilerSetpoint flag adds 1. Plain structs and
        /// sections add the sum of their children. Any other structured member adds at most 1: only
        /// when its own part has a non-zero count and the line is a setpoint. Overlays add nothing.
        /// For example, a struct holding two flagged leaves adds 2.
        /// </summary>
        private static int CalculateSetPointCountOverLines(IEnumerable<ILine> lines)
        {
            int setPointCount = 0;
            foreach (var line in lines)
            {
                IXmlStructuralPartBase subPartOfLine = line.ChildrenPart;
                ITypeDataPrivate typeData = line.TypeData;
                // A line counts as a leaf if it has no child part and valid type data, or if it is
                // an external type of class Other or Pintype.
                if ((subPartOfLine == null && typeData.IsValid) || (typeData.IsExternalType && typeData.IsType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Other | Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Pintype)))
                {
                    if (line.Has(MemberFlags.CompilerSetpoint))
                    {
                        ++setPointCount;
                    }
                }
                else if(Utilities.IsOverlay(line) == false)
                {
                    if (typeData.IsPlainStruct() || line.IsSection)
                    {
                        var setPointsOfStruct = CalculateSetPointCountOverLines(subPartOfLine.LineCollection);
                        setPointCount += setPointsOfStruct;
                    }
                    else
                    {
                        // If the cast fails, the member is treated as having no setpoints.
                        var subStructParThis = subPartOfLine as XmlPartRoot; // this should always work since subPartOfLine is not null

                        var setPointsOfMember = subStructParThis?.SetPointCount ?? 0;
                        if(setPointsOfMember != 0 && ((XmlPartLine)line).IsSetPoint)
                        {
                            ++setPointCount;
                        }
                    }
                }

            }

            return setPointCount;
        }


    }
}
