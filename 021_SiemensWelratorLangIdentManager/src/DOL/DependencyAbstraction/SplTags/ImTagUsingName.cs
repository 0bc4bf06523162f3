/*
 * Represents a tag known only by a name and an optional core object, and is built when no
 * tag-service tag can be resolved. Only the name, the core object and a lazily built type are
 * stored. Kind, ModifiedTime, StorageObject and IsTagValid derive from the core object; a null
 * object gives None, DateTime.MinValue, null and INVALID respectively. Address, DataType,
 * GetRootTag and TypeAndBitsize return fixed values that do not depend on the object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using System;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.PlcLanguages.Inspection;
using Siemens.Automation.PseudoObjectDisplay;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags
{
    internal class ImTagUsingName : IImTag
    {
        /// <summary>
        /// Created on the first read of TypeAndBitsize and then reused.
        /// </summary>
        private IImType m_TypeAndBitsize;
        /// <summary>
        /// The core object behind the name; may be null.
        /// </summary>
        private readonly ICoreObject m_TRef;
        
        private ImTagUsingName(string name, ICoreObject tRef)
        {
            // Assigned before the check because the check reads Kind, which classifies m_TRef.
            this.m_TRef = tRef;
            // A non-null object is rejected only when it is not a TRef, not deleted, not being
            // deleted, and not classified as Constant. Null objects, TRefs, deleted or deleting
            // objects and constants are all accepted. Short-circuiting means Kind is evaluated
            // only after the first four conditions hold.
            if (tRef != null
                && !tRef.IsTRef
                && !tRef.IsDeleted
                && !tRef.IsDeleting
                && this.Kind != TagServiceEncapsulatingModule.TagKind.Constant)
            {
                throw new ArgumentException(@"The parameter must be a TRef of an EAMTZTag", nameof(tRef));
            }

            this.Name = name;
        }

        /// <summary>
        /// Passes straight to the constructor, so it throws the same ArgumentException for an
        /// unacceptable object.
        /// </summary>
        public static IImTag Create(string name, ICoreObject tRef)
        {
            return new ImTagUsingName(name, tRef);
        }

        public string Name { get; }

        public object BlTag
        {
            // Always null, so callers that cast BlTag to IBLTag get null.
            get { return null; }
        }

        public IecplTagAddress Address
        {
            get
            {
                // A new address on each read, with range Test, unknown width and both numeric
                // parts set to -1.
                return new IecplTagAddress(OperandRange.Test, OperandWidth.Unknown, -1, -1);
            }
        }

        public Accessibility BlockinterfaceAccessibility
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string Comment
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IImTagDatatype DataType
        {
            get
            {
                return new ImTagDatatypeUsingString(string.Empty);
            }
        }

        public uint DatatypeLengthInBit
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IImTag GetRootTag
        {
            get
            {
                // The tag acts as its own root.
                return this;
            }
        }

        public bool HasInvalidAddressMode
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool IsDuplicate
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool IsReadOnly
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool IsStructured
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool IsUnique
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public TagServiceEncapsulatingModule.TagKind Kind
        {
            get
            {
                // With no core object the kind is None. Otherwise classification is delegated to
                // ClassifyBLTag on that object.
                if (this.m_TRef == null)
                {
                    return TagServiceEncapsulatingModule.TagKind.None;
                }
                else
                {
                    return TagServiceEncapsulatingModule.ClassifyBLTag(this.m_TRef);
                }
            }
        }

        public string LogicalAddress
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public DateTime ModifiedTime
        {
            get
            {
                // Falls back to DateTime.MinValue when either the object or its core attributes
                // are null.
                return this.m_TRef?.GetCoreAttributes()?.ModifiedTime ?? DateTime.MinValue;
            }
        }

        public ICoreObject StorageObject
        {
            get { return this.m_TRef; }
        }

        public IImType TypeAndBitsize
        {
            get
            {
                // The assignment inside the null-coalescing expression caches the Undef type, so
                // later reads return the same instance.
                return this.m_TypeAndBitsize ?? (this.m_TypeAndBitsize = ImTypeFactory.CreateUndefType());
            }
        }

        public IdentStates IsTagValid()
        {
            // Validity rests only on whether a core object was supplied; the name is not examined.
            return (this.m_TRef == null) ? IdentStates.INVALID : IdentStates.VALID;
        }

        public AccessPath GetAccessPath()
        {
            throw new NotImplementedException();
        }
    }
}
