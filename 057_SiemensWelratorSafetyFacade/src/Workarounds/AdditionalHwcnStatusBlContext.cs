/*
 * Watches edit commands for address-related properties and records whether an address change is
 * under way, along with its new and old values cut at the first dot. The record is one static
 * AddressChangedInfo that every instance shares. AdditionalHwcnStatusBlContext does the recording
 * inside both RequestAuthorization overloads: a string-token request clears the record, and a
 * command request runs EvaluateAddressChangeAlgorithm and then sets, clears or keeps it.
 * AdditionalHwcnStatusUiContext registers the business-logic context after attach and forwards
 * both overloads to whatever IAccessControlProvider it resolves.
 * CoreObjectCollectionOverwrittenState delegates to an inner ICoreObjectCollection but wraps
 * objects read through its indexers, GetAt, Find and enumeration in CoreObjectOverwrittenState.
 */
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.DataBinding;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Collections;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Safety.Interface;
namespace Siemens.Welrator.Safety.Facade.Workarounds
{
    #region AdditionalHwcnStatusBlContext

    /// <summary>
    /// Both RequestAuthorization overloads return a newly constructed AccessControlProviderResult
    /// whatever the request holds, so their only effect here is the change they make to the shared
    /// address record.
    /// </summary>
    internal class AdditionalHwcnStatusBlContext : AbstractDlc, IAccessControlProvider
    {
        /// <summary>
        /// Command IDs compared with == (ordinal, case-sensitive) in
        /// IsCommandAllowedToModifyAddressChangedInfo; commands with these IDs can be kept from
        /// touching the address record.
        /// </summary>
        private const string CommonSetProperty = "Common.SetProperty";
        private const string EddAccessChangeParameter = "EddAccess.ChangeParameter";
        /// <summary>
        /// Argument key whose presence marks a command as carrying a new value; SetActive reads it
        /// through ToString.
        /// </summary>
        private const string Value = "Value";
        /// <summary>
        /// Argument key GetAdapter falls back to when the command target is not an
        /// IPropertyAdapter.
        /// </summary>
        private const string PropertyAdapter = "PropertyAdapter";
        /// <summary>
        /// These names and the two partner names below count as address properties in
        /// EvaluateAddressChangeAlgorithm, matched exactly against the adapter's PropertyName.
        /// </summary>
        private const string StartAddress = "StartAddress";
        private const string StartaddressUI = "InputStartAddressUI";
        private const string EndaddressUI = "InputEndAddressUI";
        private const string BitEndaddressUI = "InputEndBitAddressUI";
        private const string BitStartaddressUI = "InputStartBitAddressUI";
        private const string InputStartaddressUI = "InputStartAddressUIWithUnit";
        private const string InputEndaddressUI = "InputEndAddressUIWithUnit";
        /// <summary>
        /// Property name that, under Common.SetProperty, keeps a command from changing the record.
        /// </summary>
        private const string Failsafe_F_Dest_Add = "Failsafe_F_Dest_Add";
        /// <summary>
        /// Argument key whose presence makes IsPrecommand false, so an address command carrying it
        /// clears the record instead of filling it.
        /// </summary>
        private const string AccessRights = "AccessRights";
        private const string StartAddressPartner = "StartAddressPartner";
        private const string PartnerDataArea = "PartnerDataArea";



        /// <summary>
        /// Static, so every instance of this context and every reader of AddressChanged see and
        /// overwrite the same record; the last command that sets or clears it wins.
        /// </summary>
        private static readonly AddressChangedInfo s_AddressChangedInfo = new AddressChangedInfo();

        private AdditionalHwcnStatusBlContext()
        {
        }



        /// <summary>
        /// Gives other code the shared record; the reference never changes, only its properties do.
        /// </summary>
        public static AddressChangedInfo AddressChanged
        {
            get { return s_AddressChangedInfo; }
        }

        private AddressChangedInfo InternalAddressChangedInfo
        {
            get { return s_AddressChangedInfo; }
        }

        /// <summary>
        /// A token request clears the record whatever the token is.
        /// </summary>
        public AccessControlProviderResult RequestAuthorization(string token)
        {
            var result = new AccessControlProviderResult();
            SetInactive();
            return result;
        }

