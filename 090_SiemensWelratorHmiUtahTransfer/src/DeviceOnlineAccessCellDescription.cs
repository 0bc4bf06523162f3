/*
 * Works out edit restrictions for one grid cell bound to a DeviceOnlineAccess object. On each read
 * it takes the base restrictions and adds ReadOnly according to the object's IsValid answers for
 * the cell's member.
 */
using System;

using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public class DeviceOnlineAccessCellDescription : CellDescription
    {
        #region Constructor
        public DeviceOnlineAccessCellDescription(ObjectAttribute objectAttribute, Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.ItemHashtable itemHash)
            : base(objectAttribute, itemHash)
        {
        }
        #endregion

        #region Override
        public override CellRestrictions CellRestriction
        {
            get
            {
                // Starts from the base flags, so this getter only adds ReadOnly and never clears a
                // flag.
                CellRestrictions restrictions = base.CellRestriction;

                // A null referring object stays null through the cast, so the base restrictions
                // come back unchanged.
                IPropertyValid deviceOnlineAccess = (DeviceOnlineAccess)this.Content.ReferringObject;

                if (null != deviceOnlineAccess)
                {
                    if (this.Content.MemberName.Equals("IPAddress") || this.Content.MemberName.Equals("LocalSubnetMask") || this.Content.MemberName.Equals("LocalGateway"))
                    {
                        // The three address cells are locked together, only when all three are
                        // invalid; if just IPAddress is valid, all three stay editable.
                        if ((!deviceOnlineAccess.IsValid("IPAddress")) && (!deviceOnlineAccess.IsValid("LocalSubnetMask")) && (!deviceOnlineAccess.IsValid("LocalGateway")))
                        {
                            restrictions |= CellRestrictions.ReadOnly;
                        }
                    }
                    else if (!deviceOnlineAccess.IsValid(this.Content.MemberName))
                    {
                        // Any other member is locked on its own validity alone.
                        restrictions |= CellRestrictions.ReadOnly;
                    }
                }

                return restrictions;
            }
            set
            {
                // The getter reads this stored value back through base and reapplies the validity
                // checks each time.
                base.CellRestriction = value;
            }
        }
        #endregion
    }
}
