extern alias Tags041;
namespace Siemens.Welrator.Safety.Editors.KopFup
{
    using Automation.CommonServices;
    using BlockLogicError = Tags041::Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError;
    using Constants;
    using PlcLanguages.FLGraphicEditor;
    using Interface;
    using Interface.Common;
    using Interface.Common.Idents;
    using Interface.FOM;
    using Interface.FOM.FBlockExtensions;
    using Interface.FOM.Internal;
    using Interface.KnowHow;
    using Interface.Utilities;
    using Lang.IdentManager.DOLExternal.Ident;
    using Lang.Types.DOLExternal.TypeSystem;
    using Automation.ObjectFrame;
    using PlcLanguages.PLInterface;
    using PlcLanguages.BlockLogic;
    using SyntaxCheck;
    using Automation.Basics;

    /// <summary>
    /// Implementation of the new syntax check interface
    /// </summary>
    internal class SyntaxCheckExtensionImplementation : AbstractDlc, IIdentClientSyntaxCheckExtension
    {
        private SyntaxCheckExtensionImplementation()
        {

        }

        private IBlockInterfaceMemberInformations m_BlockInterfaceMemberInformations;

        protected override void OnPostAttach()
        {
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IBlCommonFactory, BlCommonFactory>();
            m_BlockInterfaceMemberInformations = Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations;
        }

        /// <summary>
        /// Checks an operand.
        /// </summary>
        /// <param name="ident">Ident for location operand to check.</param>
        /// <param name="pinDirection">Direction of symbol: PinDirection or NoWrite or NoRead.</param>
        /// <param name="blockLogicError">Possible syntax error as result.</param>
        /// <param name="location">Location to navigate, may be empty or null.</param>
        /// <returns>true: operand is ok; false: operand is wrong.</returns>
        public bool CheckOperand(IIdent ident, IdentClientSyntaxCheckExtensionDataflowDirection pinDirection, out BlockLogicError blockLogicError, out string location)
        {
            // Output, InOut and InputWithOutput all count as written operands; only
            // InputWithOutput additionally counts as a call instance.
            return CheckOperand(ident,
                pinDirection == IdentClientSyntaxCheckExtensionDataflowDirection.Output ||
                pinDirection == IdentClientSyntaxCheckExtensionDataflowDirection.InOut ||
                pinDirection == IdentClientSyntaxCheckExtensionDataflowDirection.InputWithOutput,
                pinDirection == IdentClientSyntaxCheckExtensionDataflowDirection.InputWithOutput, out blockLogicError, out location);
        }

        /// <summary>
        /// Check an operand: Check this given Ident element. 
        /// Thereby, the DBBlockError-check etc is realized.
        /// </summary>
        /// <param name="ident">Ident for location operand to check.</param>
        /// <param name="isOutput">Whether the operand is written.</param>
        /// <param name="isCallInstance">Instance of a call (used to allow multiple instances on S7-300/00)</param>
        /// <param name="blockLogicError">Possible syntax error as result.</param>
        /// <param name="location">Location to navigate, may be empty or null.</param>
        /// <returns>true: operand is ok; false: operand is wrong.</returns>
        private bool CheckOperand(IIdent ident, bool isOutput, bool isCallInstance, out BlockLogicError blockLogicError, out string location)
        {
            blockLogicError = BlockLogicError.NoError;
            location = string.Empty;
            bool checkResult = true;

            // On a classic PLC a call instance is accepted without any further check, so several
            // instances of a call are never reported there.
            if (isCallInstance && ident.IdentManager.ExternalContext.ContextBL.PLC.IsClassicPLC)
            {
                return checkResult;
            }

            // The three checks below are independent; when more than one applies, the last match
            // sets the error and location while the result stays false.
            if (ident is IGlobalAccess && GlobalAccessNotAllowed((IGlobalAccess)ident, isOutput))
            {
                // Falls back to the DB number as location text; it is replaced by the display name
                // only when the DB ref id resolves to an ident.
                location = "DB" + ((IGlobalAccess)ident).DBNumber.ToString();
                IIdent retrievedIdent = ident.IdentManager.Get(((IGlobalAccess)ident).DBRefID);

                if (retrievedIdent != null)
                {
                    location = retrievedIdent.Display();
                }

                // The customer-specific setting on the F-CPU decides whether the same violation is
                // reported as a warning or as an error.
                blockLogicError = MessageIsWarning(ident.IdentManager.ExternalContext.ContextObject) ? BlockLogicError.FailsafeAccessToNonFailsafeDBWithoutParamWarning : BlockLogicError.FailsafeAccessToNonFailsafeDBWithoutParamError;
                checkResult = false;
            }

            if (ident is ISimpleAccess && SimpleAccessNotAllowed((ISimpleAccess)ident, isOutput))
            {
                location = ident.Display();
                blockLogicError = MessageIsWarning(ident.IdentManager.ExternalContext.ContextObject) ? BlockLogicError.FailsafeAccessToNonFailsafeTagWarning : BlockLogicError.FailsafeAccessToNonFailsafeTagError;
                checkResult = false;
            }

            if (ident is IDBBlock && DbBlockNotAllowed((IDBBlock)ident, isOutput))
            {
                location = ident.Display();
                blockLogicError = MessageIsWarning(ident.IdentManager.ExternalContext.ContextObject) ? BlockLogicError.FailsafeAccessToNonFailsafeDBWithoutParamWarning : BlockLogicError.FailsafeAccessToNonFailsafeDBWithoutParamError;
                checkResult = false;
            }

            return checkResult;
        }

