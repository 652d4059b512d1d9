/*
 * Wraps any value in a successful Result; the recorded method name is "ToResult".
 */
namespace Zalvira.WCF.Core
{
	public static class ResultExtensionMethods
	{
		public static Result<T> ToResult<T>(this T data)
		{
			return Result<T>.Ok(data);
		}
	}
}
