/*
 * Builds symbol data entries for the named value types and named values that a block interface
 * refers to, keyed by fully qualified name without regard to case. CreateSymbolData does a full
 * scan: named value type instances (skipped for instance DBs), named-value constants among the
 * stored values, and named-value structural constants used as boundaries (also skipped for
 * instance DBs). Each named value found yields a type entry and a value entry, which
 * AddOrMergeEntry folds into the dictionary. The Rebuild methods repeat the same scan, filtered to
 * one type or one value, and fall back to entries with no usage when nothing matches. Interface
 * usage flags are mapped to symbol usage flags, and a leading "_." is stripped from every name
 * before it is split into parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Common; // Bit of a legacy dependency, exists purely for ArrayElementEnumerator
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider
{
    internal class SymbolDataFactory
    {
        /// <summary>
        /// Returns an empty dictionary when the ident manager knows no named value type or named
        /// value idents, or when the storage has no root.
        /// </summary>
        public IDictionary<string, SymbolDataEntry> CreateSymbolData(IDeclaration blockInterface)
        {
            // Keys compare case-insensitively, so "Color#Red" and "color#RED" collapse into one
            // entry.
            var allSymbolData = new Dictionary<string, SymbolDataEntry>(StringComparer.InvariantCultureIgnoreCase);

            // This cheap ident query runs first, so storage is only walked when at least one named
            // value symbol can exist.
            if (!ContainsSymbols(blockInterface)) return allSymbolData;

            var storageManager = blockInterface.StorageManager;

            if (storageManager.Root == null) return allSymbolData;

            if (!blockInterface.IsInstanceDB)
            {
                var namedValueTypeManager = storageManager.NamedValueTypeManager;

                foreach (var namedValueTypeInstance in namedValueTypeManager.NamedValueTypeInstances)
                {
                    var newEntry = CreateNamedValueTypeSymbol(blockInterface, namedValueTypeInstance);

                    // Plain Add is used here: an instance entry is the first entry for its name,
                    // and two instances whose cleaned names differ only in case would throw
                    // ArgumentException.
                    allSymbolData.Add(newEntry.FullyQualifiedName, newEntry);
                }
            }

            var valuePartManager = storageManager.ValuePartManager;
            var values = valuePartManager.GetAllValues(true);
            foreach (var keyValue in values)
            {
                // Only constants whose kind is NamedValue count; other stored values are ignored.
                if (!(keyValue.Value is ConstantValue constantValue)) continue;
                if (constantValue.ConstantKind != ConstantKind.NamedValue) continue;

                // For a display text of "_.Color#Red" this produces a type entry "Color" and a
                // value entry "Color#Red", both flagged SetValue.
                var (newEntryValueType, newEntryValue) = CreateNamedValueSymbols(constantValue.DisplayText, InterfaceUsageKind.SetValue);

                // Merging rather than adding lets many values of one type, and a type already
                // added as an instance, share a single entry with combined flags.
                AddOrMergeEntry(allSymbolData, newEntryValueType);
                AddOrMergeEntry(allSymbolData, newEntryValue);
            }

            // Instance DBs can't have boundary values
            if (!blockInterface.IsInstanceDB)
            {
                IStructuralConstantManager structConstantManager = storageManager.StructuralConstantManager;

                foreach (var structConstant in structConstantManager.Constants)
                {
                    if (structConstant.ConstantKind != ConstantKind.NamedValue) continue;

                    var (newEntryValueType, newEntryValue) = CreateNamedValueSymbols(structConstant.Display, InterfaceUsageKind.Boundary);

                    AddOrMergeEntry(allSymbolData, newEntryValueType);
                    AddOrMergeEntry(allSymbolData, newEntryValue);
                }
            }

            return allSymbolData;
        }

        /// <summary>
        /// Registers the ident manager in keyword mode only for the duration of the two queries;
        /// the using block releases the registration even when returning.
        /// </summary>
        private bool ContainsSymbols(IDeclaration blockInterface)
        {
            var identManager = blockInterface.BlockLogicObject.IdentManager;
            using (identManager.Register(IdentManagerRegisterMode.WithKeywordsMode))
            {
                return identManager.GetIdentsByType(typeof(INamedValueTypeIdent), false, default(IdentSearchMode)).Any() ||
                       identManager.GetIdentsByType(typeof(INamedValueIdent), false, default(IdentSearchMode)).Any();
            }
        }

        /// <summary>
        /// The usage kind is always TypeInstance, plus DefaultValue when some element of a usage
        /// has no stored value; this maps to StaticVariable, plus DefaultValue.
        /// </summary>
        public SymbolDataEntry CreateNamedValueTypeSymbol(IDeclaration blockInterface, INamedValueTypeInstance namedValueTypeInstance)
        {
            var interfaceUsageKind = InterfaceUsageKind.TypeInstance | GetInterfaceUsageKind(blockInterface, namedValueTypeInstance);
            var namedValueTypeInstanceName = CleanUpName(namedValueTypeInstance.Name);
            var namedValueTypeInstanceNameParts = NameToNameParts(namedValueTypeInstanceName);
            SymbolUsageKind symbolUsageKind = GetSymbolUsageKind(interfaceUsageKind);

            var symbolData = new SymbolData(namedValueTypeInstanceNameParts, symbolUsageKind);

            var newEntry = new SymbolDataEntry(namedValueTypeInstanceName, interfaceUsageKind, symbolData);
            return newEntry;
        }

        /// <summary>
        /// Returns (type entry, value entry), and both carry the same usage kinds. The type name is
        /// the text before the first '#'; a name with no '#' gives a type entry equal to the value
        /// entry's name.
        /// </summary>
        public (SymbolDataEntry, SymbolDataEntry) CreateNamedValueSymbols(string namedValueName, InterfaceUsageKind interfaceUsageKind)
        {
            namedValueName = CleanUpName(namedValueName);
            var namedValueNameParts = NamedValueNameToNameParts(namedValueName);

            var symbolUsageKind = GetSymbolUsageKind(interfaceUsageKind);
            var symbolData = new SymbolData(namedValueNameParts, symbolUsageKind);
            var newEntry = new SymbolDataEntry(namedValueName, interfaceUsageKind, symbolData);

            // "Color#Red" gives "Color"; "Color" gives "Color" unchanged.
            var newEntryNamedValueTypeName = namedValueName.Split('#')[0];
            var newEntryNamedValueTypeNameParts = NameToNameParts(newEntryNamedValueTypeName);

            var namedValueTypeData = new SymbolData(newEntryNamedValueTypeNameParts, symbolUsageKind);
            var newEntryNamedValueType = new SymbolDataEntry(newEntryNamedValueTypeName, interfaceUsageKind, namedValueTypeData);

            return (newEntryNamedValueType, newEntry);
        }

        /// <summary>
        /// With isNvtRename set, type instances are not scanned, so the returned entry holds only
        /// usages found among set values and boundaries, or none.
        /// </summary>
        public SymbolDataEntry RebuildNamedValueTypeSymbol(IDeclaration blockInterface, string namedValueTypeName, bool isNvtRename = false)
        {
            namedValueTypeName = CleanUpName(namedValueTypeName);
            var (newEntryNamedValueType, _) = RebuildSymbols(blockInterface, namedValueTypeName, null, isNvtRename);
            return newEntryNamedValueType;
        }

        /// <summary>
        /// Unlike CreateNamedValueSymbols, the tuple returned here is (value entry, type entry), so
        /// callers must not assume the same order.
        /// </summary>
        public (SymbolDataEntry, SymbolDataEntry) RebuildNamedValueSymbols(IDeclaration blockInterface, string namedValueName)
        {
            namedValueName = CleanUpName(namedValueName);
            var namedValueTypeName = namedValueName.Split('#')[0];

            var (newEntryNamedValueType, newEntryNamedValue) = RebuildSymbols(blockInterface, namedValueTypeName, namedValueName);
            return (newEntryNamedValue, newEntryNamedValueType);
        }

        /// <summary>
        /// Builds a filtered dictionary like CreateSymbolData, restricted to one type name and
        /// optionally one value name, then pulls the requested entries out of it. A null or empty
        /// namedValueName selects type-only mode, where the value entry returned is null.
        /// </summary>
        private (SymbolDataEntry, SymbolDataEntry) RebuildSymbols(IDeclaration blockInterface, string namedValueTypeName, string namedValueName, bool isNvtRename = false)
        {
            bool onlyNamedValueTypes = string.IsNullOrEmpty(namedValueName);

            var allSymbolData = new Dictionary<string, SymbolDataEntry>(StringComparer.InvariantCultureIgnoreCase);

            var storageManager = blockInterface.StorageManager;

            // Instance DBs and type renames skip the instance scan; only instances whose cleaned
            // name matches the type name case-insensitively contribute.
            if (!blockInterface.IsInstanceDB && !isNvtRename)
            {
                var namedValueTypeManager = storageManager.NamedValueTypeManager;

                foreach (var namedValueTypeInstance in namedValueTypeManager.NamedValueTypeInstances)
                {
                    // The stored instance name is stripped of "_." as in the full build, as is the
                    // passed type name.
                    if (string.Equals(CleanUpName(namedValueTypeInstance.Name), namedValueTypeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var newEntry = CreateNamedValueTypeSymbol(blockInterface, namedValueTypeInstance);
                        allSymbolData.Add(newEntry.FullyQualifiedName, newEntry);
                    }
                }
            }

            var valuePartManager = storageManager.ValuePartManager;
            var values = valuePartManager.GetAllValues(true);
            foreach (var keyValue in values)
            {
                if (!(keyValue.Value is ConstantValue constantValue)) continue;
                if (constantValue.ConstantKind != ConstantKind.NamedValue) continue;

                // Filtering and merging are delegated so that set values and boundaries follow the
                // same matching rule.
                AddNamedValueSymbols(namedValueTypeName, namedValueName, constantValue.DisplayText, onlyNamedValueTypes, allSymbolData, InterfaceUsageKind.SetValue);
            }

            // Instance DBs can't have boundary values
            if (!blockInterface.IsInstanceDB)
            {
                IStructuralConstantManager structConstantManager = storageManager.StructuralConstantManager;

                foreach (var structConstant in structConstantManager.Constants)
                {
                    if (structConstant.ConstantKind != ConstantKind.NamedValue) continue;

                    AddNamedValueSymbols(namedValueTypeName, namedValueName, structConstant.Display, onlyNamedValueTypes, allSymbolData, InterfaceUsageKind.Boundary);
                }
            }

            // When nothing in the interface mentions the type, an entry is still created, with
            // usage None on both levels.
            if (!allSymbolData.TryGetValue(namedValueTypeName, out var newEntryNamedValueType))
            {
                var namedValueTypeData = new SymbolData(NameToNameParts(namedValueTypeName), SymbolUsageKind.None); // symbolUsageKind: Cannot determine anymore, we are too late (no dependencies in BI)
                newEntryNamedValueType = new SymbolDataEntry(namedValueTypeName, InterfaceUsageKind.None, namedValueTypeData);
            }

            if (onlyNamedValueTypes)
            {
                return (newEntryNamedValueType, null);
            }

            // Same fallback for the value: a value no longer found anywhere is returned with usage
            // None.
            if (!allSymbolData.TryGetValue(namedValueName, out var newEntryNamedValue))
            {
                var namedValueData = new SymbolData(NamedValueNameToNameParts(namedValueName), SymbolUsageKind.None); // symbolUsageKind: Cannot determine anymore, we are too late (no dependencies in BI)
                newEntryNamedValue = new SymbolDataEntry(namedValueName, InterfaceUsageKind.None, namedValueData);
            }

            return (newEntryNamedValueType, newEntryNamedValue);
        }

        /// <summary>
        /// A value passes when its cleaned text starts with the type name followed by '#', ignoring
        /// case. With type "Color", "Color#Red" passes and "Colors#Red" does not. In value mode, a
        /// value that fails that test still passes if it equals namedValueName exactly, with
        /// case-sensitive comparison.
        /// </summary>
        private void AddNamedValueSymbols(string namedValueTypeName, string namedValueName, string currentNamedValue, bool onlyNamedValueTypes, IDictionary<string, SymbolDataEntry> allSymbolData, InterfaceUsageKind interfaceUsageKind)
        {
            currentNamedValue = CleanUpName(currentNamedValue);
            if (!currentNamedValue.StartsWith(namedValueTypeName + "#", StringComparison.InvariantCultureIgnoreCase))
            {
                if (onlyNamedValueTypes || !currentNamedValue.Equals(namedValueName))
                {
                    return;
                }
            }

            var (newEntryNamedValueType, newEntryNamedValue) = CreateNamedValueSymbols(currentNamedValue, interfaceUsageKind);

            AddOrMergeEntry(allSymbolData, newEntryNamedValueType);
            // In type-only mode, only the type half of the pair is kept.
            if (!onlyNamedValueTypes)
            {
                AddOrMergeEntry(allSymbolData, newEntryNamedValue);
            }
        }

        /// <summary>
        /// A new name is added as is. For an existing name, both the usage kinds and the symbol
        /// usage kinds are ORed together, and the existing name and name parts are kept. An entry
        /// whose Kind equals the existing one leaves the dictionary unchanged. Example: SetValue
        /// then Boundary gives Kind SetValue|Boundary and usage SetValue|StaticVariable.
        /// </summary>
        private void AddOrMergeEntry(IDictionary<string, SymbolDataEntry> allSymbolData, SymbolDataEntry newEntry)
        {
            if (!allSymbolData.TryGetValue(newEntry.FullyQualifiedName, out SymbolDataEntry existingEntry))
            {
                allSymbolData.Add(newEntry.FullyQualifiedName, newEntry);
                return;
            }

            // Combine newEntry with existingEntry
            if (existingEntry.Kind != newEntry.Kind)
            {
                var combinedData = new SymbolData(existingEntry.Data.NameParts, existingEntry.Data.UsageKind | newEntry.Data.UsageKind);
                var combinedEntry = new SymbolDataEntry(existingEntry.FullyQualifiedName, existingEntry.Kind | newEntry.Kind, combinedData);
                allSymbolData[newEntry.FullyQualifiedName] = combinedEntry;
            }
        }

        /// <summary>
        /// Each usage path is expanded into its array element paths, and the stored values are
        /// checked for each of them. The first element path without a stored value makes the result
        /// DefaultValue and ends the loop; with no usages, or with every element set, the result is
        /// None.
        /// </summary>
        private InterfaceUsageKind GetInterfaceUsageKind(IDeclaration blockInterface, INamedValueTypeInstance namedValueTypeInstance)
        {
            InterfaceUsageKind interfaceUsageKind = InterfaceUsageKind.None;

            var valuePartManager = blockInterface.StorageManager.ValuePartManager;

            var values = valuePartManager.GetAllValues(true);
            foreach (var usageKeyValue in namedValueTypeInstance.Usages)
            {
                var arrayElementEnumerator = new ArrayElementEnumerator(blockInterface, usageKeyValue.Key.IdPathNoClone);
                if (arrayElementEnumerator.AllPaths().Any(path => !values.ContainsKey(path)))
                {
                    interfaceUsageKind = InterfaceUsageKind.DefaultValue;
                    break;
                }
            }

            return interfaceUsageKind;
        }

        /// <summary>
        /// Flag mapping: TypeInstance or Boundary adds StaticVariable, SetValue adds SetValue, and
        /// DefaultValue adds DefaultValue. For example, TypeInstance|DefaultValue yields
        /// StaticVariable|DefaultValue, and None yields None.
        /// </summary>
        private SymbolUsageKind GetSymbolUsageKind(InterfaceUsageKind interfaceUsageKind)
        {
            var result = SymbolUsageKind.None;

            if (interfaceUsageKind.HasFlag(InterfaceUsageKind.TypeInstance) || interfaceUsageKind.HasFlag(InterfaceUsageKind.Boundary))
            {
                result |= SymbolUsageKind.StaticVariable;
            }

            if (interfaceUsageKind.HasFlag(InterfaceUsageKind.SetValue))
            {
                result |= SymbolUsageKind.SetValue;
            }

            if (interfaceUsageKind.HasFlag(InterfaceUsageKind.DefaultValue))
            {
                result |= SymbolUsageKind.DefaultValue;
            }

            return result;
        }

        /// <summary>
        /// Removes one leading "_." only, so "_._.X" becomes "_.X". A null name throws
        /// NullReferenceException.
        /// </summary>
        private string CleanUpName(string name)
        {
            if (name.StartsWith("_."))
            {
                name = name.Substring("_.".Length);
            }
            return name;
        }

        /// <summary>
        /// Type names are split as namespace paths by NamespaceUtilities.
        /// </summary>
        private IEnumerable<string> NameToNameParts(string name)
        {
            return NamespaceUtilities.SplitNamespaceToParts(name);
        }

        /// <summary>
        /// Every '#' becomes '.', so "Color#Red" is split like the path "Color.Red", and the
        /// value's last part is its member name.
        /// </summary>
        private IEnumerable<string> NamedValueNameToNameParts(string namedValueName)
        {
            namedValueName = namedValueName.Replace('#', '.');
            return NamespaceUtilities.SplitNamespaceToParts(namedValueName);
        }
    }
}
