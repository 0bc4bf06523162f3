/*
 * Collects the callables and value-supply records that a cover (driver wrapper) call wiring needs
 * for one runtime group. Init must supply the plain and coded trees before any GetCallInfos method
 * runs; CheckInit enforces this. The used F-modules of the runtime group are split into
 * input-only, output-only and in/out sets and sorted by cover criteria. Each set is then mapped to
 * the coded tree's callable for the chosen cover instance. F-communications are filtered by send
 * or receive direction. GetValuesDbSupplyInfos works from the F-CPU given at construction instead,
 * yielding one ValueSupplyInfo per cover driver instance and per channel multi-instance.
 */
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class CoverCallWiringValuesSupply : ICallWiringValuesSupply, ICallValueSupply
    {
        /// <summary>
        /// Source for GetValuesDbSupplyInfos, which walks all of this CPU's modules rather than the
        /// runtime group's trees.
        /// </summary>
        private readonly IFCpu m_FCpu;

        protected ICoverCallWiringFactory CallWiringFactory { get; private set; }

        public IPlainTree PlainTree { get; private set; }

        public ICodedTree CodedTree { get; private set; }

        /// <summary>
        /// Neither argument is null-checked here, unlike the trees passed to Init.
        /// </summary>
        public CoverCallWiringValuesSupply(IFCpu fCpu, ICoverCallWiringFactory callWiringFactory)
        {
            m_FCpu = fCpu;
            CallWiringFactory = callWiringFactory;
        }

        /// <summary>
        /// Both trees are required together. Calling Init again replaces them, so later calls use
        /// the new runtime group.
        /// </summary>
        public void Init(IPlainTree plainTree, ICodedTree codedTree)
        {
            PlainTree = plainTree ?? throw new ArgumentNullException("plainTree");
            CodedTree = codedTree ?? throw new ArgumentNullException("codedTree");
        }

        public IEnumerable<ICallable> GetCallInfosInputCover()
        {
            CheckInit();
            return CreateCallInfosInputCovers(GetSortedInputCovers);
        }

        /// <summary>
        /// Guards every GetCallInfos method. GetValuesDbSupplyInfos skips it because it needs
        /// neither tree.
        /// </summary>
        private void CheckInit()
        {
            if (PlainTree == null || CodedTree == null)
            {
                throw new ArgumentException("This supply is not initialized.");
            }
        }

        public IEnumerable<ICallable> GetCallInfosOutputCover()
        {
            CheckInit();
            return CreateCallInfosOutputCovers(GetSortedOutputCovers);
        }

        /// <summary>
        /// In/out modules appear in both in/out lists in the same order. Their input side always
        /// uses the user-relevant instance.
        /// </summary>
        public IEnumerable<ICallable> GetCallInfosInOutInCover()
        {
            CheckInit();

            return CreateCallInfosInputCovers(GetSortedInOutCovers);
        }

        /// <summary>
        /// For the same in/out modules, the output side may resolve to the shadow instance instead;
        /// see GetCoverInstanceForOutputSideOf.
        /// </summary>
        public IEnumerable<ICallable> GetCallInfosInOutOutCover()
        {
            CheckInit();

            return CreateCallInfosOutputCovers(GetSortedInOutCovers);
        }

        public IEnumerable<ICallable> GetCallInfosComRcvCover()
        {
            CheckInit();

            return CreateCallInfosForComCover(Direction.RCV);
        }

        public IEnumerable<ICallable> GetCallInfosComSendCover()
        {
            CheckInit();

            return CreateCallInfosForComCover(Direction.SND);
        }

        /// <summary>
        /// Each communication whose direction matches contributes the callable of its instance's
        /// F-block. The cast requires that block to be an IFInstanceDataBlock. Order follows
        /// PlainTree.UsedFCommunications.
        /// </summary>
        private IEnumerable<ICallable> CreateCallInfosForComCover(Direction direction)
        {
            Collection<ICallable> callInfos = new Collection<ICallable>();

            IEnumerable<IFCommunication> communications = PlainTree.UsedFCommunications.Where(t => t.Direction == direction);

            foreach (IFCommunication communication in communications)
            {
                callInfos.Add(CodedTree.GetCallableFor((IFInstanceDataBlock)communication.Instance.FBlock));
            }

            return callInfos;
        }

        /// <summary>
        /// Results are grouped per module, with the module's cover-instance entries first and then
        /// one entry per channel. ToList snapshots the module list before iterating.
        /// </summary>
        public ICollection<ValueSupplyInfo> GetValuesDbSupplyInfos(IEnumerable<IPlainTree> trees)
        {
            List<ValueSupplyInfo> valueSupplierInfos = new List<ValueSupplyInfo>();

            foreach (IFModule module in m_FCpu.FModules.ToList())
            {
                valueSupplierInfos.AddRange(ModuleValueSupplyInfo(module));
                valueSupplierInfos.AddRange(module.FChannels.Select(t => ChannelValueSupply(t)));
            }

            return valueSupplierInfos;
        }

        /// <summary>
        /// The sorted sequence is enumerated once and copied into a Collection, so the returned
        /// list reflects the trees as they were at call time.
        /// </summary>
        private IEnumerable<ICallable> CreateCallInfosInputCovers(Func<IEnumerable<ICoverModule>> getUsedModules)
        {
            Collection<ICallable> callInfos = new Collection<ICallable>();

            foreach (ICoverModule usedModule in getUsedModules.Invoke())
            {
                IDriverCoverInstance coverinstance = usedModule.UserRelevantInstance;
                callInfos.Add(CodedTree.GetCallableFor(coverinstance.Block));
            }

            return callInfos;
        }

        /// <summary>
        /// Same as CreateCallInfosInputCovers, except that each module's instance is picked by the
        /// output-side rule.
        /// </summary>
        private IEnumerable<ICallable> CreateCallInfosOutputCovers(Func<IEnumerable<ICoverModule>> getUsedModules)
        {
            Collection<ICallable> callInfos = new Collection<ICallable>();

            foreach (ICoverModule usedModule in getUsedModules.Invoke())
            {
                IDriverCoverInstance coverinstance = GetCoverInstanceForOutputSideOf(usedModule);
                callInfos.Add(CodedTree.GetCallableFor(coverinstance.Block));
            }

            return callInfos;
        }

        /// <summary>
        /// The input-only and output-only queries sort by UserRelevantCriteria. The in/out query
        /// sorts by UserRelevantSchema.CoverCriteria. All three use CoverCriteriaComparer to fix
        /// the call order.
        /// </summary>
        private IEnumerable<ICoverModule> GetSortedInputCovers()
        {
            return CodedTree.GetUsedFModules(PlainTree.Runtimegroup).
                            Where(t => t.FModule.IsInput && !t.FModule.IsOutput).
                            Select(t => t.FModule.GetDriverConceptModule<ICoverModule>()).
                            OrderBy(t => t.UserRelevantCriteria, CoverCriteriaComparer.GetComparer());
        }

        private IEnumerable<ICoverModule> GetSortedOutputCovers()
        {
            return CodedTree.GetUsedFModules(PlainTree.Runtimegroup).
                            Where(t => !t.FModule.IsInput && t.FModule.IsOutput).
                            Select(t => t.FModule.GetDriverConceptModule<ICoverModule>()).
                            OrderBy(t => t.UserRelevantCriteria, CoverCriteriaComparer.GetComparer());
        }

        /// <summary>
        /// A module with both IsInput and IsOutput set lands only here, never in the input-only or
        /// output-only lists.
        /// </summary>
        private IEnumerable<ICoverModule> GetSortedInOutCovers()
        {
            return CodedTree.GetUsedFModules(PlainTree.Runtimegroup).
                            Where(t => t.FModule.IsInput && t.FModule.IsOutput).
                            Select(t => t.FModule.GetDriverConceptModule<ICoverModule>()).
                            OrderBy(t => t.UserRelevantSchema.CoverCriteria, CoverCriteriaComparer.GetComparer());
        }

        /// <summary>
        /// When a module has a shadow instance, the output side is wired to it. Otherwise input and
        /// output share the user-relevant instance.
        /// </summary>
        private IDriverCoverInstance GetCoverInstanceForOutputSideOf(ICoverModule usedModule)
        {
            return usedModule.HasShadowInstance ? usedModule.ShadowInstance : usedModule.UserRelevantInstance;
        }

        private ValueSupplyInfo ChannelValueSupply(IFChannel fChannel)
        {
            return CreateValueSupplyInfo(
                fChannel.GetDriverConceptChannel().Instance.MultiInstance,
                CallWiringFactory.GetValueDbMemberSuppliersForDriverCovers());
        }

        /// <summary>
        /// Every driver instance reached through every cover instance of the module gets its own
        /// ValueSupplyInfo. The factory is asked for the suppliers once per entry.
        /// </summary>
        private IEnumerable<ValueSupplyInfo> ModuleValueSupplyInfo(IFModule fModule)
        {
            Collection<ValueSupplyInfo> valueSupplierInfos = new Collection<ValueSupplyInfo>();
            ICoverModule coverModule = fModule.GetDriverConceptModule<ICoverModule>();

            foreach (IDriverCoverInstance instance in coverModule.Instances)
            {
                foreach (Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember multiInstance in instance.GetAllDriverInstances())
                {
                    valueSupplierInfos.Add(CreateValueSupplyInfo(
                        multiInstance,
                        CallWiringFactory.GetValueDbMemberSuppliersForDriverCovers()));
                }
            }

            return valueSupplierInfos;
        }

        /// <summary>
        /// Builds a fresh record through ValueSupplyInfo.CreateNew and sets only the multi-instance
        /// and its supplier collection.
        /// </summary>
        private ValueSupplyInfo CreateValueSupplyInfo(Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember multiInstance, ICollection<IValueDbMemberSupplierBase> valueDbMemberSuppliers)
        {
            ValueSupplyInfo valueSupplyInfo = ValueSupplyInfo.CreateNew();

            valueSupplyInfo.MultiInstance = multiInstance;
            valueSupplyInfo.ValueDbMemberSuppliers = valueDbMemberSuppliers;
            
            return valueSupplyInfo;
        }
    }
}
