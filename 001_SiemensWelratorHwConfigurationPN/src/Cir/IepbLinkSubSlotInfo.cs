using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
    /// <summary>
    /// Encapsulates the submodule attribute values.
    /// </summary>
    internal class IePbLinkSubSlotInfo
    {
        #region Properties

        /// <summary>
        /// Gets slot number.
        /// </summary>
        public UInt16 SlotNumber { get; }

        /// <summary>
        /// Gets sub slot number.
        /// </summary>
        public UInt16 SubSlotNumber { get; }

        /// <summary>
        /// Gets module Ident.
        /// </summary>
        public UInt32 ModuleIdentNumber { get; }

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IePbLinkSubSlotInfo" /> class.
        /// </summary>
        /// <param name="slot">Slot number attribute value.</param>
        /// <param name="subSlot">Sub slot number attribute value.</param>
        /// <param name="moduleIdentNumber">Module Ident Number attribute value.</param>
        public IePbLinkSubSlotInfo(UInt16 slot, UInt16 subSlot, UInt32 moduleIdentNumber)
        {
            // Values are stored unchanged and are read-only after construction.
            SlotNumber = slot;
            SubSlotNumber = subSlot;
            ModuleIdentNumber = moduleIdentNumber;
        }

        #endregion
    }
}
