/*
 * Scope marker that BlockBuilder.CreateInstance opens with using around block creation.
 */
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.DAC
{
    internal sealed class CreationOperation : ActionContext<CreationOperation>
    {
        public CreationOperation() : base(null, null)
        {
        }
    }
}
