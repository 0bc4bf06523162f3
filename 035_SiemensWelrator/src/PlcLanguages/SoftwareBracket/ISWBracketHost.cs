using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;


namespace Siemens.Welrator.PlcLanguages.SoftwareBracket
{
    // I01D ISWBracketHost similar to MIBracketHost

    /// <summary>A ISWBracketHost is used as a host for the ISWBrackets. It is created
    /// along with creation of an ICoreNetwork (used in networks and symbol interuptions
    /// in block interfaces (.db and .udt).</summary>
    [PublicUse]
    public interface ISWBracketHost
    {
        /// <summary>Gets the ISWBrackets hosted by this ISWBracketHost.</summary>
        IEnumerable<ISWBracket> Brackets { get; }

        /// <summary>Creates an ISWBracket with originator id od.</summary>
        ISWBracket CreateBracket(Guid originatorId);

        /// <summary>Deletes the bracket with the specified id from this host.</summary>
        void DeleteBracket(Guid originatorId);

        /// <summary>Deletes the bracket with the specified id from this host.</summary>
        void DeleteBracket(ISWBracket bracketToDelete);

        /// <summary>Event indicating that the collection of brackets has changed.</summary>
        event EventHandler<EventArgs> BracketItemsCollectionChanged;
    }
}
