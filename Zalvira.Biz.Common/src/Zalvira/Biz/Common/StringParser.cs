/*
 * Parses Int32 and Int64 text with the framework's TryParse and throws a plain Exception quoting
 * the input when parsing fails. Default TryParse rules apply, so surrounding whitespace and a
 * leading sign are accepted but thousands separators are not.
 */
using System;

#pragma warning disable RECS0024 // Consider applying <'System.FlagsAttribute'> to enum
#pragma warning disable RECS0029 // Warns about property or indexer setters and event adders or removers that do not use the value parameter
#pragma warning disable RECS0096 // Type parameter is never used
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Zalvira.Biz.Common
{
	public static class StringParser
	{
		public static int ToInt32(string value)
		{
			int result;
			if (int.TryParse(value, out result))
			{
				return result;
			}
			throw new Exception("Failed to parse \"" + value + "\" as an Int32.");
		}

		public static long ToInt64(string value)
		{
			long result;
			if (long.TryParse(value, out result))
			{
				return result;
			}
			throw new Exception("Failed to parse \"" + value + "\" as an Int64.");
		}
	}
}
