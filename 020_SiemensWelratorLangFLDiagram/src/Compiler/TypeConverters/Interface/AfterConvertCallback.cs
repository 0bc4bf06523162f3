using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface
{
    /// <summary>
    /// A delegate to be called after converting "it's done" - the
    /// caller of such a callback will most likely insert some statements to the
    /// result of the conversion.
    ///</summary>
    /// <param name="convertData">the data about the conversion just done</param>
    public delegate void AfterConvertCallback(ConvertCallbackData convertData);

    /// <summary>
    /// A delegate to do a conversion.
    /// </summary>
    /// <param name="convertInfo">parameter to convert method of converter</param>
    /// <param name="convertSource">the source of the conversion (might be either an input or an output of the conversion)</param>
    /// <param name="convertDestination">the destination of the conversison</param>
    /// <param name="convertStatement">the statement about the source (statement: SourceOpcode SourceValue, example "L DB1.Value")</param>
    /// <returns>the statements that do the convert; for example a convert of SourceOpcode would return destinationOpcode destinationValue, a conversion of SourceValue would return SourceOpcode Sourcevalue destinationOpcode, where destinationValue is the destinationIdent
    /// <list type="">
    /// <item>SourceOpcode is something like L or LAR1</item>
    /// <item>destinationOpcode is something like T or LAR2</item>
    /// <item>DestinationValue is something like B #tempAccu1 or * #tempPointer</item>
    /// <item>sourceValue is something like DB1.Value or DB1.* #tempPointer</item>
    /// </list></returns>
    public delegate System.Collections.Generic.IEnumerable<IPlusStatement> ConvertCallback(IConvertInfo convertInfo, IIdent convertSource, IIdent convertDestination, IPlusStatement convertStatement);
}
