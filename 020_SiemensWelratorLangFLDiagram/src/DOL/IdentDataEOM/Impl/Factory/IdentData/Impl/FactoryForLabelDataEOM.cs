/*
 * Builds label identifier data. The ILabel overload checks the label for null and passes its Name
 * to the string overload. That overload wraps a LabelDataEOM in an IdentDataEOM whose other slots
 * are all null.
 */
using System;
using System.Runtime.InteropServices;

using Siemens.Automation.ObjectFrame.Meta.Contracts.Annotations;

using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    [SiemensComponent]
    internal class FactoryForLabelDataEOM : FactoryForDataEOMBase
    {
        // public
        public FactoryForLabelDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM, TryCreateIdentData tryCreateIdentData)
            : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        public bool TryCreateLabelData(string Name, [Out]out IIdentDataEOM label)
        {
            // The name is stored without any check, so a null or empty name is accepted.
            ILabelDataEOM labelEOM = new LabelDataEOM { Name = Name };
            label = new DOL.IdentDataEOM.Impl.IdentData.IdentDataEOM(this.FactoryForIdentDataEOM, instruction: null, call: null, label: labelEOM, constant: null, localVariable: null, globalVariable: null, indirectAccess: null, reference: null, userType: null, systemType: null, expression: null);
            // A freshly constructed object is never null, so the result is always true.
            return label != null;
        }

        public bool TryCreateLabelData(ILabel label, [Out]out IIdentDataEOM identData)
        {
            if (label == null)
            {
                // Null is rejected here, because label.Name would otherwise be dereferenced on
                // null.
                throw new ArgumentNullException("label");
            }

            return TryCreateLabelData(label.Name, out identData);
        }
    }
}
