using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

/// <summary>
/// A driver instance of any driver concept, without its module type.
/// </summary>
public interface IDriverConceptInstance : ICoverConceptInstance
{
}
