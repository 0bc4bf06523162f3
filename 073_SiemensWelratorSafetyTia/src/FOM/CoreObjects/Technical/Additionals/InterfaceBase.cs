/*
 * Exposes a PLC block interface as named sections (Input, Output, InOut, Temp, Static, Return,
 * Constant), each wrapped in an IInterfaceSection that is looked up in m_Sections. Variable
 * lookups and additions go through these sections. Bulk mode is taken from the root member view,
 * which comes from the abstract GetMemberDataView and is cached. CreateAllSections builds a
 * section map from the section children of that root. This class never assigns m_Sections itself,
 * so it must be filled before any member that reads it is used.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Safety.Interface.Attributes;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.DataView;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DOLExternalSection = global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
    using DOLExternal = global::Siemens.Welrator.Lang.BlockInterface.DOLExternal;

    internal abstract class InterfaceBase : IInterface, IBlockRootMemberProvider
    {
        protected readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;

        protected IDictionary<DOLExternalSection, IInterfaceSection> m_Sections;

        /// <summary>
        /// Caches the root view produced by GetMemberDataView. The predicate treats a disposed view
        /// as no longer usable.
        /// </summary>
        private readonly WeaklyCachedField<IMemberDataView> m_RootMemberView;

        /// <summary>
        /// Handle returned by RootMember.UseBulkMode. It is non-null only between BeginInit and
        /// EndInit, and InBulkMode reports it.
        /// </summary>
        private IDisposable m_BulkMode;

        protected InterfaceBase(IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
        {
            if (fomTechnicalCoreObjectsBlFactory == null)
            {
                throw new ArgumentNullException(nameof(fomTechnicalCoreObjectsBlFactory));
            }

            m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
            // The lambda keeps a cached view only while it is not disposed.
            m_RootMemberView = new WeaklyCachedField<IMemberDataView>(GetMemberDataView, x => !x.IsDisposed);
        }

        public bool HasVariable(string variableName) => m_Sections.Values.Any(x => x.HasVariable(variableName));

        public bool HasSection(DOLExternalSection section) => m_Sections.ContainsKey(section);

        public bool HasInputs => HasSection(DOLExternalSection.Input);

        public bool HasOutputs => HasSection(DOLExternalSection.Output);

        public bool HasInOuts => HasSection(DOLExternalSection.InOut);

        public bool HasTemps => HasSection(DOLExternalSection.Temp);

        public bool HasStatics => HasSection(DOLExternalSection.Static);

        public bool HasReturns => HasSection(DOLExternalSection.Return);

        public IInterfaceSection Inputs => GetInterfaceSection(DOLExternalSection.Input);

        public IInterfaceSection Outputs => GetInterfaceSection(DOLExternalSection.Output);

        public IInterfaceSection InOuts => GetInterfaceSection(DOLExternalSection.InOut);

        public IInterfaceSection Temps => GetInterfaceSection(DOLExternalSection.Temp);

        public IInterfaceSection Statics => GetInterfaceSection(DOLExternalSection.Static);

        public IInterfaceSection Returns => GetInterfaceSection(DOLExternalSection.Return);

        /// <summary>
        /// There is no HasConstants property, so callers can use
        /// HasSection(DOLExternalSection.Constant) first to avoid the exception from
        /// GetInterfaceSection.
        /// </summary>
        public IInterfaceSection Constants => GetInterfaceSection(DOLExternalSection.Constant);

        public IFDataMember GetVariableByName(string variableName)
        {
            // Searches sections in the map's enumeration order and takes the first one holding the
            // name. A name present in two sections resolves to whichever is enumerated first.
            var section = m_Sections.Values.FirstOrDefault(x => x.HasVariable(variableName));
            if (section != null)
            {
                return section.GetVariableByName(variableName);
            }

            throw new InvalidOperationException(
                "No Variable " + variableName +
                " found in block interface - call HasVariable before calling GetVariableByName");
        }

        public IMember GetVariableByNameReturnMemberType(string variableName)
        {
            // Same search as GetVariableByName, but returns the section's IMember child instead of
            // an IFDataMember.
            var section = m_Sections.Values.FirstOrDefault(x => x.HasVariable(variableName));
            if (section != null)
            {
                return section.GetChildMemberByName(variableName);
            }

            throw new InvalidOperationException(
                "No Variable " + variableName +
                " found in block interface - call HasVariable before calling GetVariableByName");
        }

        public IFDataMember AddVariable(IVariableDefinition variableDefinition)
        {
            // Validates before GetInterfaceSection, so an absent section fails here rather than in
            // the lookup.
            CheckVariableDefinition(variableDefinition);
            return GetInterfaceSection(variableDefinition.Section).AddVariable(
                variableDefinition.GetCreationParameters(),
                variableDefinition.Settings,
                GetCommentText(variableDefinition));
        }

        public IFDataMember InsertVaribleAt(IVariableDefinition variableDefinition, int index)
        {
            CheckVariableDefinition(variableDefinition);
            // The index is passed unchanged to the section, which decides the valid range.
            return GetInterfaceSection(variableDefinition.Section).InsertVariableAt(
                variableDefinition.GetCreationParameters(),
                index,
                variableDefinition.Settings,
                GetCommentText(variableDefinition));
        }

        /// <summary>
        /// Rejects a null definition and one whose section is not present in m_Sections.
        /// </summary>
        private void CheckVariableDefinition([ValidatedNotNull] IVariableDefinition variableDefinition)
        {
            if (variableDefinition == null)
            {
                throw new ArgumentNullException(nameof(variableDefinition));
            }

            var requestedSection = variableDefinition.Section;
            if (!HasSection(requestedSection))
            {
                throw new ArgumentNullException("The blockInterface has no " + requestedSection);
            }
        }

        public IInterfaceSection GetInterfaceSection(DOLExternalSection section)
        {
            if (m_Sections.TryGetValue(section, out var value))
            {
                return value;
            }

            // Names the matching Has* property in the message, e.g. section Temp gives "call
            // HasTemps".
            throw new InvalidOperationException($"No Section {section} found in block interface, call Has{section}s before accessing section");
        }

        public void BeginInit()
        {
            // Nested BeginInit calls are refused, so only one bulk-mode handle is held at a time.
            if (m_BulkMode != null)
            {
                throw new InvalidOperationException(
                    "The block interface of block " + RootMember.Name + " is already in bulk mode.");
            }

            m_BulkMode = RootMember.UseBulkMode();
        }

        public void EndInit()
        {
            if (m_BulkMode == null)
            {
                throw new InvalidOperationException(
                    "The block interface of block " + RootMember.Name +
                    " is not in bulk mode. Call BeginInit() before EndInit().");
            }

            // Disposing the handle ends bulk mode on the root member. Clearing the field
            // afterwards allows a later BeginInit.
            m_BulkMode.Dispose();
            m_BulkMode = null;
        }

        protected abstract IMemberDataView GetMemberDataView();

        public string GetFingerPrint(InterfaceFingerPrintOptions options)
        {
            // A new calculator is built per call from the given options and walks this interface.
            return new InterfaceFingerPrintCalculator(options).GetFingerPrint(this);
        }

        /// <summary>
        /// Only the top-level variables of every section, not their nested members.
        /// </summary>
        public IEnumerable<IFDataMember> Children => AllVariables();

        public IEnumerable<IFDataMember> AllMembers
        {
            get
            {
                // Each item here is a top-level variable, not a section. The loop flattens each
                // variable's own AllMembers in section order.
                foreach (var section in AllVariables())
                {
                    foreach (var member in section.AllMembers)
                    {
                        yield return member;
                    }
                }
            }
        }

        public IEnumerable<IFDataMember> AllElementaryMembers =>
            AllMembers.Where(t => t.AreYouNotA(DataMemberContext.Structure));

        public IFDataMember GetChildByNameOrDefault(string childName)
        {
            // Returns the first non-null match over the sections in enumeration order, or null
            // when no section has the name.
            foreach (var st in m_Sections.Values)
            {
                var variable = st.GetChildByNameOrDefault(childName);
                if (variable != null)
                {
                    return variable;
                }
            }

            return null;
        }

        public IFDataMember GetChildByName(string childName)
        {
            var child = GetChildByNameOrDefault(childName);

            if (child != null)
            {
                return child;
            }

            // Raised only when no section holds the name. Duplicates across sections still return
            // the first match.
            throw new InvalidOperationException("The collection does not contain exactly one element.");
        }

        /// <summary>
        /// The interface itself has no array elements, so any index yields null.
        /// </summary>
        public IFDataMember GetChildByArrayIndexOrDefault(int[] index) => null;

        public void DeleteAllVariables()
        {
            // Read-only sections are skipped and keep their variables.
            foreach (var section in m_Sections.Values.Where(x => !x.IsReadOnly()))
            {
                section.DeleteAllVariables();
            }
        }

        public bool InBulkMode => m_BulkMode != null;

        public abstract int ByteLength { get; }

        private IEnumerable<IFDataMember> AllVariables() => m_Sections.Values.SelectMany(x => x.Children);

        private MultiLanguageString GetCommentText(IVariableDefinition variableDefinition)
        {
            // Returns null when the definition has no comment text, so the section receives no
            // comment instead of an empty one.
            if (!variableDefinition.HasCommentText)
            {
                return null;
            }

            return variableDefinition.CommentText;
        }

        protected IDictionary<DOLExternalSection, IInterfaceSection> CreateAllSections()
        {
            var sectionMap = new Dictionary<DOLExternalSection, IInterfaceSection>();
            // Collects the distinct section kinds found among the root member's section children.
            var availableSections = RootMember.Children
                .Where(x => x.IsSection)
                .Select(t => t.Section)
                .ToHashSet();

            // A root with no section children gets a single Empty section, so the map is never
            // empty.
            if (!availableSections.Any())
            {
                availableSections.Add(DOLExternalSection.Empty);
            }

            // Insertion follows InterfaceSectionOrder.Order, not the root's child order. Kinds
            // absent from Order get no entry. Example: if the root has Output then Input children
            // and Order lists Input first, the map receives Input, then Output.
            foreach (var section in InterfaceSectionOrder.Order.Where(availableSections.Contains))
            {
                // The factory receives this interface as the owner of every section it creates.
                sectionMap.Add(section, m_FomTechnicalCoreObjectsBlFactory.CreateInterfaceSection(section, this));
            }

            return sectionMap;
        }

        /// <summary>
        /// Each access goes through the cache, so a disposed view is not returned from the cache.
        /// </summary>
        public IMemberDataView RootMember => m_RootMemberView.Value;
    }
}
