/*
 * Reads the stored namespace of the context object from an ident container payload in the V1.5
 * format, which carries no such value, so the result is always an empty string.
 */
using System.IO;
using NativeCommonContracts = Siemens.Welrator.Lang.Common.Attributes;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using NativeTD = Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.PlcLanguages.DS.LightObjectFrame.Interfaces;
using Siemens.Welrator.Lang.Symbols;
using LightObjAccess = Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.DSCLayer.DAC.Storage.Internal;
using Siemens.Welrator.Lang.Types.DataContractPartOrganizer.Interfaces.DataContract;
using Siemens.Welrator.Lang.ChangeInformation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Internal.ContainerTempData;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.DOL.Workflow;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.LightObjects;
using Siemens.Welrator.Lang.Symbols.Internal.Adapter;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.IdentContainer
{
    internal class IdentContainerPayloadReader_V15 : IIdentContainerPayloadReader
    {
        /// <summary>
        /// A single shared instance is used, and the class holds no state.
        /// </summary>
        public static readonly IdentContainerPayloadReader_V15 Instance = new();

        /// <summary>
        /// The payload stream is neither read nor checked, so even a null stream gives the empty
        /// string.
        /// </summary>
        public string ReadStoredNamespaceOfContextObject(Stream payload)
        {
            ///Not available in IC Payload Data V1.5
            return string.Empty;
        }
    }
}
