/*
 * Turns a coded tree into a browsable HTML report and writes it to disk together with the viewer
 * stylesheet and script. Generate is the entry point. It creates the macro converter, adds the
 * header links, and fills the body with one nested list: the callable tables, one expandable entry
 * per instruction block, the global access and call tree, and the global F-program context.
 * Instructions are rendered through the explicit visitor methods, which add collapsible divs into
 * whatever container the visitor data carries. One CodedTreeExportInformation object supplies the
 * printed entry numbers throughout. Hover-match spans built from the same key share an id for
 * joint highlighting in the viewer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.Conventions;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html;
using Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html.CodedTreeViewerItems;
using Siemens.Welrator.Safety.FPlugin.Resources;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using System.Globalization;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport
{
    /// <summary>
    /// The visitor data pairs the shared export information (Key) with the HTML container that new
    /// items go into (Value); every Accept shown here returns true.
    /// </summary>
    internal class CodedTreeExportGenerator : IInstructionVisitor<KeyValuePair<CodedTreeExportInformation, IHtmlContainer>, bool>
    {
        /// <summary>
        /// When false, WriteBlockCode still adds the second list item for each non-empty block, but
        /// leaves it empty instead of filling it with generated program code.
        /// </summary>
        private readonly bool m_ExportBlockCode;
        /// <summary>
        /// Stays null until Generate assigns it, so ReplaceParameters, ExtractValue,
        /// AddTableRowForContextElement and WriteBlockCode only work after Generate has started; it
        /// is replaced on every Generate call.
        /// </summary>
        private IMacroConvert m_MacroConvert;
        /// <summary>
        /// The same converter instance is handed to the macro converter in Generate, so qualifier
        /// text in the globals lists and in macro parameter values comes from one converter.
        /// </summary>
        private readonly IQualifiersConvert m_QualifiersConvert = new QualifiersConvert();
        private readonly ITypedConstantConverter m_TypedConstantConverter = new TypedConstantConverter();

        /// <summary>
        /// Only stores the block-code switch; the macro converter is created later, in Generate.
        /// </summary>
        public CodedTreeExportGenerator(bool exportBlockCode)
        {
            m_ExportBlockCode = exportBlockCode;
        }

        /// <summary>
        /// Writes three files into outputPath: "&lt;mode&gt;.html", "CodedTreeViewer.css" and
        /// "CodedTreeViewer.js"; for example mode "Final" gives "Final.html". Existing files are
        /// overwritten. Because FileInfo.OpenWrite is used, a missing directory makes the first
        /// write throw DirectoryNotFoundException.
        /// </summary>
        public void Generate(ICodedTree codedTree, string outputPath, string mode)
        {
            m_MacroConvert = new BrivobexMacroConvert(m_QualifiersConvert, m_TypedConstantConverter);
            // One information object per export; WriteBlockCode resets its MacroNumber for each
            // block, and every visitor method reads NewMacroNumber from this same object.
            var codedTreeExportInformation = new CodedTreeExportInformation();
            IHtmlDocument htmlDocument = new HtmlDocument("Coded Tree Export");
            // The head must reference the script and stylesheet before the body is built, so the
            // viewer files written at the end are picked up by relative name.
            PrepareHeader(htmlDocument);
            // The CPU name comes from the first instruction block only; an empty tree prints
            // "<unknown>". DateTime.UtcNow is formatted by string.Format without a provider, so
            // the date layout follows the current culture.
            htmlDocument.Body.Add(new HtmlTag("p", true) { new HtmlText(string.Format("Coded Tree of PLC {0}. Generated at {1}. Restricted.", codedTree.Any() ? codedTree.First().Block.Cpu.Name : "<unknown>", DateTime.UtcNow)) });

            // All tree content goes into one ul, which WriteCodedTree appends to the body between
            // the opening and closing paragraphs.
            WriteCodedTree(htmlDocument, codedTree, codedTreeExportInformation);

            htmlDocument.Body.Add(new HtmlTag("p", true) { new HtmlText("End of Document. Restricted.") });

            // The HTML file is pretty-printed from the element tree, while the two viewer files
            // below are written verbatim from resource strings.
            WriteFile(htmlDocument, Path.Combine(outputPath, mode + ".html"));
            // These file names must match the href and src set in PrepareHeader, or the report
            // loses its styling and expand behavior.
            WriteFile(Global.CodedTreeViewerCss, Path.Combine(outputPath, "CodedTreeViewer.css"));
            WriteFile(Global.CodedTreeViewerScript, Path.Combine(outputPath, "CodedTreeViewer.js"));
        }

        /// <summary>
        /// The attributes are set after the tags are added to the head; this works because the head
        /// holds the same tag objects that are then changed.
        /// </summary>
        private void PrepareHeader(IHtmlDocument htmlDocument)
        {
            HtmlTag script = new HtmlTag("script", true);
            htmlDocument.Head.Add(script);
            script.Attributes["src"] = "CodedTreeViewer.js";
            script.Attributes["type"] = "text/javascript";

            HtmlTag styleSheet = new HtmlTag("link", true);
            htmlDocument.Head.Add(styleSheet);
            styleSheet.Attributes["rel"] = "stylesheet";
            styleSheet.Attributes["href"] = "CodedTreeViewer.css";
            styleSheet.Attributes["type"] = "text/css";
        }

        #region Object Writer

        /// <summary>
        /// Fixed order of the report sections: the two callable tables, then one entry per
        /// instruction block in the tree's enumeration order, then the global access and call tree,
        /// then the global F-program context.
        /// </summary>
        private void WriteCodedTree(IHtmlDocument htmlDocument, ICodedTree codedTree, CodedTreeExportInformation codedTreeExportInformation)
        {
            IHtmlTag contentList = new HtmlTag("ul", true);
            htmlDocument.Body.Add(contentList);
            // Lists only the callables the tree exposes directly.
            WriteCallInfoEvtalinbleList(contentList, "Instance Block Callables", codedTree.InstanceBlockCallables, codedTree);
            // Lists the same callables plus every nested one, in depth-first pre-order, so a
            // nested callable appears right after its container.
            WriteCallInfoEvtalinbleList(contentList, "Instanciated Callables", UnwrapEvtalinbles(codedTree.InstanceBlockCallables), codedTree);

            foreach (IInstructionBlock instructionBlock in codedTree)
            {
                WriteInstructionBlock(instructionBlock, contentList, codedTreeExportInformation);
            }

            WriteGlobalCallsAndAccessTree(contentList, codedTree.GlobalAndCallTree);
            WriteGlobalFProgramContext(contentList, codedTree.GlobalFProgramContext);
        }

        /// <summary>
        /// Depth-first, pre-order flattening: each evtalinble is yielded before its nested
        /// evtalinbles. Example: A containing B, where B contains C, yields A, B, C.
        /// </summary>
        private IEnumerable<IBlockEvtalinble> UnwrapEvtalinbles(IEnumerable<IBlockEvtalinble> evtalinbles)
        {
            foreach (IBlockEvtalinble blockEvtalinble in evtalinbles)
            {
                yield return blockEvtalinble;
                // If reading the nested evtalinbles throws, the element itself has already been
                // yielded and its subtree is skipped silently. The report then still lists the
                // rest.
                IEnumerable<IBlockEvtalinble> unwrapEvtalinbles = Enumerable.Empty<IBlockEvtalinble>();
                try
                {
                    // ToList forces the whole recursive walk of this subtree to run inside the
                    // try. C# does not allow yield return inside a try that has a catch clause, so
                    // without materializing here a failure in a deeper level would escape later,
                    // during the yield loop below, and end the whole enumeration.
                    unwrapEvtalinbles = UnwrapEvtalinbles(blockEvtalinble.BlockEvtalinbles).ToList();
                }
                catch
                {
                }

                foreach (IBlockEvtalinble o in unwrapEvtalinbles)
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// Each block becomes one list item. Its visible line shows the block name and the
        /// GenerationNeeded flag. The expandable part, in order, holds the interface guideline, the
        /// call infos (only when a call context exists), the two globals lists, and the macro and
        /// code items.
        /// </summary>
        private void WriteInstructionBlock(IInstructionBlock instructionBlock, IHtmlContainer list, CodedTreeExportInformation codedTreeExportInformation)
        {
            HtmlExpandableItem expandableItem = new HtmlExpandableItem("li");
            list.Add(expandableItem);
            expandableItem.VisibleItems.Add(GetInstructionBlockItem(instructionBlock));
            // Concatenating the bool prints "True" or "False", for example "
            // GenerationNeeded=True".
            expandableItem.VisibleItems.Add(new HtmlText(" GenerationNeeded="+instructionBlock.GenerationNeeded));

            HtmlTag contentList = new HtmlTag("ul", true);
            expandableItem.ExpandableItems.Add(contentList);
            WriteInterfaceInfos(contentList, instructionBlock);
            WriteCallInfos(contentList, instructionBlock);
            WriteGlobals(contentList, instructionBlock);
            WriteBlockCode(contentList, codedTreeExportInformation, instructionBlock);
        }

        /// <summary>
        /// Top-level interface members are sorted by Section and then Name before they become rows;
        /// nested members keep the order of their Children collection.
        /// </summary>
        private void WriteInterfaceInfos(HtmlTag contentList, IInstructionBlock instructionBlock)
        {
            HtmlExpandableItem expandableItem = new HtmlExpandableItem("li");
            contentList.Add(expandableItem);
            expandableItem.VisibleItems.Add(new HtmlText("Interface Guideline"));

            IHtmlTag table = new HtmlTag("table", true);
            expandableItem.ExpandableItems.Add(table);

            // The guideline, not the member, decides both sections shown in each row; the member
            // only supplies the name and the child structure.
            ICodedInterfaceGuideline interfaceGuideline = instructionBlock.InterfaceGuideline;
            AddTableRow(table, "th", new HtmlText("Datamember"), new HtmlText("Section"), new HtmlText("OrigianlSection"), new HtmlText("VirtualType"));
            AddInterfaceItems(interfaceGuideline, instructionBlock.Block.CompileInterface.Children.OrderBy(x => x.Section).ThenBy(x => x.Name), 0, table);
        }

        /// <summary>
        /// The indent prefix is two dashes per level plus a space, so level 0 gives no prefix,
        /// level 1 gives "-- " and level 2 gives "---- ". A member whose section lookup throws
        /// FCompilerException is dropped together with its subtree, and the loop goes on with its
        /// siblings.
        /// </summary>
        private void AddInterfaceItems(ICodedInterfaceGuideline interfaceGuideline, IEnumerable<IInterfaceMember> datamebers, int level, IHtmlTag table)
        {
            string spaces = new string('-', level*2)+(level>0?" ":"");
            foreach (IInterfaceMember interfaceMember in datamebers)
            {
                try
                {
                    Section section = interfaceGuideline.GetSectionOf(interfaceMember);
                    Section originalSection = interfaceGuideline.GetOriginalSectionOf(interfaceMember);
                    // The parent row is added before any child rows, so children appear directly
                    // below their parent in the flat table.
                    AddTableRow(table, "td", new HtmlText(spaces+interfaceMember.Name), new HtmlText(section.ToString()), new HtmlText(originalSection.ToString()), new HtmlText(GetVirtualSection(section, originalSection)));
                    // Recursion happens only for members for which
                    // AreYouA(DataMemberContext.SelfAndSub) is true; other members produce a
                    // single row.
                    if (interfaceMember.AreYouA(DataMemberContext.SelfAndSub))
                    {
                        // Each recursive call has its own try per member, so a failing child is
                        // skipped inside that call and does not remove the parent's row.
                        AddInterfaceItems(interfaceGuideline, interfaceMember.Children, level + 1, table);
                    }

                }
                catch (FCompilerException)
                {
                }
            }
        }

        /// <summary>
        /// Returns a label only when the guideline moved a member into InOut from Input
        /// ("InOutInput") or from Output ("InOutOutput"). Every other pair gives the empty string;
        /// for example Input/Input, Output/InOut and InOut/InOut all give "".
        /// </summary>
        private string GetVirtualSection(Section section, Section originalSection)
        {
            if (section != originalSection)
            {
                if (section == Section.InOut)
                {
                    if (originalSection == Section.Input)
                    {
                        return "InOutInput";
                    }
                    if (originalSection == Section.Output)
                    {
                        return "InOutOutput";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Blocks without a call context get neither the two reference tables nor the statistics
        /// table.
        /// </summary>
        private void WriteCallInfos(HtmlTag contentList, IInstructionBlock instructionBlock)
        {
            ICallContext callContext = instructionBlock.CallContext;
            if (callContext == null)
            {
                return;
            }

            // The coded tree is passed only so that the table can look up runtime groups of
            // instance data blocks.
            WriteCallInfoEvtalinbleList(contentList, "Call References", callContext.CallReferences, instructionBlock.CodedTree);
            WriteCallInfoEvtalinbleList(contentList, "Call References Deep", callContext.CallReferencesDeep, instructionBlock.CodedTree);
            WriteCallStatistics(contentList, "Call Statistics", instructionBlock);
        }

        /// <summary>
        /// Counts call instructions by target code block. Only the generic instructions the block
        /// enumerates directly are considered, not instructions inside sections. A call counts only
        /// when it has a call parameter with a callable.
        /// </summary>
        private void WriteCallStatistics(HtmlTag contentList, string text, IInstructionBlock instructionBlock)
        {

            HtmlExpandableItem expandableItem = new HtmlExpandableItem("li");
            contentList.Add(expandableItem);
            expandableItem.VisibleItems.Add(new HtmlText(text));

            IHtmlTag table = new HtmlTag("table", true);
            expandableItem.ExpandableItems.Add(table);
            AddTableRow(table, "th", new HtmlText("Function"), new HtmlText("Count"));
            // Groups use the code block's own equality and are sorted by the block name. For
            // example, three calls to block A and one to block B give the rows A 3 and B 1.
            foreach (var targetGroup in instructionBlock.OfType<IGenericInstruction>().Where(x=>x.IsCall && x.CallParameter.HasValue && x.CallParameter.Value.HasCallable).GroupBy(x=>x.CallParameter.Value.Callable.CodeBlock).OrderBy(x=>x.Key.Block.Name))
            {
                AddTableRow(table, "td", GetInstructionBlockItem(targetGroup.Key), new HtmlText(targetGroup.Count().ToString()));
            }
        }

        /// <summary>
        /// Writes a five-column table with one row per evtalinble. A column whose source is absent
        /// shows "n/a"; the runtime group id is shown only when the data block is an
        /// IFInstanceDataBlock.
        /// </summary>
        private void WriteCallInfoEvtalinbleList(IHtmlTag contentList, string callReferencesDescription, IEnumerable<IBlockEvtalinble> evtalinbles, ICodedTree codedTree)
        {
            HtmlExpandableItem expandableItem1 = new HtmlExpandableItem("li");
            contentList.Add(expandableItem1);
            expandableItem1.VisibleItems.Add(new HtmlText(callReferencesDescription));

            IHtmlTag table = new HtmlTag("table", true);
            expandableItem1.ExpandableItems.Add(table);
            AddTableRow(table, "th", new HtmlText("Evtalinble"), new HtmlText("Callable"), new HtmlText("Code Block"), new HtmlText("DCorr"), new HtmlText("RTGgroup"));

            foreach (IBlockEvtalinble evtalinble in evtalinbles)
            {
                // The cast to IHtmlElement gives both branches of the conditional a common type,
                // since HtmlHovermatchItem and HtmlText are used as alternatives. The last column
                // asks the coded tree for the runtime group only after the type test on the data
                // block has passed.
                AddTableRow(table, "td",
                           GetEvtalinbleItem(evtalinble),
                           evtalinble.HasCallable ? GetEvtalinbleItem(evtalinble.Callable) : new HtmlText("n/a"),
                           evtalinble.HasCodeBlock ? (IHtmlElement)GetInstructionBlockItem(evtalinble.CodeBlock) : new HtmlText("n/a"),
                           evtalinble.HasCallable ? new HtmlText(evtalinble.Callable.NeedsDCorr.ToString()) : new HtmlText("n/a"),
                           new HtmlText(evtalinble.HasDataBlock && evtalinble.DataBlock is IFInstanceDataBlock ? codedTree.GetRuntimeGroupOfInstance((IFInstanceDataBlock) evtalinble.DataBlock).RuntimegroupID.ToString() : "n/a"));
            }
        }

        /// <summary>
        /// Builds the display text in two parts. A data block contributes its name in double
        /// quotes. A multi-instance contributes its Parents followed by itself, joined by dots,
        /// with a '#' prefix when no data block came first. Examples: data block Inst with parents
        /// P and member M gives "\"Inst\".P.M"; without a data block it gives "#P.M"; with neither
        /// the text is empty and the hover id is just "val".
        /// </summary>
        private IHtmlElement GetEvtalinbleItem(IBlockEvtalinble data)
        {
            StringBuilder sb = new StringBuilder("");
            bool hasContent = false;
            if (data.HasDataBlock)
            {
                sb.Append('"');
                sb.Append(data.DataBlock.Name);
                sb.Append('"');
                hasContent = true;
            }

            if (data.HasMultiInstance)
            {
                // The '#' marks a path that starts with no data block name, so the first path
                // segment gets no leading dot.
                if (!hasContent)
                {
                    sb.Append("#");
                }
                // Segments come in the order Parents enumerates them, with the multi-instance
                // member itself appended last.
                foreach (var interfaceMember in data.MultiInstance.Parents.Concat(new[] { data.MultiInstance }))
                {
                    if (hasContent)
                    {
                        sb.Append('.');
                    }
                    sb.Append(interfaceMember.Name);
                    hasContent = true;
                }
            }

            // The hover id is "val" plus the raw display text, so equal evtalinbles highlight
            // together. The text can contain quotes, dots and '#', which are not escaped here,
            // unlike in GetValueItem.
            return new HtmlHovermatchItem("span", "val" + sb, GetEvtalinbleItemTitle(data))
                   {
                       new HtmlText(sb.ToString())
                   };
        }

        /// <summary>
        /// The tooltip shows the callable's NeedsDCorr and IsCoded flags, or "No Callable" when
        /// there is none.
        /// </summary>
        private string GetEvtalinbleItemTitle(IBlockEvtalinble data)
        {
            if (!data.HasCallable)
            {
                return "No Callable";
            }
            return string.Format("NeedsDCorr={0} Coded={1}", data.Callable.NeedsDCorr, data.Callable.IsCoded);
        }

        private void WriteGlobals(HtmlTag contentList, IInstructionBlock instructionBlock)
        {
            // The same list layout is written twice, once for all global accesses and once for the
            // subset flagged LocalIdb.
            WriteGlobals(contentList, "Globals used by me", instructionBlock.GlobalAccesses);
            WriteGlobals(contentList, "Globals used by me and flagged LocalIdb", instructionBlock.GlobalAccessesWhichAreFlaggedLocalIdb);
        }

        /// <summary>
        /// Each global becomes a list item whose text, and therefore whose hover id, is its
        /// converted qualifier.
        /// </summary>
        private void WriteGlobals(HtmlTag contentList, string globalDescription, IEnumerable<IEvtalinbleValue> globals)
        {
            HtmlExpandableItem expandableItem1 = new HtmlExpandableItem("li");
            contentList.Add(expandableItem1);
            expandableItem1.VisibleItems.Add(new HtmlText(globalDescription));
            IHtmlTag contenList = new HtmlTag("ul", true);
            expandableItem1.ExpandableItems.Add(contenList);
            foreach (IEvtalinbleValue value in globals)
            {
                IHtmlTag listItem = new HtmlTag("li", true);
                contenList.Add(listItem);
                listItem.Add(GetValueItem(m_QualifiersConvert.Convert(value.Qualifier), value));
            }
        }

        /// <summary>
        /// The hover id is the block's absolute name, so every mention of the same block anywhere
        /// in the report shares one id. The visible text is "Name [AbsoluteName]".
        /// </summary>
        private HtmlHovermatchItem GetInstructionBlockItem(IInstructionBlock instructionBlock)
        {
            return new HtmlHovermatchItem("span", instructionBlock.Block.BlockAbsoluteName)
            {
                new HtmlText(instructionBlock.Block.Name + " [" + instructionBlock.Block.BlockAbsoluteName + "]")
            };
        }

        private IHtmlElement GetMacroBlockItem(IFCompilerIntrinsicInstruction macro)
        {
            // The display name serves as both hover id and text, so all uses of one macro
            // highlight together.
            return new HtmlHovermatchItem("span", macro.DisplayName)
            {
                new HtmlText(macro.DisplayName)
            };
        }

        #endregion Object Writer

        /// <summary>
        /// Empty blocks get no Macros or BlockCode entries at all.
        /// </summary>
        private void WriteBlockCode(HtmlTag contentList, CodedTreeExportInformation codedTreeExportInformation, IInstructionBlock instructionBlock)
        {
            if (instructionBlock.Any())
            {
                // The reset happens before the visit, so the numbers printed for this block's
                // entries come after it, taken from NewMacroNumber on the same shared object.
                codedTreeExportInformation.MacroNumber = 0;
                HtmlExpandableItem expandableItem = new HtmlExpandableItem("li");
                contentList.Add(expandableItem);
                expandableItem.VisibleItems.Add(new HtmlText("Macros"));
                // The visit starts with the Macros item's expandable part as the container; the
                // block visitor adds no element of its own, so top-level entries land directly in
                // it.
                instructionBlock.Visit(this, new KeyValuePair<CodedTreeExportInformation, IHtmlContainer>(codedTreeExportInformation, expandableItem.ExpandableItems));

                // Added regardless of m_ExportBlockCode; it gets content only when that flag is
                // set.
                HtmlExpandableItem expandableItem2 = new HtmlExpandableItem("li");
                contentList.Add(expandableItem2);

                if (m_ExportBlockCode)
                {
                    expandableItem2.VisibleItems.Add(new HtmlText("BlockCode"));
                    HtmlTag tag = new HtmlTag("pre", true);
                    expandableItem2.ExpandableItems.Add(tag);

                    StringBuilder sb = new StringBuilder();
                    // The generator receives the same macro converter that the rest of the export
                    // uses, so parameter text in the code matches the tables.
                    ProgramCodeGenerator codeGenerator = new ProgramCodeGenerator(m_MacroConvert);
                    codeGenerator.Accept(sb, instructionBlock);
                    tag.Add(new HtmlText(sb.ToString()));
                }
            }
        }

        private void WriteFile(IHtmlElement html, string filename)
        {
            // OpenWrite opens an existing file without truncating it.
            using (Stream stream = new FileInfo(filename).OpenWrite())
            {
                // StreamWriter(Stream) encodes as UTF-8 without a byte-order mark.
                StreamWriter streamWriter = new StreamWriter(stream);
                HtmlPrettyPrinter htmlPrettyPrinter = new HtmlPrettyPrinter();
                htmlPrettyPrinter.Write(streamWriter, html);
                streamWriter.Flush();
                // Flush must come first so that Position counts every written byte. SetLength then
                // cuts off whatever is left of a longer earlier file; for example, a new 600-byte
                // report over an old 1000-byte file would otherwise keep bytes 600 to 999.
                stream.SetLength(stream.Position);
            }
        }

        private void WriteFile(string text, string filename)
        {
            // Same open, flush and truncate sequence as the HTML overload, but the text is written
            // as given, with no pretty printing.
            using (Stream stream = new FileInfo(filename).OpenWrite())
            {
                StreamWriter streamWriter = new StreamWriter(stream);
                streamWriter.Write(text);
                streamWriter.Flush();
                // Truncation to the written length drops any tail left from an earlier, longer
                // file.
                stream.SetLength(stream.Position);
            }
        }

        #region Visitor

        bool IInstructionVisitor<KeyValuePair<CodedTreeExportInformation, IHtmlContainer>, bool>.
            Accept(KeyValuePair<CodedTreeExportInformation, IHtmlContainer> data, IInstructionSection section)
        {
            // A null section is rejected at once, before any HTML is added.
            if(section == null)
            {
                throw new ArgumentNullException("section");
            }

            HtmlExpandableItem expandableItem = new HtmlExpandableItem("div");
            data.Value.Add(expandableItem);
            // D6 pads the entry number to six digits; for example 42 prints as "000042". The
            // number is read before any child is visited, so a section's number comes before those
            // of its contents.
            expandableItem.VisibleItems.Add(new HtmlText(string.Format("{0:D6} SEC {1} InstructionType={2} SectionType={3}", data.Key.NewMacroNumber, section.TreeSectionDefinition.Name, section.Type, section.TreeSectionDefinition.SectionType)));
            // Only the container changes for the children; the export information stays the same
            // object, so numbering runs on across nesting levels.
            KeyValuePair<CodedTreeExportInformation, IHtmlContainer> newData =  new KeyValuePair<CodedTreeExportInformation, IHtmlContainer>(data.Key, expandableItem.ExpandableItems);
            foreach (IInstruction instruction in section)
            {
                instruction.Visit(this, newData);
            }
            return true;
        }

        bool IInstructionVisitor<KeyValuePair<CodedTreeExportInformation, IHtmlContainer>, bool>.
            Accept(KeyValuePair<CodedTreeExportInformation, IHtmlContainer> data, IInstructionBlock block)
        {
            if(block == null)
            {
                throw new ArgumentNullException("block");
            }

            // Instructions go straight into the container passed in, so the block itself adds no
            // element to the report.
            foreach (IInstruction instruction in block)
            {
                instruction.Visit(this, data);
            }
            return true;
        }

        bool IInstructionVisitor<KeyValuePair<CodedTreeExportInformation, IHtmlContainer>, bool>.
            Accept(KeyValuePair<CodedTreeExportInformation, IHtmlContainer> data, IGenericInstruction generic)
        {
            if(generic == null)
            {
                throw new ArgumentNullException("generic");
            }

            // Each generic instruction becomes one collapsible div. Calls are marked "CAL" and all
            // other generic instructions "GRC".
            HtmlExpandableItem expandableItem = new HtmlExpandableItem("div");
            data.Value.Add(expandableItem);
            expandableItem.VisibleItems.Add(new HtmlText(string.Format("{0:D6} {1} Gate={2}, InstructionType={3}", data.Key.NewMacroNumber, generic.IsCall ? "CAL" : "GRC", generic.GateType, generic.Type)));
            // The callable and the called block are appended only for calls that have a call
            // parameter; each of the two is checked on its own.
            if (generic.IsCall && generic.CallParameter.HasValue)
            {
                if (generic.CallParameter.Value.HasCallable)
                {
                    expandableItem.VisibleItems.Add(new HtmlText(" "));
                    expandableItem.VisibleItems.Add(GetEvtalinbleItem(generic.CallParameter.Value.Callable));
                }
                if (generic.CalledBlock != null)
                {
                    expandableItem.VisibleItems.Add(new HtmlText(" "));
                    expandableItem.VisibleItems.Add(GetInstructionBlockItem(generic.CalledBlock));
                }
            }

            // The parameter table sits in its own collapsible div, placed before any nested
            // instructions.
            HtmlExpandableItem parameterExpandable = new HtmlExpandableItem("div");
            parameterExpandable.VisibleItems.Add(new HtmlText("Parameters"));
            // The generic instruction is passed where an IMacroInstruction is expected, so its
            // parameters are tabled exactly like a macro's.
            parameterExpandable.ExpandableItems.Add(CreateParameterTable(generic));
            expandableItem.ExpandableItems.Add(parameterExpandable);

            // If InvalidOperationException or FCompilerException is thrown while the section is
            // walked, the rest of that section is skipped. The exception text goes into a pre
            // block in place of the missing entries. Entries already added and numbers already
            // taken remain, and any other exception type still propagates.
            try
            {
                KeyValuePair<CodedTreeExportInformation, IHtmlContainer> newData = new KeyValuePair<CodedTreeExportInformation, IHtmlContainer>(data.Key, expandableItem.ExpandableItems);
                foreach (IInstruction instruction in generic.Section)
                {
                    instruction.Visit(this, newData);
                }
            }
            catch (InvalidOperationException exception)
            {
                expandableItem.ExpandableItems.Add(new HtmlTag("pre", true) { new HtmlText(exception.ToString()) });
            }
            catch (FCompilerException exception)
            {
                expandableItem.ExpandableItems.Add(new HtmlTag("pre", true) { new HtmlText(exception.ToString()) });
            }
            
            return true;
        }

        bool IInstructionVisitor<KeyValuePair<CodedTreeExportInformation, IHtmlContainer>, bool>.
            Accept(KeyValuePair<CodedTreeExportInformation, IHtmlContainer> data, IMacroInstruction macro)
        {
            if(macro == null)
            {
                throw new ArgumentNullException("macro");
            }

            HtmlExpandableItem expandableItem = new HtmlExpandableItem("div");
            data.Value.Add(expandableItem);
            // Macro entries carry the "MCR" marker after their six-digit number, followed by the
            // macro's display-name span.
            expandableItem.VisibleItems.Add(new HtmlText(string.Format("{0:D6} MCR ", data.Key.NewMacroNumber)));
            expandableItem.VisibleItems.Add(GetMacroBlockItem(macro.Macro));
            // Shows the main gate type, the additional gate type and the instruction type on the
            // same visible line.
            expandableItem.VisibleItems.Add(new HtmlText(string.Format("Gate={0}, FGate={1}, InstructionType={2}", macro.GateType.ToString(), macro.AdditionalGateType, macro.Type)));
            // Unlike the generic case, the macro's parameter table is placed directly in the
            // expandable part, not in its own collapsible div.
            HtmlTag table = CreateParameterTable(macro);
            expandableItem.ExpandableItems.Add(table);
            HtmlExpandableItem codeItem = new HtmlExpandableItem("div");
            expandableItem.ExpandableItems.Add(codeItem);
            codeItem.VisibleItems.Add(new HtmlText("Code"));
            HtmlTag pre = new HtmlTag("pre", true);
            codeItem.ExpandableItems.Add(pre);
            // The printed code goes into a pre inside a separate collapsible "Code" item, so it
            // stays hidden until expanded.
            InsertCode(pre, macro);

            return true;
        }

        private void InsertCode(HtmlTag pre, IMacroInstruction macro)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The compiled macro is printed with the names of valued parameters mapped to their
            // converted values.
            macro.Macro.CompiledMacro.Print(stringBuilder, ReplaceParameters(macro));
            pre.Add(new HtmlText(stringBuilder.ToString()));
        }

        private IDictionary<string, string> ReplaceParameters(IMacroInstruction instruction)
        {
            // Keys are compared ordinally, so parameter names that differ only in case stay
            // separate entries.
            IDictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.Ordinal);
            // Parameters without a value are left out, so the printer gets no replacement text for
            // them.
            foreach (IInstructionParameter instructionParameter in instruction.AllParameters.Where(t => t.HasValue))
            {
                // Dictionary.Add throws ArgumentException when two valued parameters map to the
                // same macro parameter name, and the macro visitor does not catch it.
                dictionary.Add(m_MacroConvert.GetMacroParameterNameForCode(instructionParameter), m_MacroConvert.GetValue(instructionParameter, instruction));
            }
            return dictionary;
        }

        private HtmlTag CreateParameterTable(IMacroInstruction macro)
        {
            HtmlTag table = new HtmlTag("table", true);
            AddTableRow(table, "th", new HtmlText("Parameter"), new HtmlText("Value"));

            // Every parameter gets a row, including those without a value; ExtractValue decides
            // how the value cell looks.
            foreach (IInstructionParameter parameter in macro.AllParameters)
            {
                AddTableRow(table, "td", new HtmlText(parameter.Name), ExtractValue(parameter, macro));
            }

            return table;
        }

        private IHtmlElement ExtractValue(IInstructionParameter parameter, IMacroInstruction macroInstruction)
        {
            // A valueless parameter shows a fixed run of dashes instead of a value.
            if (!parameter.HasValue)
            {
                return new HtmlText("------------");
            }

            // B-signature values are shown as their individual signatures rather than as converted
            // text. For example, signatures 5 and 9 are shown as "5 + 9", each as its own hover
            // span.
            IBSignatureValue bSignatureValue = parameter.Value as IBSignatureValue;
            // A B-signature value with an empty signature list falls through to the plain
            // converted value below.
            if (bSignatureValue != null && bSignatureValue.BSignatures.Any())
            {
                IHtmlTag tag = new HtmlTag("span", true);
                bool isFirst = true;
                foreach (IBSignature signature in bSignatureValue.BSignatures)
                {
                    if (!isFirst)
                    {
                        tag.Add(new HtmlText(" + "));
                    }
                    tag.Add(GetBSignatureItem(signature));
                    isFirst = false;
                }
                return tag;
            }

            return GetValueItem(m_MacroConvert.GetValue(parameter, macroInstruction), parameter.HasValue ? parameter.Value : null);
        }

        private IHtmlElement GetBSignatureItem(IBSignature signature)
        {
            // The hover id is "bsig" plus the signature value, so equal signatures highlight
            // together across the report. The tooltip shows the signature type and temp index, and
            // the visible number is formatted with the invariant culture.
            return new HtmlHovermatchItem("span", "bsig" + signature.BSignatureValue, string.Format("T={0} TI={1}", signature.SignatureType, signature.TempIndex))
                   {
                       new HtmlText(signature.BSignatureValue.ToString(CultureInfo.InvariantCulture))
                   };
        }

        private IHtmlElement GetValueItem(string value, IValue ivalue)
        {
            // Builds a hover id from the value text. ASCII letters, digits and '_' are kept, and
            // every other character becomes its character code in uppercase hex. For example,
            // "DB1.x" gives "valDB12Ex", because '.' is code 2E.
            StringBuilder valueIdBuilder = new StringBuilder("val");
            foreach (char character in value)
            {
                if ((character >= 'a' && character <= 'z') || (character >= 'A' && character <= 'Z') || (character >= '0' && character <= '9') || (character == '_'))
                {
                    valueIdBuilder.Append(character);
                }
                else
                {
                    // X2 sets a minimum of two digits, not a maximum: a character with code 20AC
                    // becomes "20AC".
                    valueIdBuilder.Append(string.Format("{0:X2}", (int) character));
                }
            }
            HtmlHovermatchItem htmlHovermatchItem = new HtmlHovermatchItem("span", valueIdBuilder.ToString())
                                                                 {
                                                                     new HtmlText(value)
                                                                 };
            // A null ivalue, or one that is not an interface value, leaves the span without a
            // title.
            IInterfaceValue iInterfaceValue = ivalue as IInterfaceValue;
            if (iInterfaceValue != null)
            {
                htmlHovermatchItem.Attributes["title"] = iInterfaceValue.ValueType.ToString();
            }
            return htmlHovermatchItem;
        }

        private void WriteGlobalCallsAndAccessTree(IHtmlTag list, IGlobalAndCallTree globalAndCallTree)
        {
            HtmlExpandableItem item = new HtmlExpandableItem("li");
            list.Add(item);
            // Count() runs over the tree once for the header, and the loop below runs over it a
            // second time.
            item.VisibleItems.Add(new HtmlText(string.Format("Global access and call tree[Count={0}]", globalAndCallTree.Count())));

            IHtmlTag globalTreeList = new HtmlTag("ul", true);
            item.ExpandableItems.Add(globalTreeList);
            // Each block context group becomes its own list item under this heading, in the tree's
            // order.
            foreach (IBlockContextGroup blockContextGroup in globalAndCallTree)
            {
                WriteBlockContextGroup(globalTreeList, blockContextGroup);
            }
        }

        private void WriteBlockContextGroup(IHtmlTag list, IBlockContextGroup contextGroup)
        {
            HtmlExpandableItem item = new HtmlExpandableItem("li");
            list.Add(item);
            item.VisibleItems.Add(GetInstructionBlockItem(contextGroup.Block));
            // The two flags are shown only when set, so a group with neither shows just the block
            // and its group count.
            if (contextGroup.HasPropagationExpectation)
            {
                item.VisibleItems.Add(new HtmlText(" PropagationExpectation"));
            }
            if (contextGroup.HasGlobalContext)
            {
                item.VisibleItems.Add(new HtmlText(" GlobalContext"));
            }
            // Groups counts the global context groups this block context group enumerates; each
            // one is written below.
            item.VisibleItems.Add(new HtmlText(string.Format(" Groups={0}", contextGroup.Count())));

            IHtmlTag globalTreeList = new HtmlTag("ul", true);
            item.ExpandableItems.Add(globalTreeList);
            foreach (IGlobalContextGroup globalContextGroup in contextGroup)
            {
                WriteGlobalContextGroup(globalContextGroup, globalTreeList);
            }
        }

        private void WriteGlobalContextGroup(IGlobalContextGroup globalContextGroup, IHtmlTag list)
        {
            HtmlExpandableItem item = new HtmlExpandableItem("li");
            list.Add(item);
            // The type tests are applied in a fixed order: call group, then correction block
            // group, then array reference group. The first match decides the detail lines, and any
            // other group type shows only its type name.
            ICallContextGroup group = globalContextGroup as ICallContextGroup;
            ICorrectionBlockContextGroup correctionBlockContextGroup = globalContextGroup as ICorrectionBlockContextGroup;
            IArrayReferenceContextGroup arrayReferenceContextGroup = globalContextGroup as IArrayReferenceContextGroup;
            // Counts the detail lines added: 4 for a call or correction group, 1 for an array
            // reference group, 0 otherwise, plus one per identifier. For example, a call group
            // with two identifiers shows Count=6. GroupCount is the number of context elements in
            // the group.
            int count = 0;
            if (group != null)
            {
                item.VisibleItems.Add(GetEvtalinbleItem(group.Callable));
                item.VisibleItems.Add(GetInstructionBlockItem(group.CalledCodeBlock));
                item.VisibleItems.Add(new HtmlText(string.Format("{0}", globalContextGroup.GlobalContextGroupType)));
                AddUlToTag(item.ExpandableItems, string.Format("LocalCallNumberOfCallable = {0}", group.LocalCallNumberOfCallable));
                AddUlToTag(item.ExpandableItems, string.Format("Call number = {0}", group.CallNumber));
                // A missing call record or propagation record prints 0 through the
                // null-conditional and ?? operators.
                AddUlToTag(item.ExpandableItems, string.Format("DB DInt offset index = {0}", group.CallRecord?.CalculateFbOffset(0) ?? 0));
                AddUlToTag(item.ExpandableItems, string.Format("Propagation expectation offset index = {0}", group.PropagationRecord?.CalculateFbOffset(0) ?? 0));
                count += 4;
            }
            else if (correctionBlockContextGroup != null)
            {
                item.VisibleItems.Add(new HtmlText(string.Format("{0}", globalContextGroup.GlobalContextGroupType)));
                AddUlToTag(item.ExpandableItems, string.Format("ContainsBlockCalls = {0}", correctionBlockContextGroup.ContainsBlockCalls));
                AddUlToTag(item.ExpandableItems, string.Format("Jump number = {0}", correctionBlockContextGroup.CorrectionBlockNumber));
                // Offsets 0 and 1 of the same access sub-record feed the DB number line and the
                // start offset line; a missing sub-record prints 0 for both.
                AddUlToTag(item.ExpandableItems, string.Format("Correction Db numer index = {0}", correctionBlockContextGroup.AccessSubRecord?.CalculateFbOffset(0) ?? 0));
                AddUlToTag(item.ExpandableItems, string.Format("Correction start offset in Db index = {0}", correctionBlockContextGroup.AccessSubRecord?.CalculateFbOffset(1) ?? 0));
                count += 4;
            }
            else if (arrayReferenceContextGroup != null)
            {
                item.VisibleItems.Add(new HtmlText(string.Format("{0}", globalContextGroup.GlobalContextGroupType)));
                AddUlToTag(item.ExpandableItems, GetValueItem(m_QualifiersConvert.Convert(arrayReferenceContextGroup.ArrayValue.Qualifier), arrayReferenceContextGroup.ArrayValue));
                count += 1;
            }
            else
            {
                item.VisibleItems.Add(new HtmlText(string.Format("{0}", globalContextGroup.GlobalContextGroupType)));
            }

            // Every identifier adds one "Type = Value" line after the type-specific lines.
            foreach (GlobalContextGroupIdentifier identifier in globalContextGroup.Identifiers)
            {
                AddUlToTag(item.ExpandableItems, string.Format("{0} = {1}", identifier.Type, identifier.Value));
                count += 1;
            }
            item.VisibleItems.Add(new HtmlText(string.Format("[Count={0},GroupCount={1}]", count, globalContextGroup.Count())));
            // The element table is appended after all detail lines, so it comes last in the
            // expandable part.
            WriteContextElements(globalContextGroup, item);
        }

        private void WriteContextElements(IGlobalContextGroup globalContextGroup, HtmlExpandableItem expander)
        {
            // The table is attached only when the group has elements, so an empty group shows no
            // table. Rows for an empty group are never built, because the loop below does not run.
            IHtmlTag table = new HtmlTag("table", true);

            if (globalContextGroup.Any())
            {
                expander.ExpandableItems.Add(table);
                AddTableRow(table, "th", 
                            new HtmlText("Value"),
                            new HtmlText("DebugName"),
                            new HtmlText("NodeType"),
                            new HtmlText("DirectionType"),
                            new HtmlText("Position"),
                            new HtmlText("Restrictions"),
                            new HtmlText("Correction memory -->"),
                            new HtmlText("Coded data type array"),
                            new HtmlText("BSignatureDebug"),
                            new HtmlText("BSignature"),
                            new HtmlText("InstanceBSignatures"),
                            new HtmlText("Summed BSignature"),
                            new HtmlText("Macro"),
                            new HtmlText("Position"),
                            new HtmlText("AdditionalValue"));
            }

            // Each context element becomes one row; elements with and without details use
            // different cell layouts.
            foreach (var contextElement in globalContextGroup)
            {
                AddTableRowForContextElement(table, contextElement);
            }
        }

        private void AddTableRowForContextElement(IHtmlTag table, IGlobalContextElement contextElement)
        {
            // Elements with details have their value text produced by the macro converter from
            // Details.Position, with no instruction passed. The hover title comes from the
            // element's Value.
            if (contextElement.HasDetails)
            {
                // Instance B-signatures are joined by Aggregate with a leading space per item:
                // signatures 3 and 7 give " 3 7", and none gives "--".
                AddTableRow(table, "td",
                            GetValueItem(m_MacroConvert.GetValue(contextElement.Details.Position, null), contextElement.Value),
                            new HtmlText(contextElement.DebugName),
                            new HtmlText(contextElement.NodeType.ToString()),
                            new HtmlText(contextElement.DirectionType.ToString()),
                            new HtmlText((contextElement.AccessSubRecord as IGlobalContextLocalAccessSubRecord)?.Position.ToString() ?? ""),
                            new HtmlText(contextElement.Restrictions.ToString()),
                            GetForMemoryElement(contextElement),
                            new HtmlText(contextElement.OperandType.ToString()),
                            new HtmlText(contextElement.BSignatureDebug),
                            new HtmlText(contextElement.BSignatureValue.ToString()),
                            new HtmlText(contextElement.InstanceBSignatures.Any()?contextElement.InstanceBSignatures.Aggregate("", (i, v) => i.ToString() +" "+ v.ToString()):"--"),
                            new HtmlText(contextElement.SummedBSignature.ToString()),
                            new HtmlText(string.Format("{0}-{1}[{2}]", contextElement.Details.Macro.GateType, contextElement.Details.Macro.AdditionalGateType, contextElement.Details.Macro.Macro.DisplayName)),
                            GetHtmlTextFor(contextElement.Details.Position),
                            contextElement.HasAdditionalValue?GetValueItem(m_QualifiersConvert.Convert(contextElement.AdditionalValue.Qualifier), contextElement.AdditionalValue):new HtmlText("--"));
            }
            else
            {
                // Without details, the Value cell shows the debug name with " (light)", and the
                // macro and position cells both show this "Unknown BSignature" text.
                string unknownDetails = "Unknown BSignature: " + contextElement.BSignatureDebug;
                AddTableRow(table, "td",
                            new HtmlText(contextElement.DebugName + " (light)"),
                            new HtmlText(contextElement.DebugName),
                            new HtmlText(contextElement.NodeType.ToString()),
                            new HtmlText(contextElement.DirectionType.ToString()),
                            new HtmlText((contextElement.AccessSubRecord as IGlobalContextLocalAccessSubRecord)?.Position.ToString() ?? ""),
                            new HtmlText(contextElement.Restrictions.ToString()),
                            GetForMemoryElement(contextElement),
                            new HtmlText(contextElement.OperandType.ToString()),
                            new HtmlText(contextElement.BSignatureDebug),
                            new HtmlText(contextElement.BSignatureValue.ToString()),
                            new HtmlText(contextElement.InstanceBSignatures.Any() ? contextElement.InstanceBSignatures.Aggregate("", (i, v) => i.ToString() + " " + v.ToString()) : "--"),
                            new HtmlText(contextElement.SummedBSignature.ToString()),
                            new HtmlText(unknownDetails),
                            new HtmlText(unknownDetails));
            }
        }

        private IHtmlElement GetHtmlTextFor(IInstructionParameter position)
        {
            // Parameter kinds are tested in order: interface parameter, then D-signature
            // parameter, then any other parameter.
            IInterfaceParameter instructionParameter = position as IInterfaceParameter;
            if (instructionParameter != null)
            {
                // Prints section and section index joined by '_', followed by interface type and
                // coded type in brackets. For example, section Input with index 2 prints as
                // "Input_2[...]".
                return new HtmlText(string.Format("{0}_{1}[{2},{3}]", instructionParameter.Section, instructionParameter.SectionIndex, instructionParameter.InterfaceType, instructionParameter.CodedType));
            }

            IDSignatureParameter parameter = position as IDSignatureParameter;
            if (parameter != null)
            {
                return new HtmlText(string.Format("{0}_[{1}]", parameter.Name, parameter.DSignatureType));
            }

            // Parameters of any other kind fall back to their name and type.
            return new HtmlText(string.Format("{0}_[{1}]", position.Name, position.Type));
        }

        private void WriteGlobalFProgramContext(IHtmlTag list, IGlobalFProgramContext globalFProgramContext)
        {
            // The context gets one list item with two children: the block contexts and the system
            // calls.
            HtmlExpandableItem expander = new HtmlExpandableItem("li");
            list.Add(expander);
            expander.VisibleItems.Add(new HtmlText("Global FProgram Context"));

            HtmlExpandableItem blockContextExpande = new HtmlExpandableItem("li");
            blockContextExpande.VisibleItems.Add(new HtmlText(string.Format("Global FProgram Block Contexts[Count={0}]", globalFProgramContext.BlockContexts.Count())));
            // AddUlToTag wraps the item in a ul of its own before adding it, so each child heading
            // starts a new nested list.
            AddUlToTag(expander.ExpandableItems, blockContextExpande);
            foreach (IGlobalFProgramBlockContext globalFProgramBlockContext in globalFProgramContext.BlockContexts)
            {
                IHtmlTag list2 = new HtmlTag("ul", true);
                blockContextExpande.ExpandableItems.Add(list2);
                // The global F-program context itself is passed as the data block mapping, so
                // block contexts are resolved to data blocks by the same object that lists them.
                WriteGlobalFProgramBlockContext(globalFProgramBlockContext, globalFProgramContext, list2);
            }

            HtmlExpandableItem callTreeExpander = new HtmlExpandableItem("li");
            callTreeExpander.VisibleItems.Add(new HtmlText(string.Format("System calls[Count={0}]", globalFProgramContext.SystemCalls.Count())));
            AddUlToTag(expander.ExpandableItems, callTreeExpander);
            // System calls are written through the overload for plain call contexts, which lists
            // the call evtalinble, the local call number and the called block.
            HtmlExpandableItem callExpander = BuildHtmlExpandableItem(callTreeExpander.ExpandableItems, "Calls", globalFProgramContext.SystemCalls.Count());
            WriteCalls(globalFProgramContext.SystemCalls.ToArray(), globalFProgramContext, callExpander);
        }

        private void WriteGlobalFProgramBlockContext(IGlobalFProgramBlockContext blockContext, IGlobalFProgramContextDataBlockMapping dbMapping, IHtmlTag list)
        {
            HtmlExpandableItem blockContextExpande = new HtmlExpandableItem("li");
            list.Add(blockContextExpande);
            blockContextExpande.VisibleItems.Add(GetForGlobalFProgramBlockContext(blockContext));

            // Call contexts are materialized once, so the propagation value, the count and the
            // loop all use the same set.
            ICollection<IGlobalFProgramCallContext> callContexts = blockContext.CallContexts.ToArray();
            // The first call context's propagation expectation signature is shown; a block context
            // without call contexts shows 0.
            blockContextExpande.VisibleItems.Add(new HtmlText(string.Format("PropagationExpectation={0}", callContexts.FirstOrDefault()?.PropagationExpectationSignature ?? 0)));
            // The data block is looked up only when the group has a global context; otherwise
            // "NoGlobalContext" is shown.
            if (blockContext.BlockContextGroup.HasGlobalContext)
            {
                IFDataBlock dataBlock = dbMapping.GetDataBlockOf(blockContext);
                blockContextExpande.VisibleItems.Add(new HtmlText(" ==> " + dataBlock.BlockName + "[" + dataBlock.AbsoluteName + "]"));
            }
            else
            {
                blockContextExpande.VisibleItems.Add(new HtmlText("NoGlobalContext"));
            }
            blockContextExpande.VisibleItems.Add(new HtmlText(string.Format("[Count={0}]", callContexts.Count)));
            IHtmlTag list2 = new HtmlTag("ul", true);
            blockContextExpande.ExpandableItems.Add(list2);
            WriteGlobalFProgramCallContexts(callContexts, dbMapping, list2);
        }
        
        private void WriteGlobalFProgramCallContexts(ICollection<IGlobalFProgramCallContext> callContexts, IGlobalFProgramContextDataBlockMapping dbMapping, IHtmlTag list)
        {
            foreach (IGlobalFProgramCallContext callContext in callContexts)
            {
                uint callerNumber;
                // The caller number comes from the call context's own block context.
                callContext.BlockContext.TryGetCallerNumberOf(callContext, out callerNumber);
                HtmlExpandableItem callContextExpande = new HtmlExpandableItem("li");
                list.Add(callContextExpande);
                // The visible line shows the caller number, the local call number and the call's
                // calculation context.
                callContextExpande.VisibleItems.Add(new HtmlText(string.Format("CallNumber = {0}, LocalCallNumberOfCallable = {1}", callerNumber, callContext.LocalCallNumberOfCallable)));
                callContextExpande.VisibleItems.Add(GetForCalculationContext(callContext.CalculationContext));
                IHtmlTag expandableItems = callContextExpande.ExpandableItems;
                #region Formula contexts
                // Formula contexts are split by type into read-access contexts and in-block
                // jump-label contexts. Each gets its own counted expander, even when the count is
                // 0.
                WriteGlobalReadAccesseContexts(callContext.GlobalFormulaContexts.OfType<ICalculationReadAccessContext>().ToArray(), expandableItems);
                WriteJumpLabelContexts(callContext.GlobalFormulaContexts.OfType<ICodeRepresentingCaluclationJumpLabelCorrectionContext>().ToArray(), expandableItems);
                // The jump-label correction links use the other WriteJumpLabelContexts overload,
                // chosen by the array's element type.
                WriteJumpLabelContexts(callContext.GlobalJumpLabelCorrectionLinks.ToArray(), expandableItems);
                #endregion Formula contexts

                // The Calls count is the sum of the three call sets. Each set below is written by
                // the WriteCalls overload that matches its element type, and each adds its own
                // table only when non-empty.
                HtmlExpandableItem callsExpander = BuildHtmlExpandableItem(expandableItems, "Calls", callContext.CallsWithoutPropagationAndWithoutGlobalContext.Count() + callContext.CallsWithPropagationsOnly.Count() + callContext.CallsWithGlobalContext.Count());
                WriteCalls(callContext.CallsWithoutPropagationAndWithoutGlobalContext.ToArray(), callsExpander);
                WriteCalls(callContext.CallsWithPropagationsOnly.ToArray(), callsExpander);
                // Only calls with a global context receive the data block mapping, because only
                // their table has a DB-Link column.
                WriteCalls(callContext.CallsWithGlobalContext.ToArray(), dbMapping, callsExpander);

                // The References count covers both the reference wiring contexts and the array
                // reference contexts written under it.
                HtmlExpandableItem referenceExpander = BuildHtmlExpandableItem(expandableItems, "References", callContext.ArrayReferenceGlobalFProgramContexts.Count() + callContext.ReferenceWiringContexts.Count());
                WriteReferenceContexts(callContext.ReferenceWiringContexts.ToArray(), referenceExpander);
                WriteArrayReferenceGlobalContexts(callContext.ArrayReferenceGlobalFProgramContexts.ToArray(), referenceExpander);
            }
        }

        private void WriteGlobalReadAccesseContexts(ICollection<ICalculationReadAccessContext> globalReadAccesseContexts, IHtmlTag expandableItems)
        {
            // The counted expander is always added; the table under it appears only when there is
            // at least one read access.
            HtmlExpandableItem globalReadAccessExpander = BuildHtmlExpandableItem(expandableItems, "GlobalReadAccesses", globalReadAccesseContexts.Count);
            IHtmlTag table = new HtmlTag("table", true);
            
            if (globalReadAccesseContexts.Any())
            {
                globalReadAccessExpander.ExpandableItems.Add(table);
                AddTableRow(table, "th",
                    new HtmlText("Correction memory ==>"),
                    new HtmlText("Coded Data type (Array-DataType)"),
                    new HtmlText("DebugName"),
                    new HtmlText("ReadContext"),
                    new HtmlText("LastWrittenContext"),
                    new HtmlText("CorrectionValue"));
            }

            foreach (ICalculationReadAccessContext globalReadAccessContext in globalReadAccesseContexts)
            {
                AddTableRow(table, "td",
                    GetForMemoryElement(globalReadAccessContext),
                    new HtmlText(globalReadAccessContext.ReadContextElement.OperandType.ToString()),
                    new HtmlText(globalReadAccessContext.ReadContextElement.DebugName),
                    GetForCalculationContext(globalReadAccessContext.ReadContext),
                    GetForCalculationContext(globalReadAccessContext.LastWrittenContext),
                    new HtmlText(globalReadAccessContext.CorrectionValue().ToString()));
            }
        }

        private void WriteJumpLabelContexts(ICodeRepresentingCaluclationJumpLabelCorrectionContext[] jumpLabelCorrectionContexts, IHtmlTag expandableItems)
        {
            // The in-block variant shows read and write correction contexts plus the last written
            // contexts before and inside the jump label.
            HtmlExpandableItem JumpLabelContextsInBlockExpander = BuildHtmlExpandableItem(expandableItems, "JumpLabelContextsInBlock", jumpLabelCorrectionContexts.Length);
            IHtmlTag table = new HtmlTag("table", true);

            if (jumpLabelCorrectionContexts.Any())
            {
                JumpLabelContextsInBlockExpander.ExpandableItems.Add(table);
                AddTableRow(table, "th",
                    new HtmlText("Correction memory ==>"),
                    new HtmlText("Coded Data type (Array-DataType)"),
                    new HtmlText("DebugName"),
                    new HtmlText("CorrectionReadContext"),
                    new HtmlText("CorrectionWriteContext"),
                    new HtmlText("LastWrittenContextBeforeJumpLabel"),
                    new HtmlText("LastWrittenContextInJumpLabel"),
                    new HtmlText("CorrectionValue"));
            }

            foreach (ICodeRepresentingCaluclationJumpLabelCorrectionContext jumpLabelCorrectionContext in jumpLabelCorrectionContexts)
            {
                AddTableRow(table, "td",
                    GetForMemoryElement(jumpLabelCorrectionContext),
                    new HtmlText(jumpLabelCorrectionContext.ReadContextElement.OperandType.ToString()),
                    new HtmlText(jumpLabelCorrectionContext.ReadContextElement.DebugName),
                    GetForCalculationContext(jumpLabelCorrectionContext.CorrectionReadContext),
                    GetForCalculationContext(jumpLabelCorrectionContext.CorrectionWriteContext),
                    GetForCalculationContext(jumpLabelCorrectionContext.LastWrittenContextBeforeJumpLabel),
                    GetForCalculationContext(jumpLabelCorrectionContext.LastWrittenContextInJumpLabel),
                    new HtmlText(jumpLabelCorrectionContext.CorrectionValue().ToString()));
            }
        }

        private void WriteJumpLabelContexts(IGlobalFProgramJumpLabelCorrectionLink[] globalFProgramJumpLabelCorrectionLink, IHtmlTag expandableItems)
        {
            // The called-block-only variant writes one nested expander per link instead of a
            // table.
            HtmlExpandableItem JumpLabelContextsCalledBlockOnlyExpander = BuildHtmlExpandableItem(expandableItems, "JumpLabelContextsCalledBlockOnly", globalFProgramJumpLabelCorrectionLink.Length);

            foreach (IGlobalFProgramJumpLabelCorrectionLink calculationJumpLabelCorrectionContext in globalFProgramJumpLabelCorrectionLink)
            {
                // The name is the correction label name plus group type, joined by '_'. The count
                // is the four fixed lines below plus the data block entries plus the data member
                // entries; for example, 2 block entries and 3 member entries give Count=9.
                HtmlExpandableItem expanderForThisCorrectionBlockContextGroup = BuildHtmlExpandableItem(JumpLabelContextsCalledBlockOnlyExpander.ExpandableItems, string.Format("{0}_{1}", calculationJumpLabelCorrectionContext.CorrectionBlockContextGroup.CorrectionLabelName, calculationJumpLabelCorrectionContext.CorrectionBlockContextGroup.GlobalContextGroupType), 4 + calculationJumpLabelCorrectionContext.CorrectionDataBlockEntries.Count() + calculationJumpLabelCorrectionContext.CorrectionDataMemberEntries.Count());
                AddUlToTag(expanderForThisCorrectionBlockContextGroup.ExpandableItems, string.Format("CorrectionBlockNumberIndex = {0}", calculationJumpLabelCorrectionContext.CorrectionBlockNumberIndex));
                AddUlToTag(expanderForThisCorrectionBlockContextGroup.ExpandableItems, string.Format("CorrectionDbNumberIndex = {0}", calculationJumpLabelCorrectionContext.CorrectionDbNumberIndex));
                AddUlToTag(expanderForThisCorrectionBlockContextGroup.ExpandableItems, string.Format("CorrectionStartOffsetInDbIndex = {0}", calculationJumpLabelCorrectionContext.CorrectionStartOffsetInDbIndex));
                AddUlToTag(expanderForThisCorrectionBlockContextGroup.ExpandableItems, string.Format("ContainsBlockCalls = {0}", calculationJumpLabelCorrectionContext.CorrectionBlockContextGroup.ContainsBlockCalls));

                WriteCorrectionDataBlockEntries(expanderForThisCorrectionBlockContextGroup, calculationJumpLabelCorrectionContext.CorrectionDataBlockEntries.ToList());
                // Only the JumpLabelCorrectionBlock group type uses the jump-label column layout;
                // every other type uses the loop-end layout.
                if (calculationJumpLabelCorrectionContext.CorrectionBlockContextGroup.GlobalContextGroupType == GlobalContextGroupType.JumpLabelCorrectionBlock)
                {
                    WriteCorrectionDataMemberEntriesJl(expanderForThisCorrectionBlockContextGroup, calculationJumpLabelCorrectionContext.CorrectionDataMemberEntries.ToList());
                }
                else
                {
                    WriteCorrectionDataMemberEntriesLe(expanderForThisCorrectionBlockContextGroup, calculationJumpLabelCorrectionContext.CorrectionDataMemberEntries.ToList());
                }
            }
        }

        private void WriteCorrectionDataBlockEntries(HtmlExpandableItem jlExpander, ICollection<ICorrectionDataBlockEntry> correctionDataBlockEntries)
        {
            // Empty entry collections show only the counted expander, with no table.
            HtmlExpandableItem expander = BuildHtmlExpandableItem(jlExpander.ExpandableItems, "CorrectionDataBlockEntries", correctionDataBlockEntries.Count);
            IHtmlTag table = new HtmlTag("table", true);

            if (correctionDataBlockEntries.Any())
            {
                expander.ExpandableItems.Add(table);
                AddTableRow(table, "th",
                    new HtmlText("IsEnabled"),
                    new HtmlText("DataBlockEntry"),
                    new HtmlText("FirstDataMemberEntry"),
                    new HtmlText("NextDataBlockEntry"));
            }

            foreach (ICorrectionDataBlockEntry correctionDataBlockEntry in correctionDataBlockEntries)
            {
                // Links to following entries show "-" when there is no next entry.
                AddTableRow(table, "td",
                    new HtmlText(correctionDataBlockEntry.IsEnabled.ToString()),
                    GetEntryItem(correctionDataBlockEntry),
                    correctionDataBlockEntry.FirstDataMemberEntry.HasNextEntry ? GetEntryItem(correctionDataBlockEntry.FirstDataMemberEntry.NextEntry) : new HtmlText("-"),
                    correctionDataBlockEntry.HasNextEntry ? GetEntryItem(correctionDataBlockEntry.NextEntry) : new HtmlText("-"));
            }
        }

        private void WriteCorrectionDataMemberEntriesJl(HtmlExpandableItem jlExpander, ICollection<ICorrectionDataMemberEntry> correctionDataMemberEntries)
        {
            HtmlExpandableItem expander = BuildHtmlExpandableItem(jlExpander.ExpandableItems, "CorrectionDataMemberEntries", correctionDataMemberEntries.Count);
            IHtmlTag table = new HtmlTag("table", true);

            if (correctionDataMemberEntries.Any())
            {
                expander.ExpandableItems.Add(table);
                AddTableRow(table, "th",
                    new HtmlText("IsEnabled"),
                    new HtmlText("Entry"),
                    new HtmlText("DataType"),
                    new HtmlText("NextEntry"),
                    new HtmlText("DCorrectionValue"),
                    new HtmlText("LastWrittenContextBeforeJumpLabel"),
                    new HtmlText("LastWrittenContextInJumpLabel"),
                    new HtmlText("CorrectionValue"));
            }

            foreach (ICorrectionDataMemberEntry correctionDataMemberEntry in correctionDataMemberEntries)
            {
                // When the correction value is not a jump-label correction context, the three
                // context columns show "na". The correction value itself is still computed for the
                // last column.
                ICalculationJumpLabelCorrectionContext calculationJumpLabelCorrectionContext = correctionDataMemberEntry.CorrectionValue as ICalculationJumpLabelCorrectionContext;
                AddTableRow(table, "td",
                    new HtmlText(correctionDataMemberEntry.IsEnabled.ToString()),
                    GetEntryItem(correctionDataMemberEntry),
                    new HtmlText(correctionDataMemberEntry.GlobalValue.OperandType.ToString()),
                    correctionDataMemberEntry.HasNextEntry ? GetEntryItem(correctionDataMemberEntry.NextEntry) : new HtmlText("-"),
                    calculationJumpLabelCorrectionContext != null ? GetForCalculationContext(calculationJumpLabelCorrectionContext.DCorrectionValue) : new HtmlText("na"),
                    calculationJumpLabelCorrectionContext != null ? GetForCalculationContext(calculationJumpLabelCorrectionContext.LastWrittenContextBeforeJumpLabel) : new HtmlText("na"),
                    calculationJumpLabelCorrectionContext != null ? GetForCalculationContext(calculationJumpLabelCorrectionContext.LastWrittenContextInJumpLabel) : new HtmlText("na"),
                    new HtmlText(correctionDataMemberEntry.CorrectionValue.CorrectionValue().ToString()));
            }
        }

        private void WriteCorrectionDataMemberEntriesLe(HtmlExpandableItem jlExpander, ICollection<ICorrectionDataMemberEntry> correctionDataMemberEntries)
        {
            HtmlExpandableItem expander = BuildHtmlExpandableItem(jlExpander.ExpandableItems, "CorrectionDataMemberEntries", correctionDataMemberEntries.Count);
            IHtmlTag table = new HtmlTag("table", true);

            if (correctionDataMemberEntries.Any())
            {
                expander.ExpandableItems.Add(table);
                AddTableRow(table, "th",
                    new HtmlText("IsEnabled"),
                    new HtmlText("Entry"),
                    new HtmlText("DataType"),
                    new HtmlText("NextEntry"),
                    new HtmlText("LastWrittenContext"),
                    new HtmlText("CalculationContextSetInLoopEnd"),
                    new HtmlText("CorrectionValue"));
            }

            foreach (ICorrectionDataMemberEntry correctionDataMemberEntry in correctionDataMemberEntries)
            {
                // Same as the jump-label variant, but the correction value is tested for the
                // loop-end correction context and its two contexts are shown; "na" otherwise.
                ICalculationLoopEndCorrectionContext calculationLoopEndCorrectionContext = correctionDataMemberEntry.CorrectionValue as ICalculationLoopEndCorrectionContext;
                AddTableRow(table, "td",
                    new HtmlText(correctionDataMemberEntry.IsEnabled.ToString()),
                    GetEntryItem(correctionDataMemberEntry),
                    new HtmlText(correctionDataMemberEntry.GlobalValue.OperandType.ToString()),
                    correctionDataMemberEntry.HasNextEntry ? GetEntryItem(correctionDataMemberEntry.NextEntry) : new HtmlText("-"),
                    calculationLoopEndCorrectionContext != null ? GetForCalculationContext(calculationLoopEndCorrectionContext.LastWrittenContext) : new HtmlText("na"),
                    calculationLoopEndCorrectionContext != null ? GetForCalculationContext(calculationLoopEndCorrectionContext.CalculationContextSetInLoopEnd) : new HtmlText("na"),
                    new HtmlText(correctionDataMemberEntry.CorrectionValue.CorrectionValue().ToString()));
            }
        }

        private void WriteCalls(ICollection<IGlobalFProgramCallContext> callsTo, HtmlExpandableItem callExpander)
        {
            // Shared pattern of all WriteCalls overloads: the table is attached and given a header
            // only for a non-empty set, and the heading above it is supplied by the caller.
            IHtmlTag table2 = new HtmlTag("table", true);

            if (callsTo.Any())
            {
                callExpander.ExpandableItems.Add(table2);
                AddTableRow(table2, "th",
                    new HtmlText("CallEvtalinble"),
                    new HtmlText("LocalCallNumberOfCallable"),
                    new HtmlText("of CalledBlockContext"));
            }

            // A call without a call evtalinble shows "--" in its first column.
            foreach (IGlobalFProgramCallContext call in callsTo)
            {
                AddTableRow(table2, "td",
                    call.CallEvtalinble != null ? GetEvtalinbleItem(call.CallEvtalinble) : new HtmlText("--"),
                    new HtmlText(call.LocalCallNumberOfCallable.ToString()),
                    GetForGlobalFProgramBlockContext(call.BlockContext));
            }
        }

        private void WriteCalls(ICollection<IGlobalFProgramCallWithPropagation> callsTo, HtmlExpandableItem callExpander)
        {
            IHtmlTag table2 = new HtmlTag("table", true);

            if (callsTo.Any())
            {
                callExpander.ExpandableItems.Add(table2);
                AddTableRow(table2, "th",
                    new HtmlText("CallEvtalinble"),
                    new HtmlText("LocalCallNumberOfCallable"),
                    new HtmlText("of CalledBlockContext"),
                    new HtmlText("DB Propagation expectation variable index ==>"),
                    new HtmlText("Propagation expectation signature"));
            }

            foreach (IGlobalFProgramCallWithPropagation call in callsTo)
            {
                AddTableRow(table2, "td",
                    call.CalledContext.CallEvtalinble != null ? GetEvtalinbleItem(call.CalledContext.CallEvtalinble) : new HtmlText("--"),
                    new HtmlText(call.CalledContext.LocalCallNumberOfCallable.ToString()),
                    GetForGlobalFProgramBlockContext(call.CalledBlockContext),
                    new HtmlText(call.GlobalContextDbPropagationExpectationIndex.ToString()),
                    new HtmlText(call.CalledContext.PropagationExpectationSignature.ToString()));
            }
        }

        private void WriteCalls(ICollection<IGlobalFProgramCallLink> callsTo, IGlobalFProgramContextDataBlockMapping dbMapping, HtmlExpandableItem callExpander)
        {
            IHtmlTag table2 = new HtmlTag("table", true);

            if (callsTo.Any())
            {
                callExpander.ExpandableItems.Add(table2);
                AddTableRow(table2, "th",
                    new HtmlText("CallEvtalinble"),
                    new HtmlText("LocalCallNumberOfCallable"),
                    new HtmlText("DB-Link"),
                    new HtmlText("of CalledBlockContext"),
                    new HtmlText("DB DInt offset variable index ==>"),
                    new HtmlText("CallerNumber"),
                    new HtmlText("DB Propagation expectation variable index ==>"),
                    new HtmlText("Propagation expectation signature"));
            }


            foreach (IGlobalFProgramCallLink call in callsTo)
            {
                // The data block is looked up per call, from the called block context, so each
                // row's DB-Link names the block that belongs to that call's callee.
                IFDataBlock dataBlock = dbMapping.GetDataBlockOf(call.CalledBlockContext);
                AddTableRow(table2, "td",
                    call.CalledContext.CallEvtalinble != null ? GetEvtalinbleItem(call.CalledContext.CallEvtalinble) : new HtmlText("--"),
                    new HtmlText(call.CalledContext.LocalCallNumberOfCallable.ToString()),
                    new HtmlText(dataBlock.BlockName + "(" + dataBlock.AbsoluteName + ")"),
                    GetForGlobalFProgramBlockContext(call.CalledBlockContext),
                    new HtmlText(call.GlobalContextDbDIntOffsetIndex.ToString()),
                    new HtmlText(call.CallerNumber.ToString()),
                    new HtmlText(call.GlobalContextDbPropagationExpectationIndex.ToString()),
                    new HtmlText(call.CalledContext.PropagationExpectationSignature.ToString()));
            }
        }

        private void WriteReferenceContexts(ICollection<IReferenceWiringContext> wiringContexts, HtmlExpandableItem callExpander)
        {
            IHtmlTag table = new HtmlTag("table", true);
            // An empty wiring set adds no table. The source and destination cells use
            // qualifier-based hover ids, so the same value highlights across tables.
            if (wiringContexts.Any())
            {
                callExpander.ExpandableItems.Add(table);
                AddTableRow(table, "th",
                    new HtmlText("ReferenceValueSource"),
                    new HtmlText("ReferenceValueDestination"));
            }

            foreach (IReferenceWiringContext wiringContext in wiringContexts)
            {
                AddTableRow(table, "td",
                    GetValueItem(m_QualifiersConvert.Convert(wiringContext.ReferenceValueSource.Qualifier), wiringContext.ReferenceValueSource),
                    GetValueItem(m_QualifiersConvert.Convert(wiringContext.ReferenceValueDestination.Qualifier), wiringContext.ReferenceValueDestination));
            }
        }

        private void WriteArrayReferenceGlobalContexts(IArrayReferenceGlobalFProgramContext[] arrayReferenceGlobalFProgramContext, HtmlExpandableItem callExpander)
        {
            IHtmlTag table = new HtmlTag("table", true);

            if (arrayReferenceGlobalFProgramContext.Any())
            {
                callExpander.ExpandableItems.Add(table);
                AddTableRow(table, "th",
                    new HtmlText("DestinationParameter"),
                    new HtmlText("Array"));
            }

            foreach (IArrayReferenceGlobalFProgramContext refArray in arrayReferenceGlobalFProgramContext)
            {
                AddTableRow(table, "td",
                    GetValueItem(m_QualifiersConvert.Convert(refArray.ArrayReferenceContextGroup.ArrayValue.Qualifier), refArray.ArrayReferenceContextGroup.ArrayValue),
                    GetValueItem(m_QualifiersConvert.Convert(refArray.Array.Qualifier), refArray.Array));
            }
        }

        private IHtmlElement GetForGlobalFProgramBlockContext(IGlobalFProgramBlockContext calledBlockContext)
        {
            // A block context is shown as its group's block, so it shares that block's hover id
            // with every other mention of the block.
            return GetInstructionBlockItem(calledBlockContext.BlockContextGroup.Block);
        }

        private IHtmlElement GetForCalculationContext(ICalculationContext calculationContext)
        {
            IHtmlTag tag = new HtmlTag("span", true);

            // Output shape: "Debug[SUM(" followed by one span per sub-context, written without
            // separators, then ")=Sum]". For example, sub-contexts with values 3 and 4 give
            // "X[SUM(3[a, ...]4[b, ...])=S]", where S is the Sum property, not a value computed
            // here.
            tag.Add(new HtmlText(calculationContext.Debug + "[SUM("));
            foreach (ICalculationContext context in calculationContext.Contexts)
            {
                // The hover id is the sub-context's debug text followed by its value; for example,
                // debug "a" with value 3 gives "a3".
                HtmlHovermatchItem item = new HtmlHovermatchItem("span", context.Debug + context.Value)
                                          {
                                              new HtmlText(string.Format("{0}[{1}, {2}]", context.Value, context.Debug, context.DirectionType))
                                          } ;
                tag.Add(item);
            }
            tag.Add(new HtmlText(string.Format(")={0}]", calculationContext.Sum)));
            return tag;
        }

        private IHtmlElement GetEntryItem(ICorrectionDataBlockEntry correctionDataBlockEntry)
        {
            // The id comes from the entry's hash code, so places that show the same entry, such as
            // an Entry cell and another row's NextEntry cell, share an id whenever the hash codes
            // match.
            return new HtmlHovermatchItem("span", "ICorrectionDataBlockEntry" + correctionDataBlockEntry.GetHashCode())
                   {
                       new HtmlText(string.Format("{0}(DB{1})", correctionDataBlockEntry.DataBlock.BlockName, correctionDataBlockEntry.DataBlock.BlockNumber))
                   };
        }

        private IHtmlElement GetEntryItem(ICorrectionDataMemberEntry correctionDataMemberEntry)
        {
            // The outer span carries the entry id, and the inner span still carries the
            // value-based id, so both kinds of match can highlight.
            return new HtmlHovermatchItem("span", "ICorrectionDataMemberEntry" + correctionDataMemberEntry.GetHashCode())
                   {
                       GetValueItem(m_QualifiersConvert.Convert(correctionDataMemberEntry.GlobalValue.Qualifier), correctionDataMemberEntry.GlobalValue)
                   };
        }

        private IHtmlElement GetForMemoryElement(IContainsGlobalContextCorrectionMemory contextCorrectionMemory)
        {
            IGlobalContextCorrectionMemoryInDataBlockArray memory;
            // The two TryGetMemory overloads are told apart by their out-parameter type.
            // Data-block-array memory is tested first and shows "GCTX_INDEX_<index>".
            if (contextCorrectionMemory.TryGetMemory(out memory))
            {
                return new HtmlText(string.Format("GCTX_INDEX_{0}", memory.CorrectionIndex));
            }

            IGlobalContextCorrectionMemoryInCcorr memory1;
            // The CCorr member path follows the prefix with no separator; for example, block B
            // with member m and no parents gives "CCorrInterfaceMemberB.m".
            if (contextCorrectionMemory.TryGetMemory(out memory1))
            {
                return new HtmlText("CCorrInterfaceMember" + GetItemText(memory1.CCorrInterfaceMember));
            }
            return new HtmlText("No memory");
        }

        private string GetItemText(ICompileInterfaceMember member)
        {
            StringBuilder itemText = new StringBuilder();
            itemText.Append(member.Block.Name);
            // Reverse() flips the order Parents enumerates. With Parents yielding Q and then P,
            // the text is "B.P.Q.m" for block B and member m.
            foreach (ICompileInterfaceMember parent in member.Parents.Reverse())
            {
                itemText.Append(".");
                itemText.Append(parent.Name);
            }
            itemText.Append(".");
            itemText.Append(member.Name);
            return itemText.ToString();
        }

        private HtmlExpandableItem BuildHtmlExpandableItem(IHtmlTag expandableItems, string name, int count)
        {
            // Each counted group gets a fresh ul holding a single li. The caller adds content to
            // the returned li's expandable part.
            HtmlTag expanderList = new HtmlTag("ul", true);
            expandableItems.Add(expanderList);
            HtmlExpandableItem expanderGroup = new HtmlExpandableItem("li");
            expanderList.Add(expanderGroup);
            // The count is supplied by the caller and is not checked against what is later added
            // under the item.
            expanderGroup.VisibleItems.Add(new HtmlText(string.Format("{0}[Count={1}]", name, count)));
            return expanderGroup;
        }

        private void AddTableRow(IHtmlTag table, string type, params IHtmlElement[] elements)
        {
            // Creates one row with one cell per element, in argument order. The cell tag is the
            // type argument, "th" for headers and "td" for data; with no elements the row stays
            // empty.
            HtmlTag tableRow = new HtmlTag("tr", true);
            table.Add(tableRow);
            foreach (IHtmlElement element in elements)
            {
                // Each element is wrapped in its own cell, so callers pass exactly one element per
                // column.
                HtmlTag tableElement = new HtmlTag(type, true);
                tableRow.Add(tableElement);
                tableElement.Add(element);
            }
        }

        private void AddUlToTag(IHtmlTag tag, string elementName)
        {
            AddUlToTag(tag, new HtmlText(elementName));
        }

        private void AddUlToTag(IHtmlTag tag, IHtmlElement element)
        {
            // Every call adds a separate ul, so consecutive detail lines become sibling lists
            // rather than items of one list.
            IHtmlTag expanderGroup2 = new HtmlTag("ul", true);
            tag.Add(expanderGroup2);
            expanderGroup2.Add(element);
        }

        #endregion Visitor
    }
}
