/*
 * Declares the delegate type for a handler that receives a CPU object, a module object and the
 * arguments of an attribute change.
 */
namespace Siemens.Welrator.Safety.Interface
{
    using Siemens.Automation.ObjectFrame;

    public delegate void AttributeChangedCallback(ICoreObject cpu, ICoreObject module, AttributeChangedArgs changedArgs);
}
