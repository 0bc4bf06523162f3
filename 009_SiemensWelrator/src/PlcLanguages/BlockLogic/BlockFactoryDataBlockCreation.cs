using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.BlockHandling.DAC;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertMigration;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Notification;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.SharedServices.Transactions;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal partial class BlockFactory
    {
        /// <summary>
        /// A data block of the given kind and technology under the parent, made by the block builder, its interface set
        /// up for its kind (an array DB from the initial values, an undefined DB left empty, any other from the given
        /// source); the create hook runs on it and an undefined technology gets its supervisions at the end of the
        /// transaction.
        /// </summary>
        public IDataBlock CreateDatablock(ICoreObject parent, string name, int number, DatablockTypeStructure datablockType, ProgrammingLanguage language, NameObjectCollection initialValues, DataBlockTechnology technology, ICoreObject sourceOfIDB)
        {
            using (ISplTransaction transaction = WorkingContext.DlcManager.LoadByDlcId<ISplTransactionManager>(DlcIds.Iecpl.SplTransactionManager).OpenTransaction())
            {
                using (BlockBuilder<IDataBlockInternal> builder = new BlockBuilder<IDataBlockInternal>(GetSwTarget(parent), name, BlockClass.DataBlock, number, initialValues, language.ToModelLanguage()))
                {
                    builder.AddInitializer<IGeneralDataBlockSourceData>(CreateDataBlockSourceValues(datablockType, technology));
                    SetupLibraryAttributes(initialValues, builder);
                    IDataBlockInternal dataBlock = builder.CreateInstance(DataBlockData.TypeId, parent, SetupBlockInterfaceInitializer(datablockType.Type, initialValues), sourceOfIDB);
                    if (builder.StandardCreation)
                    {
                        InternalUtilities.ExecuteCreateHook((IBlockBase)dataBlock, HookingContext.Default);
                    }
                    HandleDataBlockCreationInProDiag(technology, dataBlock);
                    return builder.CreationDone();
                }
            }
        }

        /// <summary>
        /// A new data block of the given kind under the parent, made by the block builder; its links to the type and
        /// its interface are left to the caller.
        /// </summary>
        private ICoreObject CreateDatablockImplementation(ICoreObject parent, string name, int number, bool autoNumber, DatablockTypeStructure datablockType, ProgrammingLanguage language, NameObjectCollection initialValues, ICoreObject ofBlock)
        {
            return CreateDatablockImplementation(DataBlockData.TypeId, parent, name, number, autoNumber, datablockType, language, initialValues, ofBlock);
        }

        /// <summary>
        /// A new data block of a technological object under the parent, made as other data blocks are but of the
        /// technological data block type.
        /// </summary>
        private ICoreObject CreateTODatablockImplementation(ICoreObject parent, string name, int number, bool autoNumber, DatablockTypeStructure datablockType, ProgrammingLanguage language, NameObjectCollection initialValues, ICoreObject technologicalObject)
        {
            return CreateDatablockImplementation(TechnologicalDataBlockData.TypeId, parent, name, number, autoNumber, datablockType, language, initialValues, technologicalObject);
        }

        private ICoreObject CreateDatablockImplementation(TypeId modelTypeId, ICoreObject parent, string name, int number, bool autoNumber, DatablockTypeStructure datablockType, ProgrammingLanguage language, NameObjectCollection initialValues, ICoreObject ofBlock)
        {
            using (var builder = new BlockBuilder<IDataBlockInternal>(GetSwTarget(parent), name, BlockClass.DataBlock, number, initialValues, language.ToModelLanguage()))
            {
                builder.InitValue<IGeneralBlockSourceData>("AutoNumber", autoNumber);
                builder.AddInitializer<IGeneralDataBlockSourceData>(CreateDataBlockSourceValues(datablockType, DataBlockTechnology.Undef));
                SetupLibraryAttributes(initialValues, builder);
                builder.CreateInstance(modelTypeId, parent, blockInterface => { }, ofBlock);
                return ((IBusinessLogicObject)builder.CreationDone()).CoreObject;
            }
        }

        /// <summary>
        /// The data block's kind, the class, number and name of the block it is made of where it has one, and its
        /// technology.
        /// </summary>
        private static PEDictionary<string, object> CreateDataBlockSourceValues(DatablockTypeStructure datablockType, DataBlockTechnology technology)
        {
            var values = new PEDictionary<string, object>
            {
                { "Type", datablockType.Type.ToModelDatablockType() },
                { "Technology", technology.ToModelTechnology() }
            };
            if (datablockType.OfType != null)
            {
                values.Add("OfType", datablockType.OfType.BlockClass.ToBlockType());
                values.Add("OfNumber", datablockType.OfType.Number);
                values.Add("OfName", datablockType.OfType.Name);
            }
            return values;
        }
    }
}
