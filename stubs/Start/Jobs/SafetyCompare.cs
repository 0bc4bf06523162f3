// Jobs of the safety program's compare and search on an F-CPU (parts 055, 073): two controllers of the project
// (an F-CPU and a second one, F-capable or not) with blocks in their program blocks folders, compared offline against
// offline as the framework's compare calls 073's compare hook (FailsafeCompare: matching, then the container equality of
// the program blocks folder), which hands the compare to 055's FailsafeCompareService; 055's compare block filter and
// global search on the F-CPU's objects.
extern alias LangGroup;
extern alias SafetyGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Compare.Core;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.SearchReplace.BL;
using SafetyGroup::Siemens.Welrator.Safety.Interface;
using SafetyGroup::Siemens.Welrator.Safety.Interface.FOM.Deletion;
using LangGroup::Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using LangGroup::Siemens.Welrator.Lang.PLInternal.BlockInterface;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.Safety.Model;
using Start.Entries;

namespace Start.Jobs
{
    static class SafetyCompare
    {
        /// <summary>
        /// A controller NAME (F-capable or not) whose program blocks folder holds the blocks [F-]KIND[NUMBER]=NAME,...; F- marks a block
        /// fail-safe: its subtype carries the safety mark (KIND.Safety), as the subtype switcher leaves it.
        /// </summary>
        static ICoreObject Controller(ICoreContext context, string name, bool failsafe, string blocks, out ICoreObject folder)
        {
            ICoreObject controller = SafetyFCpu.Controller(context, name, failsafe);
            folder = LangBlocks.Blocks(context, controller, string.Join(",", blocks.Split(',').Select(b => b.StartsWith("F-", StringComparison.Ordinal) ? b.Substring(2) : b)));
            foreach (string block in blocks.Split(',').Where(b => b.StartsWith("F-", StringComparison.Ordinal)))
            {
                ICoreObject coreObject = Block(folder, block.Substring(block.IndexOf('=') + 1));
                var attributes = (ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes));
                attributes.Subtype = block.Substring(2, 2).TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9') + ".Safety";
                ((IFailSafe)coreObject.GetAttributeSet(typeof(IFailSafe))).FailSafeAttributes = FailSafeOObjectAttributes.OnlyFailSafeUsage;
            }
            return controller;
        }

        static ICoreObject Block(ICoreObject folder, string name) =>
            folder.GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().FirstOrDefault(b => b.GetName() == name)
            ?? throw new ArgumentException($"no block {name}");

        const string BlockInterfaceService = "BlockInterface.Factory";

        /// <summary>The block with its interface, made by 010's business logic factory and initialized as the block factory sets up a new block's interface (as iface-xml does).</summary>
        internal static ICoreObject Interface(ICoreObject block)
        {
            var interfaces = (IBusinessLogicObjectFactory)Dlc.Load(BlockInterfaceService);
            int cookie = CoreContext.BusinessLogicCookie(BlockInterfaceService);
            ((IBusinessLogicConnector)block).SetBusinessLogic(cookie, interfaces.CreateBusinessLogicObject(block, cookie));
            ((IBLBlockInterfaceInternal)((IBlock)block.GetIECPLObject()).BlockInterface).Initialize(null, null);
            return block;
        }

