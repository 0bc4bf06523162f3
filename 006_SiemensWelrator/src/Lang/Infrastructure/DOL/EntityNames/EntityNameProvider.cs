/*
 * Builds display names for an entity by asking an INameStrategyFactory for a fresh strategy for
 * each name part on every call, then combining the parts. GetSymbolicName and GetAbsoluteName each
 * return a single part. GetName joins the symbolic and absolute parts through BuildName.
 * GetNamePath joins six parts in fixed order through BuildNamePath, which inserts separators.
 * Nothing is cached, so each call reflects the factory's current answers, and NameChanged handlers
 * are handed on to the ISubscriptionService rather than kept here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.Eventing;
using Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames
{
    class EntityNameProvider : IEntityNameProvider
    {
        /// <summary>
        /// Subscribing and unsubscribing pass straight to the subscription service's block-change
        /// methods; this class keeps no handler list of its own, so raising the event is entirely
        /// up to that service.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> NameChanged
        {
            add
            {
                m_SubscriptionService.SubscribeBlockChanges(value);
            }
            remove
            {
                m_SubscriptionService.UnsubscribeBlockChanges(value);
            }
        }

        private readonly INameStrategyFactory m_NameStrategyFactory;
        private readonly ISubscriptionService m_SubscriptionService;

        /// <summary>
        /// Both dependencies are required and are checked in order, so when both are null the
        /// factory is the one reported in the ArgumentNullException.
        /// </summary>
        public EntityNameProvider(INameStrategyFactory nameStrategyFactory, ISubscriptionService subscriptionService)
        {
            if (nameStrategyFactory == null)
            {
                throw new ArgumentNullException(nameof(nameStrategyFactory));
            }
            m_NameStrategyFactory = nameStrategyFactory;

            if(subscriptionService == null)
            {
                throw new ArgumentNullException(nameof(subscriptionService));
            }
            m_SubscriptionService = subscriptionService;
        }

        public MultiLanguageString GetSymbolicName()
        {
            var entityNameStrategy = m_NameStrategyFactory.CreateEntityNameStrategy();
            // A new empty default is built on each call, so this method never returns null: a
            // missing strategy or a null name both yield an empty string.
            var defaultName = new MultiLanguageString(string.Empty);
            if (entityNameStrategy == null)
            {
                return defaultName;
            }
            var name = entityNameStrategy.GetName();
            return name != null ? name : defaultName;
        }

        public MultiLanguageString GetAbsoluteName()
        {
            var absoluteNameStrategy = m_NameStrategyFactory.CreateAbsoluteNameStrategy();
            var defaultName = new MultiLanguageString(string.Empty);
            if (absoluteNameStrategy == null)
            {
                return defaultName;
            }
            var name = absoluteNameStrategy.GetName();
            return name != null ? name : defaultName;
        }

        public MultiLanguageString GetName()
        {
            var entityNameStrategy = m_NameStrategyFactory.CreateEntityNameStrategy();
            var absoluteNameStrategy = m_NameStrategyFactory.CreateAbsoluteNameStrategy();
            // Unlike the single-part getters, missing strategies or names are not replaced here;
            // the null-conditional calls pass null on to BuildName, which treats null and empty
            // alike.
            return BuildName(entityNameStrategy?.GetName(), absoluteNameStrategy?.GetName());
        }

        public MultiLanguageString GetNamePath()
        {
            // Each part is looked up independently, and a factory may return null for a part it
            // does not have; BuildNamePath skips any part that is null or has empty text.
            var rootName = m_NameStrategyFactory.CreateRootNameStrategy()?.GetName();
            var deviceName = m_NameStrategyFactory.CreateDeviceNameStrategy()?.GetName();
            var progUnitPrefix = m_NameStrategyFactory.CreateProgramUnitPrefixStrategy()?.GetName();
            var blockName = m_NameStrategyFactory.CreateEntityNameStrategy()?.GetName();
            var version = m_NameStrategyFactory.CreateEntityVersionStrategy()?.GetName();
            var rootType = m_NameStrategyFactory.CreateRootTypeStrategy()?.GetName();
            return BuildNamePath(rootName,
                                 deviceName,
                                 progUnitPrefix,
                                 blockName,
                                 version,
                                 rootType);
        }

        /// <summary>
        /// Concatenates the non-empty parts in the order root, device, program-unit prefix, block
        /// name, version, root type; only the first three can be followed by the separator, and
        /// only when a later part is non-empty, so the result never ends with a separator. Example:
        /// root "Lib", no device or prefix, block "FB1", version "V1", root type "T" gives "Lib
        /// &gt; ", then "Lib &gt; FB1", "Lib &gt; FB1V1" and finally "Lib &gt; FB1V1T".
        /// </summary>
        private static MultiLanguageString BuildNamePath(MultiLanguageString rootName,
                                                         MultiLanguageString deviceName,
                                                         MultiLanguageString progUnitPrefix,
                                                         MultiLanguageString blockName,
                                                         MultiLanguageString version,
                                                         MultiLanguageString rootType)
        {
            // Starting from an empty string means that, with no root, the first non-empty later
            // part begins the path with no leading separator.
            var title = (MultiLanguageString)string.Empty;
            if (!string.IsNullOrEmpty(rootName?.ToString()))
            {
                title = rootName;
                AddPathSeparationSymbolsIfNeeded(ref title, new[] { deviceName, progUnitPrefix, blockName, version, rootType });
            }

            if (!string.IsNullOrEmpty(deviceName?.ToString()))
            {
                title += deviceName;
                AddPathSeparationSymbolsIfNeeded(ref title, new[] { progUnitPrefix, blockName, version, rootType });
            }

            if (!string.IsNullOrEmpty(progUnitPrefix?.ToString()))
            {
                title += progUnitPrefix;
                AddPathSeparationSymbolsIfNeeded(ref title, new[] { blockName, version, rootType });
            }

            // no heading separation symbols for block name
            if (!string.IsNullOrEmpty(blockName?.ToString()))
            {
                title += blockName;
            }

            // no heading separation symbols for version
            if (!string.IsNullOrEmpty(version?.ToString()))
            {
                title += version;
            }

            // no heading separation symbols for rootType
            if (!string.IsNullOrEmpty(rootType?.ToString()))
            {
                title += rootType;
            }

            return title;
        }

        /// <summary>
        /// Appends the separator when at least one of the parts that follow has non-empty text;
        /// null entries count as empty.
        /// </summary>
        private static void AddPathSeparationSymbolsIfNeeded(ref MultiLanguageString title, IEnumerable<MultiLanguageString> descendants)
        {
            if (descendants.Any(d => !string.IsNullOrEmpty(d?.ToString())))
            {
                title = title + c_SeparationSymbols;
            }
        }

        const string c_SeparationSymbols = " > ";

        /// <summary>
        /// Example: symbolic "Motor" and absolute "FB5" give "Motor (FB5)", an empty absolute name
        /// gives "Motor", and an empty symbolic name gives "(FB5)". The absolute check runs first,
        /// so when both are null or empty the first branch formats null and yields an empty string.
        /// The string result is converted to MultiLanguageString on return.
        /// </summary>
        private static MultiLanguageString BuildName(MultiLanguageString symbolicName, MultiLanguageString absoluteName)
        {
            if (string.IsNullOrEmpty(absoluteName?.ToString()))
            {
                return string.Format("{0}", symbolicName);
            }
            if (string.IsNullOrEmpty(symbolicName?.ToString()))
            {
                return string.Format("({0})", absoluteName);
            }
            return string.Format("{0} ({1})", symbolicName, absoluteName);
        }
    }
}
