using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// Gives informations about Units and code elements.
    /// </summary>
    [PublicUse]
    public interface ISwUnitReferenceTargetInfo
    {
        /// <summary>
        /// Name of the target.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Type of the target.
        /// </summary>
        SwUnitReferenceTargetType Type { get; }
    }
}
