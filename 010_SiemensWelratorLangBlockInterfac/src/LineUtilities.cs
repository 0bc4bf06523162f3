using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface
{
  internal static class LineUtilities
  {
    /// <summary>
    /// Gets all tokens encoded in the PayLoad attribute, if any.
    /// </summary>
    public static IDictionary<string, string> PayloadTokens( this ILine line )
    {
      return line.GetToken<Automation.Basics.Collections.Generic.PEDictionary<string, string>>( "PayLoad" );
    }

    /// <summary>
    /// Gets the specified token from the PayLoad attribute, or the empty string if no PayLoad
    /// attribute exists or the PayLoad does not contain the specified token.
    /// </summary>
    public static string GetPayloadToken( this ILine line, string tokenName )
    {
      string res = null;
      var payLoad = PayloadTokens( line );
      if ( payLoad != null )
      {
        payLoad.TryGetValue( tokenName, out res );
      }
      // A missing PayLoad and a missing token both give the empty string, so callers cannot tell
      // them apart from a token whose value is empty.
      return ( res ?? string.Empty );
    }
  }
}
