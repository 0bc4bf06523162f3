using System;
using System.Collections.Generic;
using System.Reflection;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.InstructionInfoConverter
{
    /// <summary>
    /// Creates the compiler class of a non-library instruction (see InstructionCompiler): the
    /// <see cref="BaseInstruction"/> in the instructions namespace that is named like the
    /// <see cref="InstructionEnum"/> member, built on the instruction's dependency.
    /// </summary>
    internal class InstructionFactory
    {
        private readonly Dictionary<InstructionEnum, ConstructorInfo> m_Constructors = new Dictionary<InstructionEnum, ConstructorInfo>();

        /// <summary>
        /// Returns a new instance for the instruction, or null when no instruction class has its name.
        /// </summary>
        internal BaseInstruction GetInstructionInstance(InstructionEnum instruction, BaseInstructionDependency dependency)
        {
            ConstructorInfo constructor;
            if (!m_Constructors.TryGetValue(instruction, out constructor))
            {
                constructor = FindConstructor(instruction);
                m_Constructors.Add(instruction, constructor);
            }
            return constructor == null ? null : (BaseInstruction)constructor.Invoke(new object[] { dependency });
        }

        private static ConstructorInfo FindConstructor(InstructionEnum instruction)
        {
            Type baseType = typeof(BaseInstruction);
            Type type = baseType.Assembly.GetType(baseType.Namespace + "." + instruction);
            if (type == null || type.IsAbstract || !baseType.IsAssignableFrom(type))
            {
                return null;
            }
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { typeof(BaseInstructionDependency) }, null);
        }
    }
}
