using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage writer class
    /// </summary>
    internal class ExpressionXmlStorageWriter_V15 : OperandXmlStorageWriter_V15
    {
        static public readonly ExpressionXmlStorageWriter_V15 Instance = new ExpressionXmlStorageWriter_V15();
        protected ExpressionXmlStorageWriter_V15()
        { }

        #region IIdentStorable.Storage Member

        /// <summary>
        /// stores the current ident instance data to an output xml stream
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForStore" /></param>
        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // Base elements are written first to keep the order the reader expects.
            base.StoreIdentData(requirements);
            TempExpressionData tempExpressionData = (TempExpressionData)requirements.IdentData;

            requirements.XmlWriter.WriteStartElement("ED");
            requirements.XmlWriter.WriteAttributeString("SU", tempExpressionData.BRIVOBEX_UID.ToString());
            
            // A null constant writes no CV attribute at all; the reader turns the missing
            // attribute back into null.
            if (tempExpressionData.ConstantValue != null) 
                requirements.XmlWriter.WriteAttributeString("CV", ((int)tempExpressionData.ConstantValue).ToString());

            requirements.XmlWriter.WriteEndElement();
        }
        #endregion
    }
}
