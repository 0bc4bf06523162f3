/*
 * Creates the cover driver-concept entities, such as channel and qualifier-convert instances,
 * cover criteria, schema-type persistence and process-image member names. The factory methods
 * build a new implementation object on each call. Those that need the failsafe object factory
 * fetch it from the service container through Resolve, and RegisterServices adds nothing of its
 * own. The channel instance also receives this factory, so it can create further entities itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang;
using IToModuleSchema = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.IToModuleSchema;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories
{
    public class CoverEntityFactory : AbstractFactory, ICoverEntityFactory
    {
        public CoverEntityFactory(Interface.ServiceContainer.IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
        }

        public ICoverChannelInstance CreateChannelInstance(ICoverChannel coverChannel, CompileInterface.ICompileInterfaceMember channelMultiInstance)
        {
            return new Implementation.CoverChannelInstance(coverChannel, channelMultiInstance, this);

        }

        public IQualifierConvertInstance CreateQAnalogConvertInstance(
            CompileInterface.ICompileInterfaceMember qAnalogConvertMultiInstance,
            IEnumerable<ICoverChannelCriteria> coverChannelCriterias)
        {
            return new Implementation.QualifierConvertInstance(qAnalogConvertMultiInstance, coverChannelCriterias);
        }

        public ICoverCriteriaPersistence CreateCoverCriteriaPersistence()
        {
            return new Implementation.CoverCriteriaPersistence();
        }

        /// <summary>
        /// Maps the flag onto the direction enum: true gives Direction.Input and false gives
        /// Direction.Output.
        /// </summary>
        public ICoverCriteria CreateCoverCriteriaForModule(ICoverModule coverModule, bool isInput)
        {
            return new Implementation.CoverCriteriaForModule(coverModule, isInput ? Direction.Input : Direction.Output);
        }

        public IToModuleSchema CreateToModuleSchema()
        {
            return new Implementation.ToModuleSchema(Resolve<IFailsafeObjectFactory>());
        }

        public ICoverCriteria CreateCoverCriteriaForCodeBlock(ICoverCriteria coverCriteria)
        {
            return new Implementation.CoverCriteriaForCodeBlock(coverCriteria);
        }

        public ICoverSchemaTypePersistance CreateCoverSchemaTypePersistance()
        {
            return new Implementation.CoverSchemaTypePersistance(Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// Both arguments are checked first, so a null schema or a null know-how source fails here
        /// with ArgumentNullException before any member lookup.
        /// </summary>
        public IProcessImageMemberNames CreateProcessImageMemberNames(IFBlock driverConceptSchema, KnowHow.ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            if (driverConceptSchema == null)
            {
                throw new ArgumentNullException(nameof(driverConceptSchema));
            }
            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException(nameof(libraryKnowHowPlus));
            }
            return new ProcessImageMemberNames(GetRelevantMember(driverConceptSchema, libraryKnowHowPlus));
        }

        /// <summary>
        /// Keeps only the block interface members whose AlgorithmAttribute is set. The filter is
        /// lazy and runs only when the result is enumerated.
        /// </summary>
        private IEnumerable<KnowHow.IMemberInfo> GetRelevantMember(IFBlock fBlock, KnowHow.ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            return libraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(fBlock).Where(
                o => o.AlgorithmAttribute != null);
        }
    }
}
