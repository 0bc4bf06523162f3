/*
 * Registers the structured-tag factory module and adds tag lookup and creation to the simple-tag
 * factory. FindOrCreateTag first looks up by address, falls back to a structured search for
 * structure and array-bit ranges, and for blocks that are neither online nor transient validates
 * what it found. It discards a tag that CheckMunichMode rejects, reports unsupported ranges
 * through the out parameter and creates a tag only when none was found and creation is still
 * allowed. Of all the checks, only the unsupported range ever changes identState.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.ObjectFrame.Meta;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;


namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    [LogicalModule(nameof(StructuredTagIdentFactory), SubsystemKind.Internal, typeof(IRequiredServicesForStructuredTagCreation))]
    internal static class StructuredTagIdentFactory
    {
        internal static IStructuredTagIdentFactory Create(IRequiredServicesForStructuredTagCreation requiredServices)
        {
            return new StructuredTagIdentFactoryImpl(requiredServices);
        }
    }

    // The simple tag factory's FindOrCreateTag (ISimpleTagIdentFactory), on the services only its
    // requirements hold (tag system, repository, features); the rest of the class stands in
    // SimpleTagAccessIdentFactoryImpl.cs.
    /// <summary>
    /// Finds tags by address, falling back to a structured lookup, and creates missing tags only
    /// when the block is neither online nor transient.
    /// </summary>
    internal sealed partial class SimpleTagAccessIdentFactoryImpl
    {
        public StructuredTagLookUpResult FindOrCreateTag(IecplTagAddress iecplTagAddress, TypeClass expectedType, bool createTag, out IdentStates identState, bool forceMatchingType = false)
        {
            // Stays NONE unless the range turns out to be unsupported; a tag rejected by
            // CheckMunichMode leaves it unchanged.
            identState = IdentStates.NONE;
            StructuredTagLookUpResult result = FindTag(iecplTagAddress, expectedType, forceMatchingType);
            // For online or transient blocks the lookup result is returned as found, with no
            // validation and no creation.
            if (!m_RequiredServices.BlockInfo.IsOnlineOrTransient)
            {
                // A rejected tag is dropped and creation is suppressed, so the caller gets a
                // result without any tag.
                if (!CheckMunichMode(result))
                {
                    result = new StructuredTagLookUpResult();
                    createTag = false;
                }
                // An unsupported range blocks creation but keeps a tag that was already found.
                if (!m_RequiredServices.TagFeatures.SupportsRange(iecplTagAddress.Range))
                {
                    identState = IdentStates.SIMPLE_ACCESS_OUT_OF_RANGE;
                    createTag = false;
                }
                if (result.Tag == null && createTag)
                {
                    // The tag name is built from the current UTC tick count only while eventing is
                    // active.
                    string name = m_RequiredServices.IsEventingActive() ? $"Tag__{DateTimeExtensions.EnhancedUtcNow.Ticks}" : string.Empty;
                    IImTag tagByAddress = m_RequiredServices.TagSystem.CreateTag(name, expectedType, iecplTagAddress);
                    // Listeners are notified only when the feature toggle is on; a null handler
                    // skips the notification.
                    if (FeatureIdentManager.IsUseTagServiceNotificationsEnabled())
                    {
                        m_RequiredServices.GetNotificationHandler()?.OnTagCreated(new List<ICoreObject>
                        {
                            tagByAddress.StorageObject
                        });
                    }
                    result.Tag = tagByAddress;
                }
            }
            return result;
        }

        private StructuredTagLookUpResult FindTag(IecplTagAddress iecplTagAddress, TypeClass expectedType, bool expectedTypeMustMatch)
        {
            // An exact address lookup comes first, and the caller's type-matching demand is
            // forwarded to it.
            Maybe<IImTag> tagByAddress = m_RequiredServices.TagRepository.FindTagByAddress(iecplTagAddress, expectedType, expectedTypeMustMatch);
            if (tagByAddress.Instance != null)
            {
                return new StructuredTagLookUpResult
                {
                    Tag = tagByAddress.Instance
                };
            }
            return FindStructuredTag(iecplTagAddress);
        }

        private StructuredTagLookUpResult FindStructuredTag(IecplTagAddress ta)
        {
            // Online or transient blocks get no structured fallback and receive a result without a
            // tag.
            if (m_RequiredServices.BlockInfo.IsOnlineOrTransient)
            {
                return new StructuredTagLookUpResult();
            }
            // Only these four ranges search for tags that contain the whole range, and
            // TagServiceEncapsulatingModule then resolves the candidates into a result; any other
            // range yields no tag.
            switch (ta.Range)
            {
                case OperandRange.STRUCTURE_BYTE:
                case OperandRange.STRUCTURE_WORD:
                case OperandRange.STRUCTURE_BIT:
                case OperandRange.ARRAY_BIT:
                {
                    IEnumerable<IImTag> maybeTags = m_RequiredServices.TagRepository.FindTagByAddress(ta, MatchingMode.ContainsWholeRange);
                    return TagServiceEncapsulatingModule.ResolveStructuredTagAccess(maybeTags, ta);
                }
                default:
                    return new StructuredTagLookUpResult();
            }
        }

        /// <summary>
        /// Accepts the result when there is no tag, when Munich mode is off, or when the tag's
        /// validity state has neither of the two flags. For example, with Munich mode on and
        /// SIMPLE_ACCESS_STRUCTURED_NO_TAG set, it returns false.
        /// </summary>
        private bool CheckMunichMode(StructuredTagLookUpResult result)
        {
            // A null tag yields state 0, but that case is already accepted by the null check that
            // follows.
            IdentStates identState = (IdentStates)(result.Tag?.IsTagValid() ?? 0);
            return result.Tag == null || !m_RequiredServices.GetMunichMode() || ((identState & IdentStates.SIMPLE_ACCESS_STRUCTURED_NO_TAG) == 0 && (identState & IdentStates.SIMPLE_ACCESS_OLD_TYPE_NO_THIS_PARALLEL_VARIABLE) == 0);
        }
    }
}
