/*
 * Declares the factory that builds the cover driver-concept objects: channel and qualifier-convert
 * instances from compile-interface members, cover criteria for a module or for a code block,
 * persistence objects, a to-module schema and the process-image member names of a driver schema.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using IToModuleSchema = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.IToModuleSchema;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories
{
    public interface ICoverEntityFactory
    {
        /// <summary>
        /// Pairs a cover channel with the compile-interface member that holds the channel
        /// multi-instance.
        /// </summary>
        ICoverChannelInstance CreateChannelInstance(ICoverChannel coverChannel, ICompileInterfaceMember channelMultiInstance);

        IQualifierConvertInstance CreateQAnalogConvertInstance(ICompileInterfaceMember qAnalogConvertMultiInstance, IEnumerable<ICoverChannelCriteria> coverChannelCriteria);

        ICoverCriteriaPersistence CreateCoverCriteriaPersistence();

        ICoverCriteria CreateCoverCriteriaForModule(ICoverModule coverModule, bool isInput);

        IToModuleSchema CreateToModuleSchema();

        /// <summary>
        /// Builds code-block criteria from an existing criteria object, such as one returned by
        /// CreateCoverCriteriaForModule.
        /// </summary>
        ICoverCriteria CreateCoverCriteriaForCodeBlock(ICoverCriteria coverCriteria);

        ICoverSchemaTypePersistance CreateCoverSchemaTypePersistance();

        IProcessImageMemberNames CreateProcessImageMemberNames(IFBlock driverConceptSchema, ILibraryKnowHowPlus libraryKnowHowPlus);
    }
}
