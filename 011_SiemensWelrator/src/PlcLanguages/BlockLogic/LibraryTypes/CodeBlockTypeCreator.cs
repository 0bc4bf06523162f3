/*
 * Builds the core object behind a new code block library type by delegating to the by-copy type
 * object factory.
 */
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Libraries;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public class CodeBlockTypeCreator : TypeCreatorBase
    {
        protected override ICoreObject CreateTypeCoreObject(ICoreContext context, ICoreObject targetCoreObject, ICreateParams createParams)
        {
            // All three arguments pass through unchanged, so the result and any failure come
            // straight from CreateInstance.
            return CodeBlockDataByCopyTypeObject.CreateInstance(context, targetCoreObject, createParams);
        }
    }
}
