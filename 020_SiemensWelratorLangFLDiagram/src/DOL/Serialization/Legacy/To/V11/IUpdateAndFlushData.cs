namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
    /// <summary>
    /// An algorithm to update one element.
    /// 
    /// This algorithm is used to be run on specific UpdateFLRVxxToFLRVyy classes to migrate information from one version to another.
    /// It might be called recursively by other algorithms, if those other algorithms need that information first.
    /// That is why the algorithm operates on json data (instead of directly sdb info).
    /// Other algorithms (namely FlushData) use this one then to migrate to different versions.
    /// </summary>
    internal interface IUpdateAndFlushData
	{
		/// <summary>
		/// Returns false on failure.
		/// </summary>
		bool UpdateAndFlushData();
	}
}
