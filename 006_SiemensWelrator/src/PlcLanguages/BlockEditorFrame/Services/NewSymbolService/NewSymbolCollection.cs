/*
 * Keeps the session's new symbols in a Collection<T> whose insert, replace, remove and clear hooks
 * subscribe to or unsubscribe from each symbol's IsValidChanged. Each hook then raises the
 * collection's own IsValidChanged, so the dialog learns of changes both within items and in
 * membership. The IDomainGridObjectCollection members map grid objects onto the symbol list and
 * treat any object that is not an INewSymbolObject as absent. The grid's new-row members refuse or
 * report nothing, so rows come only from the session.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    /// <summary>
    /// The new symbols of a session, as the grid of the new symbol dialog shows them. The
    /// collection is valid while every symbol in it is valid; IsValidChanged is raised when a
    /// symbol's validity changes or symbols are added or removed. The grid creates no new rows.
    /// </summary>
    public sealed class NewSymbolCollection : Collection<INewSymbolObject>, IDomainGridObjectCollection
    {
        public event EventHandler IsValidChanged;

        /// <summary>
        /// True for an empty collection, since All over no items is true.
        /// </summary>
        public bool IsValid => this.All(newSymbolObject => newSymbolObject.IsValid);

        public object Context { get; set; }

        public object Filter { get; set; }

        public object SortCondition { get; set; }

        IDomainGridObject IDomainGridObjectCollection.this[int index] => this[index];

        protected override void InsertItem(int index, INewSymbolObject item)
        {
            // Subscribing after insertion and raising last lets handlers read an IsValid that
            // already counts the new item.
            base.InsertItem(index, item);
            item.IsValidChanged += HandleItemIsValidChanged;
            OnIsValidChanged();
        }

        protected override void SetItem(int index, INewSymbolObject item)
        {
            // The replaced symbol is unsubscribed first, so it no longer raises events through
            // this collection once it is gone.
            this[index].IsValidChanged -= HandleItemIsValidChanged;
            base.SetItem(index, item);
            item.IsValidChanged += HandleItemIsValidChanged;
            OnIsValidChanged();
        }

        protected override void RemoveItem(int index)
        {
            // Read before the base removal, while the index still refers to the symbol that is
            // leaving.
            this[index].IsValidChanged -= HandleItemIsValidChanged;
            base.RemoveItem(index);
            OnIsValidChanged();
        }

        protected override void ClearItems()
        {
            // Every symbol is unsubscribed here, but only one event is raised for the whole clear
            // rather than one per symbol.
            foreach (INewSymbolObject newSymbolObject in this)
            {
                newSymbolObject.IsValidChanged -= HandleItemIsValidChanged;
            }

            base.ClearItems();
            OnIsValidChanged();
        }

        public bool Contains(IDomainGridObject value)
        {
            return value is INewSymbolObject newSymbolObject && Contains(newSymbolObject);
        }

        /// <summary>
        /// Copies through the non-generic ICollection path because the array's element type is
        /// IDomainGridObject, not INewSymbolObject.
        /// </summary>
        public void CopyTo(IDomainGridObject[] array, int index)
        {
            ((ICollection)this).CopyTo(array, index);
        }

        public int IndexOf(IDomainGridObject value)
        {
            return value is INewSymbolObject newSymbolObject ? IndexOf(newSymbolObject) : -1;
        }

        public void Remove(IDomainGridObject value)
        {
            if (value is INewSymbolObject newSymbolObject)
            {
                Remove(newSymbolObject);
            }
        }

        public int FindDeep(object value)
        {
            // Searches only the top level, the same as IndexOf, and gives -1 for anything that is
            // not a symbol.
            return value is INewSymbolObject newSymbolObject ? IndexOf(newSymbolObject) : -1;
        }

        public IDomainGridObject Lookup(object id)
        {
            // Returns the first symbol that Equals the id, or null when none does.
            return this.FirstOrDefault(newSymbolObject => Equals(newSymbolObject, id));
        }

        /// <summary>
        /// The collection holds the symbols of the session; there is nothing to query.
        /// </summary>
        public void ExecuteQuery()
        {
        }

        public IDomainGridObject CreateNewItem(int index)
        {
            throw new NotSupportedException("New symbols are added by the session, not by the grid.");
        }

        public IDomainGridObject CreateNewItem(int index, string attributeId, object value)
        {
            throw new NotSupportedException("New symbols are added by the session, not by the grid.");
        }

        public IList GetSupportedAttributeValues4NewItem(int index, string attributeId)
        {
            // Together with IsAttributeSupported4NewItem returning false and every attribute being
            // read-only, this empty list keeps the grid from offering values for a new row.
            return new object[0];
        }

        public bool IsAttributeReadOnly4NewItem(int index, string attributeId)
        {
            return true;
        }

        public bool IsAttributeSupported4NewItem(int index, string attributeId)
        {
            return false;
        }

        public Type GetAttributeType4NewItem(int index, string attributeId)
        {
            return null;
        }

        private void HandleItemIsValidChanged(object sender, EventArgs e)
        {
            OnIsValidChanged();
        }

        private void OnIsValidChanged()
        {
            IsValidChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
