/*
 * Collects human-readable text dumps of location-check data. Each public Log method checks its
 * list or manager argument for null, writes one multi-line block into a fresh StringBuilder and
 * appends that block to m_Log, so the log holds one entry per call in call order. Every block
 * starts with the method name and the caller's headline, then nests details using indentation from
 * GetPreambleForLevel. Shared private helpers render ident headers, cross-reference locations,
 * ident list elements, change lists and dependency trees. LogIdentDependencyTree recurses through
 * child nodes one level deeper each time, and Log turns the stored builders into strings only when
 * enumerated.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.Logger
{
    #region Using-Directives

    using Ident = Siemens.Welrator.Lang.IdentManager;
    using XRef = Siemens.Welrator.Lang.CrossReference;
    using DOLExternal = Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
    using Serializer = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger;
    using System.Text;
    using System.Collections.Generic;

    #endregion

    /// <inheritdoc cref="DOLExternal.ICheckLogger"/>
    internal class CheckLogger : DOLExternal.ICheckLogger
    {
        #region Fields

        /// <summary>
        /// The logged content.
        /// </summary>
        private IList<StringBuilder> m_Log = new System.Collections.Generic.List<StringBuilder>(0);

        /// <inheritdoc cref="Serializer::Algorithm.PreamblePerLevel"/>
        private Serializer::Algorithm.PreamblePerLevel m_PreamblePerLevel = new Serializer::Algorithm.PreamblePerLevel("    ");

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Instances come only from Create, which hands them out as the interface type.
        /// </summary>
        private CheckLogger()
        {
        }
        #endregion Constructor(s)

        #region Create Method(s)

        /// <summary>
        /// Constructs a new instance of <see cref="CheckLogger"/>.
        /// </summary>
        public static DOLExternal.ICheckLogger Create()
        {
            return new CheckLogger();
        }
        #endregion Create Method(s)

        #region Public Method(s)

        #region DOLExternal.ICheckLogger

        /// <inheritdoc cref="DOLExternal.ICheckLogger.Log"/>
        public IEnumerable<string> Log
        {
            get
            {
                // Strings are built lazily on each enumeration, so every pass converts the current
                // builders afresh. Adding an entry while a pass is under way makes the List
                // enumerator throw InvalidOperationException.
                foreach (StringBuilder logEntry in m_Log)
                {
                    yield return logEntry.ToString();
                }
            }
        }

        /// <inheritdoc cref="DOLExternal.ICheckLogger.LogIdentManagerContent"/>
        public void LogIdentManagerContent(Ident::DOLInternal.Workflow.IIdentManager identManager, string headline)
        {
            // Only the manager is checked for null. A null headline just leaves that heading line
            // as bare indentation, because string concatenation treats null as empty.
            if (identManager == null)
            {
                throw new System.ArgumentNullException(nameof(identManager));
            }

            StringBuilder stringBuilder = new StringBuilder();

            // Every block begins with the method name and the caller's headline at level 0, so
            // entries can be told apart in Log.
            stringBuilder.AppendLine(this.GetPreambleForLevel(level: 0) + "LogIdentManagerContent:");
            stringBuilder.AppendLine(this.GetPreambleForLevel(level: 0) + headline);

            // Every ident the manager returns for the base IIdent type is dumped: a header at
            // level 1, then one line per cross-reference location at level 2, each followed by its
            // instruction usage at level 3 when the ident is an instruction.
            foreach (Ident::DOLExternal.Ident.IIdent ident in identManager.GetIdentsByType(typeof(Ident::DOLExternal.Ident.IIdent)))
            {
                this.LogIdentHeader(stringBuilder, printingLevel: 1, ident);

                stringBuilder.AppendLine(this.GetPreambleForLevel(level: 0) + "XRefLocations:");
                foreach (XRef::DOLExternal.CrossRefLocation xrefLocation in ident.Locations)
                {
                    this.LogXRefLocation(stringBuilder, printingLevel: 2, xRef: xrefLocation);

                    // The as-cast yields null for idents that are not IInstructionInternal, and
                    // LogInstructionUsage then writes nothing for this location.
                    this.LogInstructionUsage(
                        printingLevel: 3,
                        sb: stringBuilder,
                        instruction: ident as Ident::DOLInternal.Ident.IInstructionInternal,
                        xRef: xrefLocation);
                }
                // A blank line separates one ident from the next.
                stringBuilder.AppendLine();
            }

            // The whole block becomes a single log entry, even when the manager returns no idents.
            m_Log.Add(stringBuilder);
        }

        /// <summary>
        /// Looks up the usage recorded for the location's NetId and UId, then prints its private
        /// compiler selector, implementation details and each template value, all at the same
        /// indentation level.
        /// </summary>
        private void LogInstructionUsage(uint printingLevel, System.Text.StringBuilder sb, Ident::DOLInternal.Ident.IInstructionInternal instruction, XRef::DOLExternal.CrossRefLocation xRef)
        {
            if (instruction != null)
            {
                var instructionUsage = instruction.GetInstructionUsageForLocation(xRef.NetId, xRef.UId);
                // Null-conditional chains let a missing usage, or a missing part of it, fall
                // through as null, which prints as empty text instead of throwing. For example, a
                // usage with no implementation gives "InstructionImplementation = (BlockNumber:,
                // Implementation:, OriginalPartName:, )".
                var privateSelector = instructionUsage?.PrivateCompilerSelector?.GetPrivateCompilerSelector();
                var templateValues = instructionUsage?.TemplateValueHandler?.GetTemplateValues();
                var implementation = instructionUsage?.InstructionImplementation?.GetImplementationDetails();

                sb.AppendLine(this.GetPreambleForLevel(printingLevel) + "PrivateCompilerSelector = " + privateSelector);

                sb.AppendLine(this.GetPreambleForLevel(printingLevel) + "InstructionImplementation = (" +
                string.Format("{0}:{1}, ", "BlockNumber", implementation?.BlockNumber) +
                string.Format("{0}:{1}, ", "Implementation", implementation?.Implementation) +
                "OriginalPartName:" + implementation?.OriginalPartName +
                ", )");

                // Template values are the only part that is skipped entirely when absent.
                // Individual null entries still print a line with empty fields.
                if (templateValues != null)
                {
                    foreach (var templateValue in templateValues)
                    {
                        sb.AppendLine(this.GetPreambleForLevel(printingLevel) + "TemplateValueHandler = (Name:" +
                            templateValue?.Name + ", " +
                            string.Format("{0}:{1}, ", "Type", templateValue?.Type) +
                            "Value:" + templateValue?.Value + ", )");
                    }
                }
            }
        }

        /// <inheritdoc cref="DOLExternal.ICheckLogger.LogAllExpectedLocationsUIdBased"/>
        public void LogAllExpectedLocationsUIdBased(System.Collections.Generic.IList<DOLExternal.ILocationDetailsCompareUIdResult> allExpectedLocationsUIdBased, string headline)
        {
            // Each result contributes its scalar fields, its ident header, its ident list elements
            // and, if present, its dependency tree, followed by a blank line.
            if (allExpectedLocationsUIdBased == null)
            {
                throw new System.ArgumentNullException(nameof(allExpectedLocationsUIdBased));
            }

            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(this.GetPreambleForLevel(level: 0) + "LogAllExpectedLocationsUIdBased:");
            stringBuilder.AppendLine(this.GetPreambleForLevel(level: 0) + headline);

            foreach (DOLExternal.ILocationDetailsCompareUIdResult identUIdentCompareResult in allExpectedLocationsUIdBased)
            {
                // The nameof labels follow the interface property names, so renaming a property
                // changes the log text.
                stringBuilder.AppendLine(this.GetPreambleForLevel(level: 1) + string.Format("{0} = {1}", nameof(identUIdentCompareResult.UId), identUIdentCompareResult.UId));
                stringBuilder.AppendLine(this.GetPreambleForLevel(level: 1) + string.Format("{0} = {1}", nameof(identUIdentCompareResult.ExpectedXRefsCount), identUIdentCompareResult.ExpectedXRefsCount));
                stringBuilder.AppendLine(this.GetPreambleForLevel(level: 1) + string.Format("{0} = {1}", nameof(identUIdentCompareResult.AllXRefsHaveSameContent), identUIdentCompareResult.AllXRefsHaveSameContent));
                // A missing source element or net is printed as the literal text null instead of
                // empty text.
                stringBuilder.AppendLine(this.GetPreambleForLevel(level: 1) + "SourceElement = " + (identUIdentCompareResult.SourceElement?.ToString() ?? "null"));
                stringBuilder.AppendLine(this.GetPreambleForLevel(level: 1) + "SourceNet = " + (identUIdentCompareResult.SourceNet?.ToString() ?? "null"));

                this.LogIdentHeader(stringBuilder, printingLevel: 1, identUIdentCompareResult.Ident);

                // IdentListElements is enumerated without a null check, so every result must
                // supply a collection.
                foreach (DOLExternal.IIdentListElement identListElement in identUIdentCompareResult.IdentListElements)
                {
                    this.LogIdentListElement(stringBuilder, printingLevel: 1, identListElement);
                }

                // The tree gets its own heading here at level 1 and starts at level 2.
                // LogIdentDependencyTree then writes a second heading of its own at that level.
                if (identUIdentCompareResult.IdentDependencyTree != null)
                {
                    stringBuilder.AppendLine(this.GetPreambleForLevel(level: 1) + "IdentDependencyTree:");
                    this.LogIdentDependencyTree(stringBuilder, printingLevel: 2, identDependencyTree: identUIdentCompareResult.IdentDependencyTree);
                }

                stringBuilder.AppendLine();
            }

            m_Log.Add(stringBuilder);
        }

        /// <summary>
        /// Writes one node, then recurses into each child one level deeper, so a chain root, child,
        /// grandchild is printed at levels n, n+1 and n+2. A null node writes nothing.
        /// </summary>
        private void LogIdentDependencyTree(StringBuilder sb, uint printingLevel, DOLExternal.IIdentDependencyNode identDependencyTree)
        {
            if (identDependencyTree == null)
            {
                return;
            }

            sb.AppendLine(this.GetPreambleForLevel(printingLevel) + "IdentDependencyTree");
            sb.AppendLine(this.GetPreambleForLevel(printingLevel + 1) + string.Format("{0} = {1}", nameof(identDependencyTree.AllXRefsCount), identDependencyTree.AllXRefsCount));
            sb.AppendLine(this.GetPreambleForLevel(printingLevel + 1) + string.Format("{0} = {1}", nameof(identDependencyTree.IdentRefId), identDependencyTree.IdentRefId));
            this.LogIdentHeader(sb, printingLevel: printingLevel + 1, identDependencyTree.Ident);
            // The ExpectedXRef and LocationsOfReferencedIdents headings are written even when the
            // value is null, so an empty section shows only its label.
            sb.AppendLine(this.GetPreambleForLevel(level: printingLevel) + nameof(identDependencyTree.ExpectedXRef) + ":");
            if (identDependencyTree.ExpectedXRef != null)
            {
                this.LogXRefLocation(sb, printingLevel + 1, identDependencyTree.ExpectedXRef.Value);
            }
            sb.AppendLine(this.GetPreambleForLevel(level: printingLevel) + nameof(identDependencyTree.LocationsOfReferencedIdents) + ":");
            if (identDependencyTree.LocationsOfReferencedIdents != null)
            {
                foreach (var entry in identDependencyTree.LocationsOfReferencedIdents)
                {
                    this.LogIdentDependencyTree(sb, printingLevel + 1, entry);
                }
            }
        }

        /// <inheritdoc cref="DOLExternal.ICheckLogger.LogAllExpectedLocationsIdentsBased"/>
        public void LogAllExpectedLocationsIdentsBased(System.Collections.Generic.IList<DOLExternal.IIdentListElement> allExpectedLocationsIdentsBased, string headline)
        {
            if (allExpectedLocationsIdentsBased == null)
            {
                throw new System.ArgumentNullException(nameof(allExpectedLocationsIdentsBased));
            }

            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(this.GetPreambleForLevel(level: 0) + "LogAllExpectedLocationsIdentsBased:");
            stringBuilder.AppendLine(this.GetPreambleForLevel(level: 0) + headline);

            // Each element is rendered at level 1 and followed by a blank line. An empty list
            // yields only the two heading lines.
            foreach (DOLExternal.IIdentListElement entry in allExpectedLocationsIdentsBased)
            {
                this.LogIdentListElement(stringBuilder, printingLevel: 1, identListElement: entry);
                stringBuilder.AppendLine();
            }
            m_Log.Add(stringBuilder);
        }

        /// <summary>
        /// Prints the ident header, then its existing and expected locations one level deeper, then
        /// its change list. Blank lines separate the header from the two location groups.
        /// </summary>
        private void LogIdentListElement(StringBuilder sb, uint printingLevel, DOLExternal.IIdentListElement identListElement)
        {
            this.LogIdentHeader(sb, printingLevel: printingLevel, ident: identListElement.Ident);
            sb.AppendLine();
            sb.AppendLine(this.GetPreambleForLevel(printingLevel) + "ExistingLocations");
            // ExistingLocations and ExpectedLocations are iterated without null checks, so both
            // must be non-null collections.
            foreach (var existingLocation in identListElement.ExistingLocations)
            {
                this.LogXRefLocation(sb: sb, printingLevel: printingLevel + 1, xRef: existingLocation);
            }
            sb.AppendLine();
            sb.AppendLine(this.GetPreambleForLevel(printingLevel) + "ExpectedLocations");
            foreach (var expectedLocation in identListElement.ExpectedLocations)
            {
                // Expected locations are nullable, and Value throws InvalidOperationException for
                // an entry without a value, so every entry must carry one.
                var notNullExpectedLocation = expectedLocation.Value;
                this.LogXRefLocation(sb: sb, printingLevel: printingLevel + 1, xRef: notNullExpectedLocation);
            }

            // The change list is printed at the element's own level and may be null.
            this.LogXRefChangeList(sb, printingLevel, identListElement.XRefChangeList);
        }

        /// <summary>
        /// A null change list writes nothing. Otherwise the count appears at level+1 and the
        /// entries of each of the four lists at level+2, under headings that appear even when a
        /// list is null.
        /// </summary>
        private void LogXRefChangeList(StringBuilder sb, uint printingLevel, DOLExternal.IXRefChangeList xRefChangeList)
        {
            if (xRefChangeList == null)
            {
                return;
            }
            sb.AppendLine(this.GetPreambleForLevel(printingLevel) + "XRefChangeList:");
            sb.AppendLine(this.GetPreambleForLevel(printingLevel + 1) + string.Format("{0} = {1}", nameof(xRefChangeList.CountLocationsToChange), xRefChangeList.CountLocationsToChange));
            sb.AppendLine(this.GetPreambleForLevel(printingLevel + 1) + nameof(xRefChangeList.LocationsOkay) + ":");
            if (xRefChangeList.LocationsOkay != null)
            {
                foreach (var entry in xRefChangeList.LocationsOkay)
                {
                    this.LogXRefLocation(sb, printingLevel + 2, entry);
                }
            }
            sb.AppendLine(this.GetPreambleForLevel(printingLevel + 1) + nameof(xRefChangeList.LocationsToAdd) + ":");
            if (xRefChangeList.LocationsToAdd != null)
            {
                foreach (var entry in xRefChangeList.LocationsToAdd)
                {
                    this.LogXRefLocation(sb, printingLevel + 2, entry);
                }
            }
            sb.AppendLine(this.GetPreambleForLevel(printingLevel + 1) + nameof(xRefChangeList.LocationsToDelete) + ":");
            if (xRefChangeList.LocationsToDelete != null)
            {
                foreach (var entry in xRefChangeList.LocationsToDelete)
                {
                    this.LogXRefLocation(sb, printingLevel + 2, entry);
                }
            }
            sb.AppendLine(this.GetPreambleForLevel(printingLevel + 1) + nameof(xRefChangeList.LocationsToUpdate) + ":");
            if (xRefChangeList.LocationsToUpdate != null)
            {
                foreach (var entry in xRefChangeList.LocationsToUpdate)
                {
                    this.LogXRefLocation(sb, printingLevel + 2, entry);
                }
            }
        }

        /// <inheritdoc cref="DOLExternal.ICheckLogger.LogUIdsRequireModifiction"/>
        public void LogUIdsRequireModifiction(IList<int> uIdsRequireModification, string headline)
        {
            if (uIdsRequireModification == null)
            {
                throw new System.ArgumentNullException(nameof(uIdsRequireModification));
            }

            StringBuilder stringBuilder = new StringBuilder();

            // This block starts with its own method name as heading, like the other entries.
            stringBuilder.AppendLine(this.GetPreambleForLevel(level: 0) + "LogUIdsRequireModifiction:");
            stringBuilder.AppendLine(this.GetPreambleForLevel(level: 0) + headline);
            // Append rather than AppendLine keeps all UIds on one line after the label.
            stringBuilder.Append(this.GetPreambleForLevel(level: 1) + "UIds selected for repair: ");
            // Each UId is followed by ", ", so the list 3, 7 becomes "UIds selected for repair: 3,
            // 7, " and an empty list leaves just the label.
            foreach (var entry in uIdsRequireModification)
            {
                stringBuilder.Append(string.Format("{0}, ", entry));
            }
            // Ends the single UId line.
            stringBuilder.AppendLine();

            m_Log.Add(stringBuilder);
        }
        #endregion
        #endregion Public Method(s)

        #region Private Method(s)

        /// <summary>
        /// Gets the preamble of <paramref name="level"/>.
        /// </summary>
        /// <param name="level"></param>
        /// Level.
        /// <returns>
        /// Preamble for <paramref name="level"/> from <see cref="m_PreamblePerLevel"/>.
        /// </returns>
        private string GetPreambleForLevel(
            uint level)
        {
            // All indentation in this logger comes from the single PreamblePerLevel instance built
            // with a four-space string.
            return m_PreamblePerLevel.GetPreambleForLevel(level);
        }

        /// <summary>
        /// Help method to log the header of an ident.
        /// </summary>
        /// <param name="printingLevel"></param>
        /// Indentation level.
        /// <param name="sb"></param>
        /// Container for logged content.
        /// <param name="ident"></param>
        /// Data source.
        private void LogIdentHeader(StringBuilder sb, uint printingLevel, Ident::DOLExternal.Ident.IIdent ident)
        {
            // Null-conditional access lets a null ident print as "RefId: , Name: " instead of
            // throwing.
            sb.AppendLine(this.GetPreambleForLevel(level: printingLevel) + string.Format("RefId: {0}, Name: {1}", ident?.RefId, ident?.Display()));
        }

        /// <summary>
        /// Writes one line with the access kind, line number, name, net, operation, UId and hidden
        /// flag of a location. The location is a value type here, so there is no null case.
        /// </summary>
        private void LogXRefLocation(StringBuilder sb, uint printingLevel, XRef::DOLExternal.CrossRefLocation xRef)
        {
            sb.Append(this.GetPreambleForLevel(level: printingLevel) + string.Format("{0} = {1}", nameof(xRef.AccessKind), xRef.AccessKind));
            sb.Append(string.Format(", {0} = {1}", nameof(xRef.LineNo), xRef.LineNo));
            sb.Append(", " + nameof(xRef.Name) + " = " + xRef.Name);
            sb.Append(string.Format(", NetID = {0}", xRef.NetId));
            sb.Append(string.Format(", OperationID = {0}", xRef.OperationId));
            sb.Append(string.Format(", UID = {0}", xRef.UId));
            sb.Append(string.Format(", XRefHidden = {0}", xRef.Hidden));
            sb.AppendLine();
        }
        #endregion Private Method(s)
    }
}