        /// <summary>
        /// Lets the command decide whether the shared record is filled, cleared or left as is.
        /// </summary>
        public AccessControlProviderResult RequestAuthorization(ICommand command)
        {
            var result = new AccessControlProviderResult();
            UpdateAddressChangedInfo(command);
            return result;
        }

        private void UpdateAddressChangedInfo(ICommand command)
        {
            // Keep has no case here, so it leaves Active, NewValue and OldValue exactly as an
            // earlier command set them.
            switch (EvaluateAddressChangeAlgorithm(command))
            {
                case AddressChangeAlgorithm.SetActive:
                    SetActive(command);
                    break;
                case AddressChangeAlgorithm.SetInactive:
                    SetInactive();
                    break;
            }
        }

        /// <summary>
        /// Chooses the update in three steps: excluded command IDs give Keep; a command whose
        /// adapter targets an address property and which has a Value argument gives SetActive
        /// without AccessRights and SetInactive with it; anything else gives Keep. Example: adapter
        /// StartAddress with arguments {Value} gives SetActive, {Value, AccessRights} gives
        /// SetInactive, and another property name gives Keep.
        /// </summary>
        private AddressChangeAlgorithm EvaluateAddressChangeAlgorithm(ICommand command)
        {
            if (!IsCommandAllowedToModifyAddressChangedInfo(command))
            {
                return AddressChangeAlgorithm.Keep;
            }

            // Each ContainsPropertyAdapter call resolves the adapter again through GetAdapter; a
            // match needs exact PropertyName equality with one of the nine names.
            if ((ContainsPropertyAdapter(command, BitStartaddressUI) ||
                 ContainsPropertyAdapter(command, BitEndaddressUI) ||
                 ContainsPropertyAdapter(command, StartaddressUI) ||
                 ContainsPropertyAdapter(command, EndaddressUI) ||
                 ContainsPropertyAdapter(command, InputStartaddressUI) ||
                 ContainsPropertyAdapter(command, InputEndaddressUI) ||
                 ContainsPropertyAdapter(command, StartAddress) ||
                 ContainsPropertyAdapter(command, StartAddressPartner) ||
                 ContainsPropertyAdapter(command, PartnerDataArea)) &&
                GetAdapter(command) != null &&
                ContainsArgument(command, Value))
            {
                if (!IsPrecommand(command))
                {
                    return AddressChangeAlgorithm.SetInactive;
                }
                return AddressChangeAlgorithm.SetActive;
            }

            return AddressChangeAlgorithm.Keep;
        }

        /// <summary>
        /// Active is set first, so if the adapter or Value argument is missing the record stays
        /// active with whatever values it already held; otherwise the new value comes from the
        /// command argument and the old one from the adapter's current PropertyValue.
        /// </summary>
        private void SetActive(ICommand command)
        {
            InternalAddressChangedInfo.Active = true;

            if (GetAdapter(command) != null && ContainsArgument(command, Value))
            {
                var adapter = GetAdapter(command);
                var newValue = command.Arguments[Value].ToString();
                var oldValue = adapter.PropertyValue.ToString();

                // Example: Value "12.5" with PropertyValue "8.0" stores NewValue "12" and OldValue
                // "8".
                InternalAddressChangedInfo.NewValue = RemoveDots(newValue);
                InternalAddressChangedInfo.OldValue = RemoveDots(oldValue);
            }
        }

        private void SetInactive()
        {
            InternalAddressChangedInfo.Reset();
        }

        /// <summary>
        /// Keeps only the text before the first dot: "1.2.3" becomes "1", "12" stays "12", ".5"
        /// becomes an empty string, and a null or empty input comes back unchanged.
        /// </summary>
        private string RemoveDots(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Contains("."))
                {
                    value = value.Substring(0, value.IndexOf(".", StringComparison.InvariantCulture));
                }
            }

