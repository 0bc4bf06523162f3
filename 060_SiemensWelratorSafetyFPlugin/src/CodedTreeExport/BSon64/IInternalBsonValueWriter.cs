/*
 * Generic contract for writing one value of type T at the internal writer level.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64
{
	internal interface IInternalBsonValueWriter<T>
	{
		void WriteValue(T value);
	}
}
