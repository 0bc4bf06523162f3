namespace Siemens.Welrator.PlcLanguages.BRIVOBEX
{
   /// <summary>
   /// Interface to indicate if an element of type <see cref="Siemens.Simatic.PlcLanguages.BlockLogic.ISCLElement"/> is not only an access but also an 
   /// element from type <see cref="Siemens.Simatic.PlcLanguages.BlockLogic.ISCLElementAccess"/>.
   /// </summary>
  public interface ISCLElementAccess
  {
     /// <summary>
     /// Gets a value indicating whether this instance is element access.
     /// </summary>
     /// <value>
     ///    <c>true</c> if this instance is element access; otherwise, <c>false</c>.
     /// </value>
     bool IsElementAccess { get;  }
  }
}
