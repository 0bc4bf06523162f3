/*
 * Builds the classic driver-concept schema supplement for a function block, wrapping it in
 * ClassicDriverSchema with the shared caching factory. IClassicDriverSchema is its own interface.
 * Its base interfaces are the generic schema interfaces for IClassicModule and
 * IDriverConceptModule, plus the non-generic form.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Core.Model;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.Implementation.BuilderPackage
{
    internal class ClassicDriverSchemaBuilder : DriverConceptSchemaConcreteBuilderBase
    {
        public ClassicDriverSchemaBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory) : base(supplementCachingFactory)
        {
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get
            {
                return new List<Type>
                {
                    typeof (IClassicDriverSchema)
                };
            }
        }

        protected override IFSupplementObject CreateInstance(IFFunctionBlock fb)
        {
            return new ClassicDriverSchema(fb, SupplementCachingFailsafeObjectFactory);
        }

        /// <summary>
        /// The function block is not inspected: a classic CPU type alone makes the schema
        /// buildable, and any other CPU type rules it out.
        /// </summary>
        protected override bool CanBuild(IFFunctionBlock fb, IFCpu buildInformation)
        {
            return buildInformation.TypeInformation.IsClassic;
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get
            {
                return new List<Type>
                {
                    typeof(IDriverConceptSchema<IClassicModule>), typeof(IDriverConceptSchema<IDriverConceptModule>), typeof(IDriverConceptSchema)
                };
            }
        }
    }
}
