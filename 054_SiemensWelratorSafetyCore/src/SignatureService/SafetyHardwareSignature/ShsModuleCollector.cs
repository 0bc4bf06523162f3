/*
 * Builds the list of SHS modules for an F-CPU by walking the instances of every cover schema of
 * its driver concept CPU. Only instances with an F_REC driver instance produce a module. The
 * matching F_SEND comes from the instance itself or, if it has none, from its module's shadow
 * instance. Template entries are looked up per instance from its schema's cover criteria, and
 * modules are returned in schema-then-instance order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using FCpu = Siemens.Welrator.Safety.Interface.FOM.IFCpu;
using ICoverModule = Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.IDriverCoverInstance;
using SchemaType = Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.SchemaType;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature
{
    internal class ShsModuleCollector : IShsModuleCollector
    {
        private readonly IShsCalculatorFactory m_ShsCalculatorFactory;

        private readonly IShsCalculationsDataSource m_ShsCalculationsDataSource;

        private readonly ICodedTree m_CodedTree;

        public ShsModuleCollector(ICodedTree codedTree, IShsCalculatorFactory shsCalculatorFactory, IShsCalculationsDataSource shsCalculationsDataSource)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (shsCalculatorFactory == null)
            {
                throw new ArgumentNullException("shsCalculatorFactory");
            }

            m_CodedTree = codedTree;
            m_ShsCalculatorFactory = shsCalculatorFactory;
            m_ShsCalculationsDataSource = shsCalculationsDataSource;
        }

        public IEnumerable<IShsModule> Collect(FCpu fCpu)
        {
            var shsModules = new List<IShsModule>();

            // Cast throws InvalidCastException if a schema instance is not an
            // IDriverCoverInstance. The order of this loop fixes the order of the running sum in
            // ShsCalculator.
            foreach (ICoverModule coverModule in fCpu.GetDriverConceptCpu().CoverSchemata.SelectMany(t => t.Instances).Cast<ICoverModule>())
            {
                ICompileInterfaceMember receiverModule, senderModule;

                // Instances without an F_REC driver instance are skipped and add nothing to the
                // signature.
                if( coverModule.TryGetModuleDriverInstance( SchemaType.F_REC, out receiverModule ) )
                {
                    if (!coverModule.TryGetModuleDriverInstance(SchemaType.F_SEND, out senderModule))
                    {
                        // workaround for shadow instance
                        senderModule = coverModule.Module.ShadowInstance.GetModuleDriverInstance(SchemaType.F_SEND);
                    }

                    // Looked up per instance, so schemata with different PROFIsafe modes get
                    // different templates. An unmapped mode throws NotImplementedException from
                    // the data source.
                    IEnumerable<ShsEntry> shsEntries = m_ShsCalculationsDataSource.GetShsEntriesOrderedByPosition(fCpu, coverModule.Schema.CoverCriteria);

                    shsModules.Add(m_ShsCalculatorFactory.CreateShsModule(receiverModule, senderModule, m_CodedTree, shsEntries));
                }
            }

            return shsModules;
        }
    }
}
