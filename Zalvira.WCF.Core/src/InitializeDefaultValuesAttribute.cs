/*
 * Class-level flag read by ShouldInitializeDefaultValues; the parameterless form sets false, so
 * that check returns false.
 */
namespace Zalvira.WCF.Core
{
	using System;

	public class InitializeDefaultValuesAttribute : Attribute
	{
		public bool Value { get; private set; }

		public InitializeDefaultValuesAttribute()
			: base()
		{
			Value = false;
		}

		public InitializeDefaultValuesAttribute(bool value)
			: base()
		{
			Value = value;
		}
	}
}
