/*
 * Rebuilds a reference operand ident from XML storage. LoadData reads the ident layer, the V15
 * operand layer and then the RD element holding the referenced ident's ref id. Each step wraps the
 * previous temporary data, and the ReferenceOperand is created from the result. The loaders share
 * one XmlReader and check element names, so they must run in stored order.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class ReferenceXmlStorageReader_V15 : OperandXmlStorageReader_V15
    {
        #region Construction

        /// <summary>
        ///     Constructor
        /// </summary>
        protected ReferenceXmlStorageReader_V15()
        {
        }

        #endregion Construction

        #region IIdentXmlStorageReader Members

        /// <copydoc cref="IIdentXmlStorageReader.LoadData(IRequiredDataAndServicesForLoad)" />
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            TempIdentData tempIdentData = LoadTempIdentData(requirements.XmlReader);
            TempOperandData tempOperandData = LoadTempOperandData(requirements.XmlReader, tempIdentData, requirements.ImTypeStringSerializer);

            // The referenced ref id is read last, because the writer emits RD after the operand
            // element.
            TempReferenceOperandData tempTargetIdentData = LoadTempReferenceOperandData(requirements.XmlReader,
                                                                                        tempOperandData);

            return new DOL.IdentBl.ReferenceOperand(tempTargetIdentData);
        }

        #endregion IIdentXmlStorageReader Members

        #region Private functions

        /// <summary>
        ///     Loads all temporary data for reference operand.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="tempOperandData">Temporary operand data.</param>
        protected TempReferenceOperandData LoadTempReferenceOperandData(XmlReader reader,
                                                                        TempOperandData tempOperandData)
        {
            // The operand loader leaves the reader here after its step past OD.
            if (reader.Name != "RD")
            {
                throw new IdentStorageManagerException("ReferenceOperand: reader not on RD element");
            }

            int refTargetRefId = 0;

            // A missing R attribute yields null from the indexer and fails TryParse, as does
            // non-numeric text such as "abc"; both throw. "-5" parses and is accepted.
            if (!int.TryParse(reader["R"], out refTargetRefId))
            {
                throw new IdentStorageManagerException("ReferenceOperand: referenced ref id not valid.");
            }

            // Advances past RD before returning, as the operand loader does with OD.
            ReadToNextElement(reader);
            return new TempReferenceOperandData(refTargetRefId, tempOperandData);
        }

        #endregion Private functions

        #region ISingleton Member

        /// <summary>
        ///     Static instance get accessor.
        /// </summary>
        public static readonly ReferenceXmlStorageReader_V15 Instance = new ReferenceXmlStorageReader_V15();

        #endregion ISingleton Member
    }
}
