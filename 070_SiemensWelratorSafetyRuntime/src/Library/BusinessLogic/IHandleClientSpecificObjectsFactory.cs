/*
 * Public factory that returns the IHandleClientSpecificObjectsBase implementation for a core
 * object. Its ignoreEditMode flag defaults to false.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	public interface IHandleClientSpecificObjectsFactory
	{
		IHandleClientSpecificObjectsBase GetImplementation(ICoreObject coreObject, bool ignoreEditMode=false);
	}
}
