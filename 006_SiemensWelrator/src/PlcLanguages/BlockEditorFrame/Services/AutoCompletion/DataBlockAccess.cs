/*
 * Specializes BlockAccess for data blocks: the block type it reports is the value of a
 * data-binding property on the block, used in place of the plain subtype.
 */
using System;
using System.Drawing;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class DataBlockAccess : BlockAccess
    {
        public DataBlockAccess(IDataBlock block, Func<IBlock, Image> iconGetter)
            : base(block, iconGetter)
        {}

        public override string BlockType
        {
            get
            {
                var propertyContainer = ((IServiceProvider)Block).GetService<Automation.Basics.DataBinding.IPropertyContainer>();
                // The data-block type string is tried first and the OB event class property
                // second, and the first adapter found supplies the value; the base subtype is used
                // only when neither property exists.
                if (propertyContainer.TryGetAdapter(
                        "PlcLanguages.BlockLogic.DataBlock.DatablockTypestring", out Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter)
                    || propertyContainer.TryGetAdapter(
                        "PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass", out propertyAdapter))
                {
                    return propertyAdapter.PropertyValue.ToString();
                }

                return base.BlockType;
            }
        }
    }
}
