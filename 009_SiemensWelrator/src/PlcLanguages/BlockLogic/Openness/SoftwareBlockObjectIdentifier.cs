/*
 * Maps a browsable engineering element to the GUID of the core object behind it, for the Openness
 * identifier interface. When the browsable is deleted, is not a business logic object, or has no
 * core object, it returns Guid.Empty instead.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Maps Engineering element to the corresponding object identifier.
    /// </summary>
    internal class SoftwareBlockObjectIdentifier : Siemens.Automation.Openness.Mapper.ObjectIdentifier.IEngineeringObjectIdentifier
    {
        private readonly IBrowsable m_Browsable;

        internal SoftwareBlockObjectIdentifier(IBrowsable browsable)
        {
            m_Browsable = browsable;
        }

        #region IEngineeringObjectIdentifier Members

        Guid Automation.Openness.Mapper.ObjectIdentifier.IEngineeringObjectIdentifier.GetIdentifier()
        {
            // The deleted check runs first, so a deleted browsable yields Guid.Empty even if its
            // core object is still reachable.
            if (IsBrowsableNotDeleted())
            {
                var blBrowsable = m_Browsable as IBusinessLogicObject;
                if (blBrowsable != null && blBrowsable.CoreObject != null)
                {
                    return blBrowsable.CoreObject.Guid;
                }
            }

            // Guid.Empty is the one result for every case where no core object GUID could be read.
            return Guid.Empty;
        }

        #endregion

        private bool IsBrowsableNotDeleted()
        {
            return !m_Browsable.IsDeleted;
        }
    }
}
