/*
 * Extends the object description with a default-table flag and equality against both description
 * types.
 */
using System;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    public interface ITagTableDescription : IObjectDescription, IEquatable<IObjectDescription>, IEquatable<ITagTableDescription>
    {
        bool IsDefault { get; }
    }
}
