/*
 * Builds an IDbParamProvider from a library block parameter description, using the isComplem flag
 * the caller passes in.
 */
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
  internal interface IProviderFactory
  {
    IDbParamProvider Create(IFailsafeLibBlkParamDescr paramDescr, bool isComplem);
  }
}