        [Job("safety-compare", "BLOCKS1 BLOCKS2 [off] - compares the program blocks folder of PLC_1 (F-capable unless off; blocks BLOCKS1: [F-]KIND[NUMBER]=NAME,..., F- a fail-safe block) "
            + "offline against that of the F-CPU PLC_2 (BLOCKS2), and then each block of BLOCKS1 with PLC_2's of its name, as the framework's compare calls 073's compare hook (FailsafeCompare: IMatching, then IEquality), "
            + "IIECPLCompareHook for a block), which hands it to 055's FailsafeCompareService (FullCompare); prints whether the hook is responsible, the right match, the results and their details")]
        static string Compare(string[] args)
        {
            // The project's context: the blocks' interfaces read their controller's device description, which the program caches for its project.
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject left = Controller(context, "PLC_1", args.Length < 3 || args[2] != "off", args[0], out ICoreObject leftFolder);
            ICoreObject right = Controller(context, "PLC_2", true, args[1], out ICoreObject rightFolder);
            object hook = Dlc.Load(Dlcs.FailsafeCompare);
            var matching = (IMatching)hook;
            var equality = (IEquality)hook;
            var lines = new List<string>();
            matching.Initialize((IBrowsable)left, (IBrowsable)right, null, null);
            bool responsible = false;
            lines.Add(SafetyFCpu.Step("responsible for PLC_1's program blocks", () => (responsible = equality.IsResponsible((IBrowsable)leftFolder)).ToString()));
            if (responsible)
            {
                NameObjectIdPair match = default(NameObjectIdPair);
                lines.Add(SafetyFCpu.Step("right match", () => (match = matching.GetRightMatch((IBrowsable)leftFolder)).Name));
                lines.Add(SafetyFCpu.Step("compare", () =>
                {
                    try
                    {
                        CompareResults result = equality.ContainerEquals((IBrowsable)leftFolder, match.ObjectId, out bool subTree, out bool _, out MultiLanguageString details);
                        return $"{result}, details: {details}";
                    }
                    catch (InvalidOperationException) when (Dlc.Failed.TryGetValue("Siemens.Welrator.Safety.Core.SignatureService.FailsafeSignatureService", out Exception refusal))
                    {
                        // The program's compare reads the overall F-signature, which the safety signature service calculates.
                        return $"refused, the safety signature service does not attach: its assemblies' signature check stays in force ({refusal.GetType().Name}: {refusal.Message})";
                    }
                }));
            }
            foreach (string block in args[0].Split(',').Select(b => b.Substring(b.IndexOf('=') + 1)))
            {
                lines.Add(SafetyFCpu.Step($"compare block {block}", () =>
                {
                    var result = new BlockCompareResult(Interface(Block(leftFolder, block)), Interface(Block(rightFolder, block)));
                    ((IIECPLCompareHook)hook).LeafEquals(result);
                    return $"{(result.Results[ComparedProperty.LeafBlockEquals] ? "Equal" : "NotEqual")}, details: {result.DetailsTexts[ClientId.LeftClient]}";
                }));
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("safety-search", "BLOCKS1 BLOCKS2 FILTER [FIELD] - the F-CPU PLC_1 with blocks BLOCKS1 ([F-]KIND[NUMBER]=NAME,..., F- a fail-safe block, one for fail-safe use only) "
            + "and the standard controller PLC_2 with BLOCKS2: 055's compare block filter (BlockFilterService) asked for each block whether it answers for it and, with FILTER "
            + "(AllBlocks, FilterFailsafeBlocks, FilterStandardBlocks or both joined by a comma), whether it filters it (a block it doesn't answer for is refused); "
            + "then 055's global search (GlobalSearchService): the types it browses, the documents of PLC_1's fail-safe info and blocks, and the field FIELD (default Name) of the fail-safe info")]
        static string Search(string[] args)
        {
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            ICoreObject plc = Controller(context, "PLC_1", true, args[0], out ICoreObject folder);
            Controller(context, "PLC_2", false, args[1], out ICoreObject standardFolder);
            var filter = (SafetyGroup::Siemens.Welrator.Safety.Editors.BlockFilterService.ICompareBlockFilter)Dlc.Load("Siemens.Welrator.Safety.Editors.BlockFilterService.BlockFilterService");
            var setting = (BlockFilterSetting)Enum.Parse(typeof(BlockFilterSetting), args[2]);
            var lines = new List<string>();
            foreach (ICoreObject block in new[] { folder, standardFolder }.SelectMany(f => f.GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>()))
            {
                string label = $"{block.GetTarget().GetName()} {block.GetName()}";
                lines.Add(SafetyFCpu.Step($"{label} responsible", () => filter.IsResponsible(block).ToString()));
                lines.Add(SafetyFCpu.Step($"{label} filtered ({args[2]})", () => filter.IsBlockFiltered(block, setting).ToString()));
            }
            var search = (ISearchDataProvider)Dlc.Load("Siemens.Welrator.Safety.Editors.GlobalSearch.GlobalSearchService");
            ICoreObject info = plc.GetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo);
            lines.Add(SafetyFCpu.Step("search types", () => string.Join(", ", ((IEnumerable<BrowsableTypeDescription>)Call(search, "GetBrowsableTypeDescriptions")).Select(t => t.TypeName))));
            lines.Add(SafetyFCpu.Step("documents", () => string.Join("; ", ((IEnumerable<IDocument>)Call(search, "GetUpdatableDocuments",
                new[] { info }.Concat(folder.GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>()).Cast<IBrowsable>(), null))
                .Select(d => $"{((ICoreObject)Read(d, "Browsable")).GetName()}: {string.Join(", ", ((IEnumerable<IField>)Read(d, "Fields")).Select(Field))}"))));
            string name = args.Length > 3 ? args[3] : "Name";
            lines.Add(SafetyFCpu.Step($"field {name}", () =>
            {
                object[] field = { info, name, null };
                return (bool)Call(search, "TryGetField", field) ? Field((IField)field[2]) : "none";
            }));
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>Calls the provider's member of the global search by its name, as the framework's search calls a data provider.</summary>
        static object Call(object provider, string member, params object[] arguments) => provider.GetType().GetMethod(member).Invoke(provider, arguments);

        /// <summary>A property of the framework's document or field, read by its name.</summary>
        static object Read(object item, string property) => item.GetType().GetProperty(property).GetValue(item);

        static string Field(IField field) => $"{Read(field, "Name")}={string.Join("|", (IEnumerable<string>)Read(field, "Values"))}";

        /// <summary>The result of a block compare offline against offline, as the framework's block compare hands it to a compare hook.</summary>
        sealed class BlockCompareResult : IIECPLCompareResult, IDetailsTexts, IPropertyComparisonResults
        {
            readonly Dictionary<ClientId, MultiLanguageString> m_Texts = new Dictionary<ClientId, MultiLanguageString>();
            readonly Dictionary<ComparedProperty, bool> m_Results = new Dictionary<ComparedProperty, bool>();

            public BlockCompareResult(ICoreObject left, ICoreObject right)
            {
                CoreObject1 = OfflineCoreObject = left;
                CoreObject2 = right;
            }

            public CompareScenarios Scenario => default(CompareScenarios);
            public IDetailsTexts DetailsTexts => this;
            public IPropertyComparisonResults Results => this;
            public ICoreObject CoreObject1 { get; }
            public ICoreObject CoreObject2 { get; }
            public ICoreObject OfflineCoreObject { get; }
            public ICoreObject OnlineCoreObject => null;
            public bool IsEqual => m_Results.Values.All(r => r);
            public bool IsSupported => true;
            public OnlineCompareState OnlineCompareState => default(OnlineCompareState);

            public MultiLanguageString this[ClientId clientId]
            {
                get => m_Texts.TryGetValue(clientId, out MultiLanguageString text) ? text : new MultiLanguageString(string.Empty);
                set => m_Texts[clientId] = value;
            }

            public bool this[ComparedProperty comparedProperty]
            {
                get => m_Results[comparedProperty];
                set
                {
                    m_Results[comparedProperty] = value;
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }

            public int Count => m_Results.Count;
            public event EventHandler Changed;
            public bool Contains(ComparedProperty comparedProperty) => m_Results.ContainsKey(comparedProperty);
            public bool TryGet(ComparedProperty comparedProperty, out bool isEqual) => m_Results.TryGetValue(comparedProperty, out isEqual);
            public bool Remove(ComparedProperty comparedProperty) => m_Results.Remove(comparedProperty);
            public IEnumerator<KeyValuePair<ComparedProperty, bool>> GetEnumerator() => m_Results.GetEnumerator();
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
