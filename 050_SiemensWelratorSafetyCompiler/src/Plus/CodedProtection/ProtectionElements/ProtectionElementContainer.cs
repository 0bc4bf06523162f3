/*
 * A composite protection element that passes Init and Protect on to its children through the
 * ForEach helper.
 */
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ProtectionElements
{
    internal class ProtectionElementContainer : ProtectionElementBase, IProtectionElementContainer
    {
        public override void Init()
        {
            Children.ForEach(t => t.Init());
        }

        public override void Protect()
        {
            Children.ForEach(t => t.Protect());
        }

        /// <summary>
        /// Enumerates the same children the base class holds, in the order they were added.
        /// </summary>
        public IEnumerator<IProtectionElement> GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
