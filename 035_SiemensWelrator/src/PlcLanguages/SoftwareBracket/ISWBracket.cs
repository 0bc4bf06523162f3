using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.PlcLanguages.SoftwareBracket
{
    // I01B ISWBracket similar to MIBracket

    /// <summary>An ISWBracket is used to group a couple of IFilterElements, i.E. one section in
    /// a network in a block.</summary>
    [PublicUse]
    public interface ISWBracket
    {
        /// <summary>Gets the ISWBracketHost of this ISWBracket.</summary>
        ISWBracketHost Host { get; }

        /// <summary>Gets the guid of the originator which is a counterpart of a logic model in a
        /// seperate software layer.</summary>
        Guid OriginatorId { get; }

        /// <summary>Gets the items which are included in this bracket.</summary>
        IEnumerable<ISWBracketItem> Items { get; }

        /// <summary>Remove an bracket item from bracket. NOTE: The emptyCtrl of the bracket
        /// is not used, this has to be done by the caller (i.e. logicmodels) himself if
        /// required.</summary>
        void RemoveBracketItem(ISWBracketItem entryToRemove);

        /// <summary>Adds an ISWBracketItem to this ISWBracket, using description.</summary>
        /// <remarks>Only support the bracket item type of IF_EF_DummyInMemory now.</remarks>
        ISWBracketItem AddBracketItem(SWBracketAddDescription descriptionOfItemToAdd);

        /// <summary>Event indicating that the collection of brackets has changed.</summary>
        event EventHandler<EventArgs> BracketItemsCollectionChanged;
    }
}
