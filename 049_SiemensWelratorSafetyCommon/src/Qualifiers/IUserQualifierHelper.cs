using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.Qualifiers
{
    /// <summary>
    /// Builds the uuid-based qualifier strings for members and blocks.
    /// </summary>
    internal interface IUserQualifierHelper
    {
        /// <summary>
        /// Creates the qualifier uuid for a given InterfaceMember
        /// </summary>
        /// <param name="dataMember">Member to extract uuid from</param>
        /// <param name="isReference">flag if the fully qualified identifier is to a reference-block, in this case the number is removed</param>
        /// <returns>uuid-string</returns>
        string CreateFullyQualifiedIdentifier(IInterfaceMember dataMember, bool isReference = false);

        /// <summary>
        /// Creates the qualifier containing only the block uuid
        /// </summary>
        /// <param name="block"> to create the qualifier for </param>
        /// <returns> uuid-string</returns>
        string CreateQualifierFor(IOfflineBlockBase block);
    }
}
