/*
 * Collects identifiers for online objects that have no offline counterpart, so that an upload can
 * treat them as online-only. GetIds reads the first four inner lists of blocks and UDTs and the
 * tag-table list, and joins the results into one lazy sequence. Each block or UDT without an
 * offline match becomes an OnlineRid built from its IECPL object's RId. Each unmatched tag table
 * becomes a TagTableID made from its name and its software unit's name. The offline lookups run
 * only when the caller enumerates the result.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.OOC.SystemUnits;
using Siemens.Welrator.Lang.OOC.Types;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload
{
    /// <summary>
    ///     Determines the online-only's IDs.
    /// </summary>
    internal class OnlineOnlyIdProvider
    {
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;
        private readonly ISplOnlineService m_SplOnlineService;
        private readonly IIecplFacade m_IecplUtilitiesFacade;

        /// <summary>
        /// The three services are stored as given and used later, only while the returned sequences
        /// are enumerated.
        /// </summary>
        public OnlineOnlyIdProvider(ICoreExtensionFacade coreExtensionFacade, ISplOnlineService splOnlineService, IIecplFacade iecplUtilitiesFacade)
        {
            m_CoreExtensionFacade = coreExtensionFacade;
            m_SplOnlineService = splOnlineService;
            m_IecplUtilitiesFacade = iecplUtilitiesFacade;
        }

        /// <summary>
        ///     Gets the Ids.
        /// </summary>
        /// <param name="onlineEsBlocksAndUdtsToLoad">The online es blocks and udts to load.</param>
        /// <param name="onlineTagTablesToLoad">The online tag tables to load.</param>
        /// <returns>A List of OnlineIds of online-only objects.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        public IEnumerable<OnlineID> GetIds(List<List<ICoreObject>> onlineEsBlocksAndUdtsToLoad, IList<ICoreObject> onlineTagTablesToLoad)
        {
            // Indexes 0 to 3 are read when this method is called, so the outer list needs at least
            // four inner lists, and any lists after index 3 are ignored. The filtering inside each
            // part still runs only on enumeration.
            return AddOnlineOnlyOnlineIds(onlineEsBlocksAndUdtsToLoad[0])
                .Concat(AddOnlineOnlyOnlineIds(onlineEsBlocksAndUdtsToLoad[1]))
                .Concat(AddOnlineOnlyOnlineIds(onlineEsBlocksAndUdtsToLoad[2]))
                .Concat(AddOnlineOnlyOnlineIds(onlineEsBlocksAndUdtsToLoad[3]))
                .Concat(AddTagTableOnlineOnlyOnlineIds(onlineTagTablesToLoad));
        }

        /// <summary>
        /// This is an iterator, so the unit and offline lookups below run one table at a time as
        /// the caller enumerates.
        /// </summary>
        private IEnumerable<OnlineID> AddTagTableOnlineOnlyOnlineIds(IList<ICoreObject> onlineCoreObjects)
        {
            foreach (var onlineCoreObject in onlineCoreObjects)
            {
                // The unit name is resolved for each tag table, since tables may belong to
                // different units.
                ISplSwUnitCodeElement onlineCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(onlineCoreObject);
                // Objects outside any software unit get an empty unit name rather than null.
                string unitName = onlineCodeElement == null ? string.Empty : onlineCodeElement.Unit.Name;

                // The unit name is resolved before this check, so the unit lookup runs for every
                // table, including tables that do have an offline counterpart.
                if (m_SplOnlineService.FindOfflineObject(onlineCoreObject) == null)
                {
                    yield return new TagTableID(onlineCoreObject.GetAttributeSet<ICoreAttributes>().Name, unitName);
                }
            }
        }

        private IEnumerable<OnlineID> AddOnlineOnlyOnlineIds(IEnumerable<ICoreObject> onlineCoreObjects)
        {
            // Objects with an offline counterpart are dropped first, so GetIECPLObject is only
            // called for online-only objects. Their RId is cast to uint to build the OnlineRid.
            return onlineCoreObjects
                .Where(onlineCoreObject => m_SplOnlineService.FindOfflineObject(onlineCoreObject) == null)
                .Select(onlineCoreObject => m_IecplUtilitiesFacade.GetIECPLObject(onlineCoreObject))
                .Select(iecplObject => new OnlineRid((uint)iecplObject.RId));
        }
    }
}
