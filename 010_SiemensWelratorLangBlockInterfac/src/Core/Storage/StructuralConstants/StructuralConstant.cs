using System.Xml;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockBase.Public;
using Siemens.Welrator.PlcLanguages.BlockInterface.Public;
using Siemens.Welrator.PlcLanguages.BlockInterface.Enum;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants
{
    /// <summary>
    /// A structural constant used in the block interface of a parent block or UDT.
    /// </summary>
    internal sealed class StructuralConstant : IStructuralConstant
    {
        #region Properties

        /// <summary>
        /// Gets the declaration of the structural constant if this is not inherited.
        /// </summary>
        private IDeclaration Declaration { get; set; } = null;

        /// <summary>
        /// Gets the display.
        /// </summary>
        public string Display { get; private set; }

        /// <summary>
        /// Gets the cached value of the structural constant if it is an integer.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets the reference id of the ident.
        /// </summary>
        public int RefId { get; private set; }

        /// <summary>
        /// Gets the name of the structural constant.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets whether the structural constant is local or global.
        /// </summary>
        public bool HasLocalScope { get; private set; }

        /// <summary>
        /// Gets whether the structural constant is inherited from an UDT and thus
        /// not necessary described in the structural constants of an DB.
        /// </summary>
        public bool IsInherited { get; private set; }

        /// <summary>
        /// Gets the specific constant kind that is determined already on the constructing phase.
        /// </summary>
        public ConstantKind ConstantKind { get; private set; }

        /// <summary>
        /// Gets the usages of the structural constant.
        /// </summary>
        public IList<Usage> Usages { get; private set; }

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StructuralConstant" /> class.
        /// </summary>
        private StructuralConstant()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StructuralConstant" /> class.
        /// </summary>
        /// <param name="rootPart">The xml part that holds the structural constant.</param>
        /// <param name="refId">The reference id of the ident.</param>
        /// <param name="display">The display of the structural constant.</param>
        /// <param name="value">The cached value of the structural constant.</param>
        /// <param name="kind">The constant kind.</param>
        public StructuralConstant(IXmlPartRoot rootPart, int refId, string display,
                                  string value, ConstantKind kind)
        {
            // A constant is inherited when the holding part is not the root or the root is an
            // instance DB; inherited constants never get a Declaration.
            this.IsInherited = !rootPart.IsRootPart || rootPart.Declaration.IsInstanceDB;
            this.Display = display;
            this.Value = value;
            this.RefId = refId;
            // Declaration stays null for inherited constants, which is what GetIdent checks before
            // using it.
            this.Declaration = this.IsInherited ? null : rootPart.StorageManager.Declaration;
            this.ConstantKind = kind;
            this.Usages = new List<Usage>();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Initializes a new instance of the <see cref="StructuralConstant" /> class.
        /// </summary>
        /// <param name="decl">The declaration where the structural constant was used for the first time.</param>
        /// <param name="ident">The ident to be associated with this structural constant.</param>
        public StructuralConstant(IDeclaration decl, IIdent ident)
        {
            this.Declaration = decl;
            this.Usages = new List<Usage>();
            this.Initialize(ident);
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Sets the ref id.
        /// </summary>
        /// <param name="newRefId">The new ref id.</param>
        public void SetRefId(int newRefId)
        {
            this.RefId = newRefId;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Updates ident information.
        /// </summary>
        public void UpdateFromIdent()
        {
            // Throws if the ident for RefId is missing, so stored data is never overwritten from a
            // missing ident.
            this.Initialize(this.GetIdent(throwOnError: true));
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Initializes the specified ident.
        /// </summary>
        /// <param name="ident">The ident to be associated with this structural constant.</param>
        private void Initialize(IIdent ident)
        {
            // ConstantKind is set first because Display depends on it: named values use the fully
            // qualified name, everything else the plain display.
            this.ConstantKind = ident.GetConstantKind();
            this.Display = this.ConstantKind == ConstantKind.NamedValue ? ((IIdentDisplay)ident).GetFullyQualifiedName(true) : ident.GetDisplay();
            this.Name = ident.Name;

            bool _abort;
            // Value is only refreshed for a valid integer constant; otherwise the previous cached
            // Value is kept, not cleared.
            if (ident.IsValid(out _abort) && ident.IsIntegerConstant(out _abort))
            {
                this.Value = ident.GetNormalizedIntegerValue();
            }

            this.HasLocalScope = ident.Scope == OperandScope.Local;
            this.RefId = ident.RefId;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Gets the ident.
        /// </summary>
        /// <param name="throwOnError">if set to <c>true</c> [throw on error].</param>
        /// <returns>The associated ident object.</returns>
        public IIdent GetIdent(bool throwOnError)
        {
            // Inherited constants carry no Declaration, so there is no ident manager to ask; this
            // check turns that into a clear exception.
            if (this.IsInherited)
                throw new BlockInterfaceException("Ident cannot be accessed in inherited context.");

            // The wrapper is disposed when the block ends, so the ident is fetched inside the
            // using and returned from there.
            using (IIdentManagerWrapper identManager = this.Declaration.RegisterIdentManager())
            {
                return identManager.Get(this.RefId, throwOnError);
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Adds an usage to the ident.
        /// </summary>
        /// <param name="usagePath">The member path where the structural constant is used. The ":<c>x</c>" part (array index): is also part of the path if the block interface is of type array.</param>
        /// <param name="uid">The UID to uniquely identify the XRef entry<br></br>in the context of the containing block.</param>
        public void AddUsage(string usagePath, int uid)
        {
            // Usages can be null after an object initializer or external assignment, so it is
            // created on first use.
            if (this.Usages == null)
            {
                this.Usages = new List<Usage>();
            }

            this.Usages.Add(new Usage(usagePath, uid));
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Removes usages of the member path or its children from this structural constant.
        /// </summary>
        /// <param name="memberPath">The path that denotes the member.</param>
        /// <param name="mode">The mode of what should be removed.</param>
        /// <returns><c>true</c> if any usage was removed, else <c>false</c>.</returns>
        public bool RemoveUsages(string memberPath, RemoveMode mode)
        {
            // Returns early so a constant with no usages never reaches the ident manager.
            if (!this.HasUsages)
            {
                return false;
            }

            List<Usage> usagesToRemove = new List<Usage>();
            foreach (var usage in this.Usages)
            {
                string usageMemberPath = usage.GetMemberPath();
                // Plain prefix match: for "A.B" it also matches "A.BC:1", so each branch below
                // must check length or the next character before removing.
                if (usageMemberPath.StartsWith(memberPath))
                {
                    // A usage whose member path equals memberPath exactly is the member itself;
                    // the separate Children check stops a sibling that only shares the prefix from
                    // being removed here.
                    if (mode.HasFlag(RemoveMode.Member) && usageMemberPath.Length == memberPath.Length)
                    {
                        usagesToRemove.Add(usage);
                    }
                    else if (mode.HasFlag(RemoveMode.Children) && usageMemberPath.Length > memberPath.Length)
                    {
                        // Check if it is a child
                        if (usageMemberPath[memberPath.Length] == ':')
                        {
                            usagesToRemove.Add(usage);
                        }
                    }
                }
            }

            return this.RemoveUsages(usagesToRemove);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Removes the usages from this structural constant.
        /// </summary>
        /// <param name="usagesToRemove">The usages to remove.</param>
        /// <returns><c>true</c> if any usage was removed, else <c>false</c>.</returns>
        public bool RemoveUsages(IList<Usage> usagesToRemove)
        {
            // An empty list returns before the ident manager is registered, so nothing is touched
            // and the result reports no change.
            if (usagesToRemove.Count == 0)
            {
                return false;
            }

            // Declaration is null for an inherited constant, so this call requires a non-inherited
            // instance whenever there is something to remove.
            using (IIdentManagerWrapper identMgr = this.Declaration.RegisterIdentManager())
            {
                foreach (var usage in usagesToRemove)
                {
                    // The block's XRef entry and the ident manager's location are both removed for
                    // each usage, so the two stay in step; removing only one would leave a stale
                    // reference.
                    XRefUtilities.RemoveXRefEntry(this.Declaration, new MemberID(usage.GetMemberPath()), this.RefId, usage.UId);

                    // Structural constants are from someone else, so they
                    // are not initialized in regard to the current block
                    // and thus the local ref counter is also decremented.
                    identMgr.RemoveXRefLocation(this.RefId, usage.UId);

                    // Removes from Usages while looping over usagesToRemove, which must be a
                    // separate list; passing Usages itself would change the collection being
                    // enumerated and throw.
                    this.Usages.Remove(usage);
                }
            }
            return true;
        }

        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Gets a value indicating whether this structural constant has any associated usages.
        /// </summary>
        /// <value><c>true</c> if this structural constant has usages; otherwise, <c>false</c>.</value>
        public bool HasUsages
        {
            get
            {
                return this.Usages != null && this.Usages.Count > 0;
            }
        }

        /// <summary>
        /// Determines whether a usage with the specified usage path exists.
        /// </summary>
        /// <param name="usagePath">The usage path.</param>
        public bool HasUsage(string usagePath)
        {
            // Compares the full usage path including the index, unlike RemoveUsages which works on
            // member paths.
            if (this.Usages == null) return false;
            return this.Usages.Any(usage => usage.Path.Equals(usagePath));
        }

        /// <summary>
        /// Gets the usage belonging to the usage path.
        /// </summary>
        /// <param name="usagePath">The usage path.</param>
        /// <returns>The associated usage object or <c>null</c> if not present.</returns>
        public Usage GetUsage(string usagePath)
        {
            return Usages?.FirstOrDefault(usage => usage.Path.Equals(usagePath));
        }

        /// <summary>
        /// Gets the name of the usage which is associated to the given uid.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <returns>The associated name.</returns>
        public string GetMemberPathForUId(int uid)
        {
            // Unlike the other lookups this has no null check on Usages and throws if it is null.
            foreach (var usage in this.Usages)
            {
                if (usage.UId == uid)
                    return usage.GetMemberPath();
            }

            return null;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Changes the path of all usages with the old member path to the new member path.
        /// </summary>
        /// <param name="oldPath">The old path where the member was used (without the usage number).</param>
        /// <param name="newPath">The new path where the member is used now (without the usage number).</param>
        /// <returns><c>true</c> is any usage changed, else <c>false</c>.</returns>
        public bool ChangeMemberPath(string oldPath, string newPath)
        {
            bool anyChange = false;
            // Every usage on the old member path is renamed, so one member with several indexed
            // usages changes them all at once.
            for (int i = 0; i < this.Usages.Count; i++)
            {
                var usage = this.Usages[i];
                // Exact match only; children such as "Old:1:2" keep their old member path here.
                if (usage.GetMemberPath().Equals(oldPath))
                {
                    usage.ReplaceMemberPath(newPath);
                    anyChange = true;
                }
            }

            return anyChange;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Writes itself to XML.
        /// </summary>
        /// <param name="xw">The xml writer.</param>
        public void ToXml(XmlWriter xw)
        {
            // CK is written as the enum name so FromXml can parse it back; the attribute names
            // here must match those read in FromXml.
            xw.WriteAttribute("RefId", this.RefId);
            xw.WriteAttribute("Display", this.Display);
            xw.WriteAttribute("Value", this.Value);
            xw.WriteAttribute("CK", this.ConstantKind.ToString());

            // Each usage is written as its own child element with the full path including the
            // index.
            foreach (var usage in this.Usages)
            {
                xw.WriteStartElement("Usage");
                xw.WriteAttribute("Path", usage.Path);
                xw.WriteAttribute("UId", usage.UId);
                xw.WriteEndElement();
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Reads the instance from the given xml reader.
        /// </summary>
        /// <param name="rootPart">The xml part that holds the structural constant.</param>
        /// <param name="reader">The xml reader.</param>
        /// <returns>The structural constant instance.</returns>
        public static StructuralConstant FromXml(IXmlPartRoot rootPart, XmlReader reader)
        {
            List<Usage> usages = new List<Usage>();
            // Same inherited rule as the XML constructor, so a loaded constant matches one built
            // directly.
            bool isInherited = !rootPart.IsRootPart || rootPart.Declaration.IsInstanceDB;

            string display = reader["Display"];
            IdentInfo info = display.ParseIdentInfo();

            // Older XML has no CK attribute and parses as Undef; the kind is then derived from the
            // display's operand scope.
            var ck = reader.ParseEnum("CK", ConstantKind.Undef);
            if (ck == ConstantKind.Undef)
            {
                // Handle old xml, that does not contain the constant kind
                // by calulating the constant kind based on the ident info.
                switch (info.OperandScope)
                {
                    case OperandScope.Global:
                        ck = ConstantKind.GlobalConstant;
                        break;
                    case OperandScope.Local:
                        ck = ConstantKind.LocalConstant;
                        break;
                }
            }

            // The usages list is handed over before the child elements are read, so usages added
            // below end up in the returned instance.
            var sc = new StructuralConstant()
            {
                Display = display,
                Value = reader["Value"],
                RefId = reader.ParseIntAttribute("RefId", 0, false),
                Name = info.IdentName,
                HasLocalScope = info.OperandScope == OperandScope.Local,
                Usages = usages,
                Declaration = isInherited ? null : rootPart.StorageManager.Declaration,
                IsInherited = isInherited,
                ConstantKind = ck
            };

            // Elements other than Usage are skipped, so unknown children in newer XML do not stop
            // loading.
            foreach (string subElement in reader.EnumerateSubElements())
            {
                if (subElement == "Usage")
                {
                    string path = reader["Path"];
                    int uid = reader.ParseIntAttribute("UId", 0, false);
                    usages.Add(new Usage(path, uid));
                }
                // Skip moves past the current element, including any content, so each loop step
                // starts at the next sibling.
                reader.Skip();
            }

            return sc;
        }

        #region Usage class

        /// <summary>
        /// Represents the usage of a structural constant.
        /// </summary>
        public sealed class Usage
        {
            /// <summary>
            /// Gets the path of the usage. The path consist of the member path and an index, e.g. :1.
            /// </summary>
            public string Path { get; private set; }

            /// <summary>
            /// Gets the uid which uniquely identifies the cross reference occurrence in a block.
            /// </summary>
            public int UId { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="Usage"/> class.
            /// </summary>
            /// <param name="path">The path of the usage.</param>
            /// <param name="uid">The uid which uniquely identifies the cross reference occurrence in a block.</param>
            public Usage(string path, int uid)
            {
                this.Path = path;
                this.UId = uid;
            }

            /// <summary>
            /// Gets the member path by removing the index from the usage path.
            /// </summary>
            /// <returns>The member path of the usage.</returns>
            public string GetMemberPath()
            {
                // The index is everything after the last ':', so "Arr:2:1" yields member path
                // "Arr:2"; a path with no ':' or one that starts with ':' throws.
                int lsb = this.Path.LastIndexOf(':');
                if (lsb <= 0)
                {
                    throw new BlockInterfaceException("Invalid usage path.");
                }

                return this.Path.Substring(0, lsb);
            }

            /// <summary>
            /// Replaces the member path and leaves the index of the usage.
            /// </summary>
            /// <param name="newMemberPath">The new member path of the usage.</param>
            public void ReplaceMemberPath(string newMemberPath)
            {
                int lsb = this.Path.LastIndexOf(':');
                if (lsb <= 0)
                {
                    throw new BlockInterfaceException("Invalid usage path.");
                }

                // Keeps the last ':' and the index after it, so "Old:4" renamed to "New" becomes
                // "New:4".
                this.Path = newMemberPath + this.Path.Substring(lsb);
            }
        }

        #endregion
    }
}
