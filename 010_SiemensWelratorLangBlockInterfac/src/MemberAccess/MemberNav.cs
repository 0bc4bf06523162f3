/*
 * Exposes a declaration member to editing code. GetService hands out the member itself as
 * IDataMemberUI, or a library-import adapter over its current line, after the base class gets the
 * first chance. Renaming checks the new name through the declaration's extension manager. If that
 * check returns a message, the setter swaps in a unique sibling name instead of failing. Default
 * names are built from the member's section.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using System.Diagnostics;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
    class MemberNav : Member, IDataMemberUI
    {
        public MemberNav(IMemberContainerPrivate parent, IXmlPartLine line) : base(parent, line)
        {
        }

        public MemberNav(IMemberContainerPrivate parent, IXmlPartLine line, uint id ) : base(parent, line, id)
        {
        }

        public MemberNav(IMemberContainerPrivate parent, IXmlPartLine line, MemberID id) : base(parent, line, id)
        {
        }

        /// <summary>
        /// A non-null base result always wins. The library adapter is created fresh on each request
        /// around whatever GetLine returns at that moment. Unknown services yield null.
        /// </summary>
        public override object GetService(Type service)
        {
            object result = base.GetService(service);
            if (result != null)
                return result;

            if (service == typeof(IMemberLibraryAdapter))
                return new LibImportLineAdapter(GetLine());

            if ( service == typeof(IDataMemberUI))
                return this;
            
            return null;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string IDataMemberUI.NameUI
        {
            get
            {return Name;}

            set
            {
                string newNameValidated = value;
                // A returned message does not reject the rename. It only switches the setter to
                // proposing a unique replacement.
                if ( ValidateName(newNameValidated) != null) 
                {
                    var siblings = ParentPrivate.Children ;
                    if ( siblings == null)
                        throw new InvalidOperationException("cannot change the name of '" + this.Name + "' to '" + newNameValidated + "'");
                    var newNameProposed = siblings.GetUniqueName( newNameValidated);
                    
                    // The sibling collection may see the name as free even though an extension
                    // rejected it. For example, "Temp" comes back unchanged, so "Temp_1" is tried
                    // instead.
                    if ( newNameProposed == newNameValidated)
                        newNameProposed = siblings.GetUniqueName( newNameValidated + "_1");
                    
                    newNameValidated = newNameProposed;
                }
                Name = newNameValidated;
            }
        }

        public ICompileMessage ValidateName(string newName)
        {
            IXmlPartLine line = GetLine();
            // A member without a line skips extension validation and counts as valid.
            if (line == null)
                return null;

            IExtensionManager extMgr = Declaration.GetExtensionManager();
            var complMessageFromExtension = extMgr.ExecuteNameValidationExtensions(this, newName);
            if (complMessageFromExtension == null)
                return null;

            return new CompilerMessage(complMessageFromExtension);
        }

        string IDataMemberUI.ProposeName(string oldName, int memberCreationNumber)
        {            
            var mem = this.GetLine();

            if ( oldName.IsEmpty())
            {
                var section = this.Section;
                // Members with no section or an in-out section use the generic "Element". Every
                // other section uses its own text as the base name.
                if ( section == Section.DOLSECTION_NIL || section == Section.DOLSECTION_ARG_IN_OUT)
                    oldName = "Element";
                else
                    oldName = section.AsString();
                
                oldName = mem.ContainingPart.GenerateUniqueName( null, oldName, 0, default(MemberID));
            }
            // Runs again with the creation number and the member's real ID, including when a name
            // was already derived above.
            return mem.ContainingPart.GenerateUniqueName( oldName, "Element", memberCreationNumber, mem.MemberID);
        }
    }
}
