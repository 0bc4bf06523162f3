/*
 * Describes a failsafe block by role, origin, group, name and version, as an immutable value
 * compared on all five fields. An identity can be given explicitly, with the version defaulting to
 * 1, or copied from the name lookup in BlockNameIdentityMap.
 */
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    [DebuggerDisplay("{" + nameof(DebugString) + "(),nq}")]
    public sealed class FBlockIdentity
    {
        private const int DefaultVersion = 1;

        public FBlockIdentity(
            BlockMainRole blockRole,
            BlockOrigin blockOrigin,
            BlockGroup blockGroup,
            BlockName blockName = BlockName.Undefined) :
                this(blockRole, blockOrigin, blockGroup, blockName, DefaultVersion)
        { }

        /// <summary>
        /// Copies every field from the stored identity, so the result equals that entry. A name
        /// without an entry throws ArgumentException from GetIdentity before any property is set.
        /// </summary>
        public FBlockIdentity(BlockName blockName)
        {
            var identity = BlockNameIdentityMap.GetIdentity(blockName);
            Version = identity.Version;
            Role = identity.Role;
            Origin = identity.Origin;
            Group = identity.Group;
            BlockName = identity.BlockName;
        }

        public FBlockIdentity(BlockMainRole blockRole, BlockOrigin blockOrigin, BlockGroup blockGroup, BlockName blockName, int version)
        {
            Version = version;
            Role = blockRole;
            Origin = blockOrigin;
            Group = blockGroup;
            BlockName = blockName;
        }

        public int Version { get; }

        public BlockMainRole Role { get; }

        public BlockOrigin Origin { get; }

        public BlockGroup Group { get; }

        public BlockName BlockName { get; }

        /// <summary>
        /// Null or any object that is not an FBlockIdentity yields false. Otherwise all five fields
        /// must match, so two identities for the same name differ when their versions differ.
        /// </summary>
        public override bool Equals(object other)
        {
            var otherIdentity = other as FBlockIdentity;
            if (otherIdentity == null)
            {
                return false;
            }

            return otherIdentity.Role == Role
                   && otherIdentity.Origin == Origin
                   && otherIdentity.Group == Group
                   && otherIdentity.BlockName == BlockName
                   && otherIdentity.Version == Version;
        }

        /// <summary>
        /// Weights each field by its own constant and sums them, so equal identities always hash
        /// alike. For example, version 1 with every enum field at 0 gives 10151 + 101 = 10252.
        /// </summary>
        public override int GetHashCode()
        {
            const int initialPrime = 10151;
            const int versionPrime = 101;
            const int mainRolePrime = 1051;
            const int originPrime = 1087;
            const int groupPrime = 1091;
            const int blockNamePrinme = 1109;

            return initialPrime
                   + versionPrime * Version
                   + mainRolePrime * (int)Role
                   + originPrime * (int)Origin
                   + groupPrime * (int)Group
                   + blockNamePrinme * (int)BlockName;
        }

        /// <summary>
        /// Called by the DebuggerDisplay attribute through its name string, which is why it is
        /// marked as used implicitly.
        /// </summary>
        [UsedImplicitly]
        public string DebugString()
        {
            var name = GetType().GetCompactName();

            return $"{name} Group={Group} Origin={Origin} Role={Role} Name={BlockName} Version={Version}";
        }
    }
}
