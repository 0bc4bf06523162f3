/*
 * Holds a block, a member ID and a cross-reference location together as one value; all three are
 * get-only and set only by the constructor, while a default instance leaves each at its default.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    ///  <para>Internal struct to store XRef parameter</para>
    /// </summary>
    internal struct XRefSourceParams
    {
        public ICoreObject Block { get; }

        public MemberID MemberId { get; }

        public CrossRefLocation Location { get; }

        public XRefSourceParams(ICoreObject block, MemberID memberId, CrossRefLocation location)
        {
            this.Block = block;
            this.MemberId = memberId;
            this.Location = location;
        }
    }
}
