/*
 * Gets an int B signature for an indexed element of a named Xp array.
 */
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
	internal interface IDriverXpBlocksBSignatureRepository
	{
        int GetXpArrayBSignature(Safety.Interface.FOM.IFCpu fCpu, string arrayName, int arrayElementIndex);
	}
}
