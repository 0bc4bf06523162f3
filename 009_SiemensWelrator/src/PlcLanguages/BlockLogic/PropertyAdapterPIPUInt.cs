/*
 * Exposes an OB's PIP as a uint property through the shared OB attribute adapter base, using the
 * synchronous PIP for sync-cycle OBs.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class PropertyAdapterPIPUInt : PropertyAdapterOBAttributes
    {
        public PropertyAdapterPIPUInt(ICoreObject coreObject)
            : base(coreObject, "OpnsUIntPip", typeof(uint), true)
        {
        }

        public override object PropertyValue
        {
            get
            {
                IPlusOBData oBData = OBData;
                // For every kind other than PlusOBSyncCycle, the plain PIP is returned.
                if (oBData.Kind != OBKind.PlusOBSyncCycle)
                {
                    return oBData.PIP;
                }

                // For sync-cycle OBs, the synchronous PIP from the internal event data is used.
                // When the data does not implement IPlusOBDataInternal, it falls back to the plain
                // PIP.
                return (oBData as IPlusOBDataInternal)?.OBSyncCycleEventData.SynchronousPIP ?? oBData.PIP;
            }
            set
            {
                // Writes go to the base adapter unchanged; only reading is kind-specific.
                base.PropertyValue = value;
            }
        }

        public override TypeConverter TypeConverter
        {
            get
            {
                // Uses the standard uint converter so input text is parsed as an unsigned integer.
                return TypeDescriptor.GetConverter(typeof(uint));
            }
        }

        public override Type PropertyType
        {
            get
            {
                return typeof(uint);
            }
        }
    }
}
