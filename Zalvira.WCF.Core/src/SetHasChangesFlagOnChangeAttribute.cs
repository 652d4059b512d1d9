/*
 * Read by SetHasChangesFlagOnChange, which treats unmarked properties as true.
 */
namespace Zalvira.WCF.Core
{
	using System;

	public class SetHasChangesFlagOnChangeAttribute : Attribute
	{
		public bool Value { get; private set; }

		public SetHasChangesFlagOnChangeAttribute(bool value)
		{
			Value = value;
		}
	}
}
