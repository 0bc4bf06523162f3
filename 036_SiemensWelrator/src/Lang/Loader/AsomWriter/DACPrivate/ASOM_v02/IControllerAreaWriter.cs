using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02
{
    /// <summary>
    /// Writes a controller area of the AS object model (version 2).
    /// </summary>
    public interface IControllerAreaWriter : IASObjectSimpleWriter
    {
        /// <summary>The load memory the area's symbols take.</summary>
        (IDataAccessResult res, uint size) CalculateLoadMemorySize();

        /// <summary>The RID of the object written.</summary>
        uint GetRid();

        IDataAccessResult SetInterfaceDescription(byte[] interfaceDescription);

        IDataAccessResult SetLineComments(System.Collections.Generic.Dictionary<uint, byte[]> lineComments);

        IDataAccessResult SetRuntimeModified(ulong runtimeModified);

        IDataAccessResult SetTagsCount(uint tagsCount);

        /// <summary>Sets the area's actual values (from its initial ones).</summary>
        IDataAccessResult SetValueActual();

        IDataAccessResult SetValueInitialDescriptionRID(SPLRid rid);

        IDataAccessResult SetValueInitialTypeInfoModificationTime(ulong modificationTime);

        IDataAccessResult SetWorkingMemorySize(uint workingMemorySize);

        IDataAccessResult SetXrefInfo(System.Collections.Generic.Dictionary<uint, byte[]> xrefInfo);
    }
}
