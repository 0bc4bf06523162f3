/*
 * Decides whether an offline block and an online block match on three separate points: name, class
 * RID, and, for data blocks, the configured type RID. Each method checks both arguments for null
 * and returns a bool. The methods share no state of their own. They use the RID service from the
 * load context inherited from Rule, and the type check also uses the online model's client
 * session.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.Checksum;
using Siemens.Automation.OnlineAccess.ServiceSupport.Finger;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Global;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Tokenizer;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules
{
    internal class MatchRuleImplementation : Rule
    {
        public MatchRuleImplementation(Download.Model.IOfflineModel offlineModel, Download.Model.IOnlineModel onlineModel,
            IPlusLoadContext loadContext) : base(offlineModel, onlineModel, loadContext)
        {
        }

        /// <summary>
        /// A missing core attribute set counts as a mismatch rather than an error. Otherwise the
        /// names match when the online name's CompareTo against the offline name returns zero.
        /// </summary>
        public bool MatchName(ICoreObject offlineBlock, Siemens.Automation.OMSPlus.Managed.Object onlineBlock)
        {
            if (offlineBlock == null)
            {
                throw new ArgumentNullException("offlineBlock");
            }
            if (onlineBlock == null)
            {
                throw new ArgumentNullException("onlineBlock");
            }
            // check the name (onlineBlock.name == blkName)
            var core = offlineBlock.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            if (core == null)
            {
                return false;
            }
            return onlineBlock.Name.CompareTo(core.Name) == 0;
        }

        /// <summary>
        /// The offline class RID comes from the load context's RID service. That service must
        /// implement IGlobalRidService, or the cast throws InvalidCastException.
        /// </summary>
        public bool MatchClassRid(ICoreObject offlineBlock, Siemens.Automation.OMSPlus.Managed.Object onlineBlock)
        {
            if (offlineBlock == null)
            {
                throw new ArgumentNullException("offlineBlock");
            }
            if (onlineBlock == null)
            {
                throw new ArgumentNullException("onlineBlock");
            }
            // check the class rid
            return onlineBlock.ClassObject.IsClass((uint)((IGlobalRidService)LoadContext.RidService).GetBlockClassRid(offlineBlock));
        }

        /// <summary>
        /// Blocks without block source data, and blocks that are not data blocks, pass. A data
        /// block must be of one fixed online class. Its online configured type RID must also equal
        /// the RID expected from the offline block.
        /// </summary>
        public bool MatchDBConfiguredType(ICoreObject offlineBlock, Siemens.Automation.OMSPlus.Managed.Object onlineBlock)
        {
            if (offlineBlock == null)
            {
                throw new ArgumentNullException("offlineBlock");
            }
            if (onlineBlock == null)
            {
                throw new ArgumentNullException("onlineBlock");
            }
            // check the type matching for DBs that inherited from an FB
            var source = offlineBlock.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as
                IGeneralBlockSourceData;
            // Non-DB blocks have no configured type, so returning true keeps this rule from
            // rejecting them.
            if (source == null || source.BlockType != BlockType.DataBlock)
            {
                return true;
            }
            else if (!onlineBlock.ClassObject.IsClass(2574u))
            {
                return false;
            }

            // for instance data blocks FD subtitute rid has to be used as the configured type rid
            var onlineConfiguredTypeRid = 0u;
            var generalSourceData = offlineBlock.GetAttributeSet(typeof(IGeneralDataBlockSourceData))
                as IGeneralDataBlockSourceData;
            // Any data block type other than the two global kinds gets its expected RID from the
            // DB substitute RID. The second output of that call is not used.
            if (generalSourceData != null && generalSourceData.Type != DatablockType.GlobalDatablock &&
                generalSourceData.Type != DatablockType.GlobalDatablockWithoutModificationTimestamp)
            {
                ulong fId;
                onlineConfiguredTypeRid = (uint)LoadContext.RidService.GetDbSubstituteRid(offlineBlock, out fId);
            }
            else
            {
                // Global data blocks, and blocks without data block source data, use the
                // configured type RID instead.
                onlineConfiguredTypeRid = (uint)((IGlobalRidService)LoadContext.RidService).
                    GetConfiguredTypeRid(offlineBlock);
            }

            // read the configured type
            var configuredType = new Rid();
            var err = default(Error);
            using (var value = new Value())
            {
                // The first source is a direct attribute read. The Value is disposed by the using
                // block whether or not the read succeeds.
                err = onlineBlock.GetVariable(new Aid(7833u), value);
                if (err.Succeeded)
                {
                    err = value.GetValue(ref configuredType);
                }
            }
            // A failed read and a RID of zero are treated alike, so either one falls through to
            // the utility lookup. If the utility returns a nonzero RID, the remote read below is
            // skipped.
            if (err.Failed || configuredType.RID == 0)
            {
                configuredType = OmsPlusBlockUtilities.GetDBConfiguredTypeRid(onlineBlock);
            }
            if (configuredType.RID == 0)
            {
                var knowledge = new Value();
                int index = -1;
                var calledObject = new Siemens.Automation.OMSPlus.Managed.Object();
                bool isVariant = false;
                using (var value2 = new Value())
                {
                    err = onlineBlock.GetVariable(new Aid(2527u), value2);
                    // A successful call that still reports ATTRIBUTE_NOT_FOUND counts as absent,
                    // and so does a failed call. Both cases set isVariant to true.
                    if (err.Succeeded && err.Code != ErrorCode.ATTRIBUTE_NOT_FOUND)
                    {
                        value2.GetValue(ref isVariant);
                    }
                    else
                    {
                        isVariant = true;
                    }
                }
                // The variant flag chooses which subrange offset the remote read uses.
                uint offset = isVariant ? 2548u : 2550u;
                err = OnlineModel.ClientSession.GetVariableSubrangeRemote(onlineBlock.RID,
                    new uint[] { offset, 1 }, ref knowledge, ref index, ref calledObject, 0u, false);
                // knowledge is not in a using block, so it is disposed by hand on each exit path.
                if (err.Failed)
                {
                    knowledge.Dispose();
                    return false;
                }
                err = knowledge.GetValue(ref configuredType);
                knowledge.Dispose();
                if (err.Failed)
                {
                    return false;
                }
            }
            // If every lookup has left configuredType.RID at zero, the result depends only on
            // whether the expected RID is also zero.
            return (configuredType.RID == onlineConfiguredTypeRid);
        }
    }
}
