/*
 * Decides whether an offline block and its online counterpart belong to the same unit, so they can
 * be paired. The offline unit comes from the unit service, with the default unit written as "",
 * and the online unit is read from the online PLC content info by RID. Most missing pieces count
 * as a match; a missing offline block or unreadable online properties do not.
 */
using System;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules
{
    internal class UnitMatchRuleImplementation : Rule
    {
        /// <summary>
        /// Taken from the load context's data in the constructor; it provides the unit support
        /// flag, online content info and property reader.
        /// </summary>
        private readonly IUnitLoadContext m_UnitLoadContext;

        public UnitMatchRuleImplementation( IOfflineModel offlineModel, IOnlineModel onlineModel, IPlusLoadContext loadContext ) : 
            base(offlineModel, onlineModel, loadContext)
        {
            this.m_UnitLoadContext = loadContext.LoadContextData.UnitLoadContext;
        }

        /// <summary>
        /// Returns true when the pair matches by unit. Without unit support every pair matches. An
        /// offline block alone never does, while an offline block without an online one always
        /// does.
        /// </summary>
        public bool MatchBlocks(ICoreObject offlineBlock, Siemens.Automation.OMSPlus.Managed.Object onlineBlock)
        {
            if (offlineBlock == null && onlineBlock == null)
            {
                throw new ArgumentNullException("offlineBlock");
            }

            if (!m_UnitLoadContext.IsSupportUnit) 
                return true;

            if (offlineBlock == null)
            {
                return false;
            }
            
            // OB event data is always treated as matching.
            if ( offlineBlock.IsTypeOf( typeof( OrganizationBlockEventData ) ) )
                return true;

            ISplSwUnitCodeElement unitCodeElement = LoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(offlineBlock);
            if (unitCodeElement == null || unitCodeElement.Unit == null)
            {
                return true;
            }
            // The default unit is mapped to "", so it compares equal to an online block with an
            // empty unit name.
            string offlineBlockUnitName = unitCodeElement.Unit.IsDefaultUnit ? "" : unitCodeElement.Unit.Name;

            if (onlineBlock == null)
            {
                return true;
            }

            VelvoTroEntityInfo plcEntInfo = m_UnitLoadContext.OnlinePlcContentInfo?.GetEntity(new EntityInstanceRid(onlineBlock.RID.RID));
            if (plcEntInfo == null)
            {
                //probably online block not available, return
                return true;
            }
            string onlineBlockUnitName;
            UnitElementAccess unitElementAccess;
            string typeGUID;
            if ( !m_UnitLoadContext.UnitPlcEntityAccess.ReadBlockEntityProperties( plcEntInfo, out onlineBlockUnitName, out unitElementAccess, out typeGUID ) )
            {
                return false;
            }

            // Matching uses an exact, case-sensitive string comparison of the two unit names.
            return onlineBlockUnitName.Equals(offlineBlockUnitName);
        }
    }
}
