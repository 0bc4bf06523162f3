using System;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class, which can hold the block usage informations.
    /// </summary>
    internal class BlockUsagesStorage : IBlockUsagesStorage
    {
        /// <summary>
        /// Creates a new instance of the <see cref="BlockUsagesStorage"/> class.
        /// </summary>
        /// <param name="usage">Defines the usage type.</param>
        /// <param name="usedInBlock">Defines the block, in which the usage was found.</param>
        /// <param name="isLibraryParameterWithAllowedStandardReadWrite">Determines, if the block is a standard parameter,
        /// which can be accessed by reading and writing.</param>
        /// <param name="isAckOpParameter">Determines, if the block is a parameter of an acknowledge operation block.</param>
        /// <param name="networkDisplayNumber">Defines the number of the network, in which the usage was found.</param>
        /// <param name="identRefId">Defines the unique ID of the usage.</param>
        public BlockUsagesStorage(UsageType usage, IBlockReferenceStorage usedInBlock, bool isLibraryParameterWithAllowedStandardReadWrite, 
            bool isAckOpParameter, int networkDisplayNumber, int identRefId)
        {
            Usage = usage;

            // usedInBlock is required because Equals and GetHashCode call into UsedInBlock without
            // a null check.
            UsedInBlock = (usedInBlock != null) ? usedInBlock : throw new ArgumentNullException(nameof(usedInBlock));
            IsLibraryParameterWithAllowedStandardReadWrite = isLibraryParameterWithAllowedStandardReadWrite;
            IsAckOpParameter = isAckOpParameter;
            NetworkDisplayNumber = networkDisplayNumber;
            IdentRefId = identRefId;
        }

        /// <summary>
        /// Gets the usage type.
        /// </summary>
        public UsageType Usage { get; }

        /// <summary>
        /// Gets the block, in which the usage was found.
        /// </summary>
        public IBlockReferenceStorage UsedInBlock { get; }

        /// <summary>
        /// Determines, if the block is a standard parameter, which can be accessed by reading and writing.
        /// </summary>
        public bool IsLibraryParameterWithAllowedStandardReadWrite { get; }

        public bool IsAckOpParameter { get; }

        /// <summary>
        /// Gets the number of the network, in which the usage was found.
        /// </summary>
        public int NetworkDisplayNumber { get; }

        /// <summary>
        /// Gets the unique ID of the usage.
        /// </summary>
        public int IdentRefId { get; }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="other">Specifies the other object</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public bool Equals(IBlockUsagesStorage other)
        {
            if (other != null)
            {
                // All six fields must match, and the cheap enum check runs before the block
                // reference comparison. Access records compare their usage lists with
                // SequenceEqual, so this field-wise equality decides whether two access records
                // match.
                if (other.Usage.Equals(Usage) && other.UsedInBlock.Equals(UsedInBlock))
                {
                    if (other.IsLibraryParameterWithAllowedStandardReadWrite.Equals(IsLibraryParameterWithAllowedStandardReadWrite))
                    {
                        if (other.IsAckOpParameter.Equals(IsAckOpParameter))
                        {
                            // The network number and the ident reference ID are part of equality.
                            // Two usages of the same kind in the same block stay distinct when
                            // they sit in different networks or come from different references.
                            if (other.NetworkDisplayNumber.Equals(NetworkDisplayNumber))
                            {
                                return other.IdentRefId.Equals(IdentRefId);
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="obj">Specifies an object to compare.</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // The cast yields null for objects that are not an IBlockUsagesStorage, which makes
            // the result false.
            return Equals(obj as IBlockUsagesStorage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same six fields as Equals, so equal usages always hash alike.
            // Boolean.GetHashCode gives 1 for true and 0 for false.
            return Usage.GetHashCode() ^ UsedInBlock.GetHashCode() ^ IsLibraryParameterWithAllowedStandardReadWrite.GetHashCode() ^ 
                IsAckOpParameter.GetHashCode() ^ NetworkDisplayNumber.GetHashCode() ^ IdentRefId.GetHashCode();
        }
    }
}
