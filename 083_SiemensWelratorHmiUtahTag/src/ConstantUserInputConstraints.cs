using Siemens.Welrator.Hmi.Utah.Common.Base;
using System;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// A very simple validator that checks the type of a tag text input
	/// </summary>
  internal class ConstantUserInputConstraints : IUserInputConstraints
	{
    private Type compatibleType;
    private object minValue;
    private object maxValue;

    /// <summary>
    /// The min and max values are stored as given and handed back unchanged by CompatibleType. No
    /// check is made here, so either may be null.
    /// </summary>
    public ConstantUserInputConstraints(Type compatibleType, object minValue, object maxValue)
    {
      this.compatibleType = compatibleType;
      this.minValue = minValue;
      this.maxValue = maxValue;
    }

    /// <summary>
    /// Gets the type the user input is compared to, together with its fixed limits
    /// </summary>
    /// <param name="minValue">Fixed minimum value</param>
    /// <param name="maxValue">Fixed maximum value</param>
    /// <returns>Type the user input is compared to</returns>
    public Type CompatibleType(out object minValue, out object maxValue)
    {
      minValue = this.minValue;
      maxValue = this.maxValue;
      return this.compatibleType;
    }

    /// <summary>
    /// The set is empty
    /// </summary>
    public char[] DeadCharacters { get { return null; } }

    /// <summary>
    /// Always valid
    /// </summary>
    /// <param name="prevValue">previous (well tested) value</param>
    /// <param name="newValue">new value to be tested</param>
    /// <param name="userMessage">No message provided</param>
    /// <returns>Always true</returns>
    public bool MatchAdvancedConstraints(string prevValue, string newValue, out string userMessage)
    {
      // No advanced rule applies. The only constraints are the type and the fixed limits.
      userMessage = null;
      return true;
    }

    /// <summary>
    /// A value of 0 is returned for both the maximum length and the decimal places.
    /// </summary>
    public int MaxLength { get { return 0; } }
    public int DecimalPlaces { get { return 0; } }
    public bool SuppressThousandsSeparator { get { return true; } }
  }
}
