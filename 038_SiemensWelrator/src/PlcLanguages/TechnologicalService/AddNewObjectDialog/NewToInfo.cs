/*
 * Defines a two-value result code whose success value OK is zero.
 */
namespace Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog
{
	public enum NewToInfo
	{
		OK = 0,
		ButtonXmlFileNotFound = 1,
	}
}
