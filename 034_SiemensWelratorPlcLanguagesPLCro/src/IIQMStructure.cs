using System.Collections;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions.OfflineOnlineEquivalence;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef {
    /// <summary>
    /// Describes the I/O range placement of an identifier, used to find overlapping or partly
    /// configured hardware addresses.
    /// </summary>
    public interface IIQMStructure {
        /// <summary>
        /// Indicates, if Input/Output Range is overlapping with another input or outputrange.
        /// </summary>
        bool IsOverLapping { get; }

        /// <summary>
        /// States, if this object has an a I/O Range.
        /// </summary>
        bool IsAHwObject { get; }

        /// <summary>
        /// retrieve all corecategory objects, which are referuenced in this hwconfig module
        /// </summary>
        ICoreObject[] CoreObjectRef { get; }

        /// <summary>
        /// indicates, if this object target another data block.
        /// </summary>
        bool IsAIecplObject { get; set; }

        /// <summary>
        /// HW-Adress Source
        /// </summary>
        IDictionary<IPropertyContainer, ObjectId> HWAddressObject { get; set; }

        /// <summary>
        /// indicates whether this object is a structured tag
        /// </summary>
        bool IsStructuredTag { get; }

        /// <summary>
        /// indicates whether hw config is partly configured for it
        /// </summary>
        bool IsHwPartlyConfiguredForStructuredTag { get; set; }

        /// <summary>
        /// the overall lenght of this structured tag
        /// </summary>
        int StructuredTagLength { get; }

        /// <summary>
        /// the target byte number
        /// </summary>
        int TargetByteNr { get; }

        /// <summary>
        /// the target range
        /// </summary>
        int TargetRange { get; }

        /// <summary>
        /// the tagets bit mask
        /// </summary>
        int[,,] TargetBitMask { get; set; }

        /// <summary>
        /// the width of the given mask
        /// </summary>
        /// <remarks>
        /// the first dimension is the module index <br/>
        /// the second dimension is the mask index
        /// </remarks>
        int[,] TargetWidthMask { get; }
    }
}
