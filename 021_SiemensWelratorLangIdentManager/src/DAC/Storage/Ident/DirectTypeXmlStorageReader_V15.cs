using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage reader class
    /// </summary>
    internal class DirectTypeXmlStorageReader_V15 : OperandXmlStorageReader_V15
    {
        static public readonly DirectTypeXmlStorageReader_V15 Instance = new DirectTypeXmlStorageReader_V15();
        protected DirectTypeXmlStorageReader_V15()
        { }

        /// <summary>
        /// loads current ident instance data from the current xml content
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForLoad" /></param>
        /// <returns>data type block</returns>
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // Steps must follow the stored element order: ident, operand, then the DTD element,
            // because each step expects the reader on its own element.
            TempIdentData identData = this.LoadTempIdentData(requirements.XmlReader);
            TempOperandData operandData = this.LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
            TempDirectTypeData directTypeData = this.LoadTempDirectTypeData(requirements.XmlReader, operandData);
            return new DirectType(directTypeData);
        }

        /// <summary>
        /// loads temp direct-type data from xml content
        /// </summary>
        /// <param name="reader">current xml content reader</param>
        /// <param name="tempOperandData">temp operand data from previous extracted xml content</param>
        /// <returns>initialized temp data type block data object</returns>
        private TempDirectTypeData LoadTempDirectTypeData(XmlReader reader, TempOperandData tempOperandData)
        {
            // The check guards against the reader having been left on another element by an
            // earlier step.
            if (reader.Name != ("DTD"))
                throw new IdentStorageManagerException("DirectType: reader not on DirectType element");

            uint directTypeRId;
            // The R attribute must parse as an unsigned 32 bit number; a missing attribute, a
            // negative number or a value above 4294967295 fails TryParse and aborts the load.
            if (!UInt32.TryParse(reader["R"], out directTypeRId))
            {
                throw new IdentStorageManagerException("DirectType: TypeRId not valid.");
            }

            TempDirectTypeData tempDirectTypeData = new TempDirectTypeData(directTypeRId, tempOperandData);

            // Moves the reader past the DTD element so a following step, if any, starts on its own
            // element.
            ReadToNextElement(reader);

            return tempDirectTypeData;
        }
    }
}
