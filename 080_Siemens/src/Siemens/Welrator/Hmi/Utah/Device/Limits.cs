using System;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>The smallest and the largest value a property may take.</summary>
	public struct Limits
	{
		private readonly int minimum;
		private readonly int maximum;

		public Limits(int minimum, int maximum)
		{
			this.minimum = minimum;
			this.maximum = maximum;
		}

		public int Minimum
		{
			get { return this.minimum; }
		}

		public int Maximum
		{
			get { return this.maximum; }
		}
	}
}
