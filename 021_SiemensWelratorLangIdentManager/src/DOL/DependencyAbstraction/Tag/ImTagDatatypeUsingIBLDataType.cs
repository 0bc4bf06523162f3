/*
 * Adapts a block-logic data type object to the tag data type interface by forwarding each property
 * to the wrapped object, which the constructor requires to be non-null, so no property has to
 * check for a missing object.
 */
#region namespace
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolInformation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
#endregion

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag
{
    internal sealed class ImTagDatatypeUsingIBLDataType
        : IImTagDatatype
    {
        private readonly IBLDataType m_BlDatatype;

        public ImTagDatatypeUsingIBLDataType(IBLDataType blDatatype)
        {
            if (blDatatype == null)
            {
                throw new ArgumentNullException("blDatatype");
            }
            m_BlDatatype = blDatatype;
        }

        public IIECPLObject IecplObject
        {
            get
            {
                // Looked up again on each read from the wrapped object's core object;
                // IsIecplObject repeats this lookup and only reports whether it found one.
                return IecplUtilities.GetIECPLObject(m_BlDatatype.CoreObject);
            }
        }

        public string DisplayName
        {
            get { return m_BlDatatype.DisplayName; }
        }

        public TypeClass Type
        {
            // Casts the numeric Id straight to TypeClass with no range check, so an Id without a
            // matching member yields an unnamed enum value.
            get { return (TypeClass)((int)m_BlDatatype.Id); }
        }

        public ICoreObject StorageObject
        {
            get
            {
                return m_BlDatatype.CoreObject;
            }
        }

        public bool IsIecplObject
        {
            get { return (IecplObject != null); }
        }

    }
}
