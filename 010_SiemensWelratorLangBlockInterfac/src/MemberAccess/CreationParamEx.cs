using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess 
{
	/// <summary>
	/// Handles creation parameters
	/// </summary>
	internal class CreationParamEx : CreationParameters
	{


		/// <summary>
		/// The kbus specific member ID
		/// </summary>
		public uint Id
		{
			get;
			set;
		}


		/// <summary>
		/// Id is not a constructor argument and stays 0 until set after construction.
		/// </summary>
		public CreationParamEx(string name, string typeName)
			: base(name, typeName)
		{
		}
	}
}
