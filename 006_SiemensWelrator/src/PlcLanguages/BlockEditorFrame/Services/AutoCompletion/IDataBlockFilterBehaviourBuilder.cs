/*
 * Adds fluent narrowing steps to IFilterBehaviourBuilder. Every method returns the same builder
 * type, so calls chain by block class, name, number or generating IBrowsable, and the inherited
 * Build ends the chain with an IFilterBehaviour.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Symbolics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    // interface that supplies additional specific methods for constructing data block filters
    internal interface IDataBlockFilterBehaviourBuilder : IFilterBehaviourBuilder
    {
        /// <summary>
        /// Example chain: OfType(type).OfName(name).Build(); called with no argument, Build uses
        /// FinishingBehaviour.Adopt.
        /// </summary>
        IDataBlockFilterBehaviourBuilder OfType(BlockClass type);
        IDataBlockFilterBehaviourBuilder OfName(string name);
        IDataBlockFilterBehaviourBuilder OfNumber(int number);       

        IDataBlockFilterBehaviourBuilder GeneratedFrom(IBrowsable browsable);
        IDataBlockFilterBehaviourBuilder GeneratedFromMaster(IBrowsable browsable);
    }
}
