using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.GateTypeMapper
{
	/// <summary>
	/// Factory Implementation for the IMapper interface to create an instance.
	/// </summary>
	internal static class Factory
	{
		/// <summary>
		/// Gets the instance of the IMapper interface.
		/// </summary>
		/// <returns>Instance of the IMapper interface.</returns>
		public static IMapper GetNewGateTypeMapper()
		{
			// Each call goes through Mapper.GetInstance, so whether a new mapper is made depends
			// on that method, not on this factory's name.
			return Mapper.GetInstance();
		}
	}
}