            return value;
        }

        /// <summary>
        /// Prefers the command target as the adapter and consults the PropertyAdapter argument only
        /// when the target is not one; returns null when neither is an IPropertyAdapter.
        /// </summary>
        private IPropertyAdapter GetAdapter(ICommand command)
        {
            var adapter = command.CommandTarget as IPropertyAdapter;
            if (adapter == null && command.Arguments[PropertyAdapter] != null)
            {
                adapter = command.Arguments[PropertyAdapter] as IPropertyAdapter;
            }

            return adapter;
        }

        /// <summary>
        /// Linear scan over the argument keys with ordinal, case-sensitive comparison; a null
        /// command or a null key array gives false.
        /// </summary>
        private bool ContainsArgument(ICommand command, string argumentName)
        {
            if (command != null && command.Arguments.AllKeys != null)
            {
                foreach (var arg in command.Arguments.AllKeys)
                {
                    if (arg == argumentName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A command counts as a precommand exactly when it lacks an AccessRights argument; only
        /// such commands fill the record.
        /// </summary>
        private bool IsPrecommand(ICommand command)
        {
            if (ContainsArgument(command, AccessRights))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Returns false, which leads to Keep, for any EddAccess.ChangeParameter command and for
        /// Common.SetProperty commands on Failsafe_F_Dest_Add; every other command, null included,
        /// is allowed.
        /// </summary>
        private bool IsCommandAllowedToModifyAddressChangedInfo(ICommand command)
        {
            if ((command != null) && (command.CommandID == EddAccessChangeParameter))
            {
                return false;
            }

            if ((command != null) &&
                (command.CommandID == CommonSetProperty) &&
                ContainsPropertyAdapter(command, Failsafe_F_Dest_Add))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the command's adapter exists and its PropertyName equals propertyName
        /// exactly; a null command or a null name gives false.
        /// </summary>
        private bool ContainsPropertyAdapter(ICommand command, string propertyName)
        {
            if (command != null)
            {
                IPropertyAdapter adapter = GetAdapter(command);
                return adapter != null && propertyName != null && (adapter.PropertyName == propertyName);
            }

            return false;
        }
    }

    #endregion AdditionalHwcnStatusBlContext

    /// <summary>
    /// Mutable record reached through the static instance in AdditionalHwcnStatusBlContext; Reset
    /// returns Active to false and both values to null.
    /// </summary>
    internal class AddressChangedInfo
    {
        public bool Active { get; set; }
        public string NewValue { get; set; }
        public string OldValue { get; set; }

        public void Reset()
        {
            Active = false;
            NewValue = null;
            OldValue = null;
        }
    }

    #region AdditionalHwcnStatusUiContext

    /// <summary>
    /// Holds no logic of its own: both overloads forward to whatever Resolve returns, so they
    /// depend on the registration in OnPostAttach having run.
    /// </summary>
    internal class AdditionalHwcnStatusUiContext : AbstractDlc, IAccessControlProvider
    {
        private AdditionalHwcnStatusUiContext()
        {
        }

        protected override void OnPostAttach()
        {
            Register<IAccessControlProvider>(Dlcs.AdditionalHwcnStatusBlContext);
        }

        public AccessControlProviderResult RequestAuthorization(ICommand command)
        {
            return Resolve<IAccessControlProvider>().RequestAuthorization(command);
        }

        public AccessControlProviderResult RequestAuthorization(string token)
        {
            return Resolve<IAccessControlProvider>().RequestAuthorization(token);
        }
    }

    #endregion AdditionalHwcnStatusUiContext



    #region CoreObjectCollectionOverwrittenState
    /// <summary>
    /// Wrapping applies to reads through the indexers, GetAt, Find and both enumerators. CopyTo,
    /// ToArray, GetFilteredCollection and GetSnapShot hand back the inner collection's objects or
    /// collections as they are, and writes pass values through unwrapped.
    /// </summary>
    internal class CoreObjectCollectionOverwrittenState : ICoreObjectCollection
    {
        private readonly ICoreObjectCollection m_CoreObjectCollection;

        public CoreObjectCollectionOverwrittenState(ICoreObjectCollection coreObjectCollection)
        {
            // A null inner collection is rejected at once, so the delegating members use the field
            // without checks.
            m_CoreObjectCollection = coreObjectCollection ?? throw new ArgumentNullException(nameof(coreObjectCollection));
        }
        /// <summary>
        /// Each call makes a new wrapper, so two reads of the same item give two different objects.
        /// A null from Find is returned as null rather than wrapped.
        /// </summary>
        private ICoreObject WrapCoreObject(ICoreObject coreObject)
        {
            return new CoreObjectOverwrittenState(coreObject);
        }
        /// <summary>
        /// Disposes the inner collection through IDisposable; the wrapper holds nothing else to
        /// release.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)m_CoreObjectCollection).Dispose();
        }

        /// <summary>
        /// Each call wraps a fresh inner enumerator, so separate enumerations run independently.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new OverwrittenEnumerator(((IEnumerable)m_CoreObjectCollection).GetEnumerator());
        }

        IEnumerator<ICoreObject> IEnumerable<ICoreObject>.GetEnumerator()
        {
            // The same wrapped objects the non-generic enumeration yields.
            IEnumerator enumerator = GetEnumerator();
            // Runs lazily: the inner enumeration starts on the first MoveNext of the returned
            // iterator, not when the method is called.
            while (enumerator.MoveNext())
            {
                yield return (ICoreObject)enumerator.Current;
            }
        }

        /// <summary>
        /// Copies the inner, unwrapped objects into the array.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            m_CoreObjectCollection.CopyTo(array, index);
        }

        public int Count => m_CoreObjectCollection.Count;

        public object SyncRoot => m_CoreObjectCollection.SyncRoot;

        public bool IsSynchronized => m_CoreObjectCollection.IsSynchronized;

        public int Add(object value)
        {
            return m_CoreObjectCollection.Add(value);
        }

        public bool Contains(object value)
        {
            return m_CoreObjectCollection.Contains(value);
        }

        public void Clear()
        {
            m_CoreObjectCollection.Clear();
        }

        public int IndexOf(object value)
        {
            return m_CoreObjectCollection.IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            m_CoreObjectCollection.Insert(index, value);
        }

        public void Remove(object value)
        {
            m_CoreObjectCollection.Remove(value);
        }

        public void RemoveAt(int index)
        {
            ((IList)m_CoreObjectCollection).RemoveAt(index);
        }

        /// <summary>
        /// Reads build a new CoreObjectOverwrittenState each time; writes store the given object in
        /// the inner collection as passed.
        /// </summary>
        ICoreObject ICoreObjectCollection.this[int index]
        {
            get { return WrapCoreObject(m_CoreObjectCollection[index]); }
            set { m_CoreObjectCollection[index] = value; }
        }

        public int Add(ICoreObject value)
        {
            return m_CoreObjectCollection.Add(value);
        }

        public int Add(IAttributeSet value)
        {
            return m_CoreObjectCollection.Add(value);
        }

        public ICoreObject Find(object key)
        {
            var coreObject = m_CoreObjectCollection.Find(key);
            return coreObject == null ? null : WrapCoreObject(coreObject);
        }

        public ICoreObject GetAt(int index)
        {
            return WrapCoreObject(m_CoreObjectCollection.GetAt(index));
        }

        public ObjectId GetIdAt(int index)
        {
            return m_CoreObjectCollection.GetIdAt(index);
        }

        public void Insert(int index, ICoreObject value)
        {
            m_CoreObjectCollection.Insert(index, value);
        }

        public void Insert(int index, IAttributeSet value)
        {
            m_CoreObjectCollection.Insert(index, value);
        }

        public void Remove(ICoreObject value)
        {
            m_CoreObjectCollection.Remove(value);
        }

        public void Remove(IAttributeSet value)
        {
            m_CoreObjectCollection.Remove(value);
        }

        public void RemoveRange(object[] objects)
        {
            m_CoreObjectCollection.RemoveRange(objects);
        }

        public bool Contains(ICoreObject value)
        {
            return m_CoreObjectCollection.Contains(value);
        }

        public bool Contains(IAttributeSet value)
        {
            return m_CoreObjectCollection.Contains(value);
        }

        public bool Contains(ObjectId id)
        {
            return m_CoreObjectCollection.Contains(id);
        }

        public int IndexOf(ICoreObject value)
        {
            return m_CoreObjectCollection.IndexOf(value);
        }

        public int IndexOf(ObjectId id)
        {
            return m_CoreObjectCollection.IndexOf(id);
        }

        public void Refresh()
        {
            m_CoreObjectCollection.Refresh();
        }

        /// <summary>
        /// Filtered collections come straight from the inner collection, so objects read from them
        /// are not wrapped.
        /// </summary>
        public ICoreObjectCollection GetFilteredCollection(FilterCondition filter, CollectionFlag flag)
        {
            return m_CoreObjectCollection.GetFilteredCollection(filter, flag);
        }

        public ICoreObjectCollection GetFilteredCollection(FilterCondition filter, SortCondition sorter, CollectionFlag flag)
        {
            return m_CoreObjectCollection.GetFilteredCollection(filter, sorter, flag);
        }

        public ICoreObjectCollection GetSnapShot()
        {
            return m_CoreObjectCollection.GetSnapShot();
        }

        public ICoreObject[] ToArray()
        {
            return m_CoreObjectCollection.ToArray();
        }

        /// <summary>
        /// Backs the non-generic GetEnumerator: MoveNext and Reset pass straight to the inner
        /// enumerator, and only Current is wrapped.
        /// </summary>
        private class OverwrittenEnumerator : IEnumerator
        {
            private readonly IEnumerator m_CoreObjectCollectionEnumerator;
            public OverwrittenEnumerator(IEnumerator coreObjectcollectionEnumerator)
            {
                if (coreObjectcollectionEnumerator == null)
                {
                    throw new ArgumentNullException(nameof(coreObjectcollectionEnumerator));
                }

                m_CoreObjectCollectionEnumerator = coreObjectcollectionEnumerator;
            }

            public bool MoveNext()
            {
                return m_CoreObjectCollectionEnumerator.MoveNext();
            }

            public void Reset()
            {
                m_CoreObjectCollectionEnumerator.Reset();
            }

                /// <summary>
                /// Builds a new wrapper on every read, so reading Current twice gives two distinct
                /// objects; an item that is not an ICoreObject reaches the wrapper as null.
                /// </summary>
                public object Current => new CoreObjectOverwrittenState(m_CoreObjectCollectionEnumerator.Current as ICoreObject);

        }

        /// <summary>
        /// The non-generic setter keeps only ICoreObject values and stores anything else as null.
        /// </summary>
        object IList.this[int index]
    {
        get { return WrapCoreObject(m_CoreObjectCollection[index]); }
        set { m_CoreObjectCollection[index] = value as ICoreObject; }
    }

    /// <summary>
    /// Both IsReadOnly views read the same inner flag; only the ICoreObjectCollection view can set
    /// it.
    /// </summary>
    bool IList.IsReadOnly
    {
        get { return m_CoreObjectCollection.IsReadOnly; }
    }

    /// <summary>
    /// Lookups by ObjectId or key wrap the inner result without a null check.
    /// </summary>
    ICoreObject ICoreObjectCollection.this[ObjectId id]
        {
            get { return WrapCoreObject(m_CoreObjectCollection[id]); }
        }

        ICoreObject ICoreObjectCollection.this[object key]
        {
            get { return WrapCoreObject(m_CoreObjectCollection[key]); }
        }

        /// <summary>
        /// PageSize and LoadParams are forwarded both ways, so setting them here changes the inner
        /// collection.
        /// </summary>
        public int PageSize
        {
            get { return m_CoreObjectCollection.PageSize; }
            set { m_CoreObjectCollection.PageSize = value; }
        }

        public IObjectTypeInfo Type
        {
            get { return m_CoreObjectCollection.Type; }
        }

        public ICorePersistence CorePersistence
        {
            get { return m_CoreObjectCollection.CorePersistence; }
        }

        public FilterCondition Filter
        {
            get { return m_CoreObjectCollection.Filter; }
        }

        public SortCondition Sort
        {
            get { return m_CoreObjectCollection.Sort; }
        }

        public ICoreObjectDictionary Dictionary
        {
            get { return m_CoreObjectCollection.Dictionary; }
        }

        public ILoadParams LoadParams
        {
            get { return m_CoreObjectCollection.LoadParams; }
            set { m_CoreObjectCollection.LoadParams = value; }
        }

        bool ICoreObjectCollection.IsReadOnly
        {
            get { return m_CoreObjectCollection.IsReadOnly; }
            set { m_CoreObjectCollection.IsReadOnly = value; }
        }


        /// <summary>
        /// Taken from the inner collection's IList view.
        /// </summary>
        public bool IsFixedSize => ((IList)m_CoreObjectCollection).IsFixedSize;
    }
    #endregion
}
