using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn.Cfg.Interface.Model;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    /// <summary>
    ///     This class represents common functionality of <see cref="IQualifierConvertSchema" /> and
    ///     <see cref="IChannelAssignedDriverSchema" /> which basically have the same member names for the above functionality.
    /// </summary>
    /// <typeparam name="T">
    ///     The concrete type of this object is limited to be of <see cref="IFBlock" />, because this type
    ///     of supplement object extends on the block object.
    /// </typeparam>
    internal abstract class DriverCoverResolveBase<T> : SupplementBase<T>, IDriverCoverResolve
        where T : class, IFBlock
    {
        /// <summary>
        /// Filled lazily by CoverCriteria on first access, so GetCoverCriteria runs at most once
        /// per instance unless it returns null, in which case it is called again on the next
        /// access.
        /// </summary>
        private ICoverCriteria m_CoverCriteria;
        protected ICoverEntityFactory m_CoverEntityFactory;

        /// <summary>
        ///     Gets the cover criteria from the concrete F_Cover instance.
        /// </summary>
        /// <returns>The cover criteria.</returns>
        protected abstract ICoverCriteria GetCoverCriteria();

        protected DriverCoverResolveBase(T fObject, ISupplementCachingFailsafeObjectFactory fomFactory,
            ICoverEntityFactory coverEntityFactory)
            : base(fObject, fomFactory)
        {
            // No null check here, unlike the schema classes; derived classes rely on this factory
            // being set.
            m_CoverEntityFactory = coverEntityFactory;
        }

        /// <summary>
        ///     Tries to get the module driver instance of type <see cref="SchemaType" /> and returns its schema.
        /// </summary>
        /// <param name="schemaType"><see cref="SchemaType" /> specifying the module driver schema type of the module driver instance.</param>
        /// <param name="moduleDriverSchema">
        ///     Out parameter delivering the schema of the module driver instance, this can be
        ///     <c>null</c> if no multi instance block or instance data block is assigned to the compile interface member.
        /// </param>
        /// <returns>
        ///     Returns <c>true</c> if the module driver instance with its schema could be found, otherwise it returns
        ///     <c>false</c>.
        /// </returns>
        public bool TryGetModuleDriverSchema(SchemaType schemaType, out IModuleDriverSchema moduleDriverSchema)
        {
            moduleDriverSchema = null;
            ICompileInterfaceMember driverInstance;
            if (TryGetModuleDriverInstance(schemaType, out driverInstance))
            {
                // Only reached when the member has a multi instance block, so the factory is never
                // asked to wrap a missing block; a null result still yields false.
                moduleDriverSchema = FomFactory.Create<IModuleDriverSchema>(driverInstance.MultiInstanceBlock);
            }

            return moduleDriverSchema != null;
        }

        /// <summary>
        ///     Tries to get the module driver instance of type <see cref="SchemaType" /> and returns its schema.
        /// </summary>
        /// <param name="schemaType"><see cref="SchemaType" /> specifying the module driver schema type of the module driver instance.</param>
        /// <param name="moduleDriverSchema">
        ///     Out parameter delivering the schema of the module driver instance, this can be
        ///     <c>null</c> if no multi instance block or instance data block is assigned to the compile interface member.
        /// </param>
        /// <returns>
        ///     Returns <c>true</c> if the module driver instance with its schema could be found, otherwise it returns
        ///     <c>false</c>.
        /// </returns>
        public bool TryGetModuleDriverSchemaFromBlockInterface(SchemaType schemaType, out IModuleDriverSchema moduleDriverSchema)
        {
            moduleDriverSchema = null;
            IFDataMember driverInstance;
            if (TryGetModuleDriverInstanceFromBlockInterface(schemaType, out driverInstance))
            {
                // Same as the compile interface variant, but the member is read from the block
                // interface, which may lack the static section.
                moduleDriverSchema = FomFactory.Create<IModuleDriverSchema>(driverInstance.MultiInstanceBlock);
            }

            return moduleDriverSchema != null;
        }

        /// <summary>
        ///     Tries to get the module driver instance of type <see cref="SchemaType" />.
        /// </summary>
        /// <param name="schemaType"><see cref="SchemaType" /> specifying the module driver schema type of the module driver instance.</param>
        /// <param name="driverInstance">
        ///     Out parameter delivering the module driver instance, this can be <c>null</c> if no multi instance
        ///     block or instance data block is assigned to the compile interface member.
        /// </param>
        /// <returns>
        ///     Returns <c>true</c> if the module driver instance with the given <see cref="SchemaType" /> could be
        ///     found, otherwise it returns <c>false</c>.
        /// </returns>
        public bool TryGetModuleDriverInstance(SchemaType schemaType, out ICompileInterfaceMember driverInstance)
        {
            // Looks up "M_REC" or "M_SEND" in the static section only; a SchemaType without an
            // entry in SchemaTypeMap throws KeyNotFoundException.
            driverInstance = FObject.CompileInterface.GetChildByNameOrDefault(SchemaTypeMap[schemaType], Section.STAT);

            // A member without a multi instance block counts as not found, even though
            // driverInstance is then returned non-null.
            return driverInstance != null && driverInstance.HasMultiInstanceBlock;
        }

        /// <summary>
        ///     Gets the module driver instance of type <see cref="SchemaType" />.
        /// </summary>
        /// <param name="schemaType"><see cref="SchemaType" /> specifying the module driver schema type of the module driver instance.</param>
        /// <returns>
        ///     The module driver instance.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        ///     If there is no
        ///     module driver instance found.
        /// </exception>
        public ICompileInterfaceMember GetModuleDriverInstance(SchemaType schemaType)
        {
            ICompileInterfaceMember driverInstance;
            if (!TryGetModuleDriverInstance(schemaType, out driverInstance))
            {
                throw new InvalidOperationException(
                    $"The cover schema has no module driver {schemaType} instance and no schema.");
            }

            return driverInstance;
        }

        /// <summary>
        ///     Gets all module and channel driver instances from the compile interface of the concrete F_Cover supplement object.
        /// </summary>
        /// <returns>Returns all <see cref="ICompileInterfaceMember" /> objects from the compile interface of the F_Cover supplement object.</returns>
        public IEnumerable<ICompileInterfaceMember> GetAllDriverInstances()
        {
            // Iterates in ascending enum value order, so receive and send instances come out in a
            // stable order.
            foreach (var s_SchemaType in GetSchemaTypes())
            {
                ICompileInterfaceMember driverInstance;
                if (TryGetModuleDriverInstance(s_SchemaType, out driverInstance))
                {
                    yield return driverInstance;
                }
            }
        }

        /// <summary>
        ///     Gives back the cover criteria from the concrete F_Cover instance.
        /// </summary>
        public ICoverCriteria CoverCriteria =>
            m_CoverCriteria ?? (m_CoverCriteria = GetCoverCriteria());

        /// <summary>
        ///     Gets the channel driver instances with related <see cref="ICoverChannelCriteria" />s.
        /// </summary>
        /// <returns>All channel driver instances with channel criteria.</returns>
        public IEnumerable<Tuple<ICoverChannelCriteria, ICompileInterfaceMember>> GetChannelDriverInstances()
        {
            // Materialized once so the Single lookup below does not re-enumerate the criteria for
            // every channel.
            var coverChannelCriterias = CoverCriteria.GetAllCoverChannelCriterias().ToList();
            var compileInterface = FObject.CompileInterface.GetSection(Section.STAT);
            foreach (var channel in GetChannelDriverMembers())
            {
                // Every expected CH_n member must exist; a missing one stops the enumeration with
                // an exception partway through, after earlier tuples have been yielded.
                var driverInstance = compileInterface.GetChildByNameOrDefault(channel.Item1);
                if (driverInstance == null)
                {
                    throw new InvalidOperationException(
                        "The cover schema has no channel driver " + channel.Item1 + " instance and no schema.");
                }

                // Exactly one criteria entry must match the channel number; none or duplicates
                // make Single throw.
                yield return
                    new Tuple<ICoverChannelCriteria, ICompileInterfaceMember>(
                        coverChannelCriterias.Single(t => t.ChannelNumberOfMyDirection == channel.Item2),
                        driverInstance);
            }
        }

        /// <summary>
        ///     Gets the schema types to be taken into account for the supplement.
        /// </summary>
        /// <returns>The schema types.</returns>
        protected IEnumerable<SchemaType> GetSchemaTypes()
        {
            return s_SchemaTypes.Where(SchemaTypeMap.ContainsKey).Distinct();
        }

        /// <summary>
        ///     Gets the Qualifier convert instances from the compile interface.
        /// </summary>
        /// <returns>The Qualifier convert instances.</returns>
        protected IEnumerable<ICompileInterfaceMember> GetQAnalogConvertInstances()
        {
            // Missing Q_CONVERT_n members are skipped silently, unlike channel drivers, which
            // throw.
            foreach (var name in GetQAnalogConvertMembers())
            {
                var driverInstance = FObject.CompileInterface.GetChildByNameOrDefault(name, Section.STAT);
                if (driverInstance != null)
                {
                    yield return driverInstance;
                }
            }
        }

        /// <summary>
        ///     Determines whether the compile interface has a module driver instance with a valid module driver schema for the
        ///     given <see cref="SchemaType" />.
        /// </summary>
        /// <param name="schemaType">The <see cref="SchemaType" />.</param>
        /// <returns>
        ///     <c>true</c> if the module has a module driver schema of the given <see cref="SchemaType" />; otherwise,
        ///     <c>false</c>.
        /// </returns>
        protected bool HasModuleDriverSchema(SchemaType schemaType)
        {
            ICompileInterfaceMember driverInstance;
            // The return value is ignored because the out value is checked again below with the
            // same condition.
            TryGetModuleDriverInstance(schemaType, out driverInstance);
            return driverInstance != null && driverInstance.HasMultiInstanceBlock;
        }

        /// <summary>
        ///     Determines whether the compile interface has module driver instance with the given <see cref="SchemaType" />.
        /// </summary>
        /// <param name="schemaType">The <see cref="SchemaType" />.</param>
        /// <returns>
        ///     <c>true</c> if the module has a module driver instance of the given <see cref="SchemaType" />; otherwise,
        ///     <c>false</c>.
        /// </returns>
        protected bool HasModuleDriverInstance(SchemaType schemaType)
        {
            ICompileInterfaceMember driverInstance;
            return TryGetModuleDriverInstance(schemaType, out driverInstance);
        }

        /// <summary>
        /// Built once per closed generic type from every SchemaType value; GetSchemaTypes takes each
        /// value with an entry in SchemaTypeMap once (aliases share a value).
        /// </summary>
        private static readonly IList<SchemaType> s_SchemaTypes =
            Enum.GetValues(typeof(SchemaType))
                .Cast<SchemaType>()
                .OrderBy(t => (int) t)
                .ToList()
                .AsReadOnly();

        /// <summary>
        /// Mutable and shared by all instances; changes affect every lookup of module driver member
        /// names.
        /// </summary>
        public static Dictionary<SchemaType, string> SchemaTypeMap { get; } = new Dictionary<SchemaType, string>
        {
            [SchemaType.Receive] = "M_REC",
            [SchemaType.Send] = "M_SEND"
        };

        /// <summary>
        /// One channel driver per channel: with 2 INT, 1 DINT and 3 BOOL8 channels this yields CH_0
        /// to CH_5 with channel numbers 0 to 5.
        /// </summary>
        private IEnumerable<Tuple<string, int>> GetChannelDriverMembers()
        {
            return GetChannelDependendMembers(
                CoverCriteria.CountInt + CoverCriteria.CountDint + CoverCriteria.CountBool8 + CoverCriteria.CountReal
                + CoverCriteria.CountComposite + CoverCriteria.CountU8U8, 1,
                "CH_");
        }

        /// <summary>
        /// One convert block covers up to eight analog channels: 9 INT/DINT channels give
        /// Q_CONVERT_0 and Q_CONVERT_1.
        /// </summary>
        private IEnumerable<string> GetQAnalogConvertMembers()
        {
            //DINT and INT analogs need their own Q# analog convert FB.
            return GetChannelDependendMembers(CoverCriteria.CountInt + CoverCriteria.CountDint, 8, "Q_CONVERT_")
                .Select(t => t.Item1);
        }

        private bool TryGetModuleDriverInstanceFromBlockInterface(SchemaType schemaType, out IFDataMember driverInstance)
        {
            var blockInterface = FObject.BlockInterface;
            driverInstance = null;
            // Without a static section the out value stays null and the method returns false
            // instead of throwing.
            if (blockInterface.HasSection(Section.STAT))
            {
                driverInstance = blockInterface.GetInterfaceSection(Section.STAT)
                .GetChildByNameOrDefault(SchemaTypeMap[schemaType]);
            }

            return driverInstance != null && driverInstance.HasMultiInstanceBlock;
        }

        private IEnumerable<Tuple<string, int>> GetChannelDependendMembers(uint channelCount, uint modifier,
            string memberPrefix)
        {
            // Ceiling division: 9 channels with modifier 8 gives 1 + 1 = 2 members, 8 gives
            // exactly 1, 0 gives none. A modifier of 0 throws DivideByZeroException.
            var memberCount = channelCount/modifier + (channelCount%modifier == 0 ? 0 : 1);
            var channelIndex = 0;
            while (channelIndex < memberCount)
            {
                // The index is read for the name before the post-increment, so name suffix and
                // channel number are equal, starting at 0.
                yield return new Tuple<string, int>($"{memberPrefix}{channelIndex}", channelIndex++);
            }
        }
    }
}
