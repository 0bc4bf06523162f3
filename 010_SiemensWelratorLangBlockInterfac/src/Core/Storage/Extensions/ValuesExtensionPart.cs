/*
 * Keeps the editable start values of a block interface as a dictionary from member path to Value,
 * and keeps the interface counters, cross-reference entries and symbol data in step with every
 * edit. SetValue routes to RemoveValue or ModifyValue. Both go through OnValueRemoved or
 * OnValueAdded for bookkeeping, and through SetDirty for the counters and the dirty flag. Undo and
 * redo reload or replace the dictionary and raise change events for the paths that differ between
 * the old and new contents. Ident changes are applied by first rewriting merged refIds and then
 * rebuilding the affected constants from their idents.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic.Comparers;
using Siemens.Automation.Basics.Exceptions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.BlockInterface.Internal.Storage.VersionElements;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions
{
    internal sealed class ValuesExtensionPart : ValuesExtensionPartBase
    {
        public ValuesExtensionPart(IStorageManager manager, ICoreObject valuesPart)
            : base(manager, valuesPart, InterfacePartKind.Constants)
        {
        }

        public ValuesExtensionPart(IXmlPartRoot root)
            : base(root, InterfacePartKind.Constants)
        {
        }

        /// <summary>
        /// The expando form sets MergeXML, so the base DoFlush stores the values through the
        /// storage writer instead of building its own XML blob.
        /// </summary>
        public ValuesExtensionPart(IXmlPartRoot root, bool storeAsExpando)
            : base(root, storeAsExpando, InterfacePartKind.Constants)
        {
            MergeXML = true;
        }

        /// <summary>
        /// Number of stored values that are constants; OnValueAdded and OnValueRemoved adjust it,
        /// and load and undo refresh it from the part data.
        /// </summary>
        public int ConstantCount => m_Counter.AtMemberCount;

        /// <summary>
        /// Reading this loads the values first when none are cached.
        /// </summary>
        public IDictionary<string, Value> StartValues => ValueDict;

        public override void ChangedDuringUndo()
        {
            base.ChangedDuringUndo();

            // Values is read directly, not through ValueDict, so the pre-undo contents are
            // captured without triggering a load.
            var oldValues = Values;

            // Forced, because Values is already set and Load would otherwise keep the stale
            // dictionary.
            Load(force: true);
            OnUndoRedo(oldValues, Values);
            // The counter is taken from the restored part data so the counts match the reloaded
            // values.
            m_Counter = PartData.Counter;
            ValueService.OnUndoRedo(this);
        }

        public override void CreatedDuringUndo()
        {
            base.CreatedDuringUndo();
            // A part recreated by undo reports each of its values as newly added.
            OnUndoRedo(null, ValueDict);
            m_Counter = PartData.Counter;
            ValueService.OnUndoRedo(this);
        }

        public override bool DeletedDuringUndo()
        {
            // Events are raised while the values are still readable, before the base removes the
            // part; the value service is told that no part is present.
            OnUndoRedo(ValueDict, null);
            ValueService.OnUndoRedo(null);
            return base.DeletedDuringUndo();
        }

        protected override void OnUndoRedo(IDictionary<string, Value> oldValueDict, IDictionary<string, Value> newValueDict)
        {
            int countOld = oldValueDict != null ? oldValueDict.Count : 0;
            int countNew = newValueDict != null ? newValueDict.Count : 0;

            //Bulk operations are not supported by Incremental Layout
            if (Math.Abs(countNew - countOld) > 50)
            {
                // Example: 10 old values and 70 new ones differ by 60, so one root-level event
                // stands for all of them. Counts of 10 and 55 differ by 45 and fall through to
                // per-path events.
                var args = new ChangedEventArgsEx(Declaration, MemberID.Root, MemberProperty.MemberValues, EventCause.Undo, null, null);
                Declaration.EventBroker.RaiseChangedEvent(args);
            }
            else
            {
                if (oldValueDict != null)
                {
                    // Paths present only in the old dictionary are reported as removed, with a
                    // null new value.
                    foreach (var pair in oldValueDict)
                    {
                        var path = pair.Key;
                        if (newValueDict == null || !newValueDict.ContainsKey(path))
                        {
                            RaiseChangedDuringUndoEvent(path, pair.Value, null);
                        }
                    }
                }
                if (newValueDict != null)
                {
                    foreach (var pair in newValueDict)
                    {
                        var path = pair.Key;
                        var newValue = pair.Value;
                        Value oldValue = null;
                        // A path is reported when it is new or when its ChangeCount or display
                        // text differs; oldValue stays null for new paths.
                        if (oldValueDict == null || !oldValueDict.TryGetValue(path, out oldValue) ||
                            oldValue.ChangeCount != newValue.ChangeCount || oldValue.DisplayText != newValue.DisplayText)
                        {
                            RaiseChangedDuringUndoEvent(path, oldValue, newValue);
                        }
                    }
                }
            }
        }

        private void RaiseChangedDuringUndoEvent(string path, Value oldValue, Value newValue)
        {
            // Text choice: a null value gives null, a constant gives its DisplayText, and any
            // other value gives GetStringValue(). The null-conditional comparison with false sends
            // the null case into the first branch.
            string oldText = oldValue?.IsConstant != false ? oldValue?.DisplayText : oldValue.GetStringValue();
            string newText = newValue?.IsConstant != false ? newValue?.DisplayText : newValue.GetStringValue();
            var declaration = Declaration;
            var args = new ChangedEventArgsEx(declaration, new MemberID(path), MemberProperty.MemberValues, EventCause.Undo, oldText, newText);
            declaration.EventBroker.RaiseChangedEvent(args);
        }

        public override void DeletePart(MemberID memberID, bool removeIdents)
        {
            // XRef locations of the constants are removed while the values are still loaded,
            // before the base deletes the part.
            RemoveXRefLocations();
            base.DeletePart(memberID, removeIdents);
        }

        /// <summary>
        /// Returns true only when the stored dictionary changed; oldValue receives the previous
        /// entry, or null when the path had none.
        /// </summary>
        public bool SetValue(string valuePath, Value value, out Value oldValue)
        {
            ValueDict.TryGetValue(valuePath, out oldValue);
            // A null or empty value clears the path instead of being stored.
            if (value.IsNullOrEmpty())
            {
                return RemoveValue(valuePath);
            }
            if (value.IsEqual(oldValue))
            {
                // Nothing is stored for an equal value, and the incoming constant's XRef location
                // on the declaration is removed.
                if (value.IsConstant)
                {
                    ((ConstantValue)value).RemoveXRefLocation(Declaration);
                }
                return false;
            }
            return ModifyValue(valuePath, value);
        }

        private bool ModifyValue(string valuePath, Value newValue)
        {
            Value value;
            // The old entry is removed and its bookkeeping undone before the new one is added, so
            // counters and XRef entries are not counted twice.
            if (ValueDict.TryGetValue(valuePath, out value))
            {
                ValueDict.Remove(valuePath);
                //value routines: oldValue does not require writing usage to XRef-Part. (since its not a full location in sense of IEC ident concept).
                OnValueRemoved(valuePath, value);
            }

            // The new ChangeCount is one above the replaced value's, or 1 when the path had no
            // value; a replaced count of 3 gives 4. Undo compares these counts to decide which
            // paths changed.
            newValue.ChangeCount = (ushort?)((value?.ChangeCount ?? 0) + 1) ?? default(ushort);
            if (newValue.IsBulkValue)
            {
                var bulkValue = (BulkValue)newValue;
                var bulkValues = bulkValue.BulkValues;
                var bulkValueLength = bulkValues.Length;
                // A bulk value sets the leading array elements, so the single element values it
                // covers are removed first.
                RemoveLiteralValuesThatWouldOverrideBulkValue(valuePath, bulkValueLength);
            }

            // Add does not collide, because any entry at this path was removed above.
            ValueDict.Add(valuePath, newValue);
            //only new one gets usage information in XRef-Part
            OnValueAdded(valuePath, newValue);

            SetDirty();
            return true;
        }

        /// <summary>
        /// Removes the element values of the array at valuePath whose first index lies below the
        /// end of the bulk range, together with their bookkeeping. The end is the first dimension's
        /// lower bound plus the bulk length. With lower bound 0 and 4 bulk values the end is 4, so
        /// A[0] to A[3] are removed and A[4] stays.
        /// </summary>
        private void RemoveLiteralValuesThatWouldOverrideBulkValue(string valuePath, int bulkValueLength)
        {
            // Paths are gathered first because ValueDict cannot be changed while it is being
            // enumerated.
            var literalPathsToRemove = new PEDictionary<string, Value>();

            // The member found for valuePath supplies the array bounds; its first dimension sets
            // where the bulk range starts.
            var memberInfo = ValueService.FindMemberByPath(valuePath);
            var bulkValueUpperBound = memberInfo.TypeData.ArrayDimensions[0].LowerBound + bulkValueLength;

            foreach (var value in ValueDict)
            {
                var valueInPath = value.Key;
                // Only element paths of this member match; sibling paths that merely share the
                // prefix, for example a member named "Ab" when valuePath is "A", are skipped.
                if (valueInPath.StartsWith(valuePath) && (valueInPath.Length != valuePath.Length) && valueInPath[valuePath.Length] == '[')
                {
                    var memberID = new MemberID(valueInPath);

                    //Only the first index is relevant, because the fist dimension is addressed
                    //More than one dimension or array of array is impossible.
                    var indexPosition = memberID.LastIndexNoClone[0];

                    if (indexPosition < bulkValueUpperBound)
                    {
                        literalPathsToRemove.Add(valueInPath, value.Value);
                    }
                }
            }

            foreach (var literalPath in literalPathsToRemove)
            {
                var path = literalPath.Key;
                ValueDict.Remove(path);
                //value routines: deleted ones do never write usage back to XRef part. even for code calls which cannot know following writes (which override this variable).
                OnValueRemoved(path, literalPath.Value);
            }
        }

        /// <summary>
        /// Returns false without side effects when the path holds no value.
        /// </summary>
        public bool RemoveValue(string valuePath)
        {
            Value value;
            if (!ValueDict.TryGetValue(valuePath, out value))
            {
                return false;
            }
            ValueDict.Remove(valuePath);
            //value was removed -> update declaration
            OnValueRemoved(valuePath, value);
            SetDirty();
            return true;
        }

        /// <summary>
        /// Constants lower the constant count and lose their XRef entry and location. Every
        /// non-null value is also reported to the symbol data provider, and a null value is
        /// ignored.
        /// </summary>
        private void OnValueRemoved(string valuePath, Value value, bool createXRefEntry = true)
        {
            if (value == null)
            {
                return;
            }
            if (value.IsConstant)
            {
                m_Counter.AtMemberCount--;
                var constant = (ConstantValue)value;
                if (createXRefEntry)
                {
                    XRefUtilities.RemoveXRefEntry(Declaration, new MemberID(valuePath), constant.RefId, constant.UID);
                }
                constant.RemoveXRefLocation(Declaration);
            }
            Declaration.SymbolDataProvider.OnValueRemoved(Declaration, valuePath, value);
        }

        /// <summary>
        /// Counterpart of OnValueRemoved: a constant raises the constant count and gets an XRef
        /// entry keyed by path, refId and UID, and then the symbol data provider is told.
        /// </summary>
        private void OnValueAdded(string valuePath, Value value)
        {
            if (value == null)
            {
                return;
            }
            if (value.IsConstant)
            {
                m_Counter.AtMemberCount++;
                var constant = (ConstantValue)value;
                XRefUtilities.CreateXRefEntry(Declaration, new MemberID(valuePath), constant.RefId, constant.UID);
            }
            Declaration.SymbolDataProvider.OnValueAdded(Declaration, valuePath, value);
        }

        private void SetDirty()
        {
            //external value modifications modify the stored count of values. Therefor, we need to reflect this in the Part Reachability Logic.
            m_Counter.MemberCount = (uint)ValueDict.Count;
            // Marks the part dirty so the next flush writes the values.
            SetDirty(true);
        }

        /// <summary>
        /// Applies ident merges first, then rebuilds every constant whose refId has a change entry;
        /// returns false on every path.
        /// </summary>
        public bool AdaptIdents(IIdentChangesDictionary identChanges)
        {
            MergeIdents(identChanges.Merges);

            var changes = identChanges.Changes;
            // Merges have already been applied even when there are no changes.
            if (changes == null || changes.Count == 0)
            {
                return false;
            }

            // When every change affects the blob (the constant's value), the value service also
            // marks the code as modified.
            bool onlyBlobRelevantChanges =
                changes.Values.All(change => IdentChangeUtilities.Has(change, IdentChange.BlobRelevant));

            // The filtered set comes from a new dictionary built by GetConstantValues, so entries
            // in ValueDict can be replaced inside this loop.
            foreach (var startValue in GetConstantValuesWithRefIds(changes.Keys))
            {
                var path = startValue.Key;
                UpdateValueFromIdent(path);
                ValueService.OnStartValueIdentChange(path, updateCodeModified: onlyBlobRelevantChanges);
            }

            // A moved ident makes the value part manager recheck the named values.
            if (changes.Values.Any(change => change.HasFlag(IdentChange.Moved)))
            {
                this.StorageManager.ValuePartManager.ValidateNamedValuesOnUnitAccessibilityChanged();
            }

            return false;
        }

        /// <summary>
        /// Rewrites the refId of each constant whose refId is a key in merges. For example, refId 7
        /// with a merge of 7 to 12 becomes 12, and its ChangeCount rises by one.
        /// </summary>
        private void MergeIdents(IDictionary<int, int> merges)
        {
            if (merges == null || merges.Count == 0)
            {
                return;
            }
            foreach (var refId in GetConstantValues())
            {
                var key = refId.Value.RefId;
                int newRefId;
                if (merges.TryGetValue(key, out newRefId))
                {
                    ModifyRefId(refId.Key, (uint)newRefId);
                }
            }
        }

        /// <summary>
        /// gets ident from identManager and updates the constant
        /// </summary>
        /// <param name="path"></param>
        private void UpdateValueFromIdent(string path)
        {
            // The ident manager registration is disposed when the using block ends.
            using (var identManager = Declaration.RegisterIdentManager())
            {
                // The path must hold a ConstantValue, otherwise the indexer or the cast throws.
                var constantValue = (ConstantValue)ValueDict[path];
                var refId = constantValue.RefId;
                var uid = constantValue.UID;
                var changeCount = constantValue.ChangeCount;

                var ident = identManager.Get(refId);

                var newValueKind = ident.GetConstantKind();
                // Named values are shown by their fully qualified name, and other constants by the
                // ident's display text.
                var value = newValueKind == ConstantKind.NamedValue ? ((IIdentDisplay)ident).GetFullyQualifiedName() : ident.GetDisplay();

                // The UID is kept, so the XRef location stays the same. ChangeCount rises so that
                // undo detects the change.
                var newStartValue = new ConstantValue(ident, uid, changeCount + 1, value, newValueKind);
                ValueDict[path] = newStartValue;

                UpdateSymbols(constantValue, newStartValue, path);
                SetDirty();
            }
        }

        /// <summary>
        /// Keeps symbol data in step with the constant kind. Literal to named adds; named to
        /// literal removes; named to named with a different name removes and then adds. Every other
        /// case leaves the symbols as they are.
        /// </summary>
        private void UpdateSymbols(ConstantValue oldValue, ConstantValue newValue, string path)
        {
            if (oldValue.ConstantKind != ConstantKind.NamedValue)
            {
                if (newValue.ConstantKind == ConstantKind.NamedValue)
                {
                    //was literal, changed to named value
                    Declaration.SymbolDataProvider.OnValueAdded(Declaration, path, newValue);
                }
                return; //no change to symbols
            }

            //was named value
            if (newValue.ConstantKind != ConstantKind.NamedValue)
            {
                //changed to literal
                Declaration.SymbolDataProvider.OnValueRemoved(Declaration, path, oldValue);
                return;
            }

            // Names that differ only by case count as equal, for example Max and MAX.
            if (oldValue.DisplayText.Equals(newValue.DisplayText, StringComparison.InvariantCultureIgnoreCase))
            {
                return;//no change to symbols
            }

            var symbolDataProvider = Declaration.SymbolDataProvider;
            symbolDataProvider.OnValueRemoved(Declaration, path, oldValue);
            symbolDataProvider.OnValueAdded(Declaration, path, newValue);
        }


        /// <summary>
        /// updates the value at the given path using the given ident as a replacement for the current constant at path
        /// </summary>
        public void UpdateValueFromIdent(string path, IIdent ident)
        {
            // Unlike the private overload, this replaces the constant from the given ident without
            // registering the ident manager or updating symbol data.
            var constantValue = (ConstantValue) ValueDict[path];

            var ident_Kind = ident.GetConstantKind();
            var value = ident_Kind == ConstantKind.NamedValue ? ((IIdentDisplay)ident).GetFullyQualifiedName() : ident.GetDisplay();

            ValueDict[path] = new ConstantValue(ident, constantValue.UID, constantValue.ChangeCount + 1, value, ident_Kind);
            SetDirty();
        }

        /// <summary>
        /// Replaces the constant at the path with a copy that carries the new refId and a
        /// ChangeCount one higher; a missing path or a null entry is left alone.
        /// </summary>
        private void ModifyRefId(string valuePath, uint newRefId)
        {
            Value value;
            if (ValueDict.TryGetValue(valuePath, out value))
            {
                if (value != null)
                {
                    var constantValue = (ConstantValue)value;
                    ValueDict[valuePath] = new ConstantValue(constantValue, (int)newRefId, constantValue.ChangeCount + 1);
                    SetDirty();
                }
            }
        }

        /// <returns>dict with key = Name and value = ConstantValue </returns>
        public IDictionary<string, ConstantValue> GetConstantValues()
        {
            // Returns a new dictionary, so callers can modify ValueDict while enumerating the
            // result.
            var values = new PEDictionary<string, ConstantValue>();
            foreach (var value in ValueDict)
            {
                if (value.Value.IsConstant)
                {
                    values.Add(value.Key, (ConstantValue)value.Value);
                }
            }
            return values;
        }

        /// <returns>dict with key = Name and value = ConstantValue </returns>
        public IDictionary<string, ConstantValue> GetNamedValues()
        {
            var values = new PEDictionary<string, ConstantValue>();
            foreach (var value in ValueDict)
            {
                // Only constants of kind NamedValue are included; values that are not
                // ConstantValue fail the as-cast and are skipped.
                var constantValue = value.Value as ConstantValue;
                if (constantValue != null && constantValue.ConstantKind == ConstantKind.NamedValue)
                {
                    values.Add(value.Key, constantValue);
                }
            }
            return values;
        }

        private IEnumerable<KeyValuePair<string, ConstantValue>> GetConstantValuesWithRefIds(ICollection<int> refIds)
        {
            // The filter runs lazily over the snapshot taken when this method is called.
            return GetConstantValues().Where(value => refIds.Contains(value.Value.RefId));
        }

        private IEnumerable<ConstantValue> EnumerateConstantValues()
        {
            return ValueDict.Values.Where(value => value.IsConstant).Cast<ConstantValue>();
        }

        /// <summary>
        /// gets the UIDs from all constant values used as a constant
        /// </summary>
        public IDictionary<int, int> GetUsedXRefLocations()
        {
            // Maps each constant's UID to its refId; two constants with the same UID throw a
            // BlockInterfaceException.
            var positions = new PEDictionary<int, int>();
            foreach (var constant in EnumerateConstantValues())
            {
                if (positions.ContainsKey(constant.UID))
                {
                    throw new BlockInterfaceException("duplicated uid");
                }

                positions.Add(constant.UID, constant.RefId);
            }
            return positions;
        }

        private void RemoveXRefLocations()
        {
            //performance optimization
            if (m_Counter.AtMemberCount == 0)
            {
                return;
            }

            // One ident manager registration serves every constant and is disposed after the loop.
            using (var identManager = Declaration.RegisterIdentManager())
            {
                foreach (var usedConstant in EnumerateConstantValues())
                {
                    // The location is deleted on the ident recorded under the refId; unknown
                    // refIds are skipped.
                    usedConstant.RemoveXRefLocation(identManager);
                }
            }
        }

        protected override void WriteSubParts(XmlWriter xw, ICoreObject target, bool insideRoot, char[] buffer)
        {
            WriteIDBSubParts(xw, target, buffer);
        }
    }
}
