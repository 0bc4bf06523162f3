/*
 * Writes interface-access idents in the V14 storage format. The inherited writer emits the general
 * ident data first. An IAD element then carries the parameter number and relative offset as PN and
 * RO attributes, which the InterfaceAccess readers parse back as unsigned integers.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Xml;

    using Interfaces;

    using DOLExternal.Ident;
    using DOLExternal;
    using DOL.Workflow.Interfaces;
    using DOL.IdentBl;

    using Exceptions;

    using DACPrivate.DataAbstraction;

    using global::System.Collections;

    using static XRefConvert;

    /// <summary>
    /// Defines the writer for ident data.
    /// </summary>
    internal class InterfaceAccessXmlStorageWriter_V14 : WelratorStorageXmlStorageWriter_V14
    {
        public static readonly InterfaceAccessXmlStorageWriter_V14 Instance = new InterfaceAccessXmlStorageWriter_V14();

        protected InterfaceAccessXmlStorageWriter_V14()
        {
        }

        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // The base data must be written first so that IAD follows it, which is where the
            // reader's last step looks for it.
            base.StoreIdentData(requirements);
            // Throws InvalidCastException when IdentData is not TempInterfaceAccessData.
            TempInterfaceAccessData tempInterfaceAccessData = (TempInterfaceAccessData)requirements.IdentData;

            requirements.XmlWriter.WriteStartElement("IAD");
            // Values are written with plain ToString, and the reader rejects anything
            // UInt32.TryParse cannot read, so they must stay non-negative decimal integers.
            requirements.XmlWriter.WriteAttributeString("PN", tempInterfaceAccessData.ParaNum.ToString());
            requirements.XmlWriter.WriteAttributeString("RO", tempInterfaceAccessData.RelOffset.ToString());
            requirements.XmlWriter.WriteEndElement();
        }
    }
}
