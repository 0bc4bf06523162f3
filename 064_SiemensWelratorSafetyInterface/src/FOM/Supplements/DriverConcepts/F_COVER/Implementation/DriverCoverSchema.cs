using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    /// <summary>
    /// The driver cover schema view of a cover function block (F_PS_IN_…, F_PS_OUT_…, F_PS_INOUT_…): its cover criteria
    /// as stored on the block, and the multi-instances the cover generator places in it: the module drivers M_REC and
    /// M_SEND, the Q analog converters Q_CONVERT_n (one per started eight INT or DINT channels) and the channel drivers
    /// CH_n (one per channel, numbered in the cover's direction).
    /// </summary>
    internal class DriverCoverSchema : DriverCoverResolveBase<IFFunctionBlock>, IDriverCoverSchema
    {
        private const string ChannelDriverPrefix = "CH_";
        private const string QAnalogConvertPrefix = "Q_CONVERT_";

        /// <summary>
        /// Channels one Q analog convert instance serves.
        /// </summary>
        private const int ChannelsPerQAnalogConvert = 8;

        public DriverCoverSchema(IFFunctionBlock fObject, ISupplementCachingFailsafeObjectFactory fomFactory,
            ICoverEntityFactory coverEntityFactory)
            : base(fObject, fomFactory, coverEntityFactory)
        {
        }

        public IFFunctionBlock Block => FObject;

        /// <summary>
        /// One cover instance per instance data block of the cover (the user relevant and the shadow instances of the
        /// modules that use it).
        /// </summary>
        public IEnumerable<IDriverConceptInstance<ICoverModule>> Instances =>
            FObject.InstanceDataBlocks.Select(t => FomFactory.Create<IDriverCoverInstance>(t));

        /// <summary>
        /// The modules whose instances use this cover, each once.
        /// </summary>
        public IEnumerable<ICoverModule> Modules => Instances.Where(t => t.HasModule).Select(t => t.Module).Distinct();

        IEnumerable<IFModule> IDriverConceptSchema.Modules => Modules.Select(t => t.Module);

        public IEnumerable<IModuleDriverSchema> ModuleDriverSchemata
        {
            get
            {
                foreach (var schemaType in SchemaTypeMap.Keys.OrderBy(t => (int)t))
                {
                    if (TryGetModuleDriverSchema(schemaType, out var moduleDriverSchema))
                    {
                        yield return moduleDriverSchema;
                    }
                }
            }
        }

        /// <summary>
        /// The schemas of the module drivers, Q analog converters and channel drivers inside the cover, each once.
        /// </summary>
        public IEnumerable<IDriverConceptSchema<ICoverModule>> InnerSchemata
        {
            get
            {
                var channelDriverSchemata = GetChannelDriverInstances()
                    .Where(t => t.Item2.HasMultiInstanceBlock)
                    .Select(t => (IDriverConceptSchema<ICoverModule>)FomFactory.Create<IChannelDriverSchema>(t.Item2.MultiInstanceBlock));
                var qAnalogConvertSchemata = GetQAnalogConvertInstances()
                    .Where(t => t.HasMultiInstanceBlock)
                    .Select(t => (IDriverConceptSchema<ICoverModule>)FomFactory.Create<IQualifierConvertSchema>(t.MultiInstanceBlock));
                return ModuleDriverSchemata.Cast<IDriverConceptSchema<ICoverModule>>()
                    .Concat(qAnalogConvertSchemata)
                    .Concat(channelDriverSchemata)
                    .Distinct()
                    .ToList();
            }
        }

        /// <summary>
        /// In the order the cover calls them: the receiving module driver reads the telegram, the Q analog converters
        /// convert its qualifiers, the channel drivers serve the channels, and the sending module driver writes the
        /// telegram.
        /// </summary>
        public IEnumerable<ICompileInterfaceMember> AllMultiInstancesInOrderOfCallsNeeded
        {
            get
            {
                var multiInstances = new List<ICompileInterfaceMember>();
                if (TryGetModuleDriverInstance(SchemaType.Receive, out var receiveDriver))
                {
                    multiInstances.Add(receiveDriver);
                }
                multiInstances.AddRange(GetQAnalogConvertInstances());
                multiInstances.AddRange(GetChannelDriverInstances().Select(t => t.Item2));
                if (TryGetModuleDriverInstance(SchemaType.Send, out var sendDriver))
                {
                    multiInstances.Add(sendDriver);
                }
                return multiInstances;
            }
        }

        public IQualifierConvertSchema QAnalogConvertSchema
        {
            get
            {
                var qAnalogConvertInstance = GetQAnalogConvertInstances().FirstOrDefault(t => t.HasMultiInstanceBlock);
                if (qAnalogConvertInstance == null)
                {
                    throw new InvalidOperationException("The cover schema has no Q analog convert instance.");
                }
                return FomFactory.Create<IQualifierConvertSchema>(qAnalogConvertInstance.MultiInstanceBlock);
            }
        }

        public bool HasQAnalogConvertSchema => GetQAnalogConvertInstances().Any(t => t.HasMultiInstanceBlock);

        public IEnumerable<ICompileInterfaceMember> QAnalogConvertInstances => GetQAnalogConvertInstances();

        public IQualifierConvertSchema GetQAnalogConvertSchemaFor(ICoverChannel coverChannel)
        {
            if (coverChannel == null)
            {
                throw new ArgumentNullException(nameof(coverChannel));
            }

            var multiInstance = GetQAnalogConvertInstanceFor(coverChannel.CoverChannelCriteria).MultiInstance;
            return FomFactory.Create<IQualifierConvertSchema>(multiInstance.MultiInstanceBlock);
        }

        /// <summary>
        /// The channels that need a Q analog convert are taken in the order of the cover criteria's channels; the
        /// n-th of them is served by Q_CONVERT_(n / 8), together with the other channels of its group of eight.
        /// </summary>
        public IQualifierConvertInstance GetQAnalogConvertInstanceFor(ICoverChannelCriteria coverChannelCriteria)
        {
            if (coverChannelCriteria == null)
            {
                throw new ArgumentNullException(nameof(coverChannelCriteria));
            }

            var qAnalogChannels = CoverCriteria.GetAllCoverChannelCriterias().Where(t => t.QAnalogConvertNeeded).ToList();
            var index = qAnalogChannels.FindIndex(t => t.ChannelNumberOfMyDirection == coverChannelCriteria.ChannelNumberOfMyDirection);
            if (index < 0)
            {
                throw new InvalidOperationException("The channel " + coverChannelCriteria.ChannelNumberOfMyDirection
                                                    + " of the cover schema needs no Q analog convert.");
            }

            var convertNumber = index / ChannelsPerQAnalogConvert;
            var multiInstance = FObject.CompileInterface.GetChildByNameOrDefault(QAnalogConvertPrefix + convertNumber, Section.STAT);
            if (multiInstance == null)
            {
                throw new InvalidOperationException("The cover schema has no Q analog convert " + QAnalogConvertPrefix + convertNumber + " instance.");
            }

            var servedChannels = qAnalogChannels.Skip(convertNumber * ChannelsPerQAnalogConvert).Take(ChannelsPerQAnalogConvert).ToList();
            return m_CoverEntityFactory.CreateQAnalogConvertInstance(multiInstance, servedChannels);
        }

        public bool TryGetChannelDriverSchemaFor(uint coverChannelNumberOfDirection, out IChannelDriverSchema channelDriverSchema)
        {
            channelDriverSchema = null;
            var channelDriver = FObject.CompileInterface.GetChildByNameOrDefault(ChannelDriverPrefix + coverChannelNumberOfDirection, Section.STAT);
            if (channelDriver != null && channelDriver.HasMultiInstanceBlock)
            {
                channelDriverSchema = FomFactory.Create<IChannelDriverSchema>(channelDriver.MultiInstanceBlock);
            }
            return channelDriverSchema != null;
        }

        public IEnumerable<ICompileInterfaceMember> GetAllChannelDriverInstancesFor(ProfisafeDataType psdt, Direction direction)
        {
            return GetChannelDriverInstances()
                .Where(t => t.Item1.DataType == psdt && t.Item1.Direction == direction)
                .Select(t => t.Item2);
        }

        /// <summary>
        /// The member may come from the cover or from one of its instances, so the channel driver is matched by name.
        /// </summary>
        public ICoverChannelCriteria GetCoverChannelCriteriaFor(ICompileInterfaceMember multiInstanceMember)
        {
            if (multiInstanceMember == null)
            {
                throw new ArgumentNullException(nameof(multiInstanceMember));
            }

            var channelDriver = GetChannelDriverInstances().FirstOrDefault(t => t.Item2.Name == multiInstanceMember.Name);
            if (channelDriver == null)
            {
                throw new InvalidOperationException("The cover schema has no channel driver " + multiInstanceMember.Name + ".");
            }
            return channelDriver.Item1;
        }

        /// <summary>
        /// A module driver and a channel driver for every channel of the criteria are placed.
        /// </summary>
        public bool InterfaceFinished
        {
            get
            {
                return SchemaTypeMap.Keys.Any(HasModuleDriverSchema)
                       && CoverCriteria.GetAllCoverChannelCriterias().All(
                           t => FObject.CompileInterface.GetChildByNameOrDefault(ChannelDriverPrefix + t.ChannelNumberOfMyDirection, Section.STAT) != null);
            }
        }

        /// <summary>
        /// The criteria the cover generator stored on the block when it created it.
        /// </summary>
        protected override ICoverCriteria GetCoverCriteria()
        {
            return m_CoverEntityFactory.CreateCoverCriteriaPersistence().Load(FObject);
        }
    }
}
