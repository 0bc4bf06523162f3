/*
 * Records the block that a copied interface member came from: type, name, operand type, array-DB
 * flag, interface modification time, version GUID and PLC firmware version, all set once by the
 * constructor.
 */
using System;

namespace Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste
{
    public sealed class BlockContextInfo
    {
        public BlockContextInfo(string blockType, string blockName, string operandType, bool isarrayDB, Guid blockId, DateTime ifModified, Guid vGuid, string fwVersion)
        {
            BlockType = blockType;
            BlockName = blockName;
            // BlockId holds the Guid's default ToString text, the hyphenated form, not the Guid
            // value itself.
            BlockId = blockId.ToString();
            InterfaceModified = ifModified;
            VersionGuid = vGuid;
            PlcFwVersion = fwVersion;
            BlockOperandType = operandType;
            IsArrayDB = isarrayDB;
        }

        public string BlockType { get; private set; }

        public string BlockName { get; private set; }

        public string BlockId { get; private set; }

        public DateTime InterfaceModified { get; private set; }

        public Guid VersionGuid { get; private set; }

        public string PlcFwVersion { get; private set; }

        public string BlockOperandType { get; private set; }

        public bool IsArrayDB { get; private set; }
    }
}
