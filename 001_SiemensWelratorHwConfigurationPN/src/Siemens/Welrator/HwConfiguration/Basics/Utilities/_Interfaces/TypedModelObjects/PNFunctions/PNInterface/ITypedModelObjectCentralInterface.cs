/*
 * Read-only view of the central side of a PN interface, handed out by
 * ITypedModelObjectPNInterface.PNCentralInterfaceSubmodule. It extends ITypedModelObjectBase like
 * the other typed model objects, and every member is a getter, so nothing can be changed through
 * this type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface
{
    public interface ITypedModelObjectCentralInterface : ITypedModelObjectBase
    {
        long PnIoSendClockFactor { get; }

        uint PnIoExchangeWithoutMMC { get; }

        long PnSendClockFactorTransient { get; }

        uint PnPdevParametrizationDecentral { get; }

        bool PnIoScfAdaptionNonPow2Supported { get; }

        uint PnIoFastStartupMaxCount { get; }

        bool PnAllowOverwriteNoIActive { get; }

        /// <summary>
        /// Its name matches PnSendClockFactorTransient, but this interface does not tie the two
        /// together.
        /// </summary>
        bool HasPnSendClockFactorTransient { get; }

        bool HasPnIoMaxVgaAddress { get; }

        int PnIoMaxDeviceSubmoduleDataLength { get; }

        bool PnIoSharedDeviceAssignmentSupp { get; }
    }
}
