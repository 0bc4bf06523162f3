/*
 * Base for printable chapters. CreateStructure stores the working context and component provider,
 * has the subclass build a tree of print nodes and elements under RootNode, and then has it write
 * that tree into a client content document. Subclasses fill the tree with the Create* helpers,
 * which go through the provider's failsafe print server. They read it back by routing strings such
 * as "0" or "0 0". The Get* readers return "--", -1 or null instead of throwing when an element,
 * node or index is missing. Content item ids are built from a chapter prefix that is fixed during
 * Init.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Printing.Resources;
using IPrintElement = Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement;
using IPrintMap = Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintMap;

namespace Siemens.Welrator.Safety.Printing
{
    internal abstract class Structure
    {
        /// <summary>
        /// Initializes a structure that describes all elements uniquely that will be printed.
        /// </summary>
        /// <remarks>Is called within CreateStructure and needs information that are available at this point.</remarks>
        protected abstract void InitStructure();

        /// <summary>
        /// Uses the provided clientContentDocument and workingContext for creating an internal structure for the entities contained in the FHWCN.
        /// </summary>
        /// <param name="clientContentDocument">Target that is assigned within LayoutStructure(..).</param>
        /// <param name="workingContext">Working context that is used for creating the entities.</param>
        /// <param name="componentProvider">Provider for components that can be used for retrieving needed data.</param>
        public void CreateStructure(IClientContentDocument clientContentDocument, IWorkingContext workingContext, IPrintComponentProvider componentProvider)
        {
            // The order matters. Init sets ComponentProvider and ContentPrefix, which the Create*
            // helpers and GetContentItemId need. InitStructure must fill RootNode before
            // LayoutStructure reads it through GetKey or GetValue.
            Init(workingContext, componentProvider);

            InitStructure();

            // Layout still runs when clientContentDocument is null. Every LayoutStructure shown
            // then returns at once, so only the tree is built.
            LayoutStructure(clientContentDocument);
        }

        /// <summary>
        /// Initializes the optional parameters.
        /// Set them step by step on initialization.
        /// </summary>
        protected void Init(IWorkingContext workingContext, IPrintComponentProvider componentProvider)
        {
            // The working context is stored without a null check, unlike the provider. Members
            // that read it, such as the footer's version text, need it to be non-null.
            WorkingContext = workingContext;
            ComponentProvider = componentProvider ?? throw new System.ArgumentNullException("componentProvider");

            // GetContentPrefix is virtual and runs here, before InitStructure. Overrides may
            // therefore use only values that are ready at this point, such as a table's
            // ChapterNumber and TableId.
            ContentPrefix = GetContentPrefix();
        }

        /// <summary>
        /// Prefix for the content elements. Should be a unique term for the chapter.
        /// </summary>
        protected virtual string GetContentPrefix()
        {
            // This default prefix is used when a subclass does not override it. Ids then look like
            // "Structure_PageBreak".
            return "Structure";
        }

        /// <summary>
        /// Clears only the working context. The node tree stays until DiscardStructure is called.
        /// </summary>
        public virtual void Discard()
        {
            WorkingContext = null;
        }

        /// <summary>
        /// Prints the entities that are contained in the hwcn.
        /// </summary>
        /// <param name="clientContentDocument">Target for assigning.</param>
        protected virtual void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            if (clientContentDocument == null)
            {
                return;
            }

            // The base layout emits only a page break item with the id "<prefix>_PageBreak". The
            // overrides shown here replace it without calling base, so they add no page break.
            var pageBreakElement = clientContentDocument.CreateClientContentItem(GetContentItemId("PageBreak"));
            BasicPrintContent.WritePageBreak(pageBreakElement);
            clientContentDocument.AddClientContentItem(pageBreakElement);
        }

        /// <summary>
        /// Discard the root node for the structure definition.
        /// </summary>
        public virtual void DiscardStructure()
        {
            // The tree is discarded first and the reference dropped afterwards. Calling this
            // twice, or before any tree exists, does nothing.
            RootNode?.Discard();
            RootNode = null;
        }

        /// <summary>
        /// Provides components that are useful for construction of a print layout.
        /// </summary>
        protected IPrintComponentProvider ComponentProvider { get; private set; }

        /// <summary>
        /// Concatenates contentPrefix with the suffix separated via an _
        /// </summary>
        protected string GetContentItemId(string suffix)
        {
            // A null prefix is checked before the suffix, so it yields "UnknownContentPrefix" even
            // when the suffix is empty.
            if (ContentPrefix == null)
            {
                return "UnknownContentPrefix";
            }

            if (string.IsNullOrEmpty(suffix))
            {
                return "UnknownContentItem";
            }

            // Example: prefix "_0_PrintLock" and suffix "AdditionalText" give
            // "_0_PrintLock_AdditionalText". An empty but non-null prefix gives "_AdditionalText".
            return ContentPrefix + "_" + suffix;
        }

        protected string GetContentItemId(string format, params object[] args)
        {
            // The string is formatted first and then goes through the prefix rules above. A
            // malformed format, or too few args, makes string.Format throw a FormatException.
            return GetContentItemId(string.Format(format, args));
        }

        protected string GetId(IPrintElement printElement)
        {
            // A null element or a null PrintId gives the placeholder "--", so a dash is printed
            // instead of the call failing.
            return printElement?.PrintId ?? "--";
        }

        protected string GetKey(string routingString)
        {
            // The element is looked up from RootNode through the navigator indexer, so RootNode
            // must already be built by InitStructure. A missing element or a null key yields "--".
            return ((IPrintElementNavigator)this.RootNode)[routingString]?.Key ?? "--";
        }

        protected string GetValue(string routingString)
        {
            return ((IPrintElementNavigator)this.RootNode)[routingString]?.Value ?? "--";
        }

        /// <summary>
        /// Call this function to retrieve the string data of a specified list element
        /// </summary>
        protected string GetStringData(IPrintElement printElement, int indexStringData)
        {
            // Only FHwcn.PrintElement instances carry StringData. A null element, or any other
            // implementation, gives "--".
            var printElement_i = printElement as FHwcn.PrintElement;
            if (printElement_i == null)
            {
                return "--";
            }

            if (printElement_i.StringData == null)
            {
                return "--";
            }

            // Both bounds are checked. With three entries, index 2 returns the third string, while
            // 3 or -1 return "--".
            if (indexStringData > printElement_i.StringData.Length - 1)
            {
                return "--";
            }

            if (indexStringData < 0)
            {
                return "--";
            }

            return printElement_i.StringData[indexStringData];
        }

        protected string GetStringData(string routingString)
        {
            if (string.IsNullOrEmpty(routingString))
            {
                return "--";
            }

            // Every token except the last forms the node route, and the last token is the index
            // into StringData. For example, "0 2 1" routes [0, 2] and reads index 1. A single
            // token has no index, so it returns "--".
            var splitted = routingString.Split(' ');
            if (splitted.Length < 2)
            {
                return "--";
            }

            var routing = new int[splitted.Length - 1];
            for (var i = 0; i < (splitted.Length - 1); i++)
            {
                // int.TryParse leaves 0 for a token that is not a number. Such a token routes to
                // the first child, or selects index 0 when it is the last token.
                int.TryParse(splitted[i], out routing[i]);
            }
            int.TryParse(splitted[splitted.Length - 1], out int indexStringData);
            var printElement = ((IPrintElementNavigator)RootNode)[routing];
            return GetStringData(printElement, indexStringData);
        }

        protected string GetKey(IPrintElement printElement)
        {
            return printElement?.Key ?? "--";
        }

        protected string GetValue(IPrintElement printElement)
        {
            return printElement?.Value ?? "--";
        }

        /// <summary>
        /// Called instead of directly passing the Name to the Printelement when creating it in the structure classes
        /// </summary>
        protected string GetExtendedBlockName(ICommonBlockBase blockBase)
        {
            if (blockBase == null)
            {
                throw new System.ArgumentNullException(nameof(blockBase));
            }

            // Unlike the "--" readers, this throws for a null block, so a missing block shows up
            // while the tree is being built.
            return blockBase.GetExtendedName().ToString();
        }

        private HwConfiguration.FHwcn.Safety.Printing.IPrintNode GetNode(HwConfiguration.FHwcn.Safety.Printing.IPrintNode printNode, int[] routingInfos)
        {
            // An empty route returns null, not the start node.
            if (routingInfos == null || routingInfos.Length == 0)
            {
                return null;
            }

            var lastPrintNode = printNode;
            foreach (var pos in routingInfos)
            {
                if (lastPrintNode?.Children == null)
                {
                    return null;
                }

                // Each step returns null when the current node or its Children is null, or when
                // pos lies outside 0..Length-1. For example, [1, 0] returns
                // Children[1].Children[0] only if both exist.
                if (lastPrintNode.Children.Length <= pos)
                {
                    return null;
                }

                if (0 > pos)
                {
                    return null;
                }

                lastPrintNode = lastPrintNode.Children[pos];
            }
            return lastPrintNode;
        }

        private HwConfiguration.FHwcn.Safety.Printing.IPrintNode GetNode(HwConfiguration.FHwcn.Safety.Printing.IPrintNode printNodeOrigin, string routingInfoString)
        {
            if (routingInfoString == null)
            {
                return null;
            }

            // Example: "1 0" becomes [1, 0]. As in GetStringData, a non-numeric token becomes 0.
            ConvertRoutingInfoString(routingInfoString, out int[] routingInfoArray);
            return GetNode(printNodeOrigin, routingInfoArray);
        }

        protected HwConfiguration.FHwcn.Safety.Printing.IPrintNode GetNode(string routingInfoString)
        {
            // The walk starts at RootNode. If RootNode is null, the walk returns null.
            return GetNode(RootNode, routingInfoString);
        }

        private void ConvertRoutingInfoString(string routingInfoString, out int[] routingInfoArray)
        {
            if (routingInfoString == null)
            {
                routingInfoArray = null;
                return;
            }

            var splitted = routingInfoString.Split(' ');
            if (splitted.Length == 0)
            {
                routingInfoArray = null;
                return;
            }

            // Convert the routing strings to integers
            var routingInfo = new int[splitted.Length];
            for (var i = 0; i < splitted.Length; i++)
            {
                int.TryParse(splitted[i], out routingInfo[i]);
            }

            routingInfoArray = routingInfo;
        }

        /// <returns>The child node count at the specified node</returns>
        protected int GetNodeCount(HwConfiguration.FHwcn.Safety.Printing.IPrintNode printNode)
        {
            // -1 marks a null node or a null child array, so callers can tell it apart from a node
            // with zero children.
            return printNode?.Children?.Length ?? -1;
        }

        protected static int GetElementCount(HwConfiguration.FHwcn.Safety.Printing.IPrintNode printNode)
        {
            // A non-null node must implement IPrintMap, because the explicit cast requires it. A
            // null node or a null List gives -1.
            return ((IPrintMap)printNode)?.List?.Count ?? -1;
        }

        protected object GetObject(string routingString)
        {
            // Unlike the string readers, a missing element gives null here, not "--".
            return ((IPrintElementNavigator)this.RootNode)[routingString]?.Object;
        }

        protected HwConfiguration.FHwcn.Safety.Printing.IPrintNode CreatePrintNode(string printNodeType, string printNodeId)
        {
            // Every Create* helper returns null when the provider has no FailsafePrintServer.
            // ComponentProvider itself must already be set by Init.
            return ComponentProvider.FailsafePrintServer?.CreatePrintNode(printNodeType, printNodeId);
        }

        protected HwConfiguration.FHwcn.Safety.Printing.IPrintNode CreatePrintNode(string printNodeType)
        {
            // The (string) cast binds the null id to the CreatePrintNode overload whose id
            // parameter is a string.
            return ComponentProvider.FailsafePrintServer?.CreatePrintNode(printNodeType, (string)null);
        }

        protected IPrintElement CreatePrintElement(string printElementId, string printElementKey)
        {
            return ComponentProvider.FailsafePrintServer?.CreatePrintElement(printElementId, printElementKey, (string)null);
        }

        protected IPrintElement CreatePrintElement(string printElementId, string printElementKey, string printElementValue)
        {
            return ComponentProvider.FailsafePrintServer?.CreatePrintElement(printElementId, printElementKey, printElementValue);
        }

        protected IPrintElement CreatePrintElementWithKey(string printElementKey)
        {
            return ComponentProvider.FailsafePrintServer?.CreatePrintElement(null, printElementKey, (string)null);
        }

        protected IPrintElement CreatePrintElementWithKeyValue(string printElementKey, string printElementValue)
        {
            return ComponentProvider.FailsafePrintServer?.CreatePrintElement(null, printElementKey, printElementValue);
        }

        protected IPrintElement CreatePrintElementWithObject(object printElementObject)
        {
            // This uses the four-argument overload, which also sets an object payload. Id, key and
            // value stay null.
            return ComponentProvider.FailsafePrintServer?.CreatePrintElement(null, null, null, printElementObject);
        }

        protected IPrintElement CreatePrintElementWithKeyObject(string printElementKey, object printElementObject)
        {
            return ComponentProvider.FailsafePrintServer?.CreatePrintElement(null, printElementKey, null, printElementObject);
        }

        // A table row of text columns (the library chapter's rows): the columns go as one array object, as the other
        // tables pass theirs.
        protected IPrintElement CreatePrintElementWithObject(string column1, string column2, params string[] columns)
        {
            return CreatePrintElementWithObject(Columns(column1, column2, columns));
        }

        protected IPrintElement CreatePrintElementWithKeyObject(string printElementKey, string column1, string column2, params string[] columns)
        {
            return CreatePrintElementWithKeyObject(printElementKey, Columns(column1, column2, columns));
        }

        private static object Columns(string column1, string column2, string[] columns)
        {
            // With no extra columns the params array is empty, giving a two-element array. For
            // example, ("A", "B", "C") gives ["A", "B", "C"].
            var all = new string[2 + columns.Length];
            all[0] = column1;
            all[1] = column2;
            columns.CopyTo(all, 2);
            return all;
        }

        /// <summary>
        /// Set by the InitStructure overrides, read by the routing-string helpers, and cleared by
        /// DiscardStructure.
        /// </summary>
        protected HwConfiguration.FHwcn.Safety.Printing.IPrintNode RootNode { get; set; }

        protected IWorkingContext WorkingContext { get; set; }
        protected string ContentPrefix { get; set; }
        /// <summary>
        /// Resolved through ComponentProvider on every access, so it is usable only after Init.
        /// </summary>
        protected IFailsafeObjectFactory FailsafeObjectFactory => ComponentProvider.FailsafeObjectFactory;

        /// <summary>
        /// Both CPU checks are recomputed from the controller target on every access.
        /// </summary>
        protected bool IsPlusCpu => IecplUtilities.IsPlusPLC(ComponentProvider.ControllerTarget);

        protected bool IsClassicCpu => IecplUtilities.IsClassicPLC(ComponentProvider.ControllerTarget);

        protected bool FProgramSettingsExist(out IFProgramSettings fProgramSettings)
        {
            fProgramSettings = null;

            // fProgramSettings stays null whenever this returns false. That happens when no IFCpu
            // can be created for the controller target, or when the one created has no F-program
            // settings.
            if (!this.FailsafeObjectFactory.TryCreate(ComponentProvider.ControllerTarget, out IFCpu fCpu))
            {
                return false;
            }

            if (!fCpu.HasFProgramSettings)
            {
                return false;
            }

            fProgramSettings = fCpu.FProgramSettings;
            return true;
        }
    }
}
