using System;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional
{
    /// <summary>
    /// Tells a block extension's subscribers that the extension changed; NoRegistrationsLeft once the last
    /// subscriber is gone.
    /// </summary>
    public interface IExtensionChanged
    {
        event EventHandler BlockExtensionChanged;

        bool NoRegistrationsLeft { get; }
    }
}
