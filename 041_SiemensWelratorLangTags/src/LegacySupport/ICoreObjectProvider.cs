/*
 * Exposes one ICoreObject and a sequence of ICoreObject instances.
 */
namespace Siemens.Welrator.Lang.Tags.LegacySupport
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    internal interface ICoreObjectProvider
    {
        ICoreObject CoreObject { get; }

        IEnumerable<ICoreObject> CoreObjects { get; }
    }
}