        /// <summary>
        /// Checks if the given global-access is not allowed.
        /// </summary>
        /// <param name="fBlock">the block to which the global-access refers</param>
        /// <param name="globalAccess">the global-access to check</param>
        /// <returns>true: global-access is not allowed; false: in all other cases.</returns>
        private bool MemberGlobalAccessNotAllowed(IFBlock fBlock, IGlobalAccessWrapper globalAccess)
        {
            // An instance DB is checked against the member infos of its function block, so the
            // block is swapped before looking up member settings.
            IFInstanceDataBlock fInstanceDataBlock = fBlock as IFInstanceDataBlock;
            if (fInstanceDataBlock != null && fInstanceDataBlock.HasFunctionBlock)
            {
                fBlock = fInstanceDataBlock.FunctionBlock;
            }

            // Any access without a data member, or to a block that is neither a library block nor
            // a cover schema, is rejected by the final return true.
            if (globalAccess.HasDataMember)
            {
                if (fBlock.FBlockExtension is IFLibraryBlock || fBlock.FBlockExtension is ICoverSchema)
                {
                    IMemberInfos memberInfos = m_BlockInterfaceMemberInformations.GetMemberInfosFor(fBlock as IOfflineBlockBase);
                    IFDataMember member = globalAccess.DataMember;
                    string memberName = GetMemberName(member);

                    // Array elements are looked up by their array name, so every element shares
                    // the settings of its array declaration.
                    if (memberInfos.HasMemberInfo(memberName))
                    {
                        // A member is allowed only when its settings carry the IdentFreeVariable
                        // flag.
                        return !memberInfos.GetMemberInfo(memberName).VariableSettings.HasFlag(VariableSettings.IdentFreeVariable);
                    }
                }
            }

            return true;
        }

        private string GetMemberName(IFDataMember dataMember)
        {
            // Returns the array name for array elements so that all elements map to one
            // member-info entry.
            if (!dataMember.AreYouA(DataMemberContext.ArrayElement))
            {
                return dataMember.Name;
            }
            return dataMember.ArrayName;
        }

        private bool IsFailsafeIdentInStandardBlock(IIdent ident)
        {
            IStandardBlock standardBlock;
            // True only for a fail-safe ident whose context object is a block that can be created
            // as a standard block, that is, a write from standard code into fail-safe data.
            return ident != null && ident.FailSafe && ident.IdentManager.ExternalContext.ContextObject_IsABlock &&
                FailsafeObjectFactory.TryCreate(ident.IdentManager.ExternalContext.ContextObject, out standardBlock);
        }

        private bool MessageIsWarning(ICoreObject block)
        {
            IOfflineBlockBase offlineBlockBase;
            IFCpu fCpu;
            // Any failed conversion (no offline block, no F-CPU) yields false, so the message
            // stays an error by default.
            return FailsafeObjectFactory.TryCreate(block, out offlineBlockBase) &&
                    FailsafeObjectFactory.TryCreate(offlineBlockBase.Cpu.ExtractEncapsulatedCoreObject(), out fCpu) &&
                    fCpu.CustomerSpecificSettingsStorage.HasCustomerSpecificSetting(CustomerSpecificSettings.SetFailsafeEditorErrorToWarning);
        }

        private bool SimpleAccessNotAllowed(ISimpleAccess simpleAccess, bool isOutput)
        {
            // Reads are never rejected; only writes from a standard block into a fail-safe tag
            // are.
            return isOutput && IsFailsafeIdentInStandardBlock(simpleAccess);
        }

        private bool DbBlockNotAllowed(IDBBlock dbBlock, bool isOutput)
        {
            // only the instance data block remains here because it has interface output elements
            return isOutput && IsFailsafeIdentInStandardBlock(dbBlock);
        }

        private bool GlobalAccessNotAllowed(IGlobalAccess globalAccess, bool isOutput)
        {
            // for FC, FB and Task we use the following default rules
            if (isOutput && IsFailsafeIdentInStandardBlock(globalAccess))
            {
                IFBlock fBlock;
                ICoreObject contextObject = globalAccess.GetBlock();

                // When the referenced block is missing or not an F-block, the access is not
                // rejected.
                if (contextObject != null && FailsafeObjectFactory.TryCreate(contextObject, out fBlock))
                {
                    return MemberGlobalAccessNotAllowed(fBlock, (IGlobalAccessWrapper)Resolve<IBlCommonFactory>().CreateFailsafeIdent(globalAccess));
                }
            }

            return false;
        }
    }
}
