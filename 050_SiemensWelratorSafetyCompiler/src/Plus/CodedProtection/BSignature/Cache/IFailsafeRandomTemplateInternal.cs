/*
 * Adds and removes individual short values, one at a time.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
	internal interface IFailsafeRandomTemplateInternal
	{
        void Remove(short value);

	    void Add(short value);
	}
}
