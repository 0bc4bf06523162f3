using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock
{
    /// <summary>
    /// Records, per user variable of one block, the combined access kind and the order of accesses.
    /// Accumulator members are never recorded, in either the access map or the fw jump set.
    /// </summary>
    internal class UserVariableState : IUserVariableState
    {
        private readonly Dictionary<IInterfaceValue, ReferenceItem> m_VariableAccessKindMap;
        private readonly HashSet<IInterfaceValue> m_MarkedAsUsedInFwJump = new HashSet<IInterfaceValue>();

        public UserVariableState()
        {
            // Keys are compared without their type, so the same variable reached through
            // differently typed values shares one entry.
            m_VariableAccessKindMap = new Dictionary<IInterfaceValue, ReferenceItem>(
                ValueEqualityComparer.InterfaceValueWithoutType);
        }

        /// <summary>
        /// Gives information about all variables used in the block
        /// </summary>
        public IEnumerable<IInterfaceValue> LocallyUsedVariables
        {
            get { return m_VariableAccessKindMap.Keys; }
        }

        /// <summary>
        /// Gives information about all variables which are read inside the block
        /// (not necessarily first access)
        /// </summary>
        public IEnumerable<IInterfaceValue> LocallyReadVariables
        {
            get { return GetVariableFor(UserVariableAccessKind.Read); }
        }

        /// <summary>
        /// Gives information about all variables which are read inside the block
        /// </summary>
        public IEnumerable<IInterfaceValue> LocallyFirstReadVariables
        {
            get
            {
                // A variable counts here only if it is read somewhere in the block and its very
                // first recorded access already includes Read.
                return LocallyReadVariables.Where<IInterfaceValue>(IsFirstRead);
            }
        }

        /// <summary>
        /// Gives a sequence of variables only marked as used in fw jump. These variables
        /// are not that kind of a user variable to be read or written useful and are
        /// therefore a subset of <see cref="LocallyUsedVariables"/>.
        /// </summary>
        public IEnumerable<IInterfaceValue> LocallyOnlyMarkedAsUsedInFwJump
        {
            get
            {
                // Variables that also have a read or write access are excluded, so this yields
                // only those known solely from a fw jump.
                return m_MarkedAsUsedInFwJump.Where(t => !m_VariableAccessKindMap.ContainsKey(t));
            }
        }

        public bool IsFirstRead(IInterfaceValue interfaceValue)
        {
            ReferenceItem referenceItem;
            return (m_VariableAccessKindMap.TryGetValue(interfaceValue, out referenceItem) &&
                    referenceItem.IsFirstRead);
        }

        public bool IsUsed(IInterfaceValue interfaceValue)
        {
            ReferenceItem referenceItem;
            return m_VariableAccessKindMap.TryGetValue(interfaceValue, out referenceItem);
        }

        public bool IsOnlyRead(IInterfaceValue interfaceValue)
        {
            ReferenceItem referenceItem;
            return m_VariableAccessKindMap.TryGetValue(interfaceValue, out referenceItem) &&
                    referenceItem.IsOnlyRead;
        }

        /// <summary>
        /// Gives a sequence of variables which are referenced using <paramref name="userVariableAccessKind"/>
        /// </summary>
        private IEnumerable<IInterfaceValue> GetVariableFor(UserVariableAccessKind userVariableAccessKind)
        {
            foreach (KeyValuePair<IInterfaceValue, ReferenceItem> pair in m_VariableAccessKindMap)
            {
                // The test is a flag subset, so asking for Read also matches an entry whose
                // combined kind holds both Read and Write.
                if ((pair.Value.CombinedUsedVairableAccessKind & userVariableAccessKind) ==
                    userVariableAccessKind)
                {
                    yield return pair.Key;
                }
            }            
        }

        /// <summary>
        /// Adds the variable as used with <paramref name="userVariableAccessKind"/>. If the
        /// variable has been used before. Combine those usages to one usage and remember
        /// all usages.
        /// </summary>
        public void AddVariableAccess(IInterfaceValue interfaceValue, UserVariableAccessKind userVariableAccessKind)
        {
            // Each contained member is recorded on its own, so accessing a structured value marks
            // every non-accumulator member as used. A null interfaceValue fails here, unlike
            // MarkAsUsedInFwJump, which checks it first.
            foreach (var variable in interfaceValue.AllContainedMembers.Where(x => x.ValueType != InterfaceValueType.Accumulator))
            {
                if (!m_VariableAccessKindMap.ContainsKey(variable))
                {
                    // The first access creates the entry, and its kind becomes the first element
                    // that IsFirstRead inspects.
                    m_VariableAccessKindMap.Add(variable, new ReferenceItem(userVariableAccessKind));
                }
                else
                {
                    // Later accesses are appended and OR'ed in. For example, Write then Read gives
                    // a combined Read|Write, while IsFirstRead stays false.
                    m_VariableAccessKindMap[variable].AddUserVariableAccessKind(userVariableAccessKind);
                }
            }
        }

        public void MarkAsUsedInFwJump(IInterfaceValue interfaceValue)
        {
            if (interfaceValue == null)
            {
                throw new ArgumentNullException("interfaceValue");
            }
            foreach (var variable in interfaceValue.AllContainedMembers.Where(x => x.ValueType != InterfaceValueType.Accumulator))
            {
                // This is a set, so repeated marks of the same member are ignored.
                m_MarkedAsUsedInFwJump.Add(variable);
            }
        }

        /// <summary>
        /// Stores all information about variable usage during code generation
        /// </summary>
        private class ReferenceItem : IEquatable<ReferenceItem>
        {
            /// <summary>
            /// Keeps every access in arrival order. It is never empty, because the constructor
            /// seeds it, so First() cannot throw.
            /// </summary>
            private readonly List<UserVariableAccessKind> m_ReferenceList;

            public UserVariableAccessKind CombinedUsedVairableAccessKind { get; private set; }

            /// <summary>
            /// Constructor with an <paramref name="userVariableAccessKind"/> for a user 
            /// variable access.
            /// </summary>
            public ReferenceItem(UserVariableAccessKind userVariableAccessKind)
            {
                m_ReferenceList = new List<UserVariableAccessKind> { userVariableAccessKind };
                CombinedUsedVairableAccessKind = userVariableAccessKind;
            }

            /// <summary>
            /// Checks weather a first access to the variable is a read or not. Only makes
            /// sense if <see cref="CombinedUsedVairableAccessKind"/> is set to read.
            /// </summary>
            public bool IsFirstRead
            {
                get
                {
                    return
                        (m_ReferenceList.First() & UserVariableAccessKind.Read) ==
                        UserVariableAccessKind.Read;
                }
            }
            
            /// <summary>
            /// Gets a value indicating weather this variable is only read or not.
            /// </summary>
            public bool IsOnlyRead
            {
                get
                {
                    // The combined kind must equal Read exactly, so any added Write makes this
                    // false.
                    return CombinedUsedVairableAccessKind == UserVariableAccessKind.Read;
                }
            }

            /// <summary>
            /// Adds another usage to the <see cref="CombinedUsedVairableAccessKind"/>.
            /// </summary>
            public void AddUserVariableAccessKind(UserVariableAccessKind userVariableAccessKind)
            {
                m_ReferenceList.Add(userVariableAccessKind);
                CombinedUsedVairableAccessKind |= userVariableAccessKind;
            }

            /// <summary>
            /// Checks equality for the CombinedUsedVairableAccessKind property.
            /// </summary>
            public bool Equals(ReferenceItem other)
            {
                // Only the combined kind is compared, so two items with different access orders
                // are still equal.
                return other != null &&
                       other.CombinedUsedVairableAccessKind == CombinedUsedVairableAccessKind;
            }

            /// <summary>
            /// Checks object equality by calling Equals with another object.
            /// </summary>
            public override bool Equals(object obj)
            {
                return Equals(obj as ReferenceItem);
            }

            /// <summary>
            /// Returns the hash code for this instance.
            /// </summary>
            /// <returns>
            /// A 32-bit signed integer that is the hash code for this instance.
            /// </returns>
            public override int GetHashCode()
            {
                return CombinedUsedVairableAccessKind.GetHashCode();
            }
        }
    }
}
