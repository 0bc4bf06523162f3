/*
 * Splits a dotted access path into elements, rejoining pieces of a quoted name that itself
 * contains dots, and turns each element into a name plus optional integer array indices. Parse
 * yields the element strings in path order, and AccessPathElement strips quotes and reads a
 * bracketed, comma-separated index list.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal abstract class AccessPathParser
  {
    public static IList<AccessPathElement> Parse(string accessPath)
    {
      if(string.IsNullOrEmpty(accessPath))
      {
        throw new BlockLogicException("Access path isn't supposed to be null or empty");
      }

      IList<AccessPathElement> result = new List<AccessPathElement>();

      string[] elements = accessPath.Split(new[]{'.'});
      string element;

      for(int i = 0; i < elements.Length; i++)
      {
        int index = elements[i].IndexOf('"');
        if (index < 0)
        {
          result.Add(new AccessPathElement(elements[i]));
        }
        else if (index == 0)
        {
          element = elements[i];
          if (elements[i].EndsWith("\"") || elements[i].IndexOf("\"[", 1) > 0)
          {
            result.Add(new AccessPathElement(elements[i]));
          }
          else 
          {
            // Rejoins following pieces until one closes the quote, then skips them; for example,
            // pieces "a", "\"b", "c\"" and "d" give the elements a, "b.c" and d.
            for (int j = i + 1; j < elements.Length; j++)
            {
              element += "." + elements[j];
              if (elements[j].EndsWith("\"") || elements[j].Contains("\"["))
              {
                i = j;
                break;
              }
            }
            // Reached when the pieces ran out without a closing quote or an index bracket.
            if (!element.EndsWith("\"") && element.IndexOf("\"[", 1) < 0)
            {
              System.IO.InvalidDataException invalidDataException = new System.IO.InvalidDataException("Invalid member name parsed");
              throw invalidDataException;
            }
            result.Add(new AccessPathElement(element));
          }
        }
        else // index > 0 -> wrong member name parsed
        {
          System.IO.InvalidDataException invalidDataException = 
            new System.IO.InvalidDataException("Invalid member name parsed");
          throw invalidDataException;
        }
      }
      return result;
    }
  }

  internal class AccessPathElement
  {
    private readonly string m_ElementName;
    /// <summary>
    /// Stays empty when there is no bracket, so IsArrayElement is false.
    /// </summary>
    private readonly int[] m_ArrayIndizies = new int[0];

    public AccessPathElement(string element)
    {
      element = element.Trim(new [] {'\"'});

      var pos = element.IndexOf('[');

      if (pos > -1)
      {
        // For "\"x\"[1,2]", the outer trim leaves "x\"[1,2]", and TrimEnd removes the inner quote
        // to give the name x.
        m_ElementName = element.Substring(0, pos).TrimEnd(new[] {'\"'});

        string erg = element.Substring(pos, element.Length - pos);
        erg = erg.Trim(new[] {' ', '[', ']'});

        string[] indizies = erg.Split(new[] {','});
        m_ArrayIndizies = new int[indizies.Length];
        for(int i = 0; i < indizies.Length; i++)
        {
          // For "[1,2]" this yields {1, 2}, and a non-numeric index makes int.Parse throw.
          m_ArrayIndizies[i] = int.Parse(indizies[i]);
        }
      }
      else
      {
        m_ElementName = element;
      }
    } 

    public string Name
    {
      get { return m_ElementName; }
    }

    public bool IsArrayElement
    {
      get { return m_ArrayIndizies.Length != 0; }
    }
    
    public int[] ArrayIndizies
    {
      get { return m_ArrayIndizies; }
    }
  }
}
