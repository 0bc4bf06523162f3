using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Specifies all operations supported by the extended Block Interface for member values.</summary>
    [Flags]
    [PublicUse]
    public enum SupportedValueOperation : byte
    {
        /// <summary>None of the optional operations is supported.</summary>
        None = 0,

        /// <summary>All value operations are supported.</summary>
        All = 0xFF,

        /// <summary>Supports the declaration of constants.</summary>
        ConstantsSupported = 0x01,

        /// <summary>Supports the "reset all values" operation.</summary>
        ResetAllValues = 0x02,

        /// <summary>Supports the "copy from snapshot" operation.</summary>
        CopyFromSnapshot = 0x04,

        /// <summary>Supports the "transfer setpoint" operation.</summary>
        TransferSetPoint = 0x08,

        // The names the block interface gives the declaration of constants.
        Constants = ConstantsSupported,
        SetConstants = ConstantsSupported,
    }

    /// <summary>Enables external operations on member values.</summary>
    [PublicUse]
    public enum SetValueContext : byte
    {
        /// <summary>API set operation.</summary>
        API = 0,

        /// <summary>Import during parameter loading.</summary>
        PropertyAdapter,

        /// <summary>Import via XML.</summary>
        XmlImport,

        /// <summary>Import via AWLObject.</summary>
        AwlImport,

        /// <summary>Copy operation from SnapshotValue.</summary>
        SnapshotValue,

        /// <summary>Copy operation from SetPointValue.</summary>
        SetPoint,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FromDialog = 6,
        UploadDataClient = 7,
        UploadSetPointsClient = 8,
    }

    /// <summary>Extension Interface for extended Block Interface value handling.</summary>
    [PublicUse]
    public interface IValueExtension
    {
        /// <summary>Determines which optional operations on member values are supported.</summary>
        SupportedValueOperation SupportedOperations { get; }

        /// <summary>Checks if member is allowed to be a constant.</summary>
        bool MemberSupportsConstant(IMember member);

        /// <summary>Validates and sets the value for the specified member.</summary>
        void SetValue(IMember member, ref string value, SetValueContext context);

        /// <summary>Validates the value for UI interaction e.g. editing of property container values.</summary>
        ClientInfo ValidateValueUI(IMember member, Value value);
    }
}
