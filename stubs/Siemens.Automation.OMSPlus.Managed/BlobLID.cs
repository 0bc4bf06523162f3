// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed.BlobLID, the local ids of the parts of a blob
// descriptor in an OMS+ variable (used as the last step of a subrange path). The host's numbers are not in this
// tree; the stand-in numbers the parts in their order, from 1.
namespace Siemens.Automation.OMSPlus.Managed
{
    public struct BlobLID
    {
        /// <summary>The local id of the blob's length.</summary>
        public uint LID_BLOB_LENGTH => 1u;
    }
}
