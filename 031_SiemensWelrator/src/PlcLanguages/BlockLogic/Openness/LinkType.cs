using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	/// <summary>
   /// Kind of link.
	/// </summary>
    public enum LinkType
	{ 
      /// <summary>
      /// Explicit values 0 and 1; Direct is the default of an unset field.
      /// </summary>
      Direct =  0,
      Jump   =  1       
	}
}
