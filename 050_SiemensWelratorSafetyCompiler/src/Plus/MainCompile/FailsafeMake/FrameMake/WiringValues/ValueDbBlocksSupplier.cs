/*
 * Writes long values into the FSafeActual value database of data block members, using the value
 * supply sources listed in each block's library element info. The public Supply stores the coded
 * tree and picks the multi-instance or the data block as the root of the base traversal. For each
 * matched source and member, the protected Supply builds a ValueDbMemberSupply and asks the
 * supplier whether a value is needed. If it is, the supplier gives either one value or an array of
 * values. ConfigureValue stores each value in the value database of the evtalinble of the member's
 * owning data block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValues
{

    internal class ValueDbBlocksSupplier : KnowledgeBaseIteratorBase<IValueDbMemberSupplierBase,
                                                                     IValueSupplySource,
                                                                     FailsafeLibraryPlusBlockParamType>,
                                           IValueDbBlocksSupplier
    {
        /// <summary>
        /// Set at the start of each public Supply call and read during that traversal by the
        /// protected Supply and ConfigureValue; a later call replaces it.
        /// </summary>
        private ICodedTree m_CodedTree;

        public ValueDbBlocksSupplier(ILibraryKnowHowPlus libraryKnowHow)
            : base(libraryKnowHow)
        {
        }

        public void Supply(ValueSupplyInfo supplyInfo, ICodedTree codedTree)
        {
            if (supplyInfo == null)
            {
                throw new ArgumentNullException(nameof(supplyInfo));
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException(nameof(codedTree));
            }

            m_CodedTree = codedTree;
            // When the info is multi-instance, its DataBlock is not used as the root.
            if (supplyInfo.IsMultiInstance)
            {
                RunOverInterface(codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(supplyInfo.MultiInstance), supplyInfo.ValueDbMemberSuppliers);
                return;
            }

            RunOverInterface(codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(supplyInfo.DataBlock), supplyInfo.ValueDbMemberSuppliers);
        }

        protected override void Supply(IValueDbMemberSupplierBase codeWiringAlgorithm, ICompileInterfaceMember dataMember, IValueSupplySource source)
        {
            if (codeWiringAlgorithm == null)
            {
                throw new ArgumentNullException(nameof(codeWiringAlgorithm));
            }

            if (dataMember == null)
            {
                throw new ArgumentNullException(nameof(dataMember));
            }

            var valueDbMemberSupply = ValueDbMemberSupply.CreateNew();
            // The 'as' cast leaves DataBlock null when the member's block is not an IFDataBlock.
            valueDbMemberSupply.DataBlock = dataMember.Block as IFDataBlock;
            valueDbMemberSupply.DataMember = dataMember;
            valueDbMemberSupply.Source = source;
            valueDbMemberSupply.SetCodedTree(m_CodedTree);
            
            // A supplier implementing both interfaces gets both writes, the single value first and
            // then the array.
            if (codeWiringAlgorithm.NeedsSupply(valueDbMemberSupply))
            {
                TrySupplyAsMemberSupplier(codeWiringAlgorithm, dataMember, valueDbMemberSupply);
                TrySupplyAsMemberArraySupplier(codeWiringAlgorithm, dataMember, valueDbMemberSupply);
            }
        }

        private void TrySupplyAsMemberSupplier(IValueDbMemberSupplierBase valueDbMemberSupplierBase, ICompileInterfaceMember dataMember, ValueDbMemberSupply dbMemberSupply)
        {
            var valueDbMemberSupplier = valueDbMemberSupplierBase as IValueDbMemberSupplier;
            if (valueDbMemberSupplier != null)
            {
                var value = valueDbMemberSupplier.GetValue(dbMemberSupply);
                ConfigureValue(dataMember, value);
            }
        }

        private void ConfigureValue(ICompileInterfaceMember dataMember, long value)
        {
            // This direct cast throws when the block is not an IFDataBlock, and the evtalinble for
            // that block is created if the coded tree has none yet.
            var idb = (IFDataBlock)dataMember.Block;
            m_CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(idb)
                       .ValueDatabase.GetTypeInstance<long>().SetValue(dataMember, value, ValueDatabaseType.FSafeActual);
        }

        private void TrySupplyAsMemberArraySupplier(IValueDbMemberSupplierBase valueDbMemberSupplierBase, ICompileInterfaceMember dataMember, ValueDbMemberSupply dbMemberSupply)
        {
            var codeWiringAlgorithm = valueDbMemberSupplierBase as IValueDbMemberArraySupplier;
            if (codeWiringAlgorithm != null)
            {
                var values = codeWiringAlgorithm.GetValues(dbMemberSupply);
                // Values go to children by position, so child order decides which element receives
                // which value.
                var children = dataMember.Children.ToArray();
                // Spare children keep their current values; for example, 3 values into 5 children
                // write children 0 to 2, while 6 values into 5 children throw before anything is
                // written.
                if (values.Length > children.Length)
                {
                    throw new ArgumentException("Cannot supply array, because the destination array of the datamember " + dataMember.Name + " is too small!");
                }

                for (var i = 0; i < values.Length; i++)
                {
                    ConfigureValue(children[i], values[i]);
                }
            }
        }

        /// <summary>
        /// A null ValueSupplyInfos means the block has no sources and the node is skipped; an empty
        /// AllSources still returns true but yields no pairs.
        /// </summary>
        protected override bool TryGetSources(ILibElementInfo libElementInfo, out List<IValueSupplySource> sources)
        {
            if (libElementInfo == null)
            {
                throw new ArgumentNullException(nameof(libElementInfo));
            }

            if (libElementInfo.ValueSupplyInfos != null)
            {
                sources = libElementInfo.ValueSupplyInfos.AllSources;
                return true;
            }

            sources = null;
            return false;
        }
    }
}
