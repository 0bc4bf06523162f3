namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Symbols.Public.Base;

    /// <summary>
    /// Lightweight version of NamedValueType without a link to the object model
    /// </summary>
    [DebuggerDisplay("NamedValueTypeInstance: [RefId={this.IdentRefId}, Name={this.Name}, Usages={this.Usages.Count}]")]
    internal class NamedValueTypeInstance : INamedValueTypeInstance, INamespaceInfo
    {
        /// <summary>
        /// Gets or sets the reference Id of the named value type.
        /// </summary>
        public int IdentRefId { get; set; }

        /// <summary>
        /// Gets or sets the name of the named value type.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the default value that is defined within a named value type.
        /// </summary>
        public DefaultValueInfo DefaultValue { get; set; }

        /// <summary>
        /// Gets member ids and their defined usages of a named value type.
        /// </summary>
        public IDictionary<MemberID, CrossRefLocation> Usages { get; }

        /// <summary>
        /// Gets whether this named value type instance has a namespace.
        /// </summary>
        public bool HasNamespace { get; }

        /// <summary>
        /// Gets the fully qualified name, which is equal to the name.
        /// </summary>
        public string FullyQualifiedName => this.Name;

        /// <summary>
        /// Gets the name without namespace.
        /// </summary>
        public string EntityName { get; }

        /// <summary>
        /// Initialize a new instance of the <see cref="NamedValueTypeInstance"/> class.
        /// </summary>
        public NamedValueTypeInstance(int refId, string name, DefaultValueInfo defaultValue)
        {
            // An empty name throws the same ArgumentNullException as a null one, so every instance
            // has a non-empty Name.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            this.IdentRefId = refId;
            this.Name = name;
            this.DefaultValue = defaultValue;
            // One entry per member; AddUsage and RemoveUsage keep each member id here at most
            // once.
            this.Usages = new Dictionary<MemberID, CrossRefLocation>();
            // Any dot counts as a namespace separator, so a name such as "A.B" is split, while a
            // name without a dot is its own EntityName.
            this.HasNamespace = this.Name.Contains(".");
            if (this.HasNamespace)
            {
                // Only the entity part is kept; the namespace part is dropped because
                // FullyQualifiedName already returns the whole Name.
                NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(this.Name, out var entityName, out _);
                // EntityName and HasNamespace are fixed here, so a later change to the settable
                // Name does not update them.
                this.EntityName = entityName;
            }
            else
            {
                this.EntityName = this.Name;
            }
        }

        /// <summary>
        /// Adds a distinct usage, if any usage with the given memberId already exists 
        /// an invalid operation exception is thrown.
        /// </summary>
        /// <param name="memberId">The member that is using the named value type.</param>
        /// <param name="xRefLocation">The defined cross refernce location.</param>
        /// <exception cref="InvalidOperationException"></exception>
        public void AddUsage(MemberID memberId, CrossRefLocation xRefLocation)
        {
            // A second usage for the same member throws instead of overwriting, so the caller must
            // call RemoveUsage before adding a new location for that member.
            if (Usages.ContainsKey(memberId))
                throw new InvalidOperationException("Usage of member already exists!");

            Usages.Add(memberId, xRefLocation);
        }

        /// <summary>
        /// Removes and returns the usage of the given actual member. 
        /// If no usage is found an Exception is thrown.
        /// </summary>
        /// <param name="memberId">The member that is using the named value type.</param>
        /// <returns>The removed usage.</returns>
        public CrossRefLocation RemoveUsage(MemberID memberId)
        {
            // Removing a member that has no usage throws, so adds and removes must be paired for
            // each member.
            if (!Usages.ContainsKey(memberId))
                throw new InvalidOperationException("Usage of member does not exist!");

            // The location is read before removal so that it can be returned to the caller.
            CrossRefLocation usage = Usages[memberId];
            Usages.Remove(memberId);
            return usage;
        }
    }
}
