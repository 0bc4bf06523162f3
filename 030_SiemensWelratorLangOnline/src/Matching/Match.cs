using System;

namespace Siemens.Welrator.Lang.Online.Matching
{
  /// <summary>
  /// Represents a matched pair of items.
  /// </summary>
  /// <typeparam name="TLeft">The type of the left item</typeparam>
  /// <typeparam name="TRight">The type of the right item</typeparam>
  internal struct Match<TLeft, TRight> : IEquatable<Match<TLeft, TRight>>
  {
    /// <summary>
    /// The left item of the match
    /// </summary>
    public TLeft Left { get; }

    /// <summary>
    /// The right item of the match
    /// </summary>
    public TRight Right { get; }

    /// <summary>
    /// The hash is built from this provider, while Equals uses object.Equals, so the provider must
    /// agree with the items' own equality.
    /// </summary>
    private readonly IMatchHashProvider<TLeft, TRight> m_IdentityProvider;

    public Match(TLeft left, TRight right, IMatchHashProvider<TLeft, TRight> identityProvider)
    {
      Left = left;
      Right = right;

      m_IdentityProvider = identityProvider;
    }

    public override int GetHashCode()
    {
      // Left and right are weighted differently, so swapping the sides changes the hash. For
      // example, left hash 2 and right hash 5 give 2*17+5*3=49.
      return m_IdentityProvider.GetHashCode(Left) * 17 + m_IdentityProvider.GetHashCode(Right) * 3;
    }

    public bool Equals(Match<TLeft, TRight> other)
    {
      return object.Equals(Left, other.Left) && object.Equals(Right, other.Right);
    }

    public override bool Equals(object obj)
    {
      // A default Match has no provider, so calling GetHashCode on it throws.
      if (obj == null || !(obj is Match<TLeft, TRight>))
        return false;

      return Equals((Match<TLeft, TRight>)obj);
    }

    public static bool operator ==(Match<TLeft, TRight> match1, Match<TLeft, TRight> match2)
    {
      return match1.Equals(match2);
    }

    public static bool operator !=(Match<TLeft, TRight> match1, Match<TLeft, TRight> match2)
    {
      return !match1.Equals(match2);
    }
  }
}
