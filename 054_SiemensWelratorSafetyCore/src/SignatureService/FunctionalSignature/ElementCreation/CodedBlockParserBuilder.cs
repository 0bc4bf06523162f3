/*
 * Builds two block parsers and keeps each one after it is first made. Both parsers share the same
 * set of eight handlers. They differ only in the operand resolvers those handlers get. The coded
 * parser uses the coded input, output and in/out resolvers and puts an extra Std2F converter
 * handler at the front. The frame block parser uses the frame block resolvers and has no
 * converter. Every handler gets the same three injected collaborators plus its own parser's
 * resolver container. The list order is handed unchanged to CodedBlockParser.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class CodedBlockParserBuilder : ICodedBlockParserBuilder
    {
        /// <summary>
        /// Shared by every handler of both parsers, so each handler creates its elements through
        /// this one factory.
        /// </summary>
        private readonly IFunctionalElementFactory m_FunctionalElementFactory;
        private readonly ISatelliteElementsHandler m_SatelliteElementsHandler;
        private readonly IFunctionalSignatureBlFactory m_BlFactory;
        /// <summary>
        /// Null until GetCodedBlockParser first runs; from then on it holds the parser that every
        /// later call returns.
        /// </summary>
        private IBlockParser m_CodedBlockParser;
        /// <summary>
        /// Null until GetFrameBlockParser first runs; it is cached separately, so building one
        /// parser never builds the other.
        /// </summary>
        private IBlockParser m_FrameBlockParser;

        public CodedBlockParserBuilder(IFunctionalElementFactory functionalElementFactory,
                                       ISatelliteElementsHandler satelliteElementsHandler,
                                       IFunctionalSignatureBlFactory blFactory)
        {
            // All three collaborators are checked before any field is set, so a failed
            // construction leaves no half-built instance behind.
            if (functionalElementFactory == null)
            {
                throw new ArgumentNullException("functionalElementFactory");
            }

            if (satelliteElementsHandler == null)
            {
                throw new ArgumentNullException("satelliteElementsHandler");
            }

            if (blFactory == null)
            {
                throw new ArgumentNullException("blFactory");
            }

            m_FunctionalElementFactory = functionalElementFactory;
            m_SatelliteElementsHandler = satelliteElementsHandler;
            m_BlFactory = blFactory;
        }

        public IBlockParser GetCodedBlockParser()
        {
            // The null-coalescing assignment builds the handlers and the parser only while the
            // field is still null. Later calls return the same instance and the same handler
            // objects.
            return m_CodedBlockParser ?? (m_CodedBlockParser = new CodedBlockParser(GetCodedParserHandlers()));
        }

        public IBlockParser GetFrameBlockParser()
        {
            // Same caching as the coded parser, but with the frame block resolvers and no Std2F
            // converter handler.
            return m_FrameBlockParser ?? (m_FrameBlockParser = new CodedBlockParser(GetFrameBlockParserHandlers()));
        }

        private IList<IParserHandler<IFInstructionInfo, string>> GetCodedParserHandlers()
        {
            // One resolver container is made per parser, and every handler in that parser shares
            // it.
            IOperandResolverContainer<IInterfaceParameter, string> operandResolvers = GetCodedOperandResolvers();
            IList<IParserHandler<IFInstructionInfo, string>> parserHandlers = GetCommonParserHandlers(operandResolvers);
            // Inserting at index 0 puts the Std2F converter ahead of the eight common handlers, so
            // the coded list has nine entries and the frame list has eight.
            parserHandlers.Insert(0, new CodedStd2FConverterParserHandler(
                m_FunctionalElementFactory,
                m_SatelliteElementsHandler,
                m_BlFactory,
                operandResolvers));

            return parserHandlers;
        }

        private IList<IParserHandler<IFInstructionInfo, string>> GetFrameBlockParserHandlers()
        {
            IOperandResolverContainer<IInterfaceParameter, string> operandResolvers = GetFrameBlockOperandResolvers();
            return GetCommonParserHandlers(operandResolvers);
        }

        /// <summary>
        /// Returns a new list on each call, so the Insert made for the coded parser never shows up
        /// in the frame block parser's list.
        /// </summary>
        private IList<IParserHandler<IFInstructionInfo, string>> GetCommonParserHandlers(IOperandResolverContainer<IInterfaceParameter, string> operandResolvers)
        {
            return new List<IParserHandler<IFInstructionInfo, string>>
            {
                new CodedNegationParserHandler(
                    m_FunctionalElementFactory,
                    m_SatelliteElementsHandler,
                    m_BlFactory,
                    operandResolvers),

                new CodedImplicitConverterParserHandler(
                    m_FunctionalElementFactory,
                    m_SatelliteElementsHandler,
                    m_BlFactory,
                    operandResolvers),

                new CodedTabOperandParserHandler(
                    m_FunctionalElementFactory,
                    m_SatelliteElementsHandler,
                    m_BlFactory,
                    operandResolvers),

                new CodedTabParserHandler(
                    m_FunctionalElementFactory,
                    m_SatelliteElementsHandler,
                    m_BlFactory,
                    operandResolvers),

                new CodedSingleInputLogicParserHandler(
                    m_FunctionalElementFactory,
                    m_SatelliteElementsHandler,
                    m_BlFactory,
                    operandResolvers),

                new CodedLabelParserHandler(
                    m_FunctionalElementFactory,
                    m_SatelliteElementsHandler,
                    m_BlFactory,
                    operandResolvers),

                new CodedCpuCommBlockParserHandler(
                    m_FunctionalElementFactory,
                    m_SatelliteElementsHandler,
                    m_BlFactory,
                    operandResolvers),

                new CodedOperationParserHandler(
                    m_FunctionalElementFactory,
                    m_SatelliteElementsHandler,
                    m_BlFactory,
                    operandResolvers)
            };
        }

        /// <summary>
        /// The coded resolvers branch first on whether the parameter's associated user pin has a
        /// plain location.
        /// </summary>
        private IOperandResolverContainer<IInterfaceParameter, string> GetCodedOperandResolvers()
        {
            return new OperandResolverContainer<IInterfaceParameter, string>(
                new CodedInputResolver(),
                new CodedOutputResolver(),
                new CodedInOutResolver());
        }

        /// <summary>
        /// The frame block resolvers branch on HasDataMember and IsVke instead of the user pin
        /// location.
        /// </summary>
        private IOperandResolverContainer<IInterfaceParameter, string> GetFrameBlockOperandResolvers()
        {
            return new OperandResolverContainer<IInterfaceParameter, string>(
                new FrameBlockInputResolver(),
                new FrameBlockOutputResolver(),
                new FrameBlockInOutResolver());
        }
    }
}
