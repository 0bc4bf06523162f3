using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    ///  Dictionary to store Idents by identtype.
    /// </summary>
    internal class IdentTypeDictionary
    {
        /// <summary>
        /// The type tree
        /// </summary>
        private readonly IdentAdministrationTypeTree m_TypeTree;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentTypeDictionary"/> class.
        /// </summary>
        internal IdentTypeDictionary()
        {
            m_TypeTree = new IdentAdministrationTypeTree();
        }

        /// <summary>
        /// Adds the specified ident.
        /// </summary>
        /// <param name="identAdministrationItem">The IdentAdministrationItem.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="identAdministrationItem"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">Ident type is not supported;identAdministrationItem.</exception>
        internal void Add(Interfaces.IIdentAdministrationItem identAdministrationItem)
        {
            if (identAdministrationItem == null)
            {
                throw new ArgumentNullException("identAdministrationItem");
            }

            Type identType = identAdministrationItem.IdentType;
            // Only types that already have a node in the type tree are accepted. An item whose
            // IdentType has no node makes Add throw ArgumentException, and nothing is stored.
            if (!IsTypeSupported(identType))
            {
                throw new ArgumentException("Ident type is not supported", "identAdministrationItem");
            }

            m_TypeTree.Add(identAdministrationItem);
        }

        /// <summary>
        /// Removes an IdentAdministrationItem from dictionary.
        /// </summary>
        /// <param name="identAdministrationItem">The IdentAdministrationItem.</param>
        /// <exception cref="ArgumentNullException"> <paramref name="identAdministrationItem" /> is <c>null</c>.</exception>
        internal void Remove(Interfaces.IIdentAdministrationItem identAdministrationItem)
        {
            if (identAdministrationItem == null)
            {
                throw new ArgumentNullException("identAdministrationItem");
            }
            m_TypeTree.Remove(identAdministrationItem);
        }

        /// <summary>
        /// Gets identsfrom dictionary.
        /// </summary>
        /// <param name="type">The Type of Ident.</param>
        /// <param name="deep">if set to <c>true</c> all child objects are searched too.</param>
        /// <returns>
        /// all IIdentAdministrationItem of type <paramref name="type" />
        /// </returns>
        /// <exception cref="ArgumentNullException"> <paramref name="type" /> is <c>null</c>.</exception>
        internal IEnumerable<Interfaces.IIdentAdministrationItem> Get(Type type, bool deep)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // The third argument is fixed to false, so this call never uses whatever behaviour the
            // tree's extra flag enables.
            return m_TypeTree.Get(type, deep, false);
        }

        /// <summary>
        /// Purges this instance.
        /// </summary>
        internal void Clean()
        {
            m_TypeTree.Clear();
        }

        /// <summary>
        /// Determines whether [is type supported] [the specified ident type].
        /// </summary>
        /// <param name="identType">Type of the ident.</param>
        /// <returns>
        ///   <c>true</c> if [is type supported] [the specified ident type]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsTypeSupported(Type identType)
        {
            // The set of supported types is defined by the node keys of the tree, so the rule
            // changes whenever the tree's nodes change.
            return m_TypeTree.Nodes.Keys.Contains(identType);
        }
    }
}
