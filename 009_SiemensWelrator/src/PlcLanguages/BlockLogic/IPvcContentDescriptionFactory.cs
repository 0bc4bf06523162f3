using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides the property view callbacks and its XML description for a block.
    /// </summary>
    public interface IPvcContentDescriptionFactory
    {
        /// <summary>
        /// The PvcCallbackHandler returned by this method is not readonly by default. For specifing readonly use the method version with additional parameter isReadonly.
        /// </summary>
        /// <param name="uiWorkingContext">must not be null.</param>
        /// <param name="block"></param>
        /// <param name="callbackHandler"></param>
        void GetPvcCallbackHandler(IBlockBase block, Automation.Basics.IWorkingContext uiWorkingContext, ref IDictionary<string, object> callbackHandler);
        /// <summary>
        /// The PvcCallbackHandler returned by this method can be specified whether it is readonly or not.
        /// </summary>
        /// <param name="uiWorkingContext">must not be null.</param>
        /// <param name="block"></param>
        /// <param name="callbackHandler"></param>
        void GetPvcCallbackHandler(IBlockBase block, Automation.Basics.IWorkingContext uiWorkingContext, ref IDictionary<string, object> callbackHandler, bool isReadOnly);
        /// <summary>
        /// Returns the XML description of the property view for the block.
        /// </summary>
        XmlDocument GetPvcXmlDescription(IBlockBase block);
    }
}
