/*
 * Creates the stored objects for variable tables and force tables under a parent core object. It
 * also exposes the context, name service, comment factory, project language and type/attribute
 * metadata used for that, with separate type info and name attribute info for force tables.
 * GetUniqueName takes a parent and a proposed name.
 */
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal interface IVatCoreObjectFactory
    {
        IWorkingContext WorkingContext { get; }

        INameService NameService { get; }

        VatCommentFactory CommentFactory { get; }

        CultureInfo CurrentProjectLanguage { get; }

        IObjectTypeInfo VarTableTypeInfo { get; }

        IAttributeInfo CoreNameAttributeInfo { get; }

        IObjectTypeInfo VarTableForceTypeInfo { get; }

        IAttributeInfo CoreNameAttributeInfoForce { get; }

        string GetUniqueName(ICoreObject parent, string proposedName);

        ICoreObject CreateVarTableData(ICoreObject parent, string tableName, NameObjectCollection initialArguments);

        ICoreObject CreateVarTableData(ICoreObject parent, string tableName, NameObjectCollection initialArguments, bool xmlImport);

        /// <summary>
        /// Takes no table name, unlike CreateVarTableData.
        /// </summary>
        ICoreObject CreateVarTableForceData(ICoreObject parent);

        ICoreObject CreateVarTableForceData(ICoreObject parent, NameObjectCollection initialArguments, bool xmlImport);

        void CreateInitialLine(ICoreObject parent);
    }
}
