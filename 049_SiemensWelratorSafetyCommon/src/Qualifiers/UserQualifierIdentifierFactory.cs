/*
 * Builds the qualifier parts that say where an interface member or block sits, ready to be
 * rendered as text. CreateFullyQualifiedIdentifier starts with the block's part when the block is
 * a data block. It then walks from the member through its Parents, dropping an array node whose
 * element was just emitted, reverses that chain and makes one part per member. Array elements get
 * their array name plus an index suffix; other members, blocks, labels, constants and tags get
 * their name and an empty array access. Every string passes through the virtual GetString, which
 * subclasses can override.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;


namespace Siemens.Welrator.Safety.Common.Qualifiers
{
    internal class UserQualifierIdentifierFactory : AbstractFactory,
        IUserInterfaceQualifierIdentifierFactory
    {
        public UserQualifierIdentifierFactory(IServiceContainer serviceContainer)
            : base(serviceContainer) { }

        /// <summary>
        /// This factory registers no services of its own.
        /// </summary>
        protected override void RegisterServices()
        {
        }

        /// <summary>
        /// Create a qualifier for the given datamember.
        /// </summary>
        /// <param name="dataMember">The datamember the qualifier shall be created for.</param>
        /// <param name="asReference">True in case of a reference.
        /// False in case of an ordinary datamember of this block.</param>
        /// <returns>The identifier container of the datamember</returns>
        public virtual IQualifierIdentifier CreateQualifierFor(IInterfaceMember dataMember, bool asReference)
        {
            if (dataMember == null)
            {
                throw new System.ArgumentNullException(nameof(dataMember));
            }

            // The same asReference flag is applied to every part of a chain, and a Reference part
            // never gets the "#" prefix from UserQualifiersConvert.
            var type = asReference ? QualifierType.Reference : QualifierType.Identifier;

            if (dataMember.AreYouA(DataMemberContext.ArrayElement))
            {
                // Last picks the final non-null entry of ArrayIndices and joins its values with
                // commas, each formatted with the invariant culture; for example {1, 2} gives
                // "[1,2]". If there is no non-null entry, Last throws InvalidOperationException.
                return new QualifierIdentifier(
                    GetString(dataMember.ArrayName),
                    type,
                    GetString("[" + string.Join(",", dataMember.ArrayIndices.Last(x => x != null).Select(x => x.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()) + "]"));
            }
            else
            {
                return new QualifierIdentifier(
                    GetString(dataMember.Name),
                    type,
                    "");
            }
        }

        /// <summary>
        /// Creates a qualifier for the given block
        /// </summary>
        public virtual IQualifierIdentifier CreateQualifierFor(IOfflineBlockBase block)
        {
            if (block == null)
            {
                throw new System.ArgumentNullException(nameof(block));
            }

            // A block part is typed UdtName, so UserQualifiersConvert always quotes it.
            return new QualifierIdentifier(
                GetString(block.Name),
                QualifierType.UdtName,
                "");
        }

        /// <summary>
        /// Creates the fully qualified identifier for a given data member.
        /// </summary>
        /// <param name="dataMember">The data member</param>
        /// <param name="isReference">True if this data member is a reference, false otherwise.</param>
        /// <returns>The identifier.</returns>
        public virtual IEnumerable<IQualifierIdentifier> CreateFullyQualifiedIdentifier(IInterfaceMember dataMember, bool isReference)
        {
            if (dataMember == null)
            {
                throw new System.ArgumentNullException(nameof(dataMember));
            }
            IOfflineBlockBase block = dataMember.Block;
            // Only a data block supplies a leading part; otherwise the chain starts with the
            // member's outer parents.
            IQualifierIdentifier startIdentifier = CheckIsDb(block) ? CreateQualifierFor(block) : null;
            return CreateFullyQualifiedIdentifier(dataMember, startIdentifier, isReference);
        }

        public virtual IQualifierIdentifier CreateQualifierForLabel(string labelIdentifier)
        {
            return new QualifierIdentifier(
                GetString(labelIdentifier),
                QualifierType.Label,
                "");
        }

        public virtual IQualifierIdentifier CreateQualifierForConstant(string constantIdentifier)
        {
            return new QualifierIdentifier(
                GetString(constantIdentifier),
                QualifierType.Constant,
                "");
        }

        /// <summary>
        /// Invariant formatting keeps the text independent of the current culture; for example -5
        /// gives "-5".
        /// </summary>
        public virtual IQualifierIdentifier CreateQualifierForConstant(long constantValue)
        {
            return new QualifierIdentifier(
                GetString(
                    constantValue.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                    QualifierType.Constant,
                    "");
        }

        public virtual IQualifierIdentifier CreateQualifierForTag(string tagIdentifier)
        {
            return new QualifierIdentifier(
                GetString(tagIdentifier),
                QualifierType.Tag,
                "");
        }

        /// <summary>
        /// Yields the member first, then each parent except an array that directly follows its own
        /// element; lastDataMember moves only when a parent is kept, so each check compares against
        /// the last member kept.
        /// </summary>
        protected IEnumerable<IInterfaceMember> GetDatamemberAndParents(IInterfaceMember dataMember)
        {
            var lastDataMember = dataMember;
            yield return dataMember;

            foreach (var parent in dataMember.Parents)
            {
                if (!IsLastDataMemberArrayMemberOf(lastDataMember, parent))
                {
                    yield return parent;
                    lastDataMember = parent;
                }
            }
        }

        /// <summary>
        /// The match is by name: an element whose ArrayName is "Values" and a parent array named
        /// "Values" count as one step, because the element's part already carries both the name and
        /// the index.
        /// </summary>
        protected bool IsLastDataMemberArrayMemberOf(IInterfaceMember lastDataMember, IInterfaceMember possibleArray)
        {
            return lastDataMember.AreYouA(DataMemberContext.ArrayElement) && possibleArray.AreYouA(DataMemberContext.Array) &&
                lastDataMember.ArrayName == possibleArray.Name;
        }

        protected IEnumerable<IQualifierIdentifier> CreateFullyQualifiedIdentifier(
            IInterfaceMember dataMember,
            IQualifierIdentifier qualifierIdentifierStart,
            bool isReference)
        {
            if (qualifierIdentifierStart != null)
            {
                yield return qualifierIdentifierStart;
            }

            // Reverse buffers the whole chain and puts the data member itself last, after its kept
            // parents in the reverse of the Parents order.
            foreach (var currentDataManager in GetDatamemberAndParents(dataMember).Reverse())
            {
                yield return CreateQualifierFor(currentDataManager, isReference);
            }
        }

        protected virtual string GetString(string input)
        {
            return input;
        }

        /// <summary>
        /// An F-block counts as a data block only if it is an IFDataBlock; other blocks are judged
        /// by BlockType, and a null block reaches that access and throws.
        /// </summary>
        protected static bool CheckIsDb(IOfflineBlockBase block)
        {
            return block is IFBlock ? (block is IFDataBlock) : (block.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlock);
        }
    }
}
