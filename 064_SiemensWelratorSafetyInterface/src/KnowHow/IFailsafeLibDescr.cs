using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    // description of a library
    public interface IFailsafeLibDescr
    {
        /// <summary>
        /// The GUID is held as a string, not as a Guid.
        /// </summary>
        string LibGUID { get; }

        string KnowledgebaseVersion { get; }

        List<IFailsafeLibInstruction> Instructions { get; }

        // return null, if block should not get manipulated by library
        IFailsafeLibBlkDescr GetFLibBlkDescrByName(string libBlkName);

        /// <summary>
        /// Overload that narrows the lookup to one version GUID.
        /// </summary>
        IFailsafeLibBlkDescr GetFLibBlkDescrByName(string libBlkName, string versionGuid);

        string GetAuthorName();
        /// <summary>
        /// The out name is meaningful only when the method returns true.
        /// </summary>
        bool GetFImageBlkName(string blkName, out string imageBlkName);
    }
}
