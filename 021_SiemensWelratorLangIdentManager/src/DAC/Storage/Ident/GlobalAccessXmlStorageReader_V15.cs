using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage reader class
    /// </summary>
    internal class GlobalAccessXmlStorageReader_V15 : BlockAccessXmlStorageReader_V15
    {

        static public readonly GlobalAccessXmlStorageReader_V15 Instance = new GlobalAccessXmlStorageReader_V15();

        private GlobalAccessXmlStorageReader_V15()
        { }

        /// <summary>
        /// loads current ident instance data from the current xml content
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForLoad" /></param>
        /// <returns>ident instance</returns>
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // Steps must follow the written order: ident, operand, storage, Welrator storage,
            // block access.
            TempIdentData identData = this.LoadTempIdentData(requirements.XmlReader);
            TempOperandData operandData = this.LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
            TempStorageData tempStorageData = this.LoadTempStorageData(requirements.XmlReader, operandData);
            // In this version the Welrator storage step also takes the type string serializer, as
            // the operand step does.
            TempSimaticStorageData tempWelratorStorageData = this.LoadTempWelratorStorageData(requirements.XmlReader, tempStorageData, requirements.ImTypeStringSerializer);
            TempBlockAccessData tempBlockAccessData = this.LoadBlockAccessData(requirements.XmlReader, tempWelratorStorageData);

            return new GlobalAccess(tempBlockAccessData);
        }
    }
}
