/*
 * Joins adders for long, int, bool and string values with calls that open an object or array,
 * close it, add null and add a key.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64
{
	internal interface IStandardBSonValueAdders : IBsonValueAdder<long>, IBsonValueAdder<int>, IBsonValueAdder<bool>, IBsonValueAdder<string>
	{
		void BeginObject();
		void BeginArray();
		void End();

		void Null();

		void AddKey(string key);
	}
}
