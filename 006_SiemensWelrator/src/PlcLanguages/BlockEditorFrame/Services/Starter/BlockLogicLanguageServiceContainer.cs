using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  /// <summary>
  /// Technical Service Object to bind the block logic language service to the content's service container. 
  /// The block logic language service may on the other hand back-reference its content's service container.
  /// </summary>
  class BlockLogicLanguageServiceContainer : LanguageServiceContainer
  {
    private readonly IIECPLObject m_IECPLObject;

    /// <summary>
    /// Prevent instantiation with new.
    /// </summary>
    private BlockLogicLanguageServiceContainer(IIECPLObject iecplObject, string name)
      : base(name)
    {
      if (iecplObject == null)
      {
        throw new ArgumentNullException("iecplObject");
      }

      m_IECPLObject = iecplObject;
    }

    /// <summary>
    /// Create an instance of the language service container that contains the si libraries block logic.
    /// </summary>
    /// <param name="block">The core object of the current block, usually an instance of IPLObject.</param>
    /// <returns>Returns a new language service container instance for the given block logic.</returns>
    public static ILanguageServiceContainer Create(ICoreObject block)
    {
        // Blocks without IECPL business logic get an empty container named
        // "NullLanguageServiceContainer".
        IIECPLObject businessLogicBlock = (IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block)) as IIECPLObject;
        if (businessLogicBlock != null)
      	{
        	return  new BlockLogicLanguageServiceContainer(businessLogicBlock, "BlockLogic");
      	}
      	return new LanguageServiceContainer("NullLanguageServiceContainer");
	}


    /// <inheritdoc/>
    public override object GetLanguageService(string serviceName)
    {
      // Services registered on the container win; the block logic object is asked only when the
      // container returns null.
      var serviceObject = base.GetLanguageService(serviceName) ?? m_IECPLObject.GetLanguageService(serviceName);
      return serviceObject;
    }

    /// <inheritdoc/>
    public override object GetLanguageService(Type serviceType)
    {
      var serviceObject = base.GetLanguageService(serviceType) ?? m_IECPLObject.GetLanguageService(serviceType);

      return serviceObject;
    }
  }
}
