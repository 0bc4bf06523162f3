namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.HelpService
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Extensions;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    #endregion using directives

    /// <summary>
    /// Provides help instance for item in key down mode.
    /// </summary>
    /// <requirement>daf23211-e87e-409e-ad9f-d128d6c142a8</requirement>
    public class HelpService : IHelpDataProvider
    {
        /// <summary>
        /// Local class for catalog data.
        /// </summary>
        private class LinkedDictionary<TKey, TValue>
        {
            /// <summary>
            /// One key can map to several help items, for example the same mnemonic in several
            /// versions.
            /// </summary>
            private readonly IDictionary<TKey, IList<TValue>> m_Dictionary = new PEDictionary<TKey, IList<TValue>>();

            /// <summary>
            /// Adds the specified key.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <param name="value">The value.</param>
            public void Add(TKey key, TValue value)
            {
                IList<TValue> list;
                if (!m_Dictionary.TryGetValue(key, out list))
                {
                    // The list is created on the first Add for a key, so a key present in the
                    // dictionary always has at least one item.
                    list = new PEArray<TValue>();
                    m_Dictionary.Add(key, list);
                }

                list.Add(value);
            }

            /// <summary>
            /// Tries the get values.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <param name="values">The values.</param>
            /// <returns>Value or null.</returns>
            public bool TryGetValues(TKey key, out IList<TValue> values)
            {
                return m_Dictionary.TryGetValue(key, out values);
            }
        }

        /// <summary>
        /// Instruction service.
        /// </summary>
        private readonly IInstructionService m_InstructionService;

        /// <summary>
        /// Help catalog data base.
        /// </summary>
        private readonly Dictionary<IInstructionSetProvider, LinkedDictionary<string, VersionedHelpItem>> m_HelpCatalog;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpService"/> class.
        /// </summary>
        /// <param name="languageServiceProvider">The plug-in interface.</param>
        /// <exception cref="ArgumentNullException">
        /// languageServiceProvider
        /// </exception>
        /// <requirement>dfc8312b-3bad-47b6-94e2-f1bc8061ffbd</requirement>
        /// <requirement>506af300-60aa-43eb-9adc-a1fbe8685665</requirement>
        public HelpService(ILanguageServiceProvider languageServiceProvider)
        {
            if (languageServiceProvider == null)
            {
                throw new ArgumentNullException(nameof(languageServiceProvider));
            }

            m_InstructionService = languageServiceProvider.GetLanguageService<IInstructionService>();

            // Any of these sets may be null; ExcludeNull below skips them, so only present sets
            // get a catalog.
            var setProvider = new[]
            {
                m_InstructionService.BasicInstructions,
                m_InstructionService.ExtendedInstructions,
                m_InstructionService.Technology,
                m_InstructionService.Communication,
                m_InstructionService.OptionalPackages
            };

            m_HelpCatalog = new Dictionary<IInstructionSetProvider, LinkedDictionary<string, VersionedHelpItem>>();
            foreach (IInstructionSetProvider instructionSetProvider in setProvider.ExcludeNull())
            {
                m_HelpCatalog.Add(instructionSetProvider, InitializeHelpCatalog(instructionSetProvider));
                // A weak handler, so the providers do not keep this service alive through the
                // subscription.
                instructionSetProvider.InstructionSetChanged += (EventHandler)new WeakEventHandler(SetProvider_InstructionSetChanged);
            }
        }

        /// <summary>
        /// Gets the help topic reference.
        /// </summary>
        /// <param name="key">Pou name or instruction mnemonic.</param>
        /// <param name="additionalArguments">
        /// Additional arguments from the inline Help.
        /// This argument contains Id and value and will be used for the context sensitive help of instruction blocks (multiple overloads of an instruction type with same mnemonic).
        /// </param>
        /// <returns>
        /// The extended help topic reference.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// key
        /// </exception>
        public ExtendedHelpTopicReference GetHelpTopicReference(string key, string[,] additionalArguments)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            string infoArgument = string.Empty;
            if (additionalArguments != null)
            {
                // GetUpperBound(0) makes the loop cover every row of the two-column array,
                // including an array with one row.
                for (int i = 0; i <= additionalArguments.GetUpperBound(0); i++)
                {
                    // Only the first matching HelpInfo row is used; a row with a null first column
                    // throws here.
                    if (additionalArguments[i, 0].Equals("Siemens.Simatic.IECPL.HelpInfo", StringComparison.InvariantCultureIgnoreCase))
                    {
                        infoArgument = additionalArguments[i, 1]; // there is one element of the additionalarguments array which is used because the HelpInfo cannot be concatenated with the mnemonic
                        break;
                    }
                }
            }

            // The info value is appended to the key so overloads sharing a mnemonic resolve to
            // distinct help keys, for example key "add" plus info "int" looks up "addint".
            ExtendedHelpTopicReference result = string.IsNullOrEmpty(infoArgument)
                ? GetHelpTopicReference(key)
                : GetHelpTopicReference(key + infoArgument.ToLowerInvariant());

            return result;
        }

        /// <summary>
        /// Gets the help topic reference.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// Help item.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// key
        /// </exception>
        public ExtendedHelpTopicReference GetHelpTopicReference(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            string keyWord = key.RemoveDoubleQuotes();
            // A key made only of double quotes leaves nothing to search and yields an empty
            // reference.
            if (keyWord.Length < 1)
            {
                return new ExtendedHelpTopicReference();
            }

            // help items in online help have lower case primary keywords
            string searchKey = keyWord.ToLowerInvariant();

            // Sets are searched in dictionary order; the first set holding the key decides the
            // result, even if a later set would match the current version.
            foreach (LinkedDictionary<string, VersionedHelpItem> linkedDictionary in m_HelpCatalog.Values)
            {
                IList<VersionedHelpItem> helpItems;
                if (linkedDictionary.TryGetValues(searchKey, out helpItems))
                {
                    string currentVersion = null;
                    foreach (VersionedHelpItem helpItem in helpItems)
                    {
                        // The current version is looked up once, from the first item's type and
                        // library GUIDs, and reused for the remaining items under the same key.
                        if (currentVersion == null)
                        {
                            currentVersion = m_InstructionService.GetCurrentElementVersion(helpItem.TypeGuid, helpItem.LibGuid);
                        }

                        // Versions compare with ordinal string equality, so they must match
                        // exactly.
                        if (helpItem.Version == currentVersion)
                        {
                            return new ExtendedHelpTopicReference(helpItem.HelpFile, helpItem.HelpID, helpItem.Tooltip);
                        }
                    }

                    // With no item at the current version, the first item registered for the key
                    // is used instead.
                    var firstHelpItem = helpItems.FirstOrDefault();
                    if (firstHelpItem == null)
                    {
                        return new ExtendedHelpTopicReference();
                    }

                    return new ExtendedHelpTopicReference(firstHelpItem.HelpFile, firstHelpItem.HelpID, firstHelpItem.Tooltip);
                }
            }

            return new ExtendedHelpTopicReference();
        }

        private LinkedDictionary<string, VersionedHelpItem> InitializeHelpCatalog(IInstructionSetProvider setProvider)
        {
            if (setProvider == null)
            {
                return null;
            }

            // Walks the whole node tree and keeps only element nodes; structure nodes just provide
            // children.
            IEnumerable<IGuiElementNode> guiElementNodes = setProvider.InstructionSetRaw.Recursive(GetChildren).OfType<IGuiElementNode>();
            var linkedDictionary = new LinkedDictionary<string, VersionedHelpItem>();

            foreach (VersionedHelpItem helpItem in guiElementNodes.Select(element => new VersionedHelpItem(element)))
            {
                // Items are added in tree order, which sets which item becomes the fallback in the
                // lookup.
                linkedDictionary.Add(helpItem.HelpKey, helpItem);
            }

            return linkedDictionary;
        }

        private IEnumerable<IGuiNode> GetChildren(IGuiNode node)
        {
            var structureNode = node as IGuiStructureNode;
            // A structure node with null Children counts as a leaf instead of throwing.
            if (structureNode != null && structureNode.Children != null)
            {
                return structureNode.Children;
            }

            return Enumerable.Empty<IGuiNode>();
        }

        private void SetProvider_InstructionSetChanged(object sender, EventArgs e)
        {
            var setProvider = sender as IInstructionSetProvider;
            if (setProvider == null)
            {
                return;
            }

            // The catalog for the changed set is rebuilt in full and replaces the old entry.
            m_HelpCatalog[setProvider] = InitializeHelpCatalog(setProvider);
        }
    }
}
