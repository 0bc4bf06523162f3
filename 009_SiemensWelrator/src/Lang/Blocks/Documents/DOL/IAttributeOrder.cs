using System.Text;


using Siemens.Automation.Basics.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
   #region Internal
   /// <summary>
   /// Provides functionalities for preparing attributes in ascending order
   /// </summary>
   interface IAttributeOrder
   {
      /// <summary>
      /// This method prepares the attributes in asscending order, where a dictioanry containing 
      /// the attributes are passed in, along with this a bool value and indent said are passed in.
      /// </summary>
      /// <param name="attributeDictionary">The dictionary containing all the key and value of the attributes</param>
      /// <param name="isIndentRequired">a bool value which determines weather the attributes requires indentation</param>
      /// <param name="indentationLevel">the level of indentation required</param>
      /// <returns>a string value, which is concatenated with the attribute(s)</returns>
      string PrepareAttributesInAscendingOrder(PEDictionary<string, string> attributeDictionary, bool isIndentRequired = false, int indentationLevel = 1);

      /// <summary>
      /// Adds indentation for the given level to the content builder.
      /// </summary>
      void Indent(StringBuilder content, int indentationLevel = 1);

      /// <summary>
      /// Variant of PrepareAttributesInAscendingOrder for data blocks; isDataBlockAttribute selects
      /// data-block specific formatting, with the same defaults as the general method.
      /// </summary>
      string DataBlockPrepareAttributesInAscendingOrder(PEDictionary<string, string> attributeDictionary, bool isIndentRequired = false, int indentationLevel = 1, bool isDataBlockAttribute = false);

      /// <summary>
      /// Indentation counterpart used together with the data block attribute method.
      /// </summary>
      void DataBlockIndent(StringBuilder content, int indentationLevel = 1);
   }
   #endregion
}
