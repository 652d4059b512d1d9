namespace Zalvira.WCF.Core
{
	/// <summary>
	/// Kind of a ResponseMessage.
	/// </summary>
	public enum ResponseTypes
	{
		Error,
		Info,
		Warn,
		FatalError
	}
}
