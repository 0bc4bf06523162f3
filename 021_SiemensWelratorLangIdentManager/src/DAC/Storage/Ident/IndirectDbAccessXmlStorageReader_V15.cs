/*
 * Reads an indirect DB access ident by running the loaders in the order the writer emitted the
 * data: ident data, operand data, storage data, the further storage level, and finally the IDBD
 * element. Each step consumes its own part of the XML and passes its temp object to the next step,
 * which wraps it. The final TempIndirectDBAccessData therefore carries every level. Reordering
 * these calls without matching changes in the writer puts the reader on the wrong element.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    class IndirectDbAccessXmlStorageReader_V15 : WelratorStorageXmlStorageReader_V15
    {
        #region Constructor



        // force factory to use Instance property
        protected IndirectDbAccessXmlStorageReader_V15() { }

        #endregion

        #region Factory

        public static readonly IndirectDbAccessXmlStorageReader_V15 Instance = new IndirectDbAccessXmlStorageReader_V15();
        #endregion

        #region Methods

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            var reader = requirements.XmlReader;
            TempIdentData tempIdentData = this.LoadTempIdentData(reader);
            TempOperandData tempOperandData = this.LoadTempOperandData(reader, tempIdentData: tempIdentData, imTypeStringSerializer: requirements.ImTypeStringSerializer);
            TempStorageData tempStorageData = this.LoadTempStorageData(reader, tempOperandData);
            TempSimaticStorageData tempWelratorStorageData = this.LoadTempWelratorStorageData(reader, tempStorageData, serializer: requirements.ImTypeStringSerializer);

            // The IDBD step must come last, because it expects the earlier loaders to have
            // consumed everything before it.
            var result = new IndirectDBAccess(this.LoadTempIndirectDBAccessData(reader, tempWelratorStorageData));

            return result;
        }

        protected TempIndirectDBAccessData LoadTempIndirectDBAccessData(XmlReader reader, TempSimaticStorageData tempWelratorStorageData)
        {
            // Every earlier loader must leave the reader exactly on IDBD; any other position means
            // the stream is out of step, so loading stops here.
            if (reader.Name != "IDBD")
            {
                throw new IdentStorageManagerException("IndirectDBAccess: reader not on IDBD element");
            }

            var interfaceAccessRefId = -1;
            // A missing IARID gives null, which TryParse rejects, so an absent value and a
            // malformed value both throw.
            if (!int.TryParse(reader["IARID"], out interfaceAccessRefId))
            {
                throw new IdentStorageManagerException("IndirectDBAccess: interface acesss ref id not valid.");
            }

            // Moves past IDBD and any closing tags after it, so the caller continues at the next
            // element.
            this.ReadToNextElement(reader);

            return new TempIndirectDBAccessData(interfaceAccessRefId, tempWelratorStorageData);
        } 
        #endregion
    }
}
