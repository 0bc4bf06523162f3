using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.DataBag
{
    /// <summary>
    /// Enables access to IECPL databags directly using only static methods
    /// </summary>
    public static class IECPLDataBagAccess
    {
        /// <summary>
        /// Gets an attribute value for the given attribute name and given code block
        /// </summary>
        /// <param name="codeBlock">The code block to query</param>
        /// <param name="attributeID">the attribute id</param>
        /// <returns>The value of the attribute. String.Empty if the attributre doesn't exist or if no databag exists</returns>
        public static string GetAttribute(ICodeBlock codeBlock, string attributeID)
        {
            // Each call opens and closes its own manager, so nothing is cached between calls.
            IECPLCodeBlockDataBagManager dataBagManager = new IECPLCodeBlockDataBagManager(codeBlock);

            dataBagManager.Open();
            string returnValue = dataBagManager.GetAttributeFromDataBag(attributeID);
            // Close is skipped if the read throws, since there is no try/finally.
            dataBagManager.Close();

            return returnValue;
        }

        /// <summary>
        /// Gets an attribute value from the NonRelevant-DataBag.
        /// This databag is used for non-relevant information, i.e. fingerprint versions.
        /// </summary>
        /// <param name="codeBlock">The code block to query</param>
        /// <param name="attributeId">the attribute id</param>
        /// <returns>The value of the attribute. String.Empty if the attributre doesn't exist or if no databag exists</returns>
        public static string GetNonFingerPrintAttribute(ICodeBlock codeBlock, string attributeId)
        {
            // Reads from the separate non-relevant bag, not the main one used by GetAttribute.
            IECPLCodeBlockFingerPrintNonRelevantDataManager dataBagManager = new IECPLCodeBlockFingerPrintNonRelevantDataManager(codeBlock);

            dataBagManager.Open();
            // Returns String.Empty when the bag or attribute is missing, so absence and an empty
            // value look the same.
            string returnValue = dataBagManager.GetAttributeFromDataBag(attributeId);
            dataBagManager.Close();

            return returnValue;
        }

        /// <summary>
        /// Sets an attribute value using the given code block
        /// </summary>
        /// <param name="codeBlock">The code block to query</param>
        /// <param name="attributeID">the attribute id</param>
        /// <param name="attributeValue">the new attribute value</param>
        public static void SetAttribute(ICodeBlock codeBlock, string attributeID, string attributeValue)
        {
            IECPLCodeBlockDataBagManager dataBagManager = new IECPLCodeBlockDataBagManager(codeBlock);

            dataBagManager.Open();
            // Close runs only if the write succeeds; an exception leaves the manager open.
            dataBagManager.SetAttributeToDataBag(attributeID, attributeValue);
            dataBagManager.Close();
        }
    }
}
