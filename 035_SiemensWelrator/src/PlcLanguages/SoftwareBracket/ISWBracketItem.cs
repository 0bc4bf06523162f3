using System;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;


namespace Siemens.Welrator.PlcLanguages.SoftwareBracket
{
    // I01C ISWBracketItem similar to MIBracketItem

    /// <summary>ISWBracketItem is used to reference the entry in a network.</summary>
    [PublicUse]
    public interface ISWBracketItem : IServiceProvider
    {
        /// <summary>Gets the ISWBracket which is parent of this item..</summary>
        ISWBracket Bracket { get; }

        /// <summary>Gets the ObjectId of the entry referenced by the item.</summary>
        ObjectId EntryObjectID { get; }
    }
}
