/*
 * Public grid object that extends IDomainGridObject with settable name, address, section, data
 * type, comment and tag table, the candidate lists for them, and a read-only validity flag with
 * its change event.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    public interface INewSymbolObject : IDomainGridObject
    {
        bool IsValid { get; }
        /// <summary>
        /// The new modifier hides the Address inherited from IDomainGridObject, so which member
        /// runs depends on the static type the caller uses.
        /// </summary>
        new string Address { get; set; }
        Section Section { get; set; }
        IIdent Ident { get; }
        string Name { get; set; }
        /// <summary>
        /// Links back to the INewSymbolService, whose facades supply the address, tag and data type
        /// services.
        /// </summary>
        INewSymbolService Service { get; }
        /// <summary>
        /// Likewise hides the inherited DataType and retypes it as ISplSwType.
        /// </summary>
        new ISplSwType DataType { get; set; }
        string Comment { get; set; }
        ICoreObject TagTable { get; set; }
        IEnumerable<ICoreObject> PossibleTagTables { get; set; }
        PossibleTypes PossibleTypes { get; set; }
        IEnumerable<Section> PossibleSections { get; set; }

        event EventHandler IsValidChanged;

        void UpdateProperties(params string[] attributeIds);
        
        void InitializeAddress();
    }
}
