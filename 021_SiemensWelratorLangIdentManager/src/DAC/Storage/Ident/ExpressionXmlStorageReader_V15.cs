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
    internal class ExpressionXmlStorageReader_V15 : OperandXmlStorageReader_V15
    {
        static public readonly ExpressionXmlStorageReader_V15 Instance = new ExpressionXmlStorageReader_V15();
        protected ExpressionXmlStorageReader_V15()
        { }

        #region IIdentStorable.StorageReader Members
        /// <summary>
        /// loads current ident instance data from the current xml content
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForLoad" /></param>
        /// <returns>expression</returns>
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // Ident and operand elements come before ED; each step checks for its own element
            // name.
            TempIdentData identData = this.LoadTempIdentData(requirements.XmlReader);
            TempOperandData operandData = this.LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
            TempExpressionData expressionData = this.LoadTempExpressionData(requirements.XmlReader, operandData);
            return new Expression(expressionData);
        }
        #endregion IIdentStorable.StorageReader Members

        /// <summary>
        /// loads temp expression data from xml content
        /// </summary>
        /// <param name="reader">current xml content reader</param>
        /// <param name="tempOperandData"> temp operand data from previous extracted xml content</param>
        /// <returns>initialized temp expression data</returns>
        protected TempExpressionData LoadTempExpressionData(XmlReader reader, TempOperandData tempOperandData)
        {
            // Throws when an earlier step left the reader anywhere but on ED.
            if (reader.Name != ("ED"))
                throw new IdentStorageManagerException("Expression: reader not on ED element");

            int brivobex_Uid;
            // SU is required and must parse as a 32 bit signed integer, otherwise the load aborts.
            if (!Int32.TryParse(reader["SU"], out brivobex_Uid))
                throw new IdentStorageManagerException("Expression: brivobex_Uid not valid.");

            int? constValue;
            int constV;
            // CV is optional: the writer leaves it out when there is no constant, so a missing or
            // unparsable value becomes null instead of an error.
            if (Int32.TryParse(reader["CV"], out constV))
                constValue = constV;
            else
                constValue = null;

            TempExpressionData tempExpressionData = new TempExpressionData(brivobex_Uid, constValue, tempOperandData);

            // Leaves ED so the caller's reader stands on whatever follows.
            ReadToNextElement(reader);
            return tempExpressionData;
        }
    }
}
