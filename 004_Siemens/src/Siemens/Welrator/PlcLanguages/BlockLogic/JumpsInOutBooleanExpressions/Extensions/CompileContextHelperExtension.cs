/*
 * Fetches the jumps-in/out-of-boolean-expressions manager from a compile context's services and
 * throws instead of returning null.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Extensions
{
    using System;
    using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;

    internal static class CompileContextHelperExtension
    {
        /// <summary>
        /// Callers can use the result without a null check: a null context throws
        /// ArgumentNullException, and a context that yields no manager throws
        /// InvalidOperationException.
        /// </summary>
        public static IJumpsInOutBooleanExpressionManager GetJumpsInOutBooleanExpressionManager(this ICompileContext compileContext)
        {
            if (compileContext == null)
            {
                throw new System.ArgumentNullException(nameof(compileContext));
            }

            IJumpsInOutBooleanExpressionManager manager = compileContext.GetService<IJumpsInOutBooleanExpressionManager>();

            if (manager == null)
            {
                throw new System.InvalidOperationException("No valid instance of the JumpsInOutBooleanExpressionManager managed by the CompileContext!");
            }

            return manager;
        }
    }
}
