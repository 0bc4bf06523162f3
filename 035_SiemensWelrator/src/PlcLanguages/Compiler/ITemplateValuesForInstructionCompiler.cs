using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.Compiler
{
    /// <summary>
    /// Holds templatevalues for instructioncompiler generation.
    /// </summary>
	[PublicUse]
    public interface ITemplateValuesForInstructionCompiler
    {
        /// <summary>
        /// Gets a enumerable of call-info-template-values.
        /// </summary>
        IEnumerable<KeyValuePair<string, ICallInfo>> CallInfo { get; }

        /// <summary>
        /// Gets a enumerable of cardinality-template-values.
        /// </summary>
        IEnumerable<KeyValuePair<string, int>> Cardinality { get; }

        /// <summary>
        /// Gets a enumerable of operation-template-values.
        /// </summary>
        IEnumerable<KeyValuePair<string, Condition>> Operation { get; }

        /// <summary>
        /// Gets a enumerable of type-template-values.
        /// </summary>
        IEnumerable<KeyValuePair<string, ISplSwType>> Type { get; }

        /// <summary>
        /// Gets a enumerable of operand-type-template-values.
        /// </summary>
        IEnumerable<KeyValuePair<string, TypeClass>> OperandType { get; }

        /// <summary>
        /// Adds a call-info-template-values to this object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="callInfo">The CallInfo-template-value.</param>
        void AddCallInfo(string key, ICallInfo callInfo);

        /// <summary>
        /// Adds a cardinality-template-values to this object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="cardinality">The Cardinality-template-value.</param>
        void AddCardinality(string key, int cardinality);

        /// <summary>
        /// Adds a operation-template-values to this object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="operation">The operation-template-value.</param>
        void AddOperation(string key, Condition operation);

        /// <summary>
        /// Adds a SplSwType-template-values to this object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="type">The type-template-value.</param>
        void AddType(string key, ISplSwType type);

        /// <summary>
        /// Adds a TypeClass-template-values to this object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="type">The type-template-value.</param>
        void AddType(string key, TypeClass type);
    }
}
