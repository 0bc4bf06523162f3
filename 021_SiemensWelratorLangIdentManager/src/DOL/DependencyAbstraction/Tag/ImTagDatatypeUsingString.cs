/*
 * Represents a tag data type known only by its type name: DisplayName returns that name, while the
 * IECPL object and storage object are always null, IsIecplObject is always false and Type always
 * reports UndefinedTypeClass.
 */
#region namespace
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolInformation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
#endregion

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag
{
    internal sealed class ImTagDatatypeUsingString
        : IImTagDatatype
    {
        /// <summary>
        /// Fixed value reported by every instance, so all instances share the same Type and differ
        /// only in DisplayName.
        /// </summary>
        private const TypeClass UndefinedTypeClass = (TypeClass)255;

        private readonly string m_Typename;

        public ImTagDatatypeUsingString(string typeName)
        {
            // A null name is rejected, so DisplayName never returns null.
            if (typeName == null)
            {
                throw new ArgumentNullException("typeName");
            }
            m_Typename = typeName;
        }

        public IIECPLObject IecplObject
        {
            get
            {
                return null;
            }
        }

        public string DisplayName
        {
            get { return m_Typename; }
        }

        public TypeClass Type
        {
            get { return UndefinedTypeClass; }
        }

        public ICoreObject StorageObject
        {
            get
            {
                return null;
            }
        }

        public bool IsIecplObject
        {
            get { return false; }
        }
    }
}
