using System.Collections.Generic;
namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.TextWrapping;

/// <summary>
/// This interface defines a tokenizer to split a string into tokens.
/// </summary>
public interface ITokenizer
{
    /// <summary>
    /// Tokenizes the given string.
    /// </summary>
    /// <param name="text">String to tokenize.</param>
    /// <returns>List of tokens of the text.</returns>
    public IReadOnlyList<string> Tokenize(string text);
}
