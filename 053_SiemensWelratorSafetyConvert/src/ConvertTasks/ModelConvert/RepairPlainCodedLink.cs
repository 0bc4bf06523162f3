/*
 * On Plus CPUs only, clears the PlainToCoded entry in the expando link attributes of each plain
 * F-block's core object; on other CPUs the task does nothing. Blocks without that expando set, or
 * without an attribute of that name, are left unchanged.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    internal class RepairPlainCodedLink : BaseConvertTask<ModelConvertContext>
    {
        private const string PlainToCodedRelation = "Siemens.Simatic.FPlus.FEngine.Interface.Model.PlainToCoded";

        public override void Run()
        {
            if (Context.Cpu.TypeInformation.IsPlus)
            {
                // OfType keeps only IFPlainBlock extensions and also drops null extensions.
                var plainBlocks = Context.AllFBlocks.Select(t => t.FBlockExtension).OfType<IFPlainBlock>();

                foreach (var plainBlock in plainBlocks)
                {
                    RemoveLinkFromOldExpando(plainBlock);
                }
            }
        }

        private void RemoveLinkFromOldExpando(IFBlockExtension oldBlock)
        {
            var expando = ((IFObject)oldBlock).ExtractEncapsulatedCoreObject().GetGenericAttributeSet<ICoreExpandoLinkAttributes>(true);

            if (expando != null)
            {
                // The name must match exactly, since string.Equals here compares ordinally and
                // case-sensitively.
                var plainToCodedRelation = expando.Names.Cast<string>().Any(t => t.Equals(PlainToCodedRelation));

                if (plainToCodedRelation && expando != null)
                {
                    expando.SetAttribute(PlainToCodedRelation, null);
                }
            }
        }
    }
}
