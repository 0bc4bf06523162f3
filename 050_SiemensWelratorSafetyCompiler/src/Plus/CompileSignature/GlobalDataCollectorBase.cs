/*
 * Builds the request and response expectation data that describes the global values a context
 * uses. The public Collect runs the private per-kind Collect twice. Each run creates a container
 * element named after Collects and asks the subclass for globals through GetGlobals. It then adds
 * one child element per global, holding identifier, type, a BFirst or BLast marker and a signature
 * from GetBSignatureFor, and finally calls the AfterCollect hook. Kinds whose container ends up
 * empty are left out, and the result keys are swapped when the context is not an
 * IInstructionBlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    /// <summary>
    /// Subclasses supply the globals and signatures for their TContext and may override the value
    /// layout, the BFirst/BLast choice and the post-collection hook.
    /// </summary>
    internal abstract class GlobalDataCollectorBase<TContext>
    {
        /// <summary>
        /// Stores the dependencies as given, with no null checks, so a null factory or builder
        /// fails only on first use.
        /// </summary>
        protected GlobalDataCollectorBase(CodeBlockExpectationDataKind collects, ICompileSignatureDataFactory compileSignatureDataFactory, ICompileSignatureValueBuilder compileSignatureValueBuilder)
        {
            this.CompileSignatureDataFactory = compileSignatureDataFactory;
            this.CompileSignatureValueBuilder = compileSignatureValueBuilder;
            Collects = collects;
        }

        /// <summary>
        /// Called once per expectation kind, and the result is copied with ToList before use.
        /// </summary>
        protected abstract IEnumerable<IEvtalinbleValue> GetGlobals(TContext context, CodeBlockExpectationKind codeBlockExpectationKind);

        /// <summary>
        /// Receives the kind returned by AddFailsafeFixedBSignatureType, so the signature always
        /// matches the marker just appended to the values.
        /// </summary>
        protected abstract string GetBSignatureFor(TContext context, IEvtalinbleValue evtalinbleValue, FailsafeFixedBSignatureType kindBFirstLast);

        protected ICompileSignatureDataFactory CompileSignatureDataFactory { get; }
        protected ICompileSignatureValueBuilder CompileSignatureValueBuilder { get; }

        /// <summary>
        /// Used both as the container element's name, through ToString, and as the data kind of
        /// every element this collector creates.
        /// </summary>
        public CodeBlockExpectationDataKind Collects { get; }

        /// <summary>
        /// Returns 0, 1 or 2 entries, because a kind whose element has no content is dropped. With
        /// an IInstructionBlock context, request data goes under Request and response data under
        /// Response. Any other context swaps the two. Each branch pair adds distinct keys, so Add
        /// never sees a duplicate.
        /// </summary>
        protected IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> Collect(TContext context)
        {
            Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement> result = new Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>();
            // Both kinds are fully collected, including the AfterCollect hook, before either is
            // checked for content.
            ICodeBlockExpectationDataElement requestExpectations = Collect(context, CodeBlockExpectationKind.Request);
            ICodeBlockExpectationDataElement responseExpectations = Collect(context, CodeBlockExpectationKind.Response);
            if (requestExpectations.HasContent)
            {
                if (context is IInstructionBlock)
                {
                    result.Add(CodeBlockExpectationKind.Request, requestExpectations);
                }
                else
                {
                    result.Add(CodeBlockExpectationKind.Response, requestExpectations);
                }
            }
            if (responseExpectations.HasContent)
            {
                if (context is IInstructionBlock)
                {
                    result.Add(CodeBlockExpectationKind.Response, responseExpectations);
                }
                else
                {
                    result.Add(CodeBlockExpectationKind.Request, responseExpectations);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the container for one kind, fills it from the globals, and then lets AfterCollect
        /// append to it, so hook additions always follow the global children.
        /// </summary>
        private ICodeBlockExpectationDataElement Collect(TContext context, CodeBlockExpectationKind codeBlockExpectationKind)
        {
            ICodeBlockExpectationDataElement expectations = this.CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects);
            List<IEvtalinbleValue> globals = GetGlobals(context, codeBlockExpectationKind).ToList();
            CreateAndAddExpectationsFromGlobals(context, codeBlockExpectationKind, globals, expectations);
            AfterCollect(context, codeBlockExpectationKind, expectations);
            return expectations;
        }

        private void CreateAndAddExpectationsFromGlobals(TContext context, CodeBlockExpectationKind codeBlockExpectationKind, List<IEvtalinbleValue> globals, ICodeBlockExpectationDataElement expectations)
        {
            foreach (IEvtalinbleValue evtalinbleValue in globals)
            {
                // A global whose element creation throws FCodedProtectionException is silently
                // left out. Any other exception, such as the InvalidOperationException for
                // combined types, aborts the whole Collect.
                try
                {
                    ICodeBlockExpectationDataElement element = CreateGlobalDataExpectationDataElement(context, evtalinbleValue, codeBlockExpectationKind);
                    expectations.AddChild(element);
                }
                catch (FCodedProtectionException)
                {
                }
            }
        }

        private ICodeBlockExpectationDataElement CreateGlobalDataExpectationDataElement(TContext context, IEvtalinbleValue evtalinbleValue, CodeBlockExpectationKind codeBlockExpectationKind)
        {
            // Each child element is named after the global's interface member name.
            return this.CompileSignatureDataFactory.CreateBlockExpectationDataElement(evtalinbleValue.CompileIntefaceMember.Name, Collects, CreateGlobalDataExpectationDataValues(context, evtalinbleValue, codeBlockExpectationKind));
        }

        /// <summary>
        /// Produces three label/value pairs in fixed order: "Identifier", id, "Type", type display
        /// name, then "BFirst" or "BLast" followed by the signature, for six strings in the default
        /// case.
        /// </summary>
        protected virtual IEnumerable<string> CreateGlobalDataExpectationDataValues(TContext context, IEvtalinbleValue evtalinbleValue, CodeBlockExpectationKind codeBlockExpectationKind)
        {
            IList<string> values = new List<string>();
            values.Add("Identifier");
            values.Add(this.CompileSignatureValueBuilder.GetIdentifier(evtalinbleValue));
            values.Add("Type");
            values.Add(evtalinbleValue.CompileIntefaceMember.TypeData.DisplayName);
            // Runs after the identifier and type have been appended, but the throw discards the
            // list and propagates out of Collect.
            if (evtalinbleValue.CompileIntefaceMember.AreYouA(DataMemberContext.Combined))
                throw new InvalidOperationException("Combined types not expected with global data");
            // The override must append its marker label and return the matching kind, because the
            // signature is appended right after it.
            FailsafeFixedBSignatureType kind = AddFailsafeFixedBSignatureType(context, codeBlockExpectationKind, values, evtalinbleValue);
            values.Add(GetBSignatureFor(context, evtalinbleValue, kind));
            return values;
        }

        protected virtual FailsafeFixedBSignatureType AddFailsafeFixedBSignatureType(TContext context, CodeBlockExpectationKind codeBlockExpectationKind, IList<string> values, IEvtalinbleValue evtalinbleValue)
        {
            FailsafeFixedBSignatureType kind;
            // Request maps to BFirst and every other kind maps to BLast.
            if (codeBlockExpectationKind == CodeBlockExpectationKind.Request)
            {
                kind = FailsafeFixedBSignatureType.BFirst;
                values.Add("BFirst");
            }
            else
            {
                kind = FailsafeFixedBSignatureType.BLast;
                values.Add("BLast");
            }
            return kind;
        }

        /// <summary>
        /// No-op by default. It is called once per kind even when no globals were found, so
        /// anything added here can give an otherwise empty kind content.
        /// </summary>
        protected virtual void AfterCollect(TContext context, CodeBlockExpectationKind codeBlockExpectationKind, ICodeBlockExpectationDataElement expectations)
        {
        }
    }
}
