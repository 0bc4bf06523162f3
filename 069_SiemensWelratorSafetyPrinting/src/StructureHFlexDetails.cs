/*
 * Prints the failsafe communications of an F-CPU. The output has an overview table of all
 * communications, then, per UDT group, the UDT member bit offsets and a table of that group's
 * communications. Groups that have a UDT also get one pass-value table per input communication.
 * Print collects every artifact in a PrintContainer and hands it to Printer with the print server
 * and document given to the constructor. Plain PrintComment marker lines such as BEGIN_UDT,
 * UDT_DETAILS, COMMUNICATIONS, UDTMEMBERS and END_UDT are placed between the content items. When
 * the CPU has no communications, only a header, a marker and a fallback text line are emitted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ApplicationFramework;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Communication;
using Siemens.Welrator.Safety.Printing.Resources;
using Siemens.Welrator.Safety.Printing.VisualArtifacts;

namespace Siemens.Welrator.Safety.Printing
{
    class StructureHFlexDetails
    {
        private readonly IClientContentDocument m_Document;
        private readonly IFailsafePrintServer m_PrintServer;

        public StructureHFlexDetails(IClientContentDocument document, IFailsafePrintServer printServer)
        {
            m_Document = document;
            m_PrintServer = printServer;
        }
        
        /// <summary>
        /// {0} takes the UDT name. For the group of communications without a UDT the argument is
        /// null, which String.Format writes as empty, giving "BEGIN_UDT=".
        /// </summary>
        internal const string BeginUdtComment = "BEGIN_UDT={0}";
        internal const string EndUdtComment = "END_UDT={0}";
        internal const string UdtDetailsComment = "UDT_DETAILS:";
        internal const string CommunicationsComment = "COMMUNICATIONS:";
        internal const string UdtMembers = "UDTMEMBERS";
        internal const string NA = "---";

        /// <summary>
        /// Only Input and Output are mapped. Both table builders index this dictionary directly, so
        /// any other Direction value raises KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Direction, string> m_DirectionLut = new Dictionary<Direction, string>
        {
            {Direction.Input, Master.HFlex_ComTab_Direction_Input},
            {Direction.Output, Master.HFlex_ComTab_Direction_Output}
        };

        /// <summary>
        /// This is an iterator, so nothing is yielded until the container enumerates it. The
        /// UDTMEMBERS marker always comes first, followed by either the table or the fallback line
        /// when the table has no rows.
        /// </summary>
        private IEnumerable<IPrintArtifact> IfEmptyTable(IPrintTable table, string defaultText)
        {
            yield return new PrintComment(UdtMembers);

            if (table.Rows.Any())
            {
                yield return table;
            }
            else
            {
                yield return new PrintTextline(defaultText);
            }
        }

        internal void Print(IFCpu fCpu)
        {
            var c = new PrintContainer();
            PrintDetails(fCpu, c);
            // The content item name comes from the runtime type, so this call produces
            // "04a_StructureHFlexDetails".
            new Printer().Print(m_PrintServer, m_Document, "04a_" + this.GetType().Name, c);
        }

        private void PrintDetails(IFCpu fCpu, IPrintContainer container)
        {
            // The list is built once so that the emptiness check, the overview table and the
            // grouping all read the same materialized sequence.
            var communications = fCpu.FCommunications.ToList();

            if (!communications.Any())
            {
                container.Add(new PrintPageBreak());
                container.Add(new PrintHeader(Master.SectionHeader_HFlexCommunications, 1));
                container.Add(new PrintComment(
                    "NO SUITABLE COMMUNICATIONS"));
                container.Add(new PrintTextline(Master.HFlex_NoCommunications));
                return;
            }

            container.Add(new PrintPageBreak());
            container.Add(
                new PrintHeader(Master.SectionHeader_HFlexCommunicationsOverview, 1));
            container.Add(GetCommunicationOverviewTable(communications));

            // Communications without a UDT share the null key. Because the default string comparer
            // orders null before any name, that group is printed first, ahead of UDTs such as "A"
            // and "B".
            foreach (var groupedByUdt in communications.GroupBy(z => z.HasUdt ? z.Udt : null)
                .OrderBy(z => z.Key?.Name))
            {
                container.Add(new PrintPageBreak());
                PrintDetailsForUdtGroup(groupedByUdt.Key, groupedByUdt, container);
            }
        }

        private IPrintTable GetCommunicationOverviewTable(List<IFCommunication> communications)
        {
            IPrintTable table = new PrintTable(Master.HFlex_CommunicationsOverviewTable,
                new PrintTableColumnDefinition(Master.HFlex_ComTab_CommunicationName, 15, 0, null),
                new PrintTableColumnDefinition(Master.HFlex_ComTab_Direction, 7, int.MinValue, null),
                new PrintTableColumnDefinition(Master.HFlex_ComTab_Timeout, 7, int.MinValue, null),
                new PrintTableColumnDefinition(Master.HFlex_ComTab_Guid, 25, 1, null),
                new PrintTableColumnDefinition(Master.HFlex_ComTab_Udt, 25, int.MinValue, null));

            foreach (var comm in communications)
            {
                // Rows keep the order in which the CPU lists its communications; only the
                // per-group table below sorts them by name.
                table.AddRow(
                    comm.CommunicationName,
                    m_DirectionLut[comm.Direction],
                    String.Format(Master.HFlex_ComTab_TimeoutValue, comm.Timeout),
                    String.Format(Master.HFlex_ComTab_GuidValue, comm.CommunicationGuid),
                    String.Format(Master.HFlex_ComTab_UdtValue, comm.HasUdt ? comm.Udt.UdtName : string.Empty)
                );
            }

            return table;
        }

        /// <summary>
        /// udt is null for the group of communications that have no UDT. That group gets the
        /// "undefined" header and no member or pass-value tables.
        /// </summary>
        private void PrintDetailsForUdtGroup(IUdt udt, IEnumerable<IFCommunication> communications,
            IPrintContainer container)
        {
            container.Add(new PrintComment(String.Format(BeginUdtComment, udt?.Name)));
            container.Add(new PrintComment(UdtDetailsComment));

            if (udt != null)
            {
                container.Add(new PrintHeader(String.Format(Master.SectionHeader_HFlexUdt, udt.Name), 1));
                PrintUdtOffsetDetails(udt, container);
            }
            else
            {
                container.Add(new PrintHeader(String.Format(Master.SectionHeader_HFlexUdtUndefined, string.Empty), 1));
            }

            container.Add(new PrintComment(CommunicationsComment));
            container.Add(PrintCommunications(communications));

            // The end marker is written before the pass-value tables, so those tables fall after
            // the BEGIN/END pair rather than inside it.
            container.Add(new PrintComment(String.Format(EndUdtComment, udt?.Name)));
           
            if (udt != null)
            {
                container.Add(GetFsvTables(communications));
            }
        }

        /// <summary>
        /// Only input communications yield a table, and they keep their order within the group.
        /// </summary>
        private IEnumerable<IPrintArtifact> GetFsvTables(IEnumerable<IFCommunication> communications)
        {
            var inputCommunications = communications.Where(c => c.Direction == Direction.Input);

            foreach (var communication in inputCommunications)
            {
                yield return GetFsvTable(communication);
            }
        }

        private IPrintTable PrintCommunications(IEnumerable<IFCommunication> communications)
        {
            var table = new PrintTable(Master.HFlex_CommunicationsTable,
            new PrintTableColumnDefinition(Master.HFlex_ComTab_CommunicationName, 15, 0, null),
            new PrintTableColumnDefinition(Master.HFlex_ComTab_Direction, 7, int.MinValue, null),
            new PrintTableColumnDefinition(Master.HFlex_ComTab_Timeout, 7, int.MinValue, null),
            new PrintTableColumnDefinition(Master.HFlex_ComTab_Guid, 25, int.MinValue, null));

            // add a row for each communication
            var ownCommunications = communications.OrderBy(z => z.CommunicationName);
            // Sorting by name here makes each group's table independent of the CPU's list order.
            foreach (var comm in ownCommunications)
            {
                table.AddRow(
                    comm.CommunicationName,
                    m_DirectionLut[comm.Direction],
                    String.Format(Master.HFlex_ComTab_TimeoutValue, comm.Timeout),
                    String.Format(Master.HFlex_ComTab_GuidValue, comm.CommunicationGuid));
            }
            return table;
        }

        private void PrintUdtOffsetDetails(IUdt udt, IPrintContainer container)
        {
            container.Add(IfEmptyTable(PrintUdtMembers(udt), Master.HFlex_UdtWithoutMembers));
        }

        private IPrintTable PrintUdtMembers(IUdt udt)
        {
            IPrintTable offsetTable = new PrintTable(Master.HFlex_UdtMemberOffsetsTitle,
                new PrintTableColumnDefinition(Master.HFlex_UdtMemberNameTitle, 20, 0, null),
                new PrintTableColumnDefinition(Master.HFlex_UdtMemberOffsetTitle, 10, int.MinValue, null));

            // The mapping table supplies both the data members to list and each member's bit
            // offset inside the UDT.
            var udtMappingTable = CommunicationUdtAddressMappingTable.GetUdtMappingTableForPrinitingAndSystemSignature(udt);

            foreach (ICompileInterfaceMember member in udtMappingTable.DataMembers)
            {
                offsetTable.AddRow(member.Name, FormatBitOffset(udtMappingTable.GetBitOffset(member)));
            }

            return offsetTable;
        }

        /// <summary>
        /// Splits a bit offset into byte and bit parts. For example, 19 gives 19 / 8 = 2 and 19 % 8
        /// = 3, which prints as "2.3".
        /// </summary>
        private string FormatBitOffset(uint x)
        {
            var byteOffset = x / 8;
            var bitOffset = x % 8;
            return $"{byteOffset}.{bitOffset}";
        }

        private IPrintTable GetFsvTable(IFCommunication communication)
        {
            // A null communication produces a table titled "---" whose body is empty, because
            // ExtractPassValues returns no rows for it.
            var tableTitle = communication?.CommunicationName ?? NA;

            IPrintTable fsvTable = new PrintTable(tableTitle,
                new PrintTableColumnDefinition(Master.HFlex_FsvTab_VariableName, 50, int.MinValue, null),
                new PrintTableColumnDefinition(Master.HFlex_FsvTab_Fsv, 50, int.MinValue, null));

            foreach (var row in ExtractPassValues(communication))
            {
                fsvTable.AddRow(row.Key, row.Value);
            }

            return fsvTable;
        }

        /// <summary>
        /// Maps each child of the cover instance's PASS_VALUES member to its printable value. The
        /// result is empty when there is no cover instance or no such member. Member names are used
        /// as keys, so a repeated name would make Add throw.
        /// </summary>
        private Dictionary<string, string> ExtractPassValues(IFCommunication communication)
        {
            var fsvSet = new Dictionary<string, string>();

            if (communication != null && communication.HasCommunicationCoverInstance)
            {
                var @do = communication.Instance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("PASS_VALUES");
                var passValues = @do?.Children.ToList();
                if (passValues != null)
                {
                    foreach (var member in passValues)
                    {
                        // The boolean result is ignored; an empty result is shown as "---" on the
                        // next line.
                        TryGetEffectiveValue(member, out var result);
                        var fsv = string.IsNullOrEmpty(result) ? NA : result;
                        fsvSet.Add(member.Name, fsv);
                    }
                }
            }

            return fsvSet;
        }

        private bool TryGetEffectiveValue(IFDataMember member, out string value)
        {
            value = GetEffectiveValue(member);
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// An empty Value means none was set, so the member type's default value is printed
        /// instead.
        /// </summary>
        private string GetEffectiveValue(IFDataMember member)
        {
            var value = member.Value;
            if (value.Length == 0)
            {
                value = member.TypeDefaultValue;
            }

            return value;
        }
    }
}
