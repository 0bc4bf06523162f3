/*
 * Flattens a block access record into plain data-contract objects. Each block usage goes through
 * BlockUsagesStorageConverter, and each data member element is reduced to its identifier wrapped
 * in a QualifierNameIdentifierStorage. The result pairs these with the access type and the data
 * member's block.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class BlockAccessStorageConverter
    {
        public PlainBlockAccessStorage ConvertFrom(IBlockAccessStorage source)
        {
            BlockUsagesStorageConverter busconverter = new BlockUsagesStorageConverter();
            List<PlainBlockUsageInformationStorage> parsedBlockUsages = new List<PlainBlockUsageInformationStorage>();
            parsedBlockUsages.AddRange(source.BlockUsages.Select(t=> busconverter.ConvertFrom(t)));
            
            List<QualifierNameIdentifierStorage> qualifierStorages = new List<QualifierNameIdentifierStorage>();
            // Elements are visited in order, so the qualifier list mirrors DataMember.Elements one
            // to one, and an empty element list yields an empty qualifier list.
            foreach (var element in source.DataMember.Elements)
            {
                qualifierStorages.Add(new QualifierNameIdentifierStorage(element.Identifier));
            }
            return new PlainBlockAccessStorage(source.AccessType, parsedBlockUsages, 
                new DataMemberOnBlockStorage(source.DataMember.Block, qualifierStorages));
        }
    }
}
