/*
 * Finds one block under a parent by name for tree search operations. It builds a qualified name
 * from the Name and Namespace attributes. If the parent belongs to a non-default software unit, it
 * searches that unit's code elements, ignoring case; otherwise it searches the parent's aggregated
 * elements by name. The result is a list holding either nothing or the block's core object as a
 * browsable.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbol.Openness.SoftwareUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DocumentAnalysesInterfaces.Openness.ObjectModel.UnitFieldLogger;
using Siemens.Welrator.PlcLanguages.Documents.SelectionMarker.Openness;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Platform;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
    /// <summary>
    /// This provided the default or additional implementation for search operations in the tree
    /// </summary>
    internal class FindExtension : IFindExtensionDlc
    {
        private const string NameAttribute = "Name";
        private const string NamespaceAttribute = "Namespace";

        public IList<IBrowsable> Find(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IDictionary<IAttribute, object> attributes, IFindExtensionSupport support)
        {
            // Both attributes must be present, because First throws InvalidOperationException if a
            // key is missing. Convert.ToString turns a null value into an empty string.
            string name = Convert.ToString(attributes.First(attr => attr.Key.Name == NameAttribute).Value);
            string @namespace = Convert.ToString(attributes.First(attr => attr.Key.Name == NamespaceAttribute).Value);

            // For example, Name "Motor" with Namespace "Lib.Drives" gives "Lib.Drives.Motor"; an
            // empty namespace leaves "Motor".
            if (@namespace.IsNotEmpty())
            {
                name = @namespace + "." + name;
            }

            ICoreObject target = (parent as ICoreObject).GetBaseUnitData();
            ISplSwUnit unit = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(target);

            IIECPLObject block = null;

            // In a non-default unit, names are compared with the invariant culture ignoring case,
            // and the first match wins.
            if (unit != null && !unit.IsDefaultUnit)
            {
                ICoreObject childBlock = unit.GetCodeElements().FirstOrDefault(child => string.Equals(child.Name, name, StringComparison.InvariantCultureIgnoreCase))?.CoreObject;
                block = childBlock?.GetIECPLObject();
            }
            else
            {
                // Used when there is no unit or the unit is the default one: the lookup runs on
                // the parent's aggregated elements folder relation.
                block = parent is ICoreObject ? (parent as ICoreObject).FindByName(FolderData.AggregatedElements, name)?.GetIECPLObject() : (IIECPLObject)null;
            }

            // When nothing is found, the caller gets an empty list, never null.
            if (block == null)
            {
                return new List<IBrowsable>();
            }


            return new List<IBrowsable>
            {
                (block as IBusinessLogicObject).CoreObject as IBrowsable
            };
        }
    }
}
