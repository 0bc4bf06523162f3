/*
 * Converts plain tree storage data in both directions: it turns an IPlainTreeStorage into a
 * PlainTreeGlobalAccessesWithOptionalParamsAndAccessesStorage, and it rebuilds an
 * IPlainTreeStorage from a PlainTreeAccessesStorageBase by visitor double dispatch. Going to plain
 * form, the per-kind converters for block, memory and periphery accesses and for optional
 * parameters map each entry, and the access-type dictionary is flattened into a list. Going back,
 * Convert calls Accept, which lands in the tree Visit. That Visit creates an empty storage and
 * passes it as the data argument to every child's Accept. The global-access, access-type and
 * optional-parameter visits append to that shared storage, while the nested visits for block
 * usages, data members, qualifiers, addresses, modules and block references each return a new
 * storage object. The bool argument passed as true is not read by any visit here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    ///     Converter class which converts <see cref="PlainTreeStorage"/> from and to its corresponding Wrapper class
    /// </summary>
    internal class PlainTreeStorageConverter :
        IStorageConverter<IPlainTreeStorage, PlainTreeAccessesStorageBase>,
        IPlainTreeDispatcher<bool, IPlainTreeStorage>, 
        IPlainGlobalAccessDispatcher<IPlainTreeStorage, bool>, 
        IPlainAccessTypeDispatcher<IPlainTreeStorage, bool>, 
        IPlainOptionalParameterDispatcher<IPlainTreeStorage, bool>, 
        IPlainBlockUsageDispatcher<bool, IBlockUsagesStorage>,
        IDataMemberReferenceDispatcher<bool, IDataMemberStorage>,
        IDataMemberDispatcher<bool, QualifierStorage>,
        IPlainFailsafeAddressRangeDispatcher<bool, FailsafeAddressRangeStorage>,
        IPlainFailsafeAddressDispatcher<bool, FailsafeAddressStorage>,
        IPlainFModuleReferenceDispatcher<bool, FModuleReferenceStorage>,
        IPlainBlockReferenceDispatcher<bool, string>
    {
        #region Methods

        #region Create Methods

        /// <summary>
        ///     Registers the specified <paramref name="peripheryAccesses"/> <see cref="IPeripheryAccessStorage"/> into a list
        /// </summary>
        /// <param name="plainPeripheryAccessStorage">List which contains all <see cref="PlainPeripheryAccessStorage"/></param>
        /// <param name="peripheryAccesses">List which contains all <see cref="IPeripheryAccessStorage"/> data</param>
        private void ConvertPeripheryAccessesToData(List<PlainPeripheryAccessStorage> plainPeripheryAccessStorage,
            IList<IPeripheryAccessStorage> peripheryAccesses
        )
        {
            // A new converter is created on every call. AddRange appends to whatever the target
            // list already holds, so a caller that passes a non-empty list keeps its earlier
            // entries ahead of the new ones.
            PeripheryAccessStorageConverter converter = new PeripheryAccessStorageConverter();
            plainPeripheryAccessStorage.AddRange(peripheryAccesses.Select(t => converter.ConvertFrom(t)));
        }

        /// <summary>
        ///     Registers the specified <paramref name="memoryAccesses"/> <see cref="IMemoryAccessStorage"/> into a list
        /// </summary>
        /// <param name="plainMemoryAccessStorage">List which contains all <see cref="PlainMemoryAccessStorage"/></param>
        /// <param name="memoryAccesses">List which contains all <see cref="IMemoryAccessStorage"/> data</param>
        private void ConvertMemoryAccessesToData(List<PlainMemoryAccessStorage> plainMemoryAccessStorage,
            IList<IMemoryAccessStorage> memoryAccesses
        )
        {
            // Same pattern as the periphery case: one converter per call, and the results are
            // appended in source order.
            MemoryAccessStorageConverter converter = new MemoryAccessStorageConverter();
            plainMemoryAccessStorage.AddRange(memoryAccesses.Select(t => converter.ConvertFrom(t)));
        }

        /// <summary>
        ///     Registers the specified <paramref name="blockAccesses"/> <see cref="IBlockAccessStorage"/> into a list
        /// </summary>
        /// <param name="plainBlockAccessStorage">List which contains all <see cref="PlainBlockAccessStorage"/></param>
        /// <param name="blockAccesses">List which contains all <see cref="IBlockAccessStorage"/> data</param>
        private void ConvertBlockAccessesToData(List<PlainBlockAccessStorage> plainBlockAccessStorage,
            IList<IBlockAccessStorage> blockAccesses
        )
        {
            // Block accesses are mapped one to one. AddRange enumerates the lazy Select at once,
            // so the converter is used only inside this call.
            BlockAccessStorageConverter converter = new BlockAccessStorageConverter();
            plainBlockAccessStorage.AddRange(blockAccesses.Select(t => converter.ConvertFrom(t)));
        }

        /// <summary>
        ///     Registers the specified <paramref name="optionalParameterStorages"/> <see cref="IOptionalParameterStorage"/> into a list
        /// </summary>
        /// <param name="plainOptionalParameters">List which contains all <see cref="PlainOptionalParameterInformationStorage"/></param>
        /// <param name="optionalParameterStorages">List which contains all <see cref="IOptionalParameterStorage"/> data</param>
        private void ConvertOptionalParametersToData(List<PlainOptionalParameterInformationStorage> plainOptionalParameters,
            IList<IOptionalParameterStorage> optionalParameterStorages
        )
        {
            // Optional parameters are appended in the order the source list yields them.
            OptionalParameterStorageConverter converter = new OptionalParameterStorageConverter();
            plainOptionalParameters.AddRange(optionalParameterStorages.Select(t => converter.ConvertFrom(t)));
        }

        /// <summary>
        ///     Registers the specified <paramref name="storedInputOutputAccesTypes"/> <see cref="IFailsafeAddressStorage"/> into a list
        /// </summary>
        /// <param name="storedAccessTypes">List which contains all <see cref="PlainAccessTypeInformationStorage"/></param>
        /// <param name="storedInputOutputAccesTypes">List which contains all <see cref="IFailsafeAddressStorage"/> - <see cref="IAccessTypeStorage"/> data</param>
        private void ConvertAccessTypesToData(List<PlainAccessTypeInformationStorage> storedAccessTypes,
            IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> storedInputOutputAccesTypes
        )
        {
            // Each dictionary entry becomes one list item: the key's BitAddress, ByteAddress and
            // Range form the address part, and the value's fields fill the rest. This constructor
            // takes ChannelHasQualifiers and ModuleId before ModuleBitStartAddress, while
            // AccessTypeStorage on the way back takes them last, so both argument lists must be
            // kept aligned when fields change. List order follows the dictionary's enumeration
            // order.
            storedAccessTypes.AddRange(storedInputOutputAccesTypes.Select(pair => new PlainAccessTypeInformationStorage(
                new PlainFailsafeAddressInformationStorage(pair.Key.BitAddress, pair.Key.ByteAddress, pair.Key.Range),
                pair.Value.AccessType, pair.Value.ChannelNumber,
                pair.Value.ChannelBitStartAddress, pair.Value.ChannelHasQualifiers, pair.Value.ModuleId,
                pair.Value.ModuleBitStartAddress,
                pair.Value.Direction, pair.Value.DataType, pair.Value.QualifierAccess))
            );
        }

        #endregion

        #region Interface Methods

        /// <summary>
        ///     Converts a <see cref="PlainTreeAccessesStorageBase"/> instance into a <see cref="PlainTreeStorage"/>
        /// </summary>
        /// <param name="instance">
        ///     Instance to convert
        /// </param>
        /// <returns>
        ///     Converted instance as <see cref="PlainTreeStorage"/>
        /// </returns>
        public IPlainTreeStorage Convert(PlainTreeAccessesStorageBase instance)
        {
            // Null is rejected up front. Deeper members are not checked, so a null child inside
            // the tree fails later with a NullReferenceException.
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            // Accept calls back into this converter's Visit overload for the instance's concrete
            // type. For the tree type that Visit builds and returns a fresh IPlainTreeStorage.
            return instance.Accept(this, true);
        }

        /// <summary>
        ///     Converts a <see cref="PlainTreeStorage"/> instance into a <see cref="PlainTreeAccessesStorageBase"/>
        /// </summary>
        /// <param name="instance">
        ///     Instance to convert
        /// </param>
        /// <returns>
        ///     Converted instance as <see cref="PlainTreeAccessesStorageBase"/>
        /// </returns>
        public PlainTreeAccessesStorageBase Convert(IPlainTreeStorage instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            // The result is always this one concrete type, and it is the type the tree Visit below
            // knows how to read back.
            return new PlainTreeGlobalAccessesWithOptionalParamsAndAccessesStorage(
                GlobalAccesses(instance),
                OptionalParameters(instance),
                PlainAccesses(instance)
            );
        }

        /// <summary>
        /// Returns a new list, so the caller never shares a collection with the source dictionary.
        /// </summary>
        private IEnumerable<PlainAccessTypeInformationStorage> PlainAccesses(IPlainTreeStorage instance)
        {
            List<PlainAccessTypeInformationStorage> plainInputOutputAccesTypeStorage = new List<PlainAccessTypeInformationStorage>();
            ConvertAccessTypesToData(plainInputOutputAccesTypeStorage,
                instance.StoredInputOutputAccesTypes);
            return plainInputOutputAccesTypeStorage;
        }

        /// <summary>
        /// The optional-parameter list is returned through the base element type that the plain
        /// tree constructor expects.
        /// </summary>
        private IEnumerable<PlainOptionalParameterStorageBase> OptionalParameters(IPlainTreeStorage instance)
        {
            List<PlainOptionalParameterInformationStorage> plainPeripheryAccessStorage = new List<PlainOptionalParameterInformationStorage>();
            ConvertOptionalParametersToData(plainPeripheryAccessStorage,
                instance.OptionalParameterStorages);
            return plainPeripheryAccessStorage;
        }

        /// <summary>
        /// Block, memory and periphery accesses each fill their own list and are then joined,
        /// blocks first, then memory, then periphery. On the way back each item is dispatched by
        /// its concrete type into its own collection, so this grouping does not affect the rebuilt
        /// storage.
        /// </summary>
        private IEnumerable<PlainGlobalAccessStorageBase> GlobalAccesses(IPlainTreeStorage instance)
        {
            List<PlainBlockAccessStorage> plainBlockAccessStorage = new List<PlainBlockAccessStorage>();
            ConvertBlockAccessesToData(plainBlockAccessStorage, instance.BlockAccesses);

            List<PlainMemoryAccessStorage> plainMemoryAccessStorage = new List<PlainMemoryAccessStorage>();
            ConvertMemoryAccessesToData(plainMemoryAccessStorage, instance.MemoryAccesses);

            List<PlainPeripheryAccessStorage> plainPeripheryAccessStorage = new List<PlainPeripheryAccessStorage>();
            ConvertPeripheryAccessesToData(plainPeripheryAccessStorage, instance.PeripheryAccesses);

            // Cast lifts the first list to the common base type so that the two other derived
            // lists can be concatenated. Concat is lazy, but it reads these local lists only after
            // they are fully filled.
            return plainBlockAccessStorage.Cast<PlainGlobalAccessStorageBase>()
                .Concat(plainMemoryAccessStorage)
                .Concat(plainPeripheryAccessStorage);
        }
        #endregion

        #endregion
        #region IPlainTreeDispatcher

        /// <inheritdoc />
        public IPlainTreeStorage CreateNew()
        {
            // Every call gives a new empty storage with its own PlainGlobalAccessConverter, so
            // trees built one after another share no state.
            return new PlainTreeStorage(CreatePlainGlobalAccessConverter());
        }

        private IPlainGlobalAccessConverter CreatePlainGlobalAccessConverter()
        {
            return new PlainGlobalAccessConverter();
        }

        /// <inheritdoc />
        public IPlainTreeStorage Visit(PlainTreeGlobalAccessesWithOptionalParamsAndAccessesStorage instance, bool data)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            // This single storage is the shared accumulator: every Accept below adds to it instead
            // of returning a part.
            IPlainTreeStorage storage = CreateNew();

            // Each element's Accept picks the explicit block, memory or periphery Visit, which
            // appends to the matching list in storage.
            foreach (PlainGlobalAccessStorageBase plainGlobalAccessStorageBase in instance.GlobalAccesses)
            {
                
                plainGlobalAccessStorageBase.Accept(this, storage);
            }

            // Each entry becomes a dictionary entry in StoredInputOutputAccesTypes, so two entries
            // whose keys compare equal make the Add in the access-type Visit fail.
            foreach (PlainAccessTypeInformationStorage plainAccessTypeInformationStorage in instance.PlainAccesses)
            {
                plainAccessTypeInformationStorage.Accept(this, storage);
            }

            // Optional parameters come last. The three loops fill separate collections, so their
            // order does not change the result.
            foreach (PlainOptionalParameterStorageBase plainOptionalParameterStorageBase in instance.OptionalParameters)
            {
                plainOptionalParameterStorageBase.Accept(this, storage);
            }

            return storage;
        }

        #endregion

        #region IPlainGlobalAccessDispatcher Impl

        /// <inheritdoc />
        bool IPlainGlobalAccessDispatcher<IPlainTreeStorage, bool>.Visit(PlainBlockAccessStorage plainBlockAccessStorage, IPlainTreeStorage data)
        {
            // Block usages and the data member are rebuilt through the nested visits, which return
            // new objects. Only the BlockAccesses list is changed, and true is returned as the
            // loop ignores the value.
            data.BlockAccesses.Add(new BlockAccessStorage(plainBlockAccessStorage.AccessType, 
                plainBlockAccessStorage.BlockUsages.Select(x=>x.Accept(this,true)).ToList(),
                plainBlockAccessStorage.DataMember.Accept(this,true)));
            return true;
        }

        /// <inheritdoc />
        public bool Visit(PlainAccessTypeInformationStorage instance, IPlainTreeStorage data)
        {
            // The address key is rebuilt from the plain key through the failsafe address Visit.
            // IDictionary.Add is specified to throw ArgumentException when an equal key is already
            // present, so duplicates in the plain list stop the conversion.
            data.StoredInputOutputAccesTypes
                .Add(instance.Key.Accept(this, true), 
                    new AccessTypeStorage(instance.AccessType,
                        instance.ChannelNumber, instance.ChannelBitStartAddress, instance.ModuleBitStartAddress,
                        instance.Direction, instance.DataType, instance.QualifierAccess,
                        instance.ChannelHasQualifiers, instance.ModuleId)
                );

            return true;
        }

        /// <inheritdoc />
        public bool Visit(PlainOptionalParameterInformationStorage instance, IPlainTreeStorage data)
        {
            // All six plain fields are copied straight into a new OptionalParameterStorage, which
            // is appended to the storage.
            data.OptionalParameterStorages.Add(new OptionalParameterStorage(instance.ParameterType, instance.IdentRefId,
                instance.DefaultValue,
                instance.NetworkIdOfUsage, instance.XRefNetIdOfCall, instance.XRefUIdOfCall));
            return true;
        }

        /// <inheritdoc />
        bool IPlainGlobalAccessDispatcher<IPlainTreeStorage, bool>.Visit(
            PlainMemoryAccessStorage plainMemoryAccessStorage,
            IPlainTreeStorage data)
        {
            // The memory address range goes through the PlainFailsafeAddressStorage Visit, which
            // rebuilds its start and end addresses separately.
            data.MemoryAccesses.Add(new MemoryAccessStorage(
                plainMemoryAccessStorage.AccessType, 
                plainMemoryAccessStorage.BlockUsages.Select(x => x.Accept(this, true)).ToList(),
                plainMemoryAccessStorage.AddressRange.Accept(this,true)
            ));
            return true;
        }

        /// <inheritdoc />
        bool IPlainGlobalAccessDispatcher<IPlainTreeStorage, bool>.Visit(PlainPeripheryAccessStorage plainPeripheryAccessStorage, IPlainTreeStorage data)
        {
            // Periphery accesses additionally carry PeripheryType and the used module. The module
            // is reduced to its ObjectId by the FModuleReference Visit.
            data.PeripheryAccesses.Add(new PeripheryAccessStorage(plainPeripheryAccessStorage.AccessType, 
                plainPeripheryAccessStorage.BlockUsages.Select(x => x.Accept(this, true)).ToList(),
                plainPeripheryAccessStorage.AddressRange.Accept(this,true),
                plainPeripheryAccessStorage.PeripheryType, plainPeripheryAccessStorage.UsedModule.Accept(this,true)));
            return true;
        }
        #endregion

        #region IPlainBlockUsageDispatcher Impl

        /// <inheritdoc />
        IBlockUsagesStorage IPlainBlockUsageDispatcher<bool, IBlockUsagesStorage>.Visit(PlainBlockUsageInformationStorage plainBlockUsageInformationStorage, bool data)
        {
            // UsedInBlock is visited to get the block name string, which is then wrapped in a new
            // BlockReferenceStorage. The other fields are copied unchanged.
            return new BlockUsagesStorage(plainBlockUsageInformationStorage.Usage,
                new BlockReferenceStorage(plainBlockUsageInformationStorage.UsedInBlock.Accept(this, true)),
                plainBlockUsageInformationStorage.IsLibraryParameterWithAllowedStandardReadWrite, plainBlockUsageInformationStorage.IsAckOpParameter,
                plainBlockUsageInformationStorage.NetworkDisplayNumber,
                plainBlockUsageInformationStorage.IdentRefId);
        }

        #endregion

        #region IDataMemberReferenceDispatcher<IDataMemberStorage>

        /// <inheritdoc />
        public IDataMemberStorage Visit(DataMemberOnBlockStorage dataMemberOnBlockStorage, bool data)
        {
            // Each qualifier is visited by its concrete type and the results are collected in
            // order into Elements, next to the block name.
            return new DataMemberStorage
            {
                Block = dataMemberOnBlockStorage.BlockName,
                Elements = dataMemberOnBlockStorage.Qualifiers.Select(x => x.Accept(this,true)).ToList()
            };
        }

        /// <inheritdoc />
        public QualifierStorage Visit(QualifierNameIdentifierStorage qualifierNameIdentifierStorage, bool data)
        {
            return new QualifierStorage
            {
                Identifier = qualifierNameIdentifierStorage.Name
            };
        }

        /// <inheritdoc />
        public QualifierStorage Visit(QualifierArrayIdentifierStorage qualifierArrayIdentifierStorage, bool data)
        {
            // Array qualifiers are passed to the name qualifier visit, so only their Name reaches
            // the resulting QualifierStorage.
            return Visit((QualifierNameIdentifierStorage) qualifierArrayIdentifierStorage, data);
        }

        /// <inheritdoc />
        public FailsafeAddressRangeStorage Visit(PlainFailsafeAddressStorage plainFailsafeAddressStorage, bool data)
        {
            // Start and end are converted independently through the address information Visit,
            // giving two new FailsafeAddressStorage objects.
            FailsafeAddressStorage startAddress =plainFailsafeAddressStorage.StartAdress.Accept(this, true);
            FailsafeAddressStorage endAddress = plainFailsafeAddressStorage.EndAddress.Accept(this, true);
            return new FailsafeAddressRangeStorage(startAddress, endAddress);
        }

        /// <inheritdoc />
        public FailsafeAddressStorage Visit(PlainFailsafeAddressInformationStorage plainFailsafeAddressInformationStorage, bool data)
        {
            // Bit address, byte address and range are passed in the same order that
            // ConvertAccessTypesToData reads them from a FailsafeAddressStorage.
            return new FailsafeAddressStorage(plainFailsafeAddressInformationStorage.BitAddress, plainFailsafeAddressInformationStorage.ByteAddress,
                plainFailsafeAddressInformationStorage.Range);
        }

        #endregion

        #region IPlainFModuleReferenceDispatcher

        /// <inheritdoc />
        public FModuleReferenceStorage Visit(PlainFModuleReferenceInformationStorage plainFModuleReferenceInformationStorage,
            bool data)
        {
            // Only the module's ObjectId is carried into the reference.
            return new FModuleReferenceStorage(plainFModuleReferenceInformationStorage.ObjectId);
        }

        #endregion

        #region IPlainBlockReferenceDispatcher

        /// <inheritdoc />
        public string Visit(PlainBlockReferenceInformationStorage plainBlockReferenceInformationStorage, bool data)
        {
            // Returns the bare name, and the block usage Visit wraps it into a
            // BlockReferenceStorage.
            return plainBlockReferenceInformationStorage.BlockName;
        }

        #endregion
    }
}
