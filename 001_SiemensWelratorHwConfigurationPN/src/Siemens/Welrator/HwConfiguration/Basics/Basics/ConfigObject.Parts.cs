using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The kinds of action an object's ACFs register steps for.</summary>
    internal enum ActionKind
    {
        Create,
        Copy,
        Move,
        Exchange,
        Delete,
        Finalize,
        Edit
    }

    public sealed partial class ConfigObject
    {
        /// <summary>
        /// An attribute an ACF added or serves: read through its get callback, else its value (kept with the core
        /// object where it is persistent); written through its set callback, else to its value.
        /// </summary>
        private sealed class AttributeEntry : IAttributeProperties
        {
            internal AttributeEntry(string name, Type type, bool isReadOnly)
            {
                Name = name;
                Type = type;
                IsReadOnly = isReadOnly;
            }

            public string Name { get; }

            public object Info => Name;

            public Type Type { get; }

            public bool IsReadOnly { get; }

            /// <summary>The name the value is kept under with the core object; null for a value of this object only.</summary>
            internal string PersistentName { get; set; }

            public bool IsPersistent => PersistentName != null;

            internal object Value { get; set; }

            internal object DefaultValue { get; set; }

            /// <summary>A GetAnyAttributeCallback or GetArrayAttributeCallback of the attribute's type.</summary>
            internal Delegate Getter { get; set; }

            /// <summary>A SetAnyAttributeCallback or SetArrayAttributeCallback of the attribute's type.</summary>
            internal Delegate Setter { get; set; }

            /// <summary>Whether the set callback is asked to check the value before it is written.</summary>
            internal bool SetterChecksFirst { get; set; }

            internal object Get(ConfigObject owner, AttributeAccessCode accessCode, object callerDefault)
            {
                object defaultValue = DefaultValue ?? (callerDefault != null && Type.IsInstanceOfType(callerDefault) ? callerDefault : null);
                if (Getter != null)
                {
                    return Getter.DynamicInvoke(owner, this, accessCode, defaultValue ?? DefaultOf(Type));
                }
                if (PersistentName != null)
                {
                    CoreAttributeAccess.AccessCode code = CoreAttributeAccess.GetAttribute(owner.CoreObject, PersistentName, null, out object value, defaultValue, false);
                    if (code != CoreAttributeAccess.AccessCode.Okay && defaultValue == null)
                    {
                        accessCode.Set(AttributeAccessCode.AccessCode.ValueNotSet);
                    }
                    return value;
                }
                return Value;
            }

            internal void Set(ConfigObject owner, AttributeAccessCode accessCode, object value)
            {
                if (IsReadOnly && Setter == null)
                {
                    accessCode.Set(AttributeAccessCode.AccessCode.InvalidAccess);
                    return;
                }
                if (Setter != null)
                {
                    if (SetterChecksFirst)
                    {
                        Setter.DynamicInvoke(owner, this, accessCode, value, true);
                        if (!accessCode.IsOkay)
                        {
                            return;
                        }
                    }
                    Setter.DynamicInvoke(owner, this, accessCode, value, false);
                    if (Getter != null || !accessCode.IsOkay)
                    {
                        return;
                    }
                }
                if (PersistentName != null)
                {
                    CoreAttributeAccess.SetAttribute(owner.CoreObject, PersistentName, null, value);
                }
                else
                {
                    Value = value;
                }
            }

            private static object DefaultOf(Type type)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>An array attribute's values by index.</summary>
        private sealed class ArrayAccess<T> : IArrayAccess<T>
        {
            private readonly SortedDictionary<int, T> m_Values = new SortedDictionary<int, T>();

            public int MaxIndex => m_Values.Count == 0 ? -1 : m_Values.Keys.Last();

            public int Length => MaxIndex + 1;

            public bool TryGetValue(int index, out T value)
            {
                return m_Values.TryGetValue(index, out value);
            }

            public void SetValue(int index, T value)
            {
                m_Values[index] = value;
            }

            public int CountEntries()
            {
                return m_Values.Count;
            }
        }

        /// <summary>
        /// The object linked to the owner through one relation; it tells its listeners when the owner's links of
        /// the relation gain or lose an object, until it is disposed.
        /// </summary>
        private sealed class ObjectLink : IObjectLink
        {
            private readonly ConfigObject m_Owner;
            private readonly int m_Relation;

            internal ObjectLink(ConfigObject owner, int relation)
            {
                m_Owner = owner;
                m_Relation = relation;
                m_Owner.LinkCreated += OnLinkCreated;
                m_Owner.LinkDeleted += OnLinkDeleted;
            }

            public IConfigObject LinkedObject
            {
                get => m_Owner.GetLinkedObject(m_Relation);
                set
                {
                    m_Owner.CoreObject.RemoveLinks((Siemens.Automation.ObjectFrame.Meta.RelationId)m_Relation);
                    if (value != null)
                    {
                        m_Owner.AddLink(m_Relation, value);
                    }
                }
            }

            public event ConfigObjectEventHandler ObjectAdded;

            public event ConfigObjectEventHandler ObjectRemoved;

            /// <summary>The link is disposed with its owner.</summary>
            public void RegisterForAutoDispose()
            {
                m_Owner.ObjectDeleted += (sender, e) => Dispose();
            }

            public void Dispose()
            {
                m_Owner.LinkCreated -= OnLinkCreated;
                m_Owner.LinkDeleted -= OnLinkDeleted;
            }

            private void OnLinkCreated(object sender, ConfigObjectEventArgs e)
            {
                if (IsOwnRelation((e as LinkCreatedEventArgs)?.Relation))
                {
                    ObjectAdded?.Invoke(this, e);
                }
            }

            private void OnLinkDeleted(object sender, ConfigObjectEventArgs e)
            {
                if (IsOwnRelation((e as LinkDeletedEventArgs)?.Relation))
                {
                    ObjectRemoved?.Invoke(this, e);
                }
            }

            private bool IsOwnRelation(Siemens.Automation.ObjectFrame.Meta.IRelationInfo relation)
            {
                return relation == null || (int)relation.Id == m_Relation;
            }
        }
    }
}
