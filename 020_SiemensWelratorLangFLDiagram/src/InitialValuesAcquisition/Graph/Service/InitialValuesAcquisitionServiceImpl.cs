/*
 * Emits the Plus statements that wrap the storage code for the initial values of an FLD tree.
 * After checking its arguments, it derives an external uid for the language element and takes a
 * temporary bit identifier from the tree's net. It appends a MAR statement, lets the root gate
 * write the client storage into the same fragment, and then appends a MarAngle statement with the
 * same operands. Finally it frees the natives the temp provider used.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.Graph.Service
{
    internal class InitialValuesAcquisitionServiceImpl : DlcBase, IInitialValuesAcquisitionService
    {
        public void CreateInitialValueStorage(IIdentManager identManager, IFLDTree tree, IFLDPlusFragment plusFragment, IStorageGenerator storageGenerator, int languageElementId)
        {
            if (identManager == null)
                throw new ArgumentNullException(nameof(identManager));
            if (tree == null)
                throw new ArgumentNullException(nameof(tree));
            if (plusFragment == null)
                throw new ArgumentNullException(nameof(plusFragment));
            if (storageGenerator == null)
                throw new ArgumentNullException(nameof(storageGenerator));
            // Zero is accepted; only negative ids are rejected.
            if (languageElementId < 0)
                throw new ArgumentException(@"The ID must be >= 0", nameof(languageElementId));

            // One uid serves as operand for both the opening and the closing statement, so the
            // pair refers to the same language element.
            var externalUid = plusFragment.CreateMc7PlusUid(languageElementId);
            // A fresh temp provider is taken from the tree's net for this call; the bit identifier
            // it hands out is shared by both statements.
            var tempIdentProvider = tree.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled);
            var bitAccuIdent = tempIdentProvider.GetTempIdent(Types.DOLExternal.TypeSystem.TypeClass.BIT);
            
            var currentStatement = plusFragment.Compiler.AppendNewStatement();
            currentStatement.Operation = PlusOperator.MAR;
            currentStatement.SetOperand(0, externalUid, bitAccuIdent);

            // Must run between the two appended statements so the storage code lands inside the
            // MAR … MarAngle pair; moving it breaks that nesting.
            tree.Root.Gate.GenerateClientStorage(tree.Root, plusFragment, storageGenerator);

            currentStatement = plusFragment.Compiler.AppendNewStatement();
            currentStatement.Operation = PlusOperator.MarAngle;
            currentStatement.SetOperand(0, externalUid, bitAccuIdent);

            // Called last, after both statements that use bitAccuIdent have been appended.
            tempIdentProvider.FreeUsedNatives(currentStatement);
        }
    }
}
