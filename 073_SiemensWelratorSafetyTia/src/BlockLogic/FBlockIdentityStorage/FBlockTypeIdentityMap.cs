/*
 * Builds a fixed lookup from failsafe block types to block identities, for callers that must
 * deduce an identity from the block type instead of reading a stored one. The constructor fills
 * one dictionary through three helper methods, and each helper binds a main role (Coded, Plain or
 * Frame) into a local add delegate. Some frame entries are keyed to a block name alone. After
 * construction the map is only read, through CreateFBlockIdentiy.
 */
namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    using System;
    using System.Collections.Generic;
    using Interface;
    using Interface.FOM.FBlockExtensions;

    /// <summary>
    /// The block identity map management
    /// </summary>
    internal class FBlockTypeIdentityMap : IFBlockTypeIdentityMap
    {
        /// <summary>
        /// Keyed by block type. Dictionary.Add throws on a repeated key, so each type may be
        /// registered only once across all three helpers; a duplicate makes the constructor fail.
        /// </summary>
        private readonly Dictionary<FailsafeBlockType, FBlockIdentity> m_Identities;

        /// <summary>
        /// Initializes a new instance of the <see cref="FBlockTypeIdentityMap"/> class.
        /// </summary>
        public FBlockTypeIdentityMap()
        {
            this.m_Identities = new Dictionary<FailsafeBlockType, FBlockIdentity>();
            this.AddCodedLogicBlocks();
            this.AddPlainLogicBlocks();
            this.AddFrameLogicBlocks();
        }

        private void AddCodedLogicBlocks()
        {
            // Fixes the main role to Coded so each entry below supplies only origin and group.
            // FailsafeGlobalDB is the one coded entry with SafeyLib origin; the others are Local
            // with EmptyGroup.
            Action<FailsafeBlockType, BlockOrigin, BlockGroup> add =
                (type, blockOrigin, blockGroup) =>
                this.AddIdentity(type, BlockMainRole.Coded, blockOrigin, blockGroup);

            add(FailsafeBlockType.ConnectionBlock, BlockOrigin.Local, BlockGroup.EmptyGroup);
            add(FailsafeBlockType.Fb, BlockOrigin.Local, BlockGroup.EmptyGroup);
            add(FailsafeBlockType.Fc, BlockOrigin.Local, BlockGroup.EmptyGroup);
            add(FailsafeBlockType.NativeFb, BlockOrigin.Local, BlockGroup.EmptyGroup);
            add(FailsafeBlockType.FailsafeGlobalDB, BlockOrigin.SafeyLib, BlockGroup.EmptyGroup);
        }

        private void AddFrameLogicBlocks()
        {
            Action<FailsafeBlockType, BlockOrigin, BlockGroup> add =
                (type, blockOrigin, blockGroup) =>
                this.AddIdentity(type, BlockMainRole.Frame, blockOrigin, blockGroup);

            // These entries pass only a BlockName to the FBlockIdentity constructor, unlike the
            // delegate entries, which pass BlockName.None with an explicit role, origin and group.
            this.AddIdentity(FailsafeBlockType.SafetyControl, BlockName.Compare);
            this.AddIdentity(FailsafeBlockType.StopFailuresFunc, BlockName.Ste);
            this.AddIdentity(FailsafeBlockType.TimeErrorActionFunc, BlockName.Tee);
            this.AddIdentity(FailsafeBlockType.ProgramErrorAction, BlockName.Program);

            add(FailsafeBlockType.PasswordCheckingDB, BlockOrigin.Local, BlockGroup.EmptyGroup);
            this.AddIdentity(FailsafeBlockType.AutomaticPassivationAct, BlockName.AutomaticPassivation);
            this.AddIdentity(FailsafeBlockType.AutomaticActivationAct, BlockName.AutomaticActivation);
            this.AddIdentity(FailsafeBlockType.EmergencyOffAct, BlockName.EmergencyOff);
            this.AddIdentity(FailsafeBlockType.OperatorMessagingFB, BlockName.OpMsgFBType);

            add(FailsafeBlockType.InternalAccessPlainDB, BlockOrigin.Local, BlockGroup.Plain);
            this.AddIdentity(FailsafeBlockType.OperatorMessagingDB, BlockName.OpMsgDBType);
            this.AddIdentity(FailsafeBlockType.SignalEvaluation, BlockName.SignalFb);
            this.AddIdentity(FailsafeBlockType.TwoHandsEvaluation, BlockName.TwoHandFb);
            this.AddIdentity(FailsafeBlockType.ConvGenAct, BlockName.PreviewActuator);

            // Gives the same result as the local add delegate, which also fixes
            // BlockMainRole.Frame; it is just written out with all arguments, as is
            // SubordinatedSafety below.
            this.AddIdentity(
                FailsafeBlockType.BackupActuator,
                BlockMainRole.Frame,
                BlockOrigin.SafeyLib,
                BlockGroup.Downlink);

            add(FailsafeBlockType.InternalAccessComDB, BlockOrigin.Local, BlockGroup.Downlink);

            this.AddIdentity(FailsafeBlockType.SubordinatedSafety, BlockMainRole.Frame, BlockOrigin.Local, BlockGroup.EmptyGroup);
        }

        private void AddPlainLogicBlocks()
        {
            Action<FailsafeBlockType, BlockOrigin, BlockGroup> add =
                (type, blockOrigin, blockGroup) =>
                this.AddIdentity(type, BlockMainRole.Plain, blockOrigin, blockGroup);

            // Both user DB types map to Plain/Global/Uplink. The classic location first narrows
            // FailsafeUserDBRtgCom to IDB or SafetyCommunicationDataBlock where it can, and lands
            // on this entry otherwise.
            add(FailsafeBlockType.FailsafeUserDBRtgCom, BlockOrigin.Global, BlockGroup.Uplink);
            add(FailsafeBlockType.FailsafeUserDB, BlockOrigin.Global, BlockGroup.Uplink);

            add(FailsafeBlockType.PlainDB, BlockOrigin.Global, BlockGroup.Crosslink);

            add(FailsafeBlockType.IDB, BlockOrigin.Global, BlockGroup.EmptyGroup);

            add(FailsafeBlockType.OutBool, BlockOrigin.Global, BlockGroup.EmptyGroup);

            add(FailsafeBlockType.InBool, BlockOrigin.SafeyLib, BlockGroup.EmptyGroup);

            // Plain/Global/Downlink is the identity that StorageLocationBase lets a stored
            // Plain/Global/Uplink identity be swapped with, in either direction.
            add(FailsafeBlockType.SafetyCommunicationDataBlock, BlockOrigin.Global, BlockGroup.Downlink);
        }

        /// <inheritdoc />
        public FBlockIdentity CreateFBlockIdentiy(FailsafeBlockType failsafeBlockType)
        {
            FBlockIdentity result;
            // Unknown types do not throw. For example, a type with no entry yields Undefined role,
            // Undefined origin and EmptyGroup, while PlainDB yields Plain, Global and Crosslink.
            if (!this.m_Identities.TryGetValue(failsafeBlockType, out result))
            {
                result = new FBlockIdentity(BlockMainRole.Undefined, BlockOrigin.Undefined, BlockGroup.EmptyGroup);
            }

            return result;
        }

        private void AddIdentity(FailsafeBlockType blockType, BlockName blockName)
        {
            this.m_Identities.Add(blockType, new FBlockIdentity(blockName));
        }

        private void AddIdentity(FailsafeBlockType blockType, BlockMainRole blockRole, BlockOrigin blockOrigin, BlockGroup blockGroup)
        {
            // Passes BlockName.None, in contrast to the name-only overload above, which gives no
            // role, origin or group explicitly.
            this.m_Identities.Add(blockType, new FBlockIdentity(blockRole, blockOrigin, blockGroup, BlockName.None));
        }
    }
}
