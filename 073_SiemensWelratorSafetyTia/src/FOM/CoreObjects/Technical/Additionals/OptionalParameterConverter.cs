/*
 * Copies one optional parameter into an OptionalParameterStorage, taking its type, ident
 * reference, display value and usage network id, plus the network id and UId from the
 * cross-reference location of its call node.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
  using Siemens.Welrator.Safety.Interface.TreeBuilder;

  internal class OptionalParameterConverter
  {
    public IOptionalParameterStorage Convert(IOptionalParameter sourceParameter)
    {
      return new OptionalParameterStorage(sourceParameter.ParameterType,
          sourceParameter.IdentRefId,
          sourceParameter.DisplayValue,
          sourceParameter.NetworkIdOfUsage,
          sourceParameter.CallNode.XRefLocation.NetId,
          sourceParameter.CallNode.XRefLocation.UId);
    }
  }
}
