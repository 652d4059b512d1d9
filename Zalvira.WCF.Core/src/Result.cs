/*
 * Typed wrapper over CoreResult for service methods to return. Static factories build success or
 * error results, record the calling method's name through CallerMemberName, and can add secondary
 * exception messages and raw SOAP request and response text. Callers read the payload through
 * Data, which runs Validate before the cast, and check IsValid instead of the hidden IsSuccessful.
 */
namespace Zalvira.WCF.Core
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Zalvira.WCF.Core;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;

	[DataContract]
	public class Result<T> : CoreResult
	{
		/// <summary>
		/// Obsolete with error set to true, so any use through Result&lt;T&gt; fails to compile;
		/// the base value is still reachable as IsValid.
		/// </summary>
		[Obsolete("No longer public, this is validated in the Data property getter", true)]
		public new bool IsSuccessful => false;

		public bool IsValid => base.IsSuccessful;

		public new T Data
		{
			get
			{
				// Validate runs on every read, before the stored object is cast to T.
				Validate();
				return (T)base.Data;
			}
		}

		public String SoapRequest { get; private set; }
		public String SoapResponse { get; private set; }

		public Result(Exception ex, [CallerMemberName] string methodName = null) : base(ex, methodName)
		{
			// Nothing else to do
		}

		public Result(object data, [CallerMemberName] string methodName = null)
			: base(data, methodName)
		{
			// Nothing to do!  Validation is done in Validate();
		}

		public static Result<T> AuthenticationError([CallerMemberName] string methodName = null)
		{
			return new Result<T>(new Exception("Authentication failed"), methodName);
		}

		public static Result<T> Ok(T data, [CallerMemberName] string methodName = null)
		{
			return new Result<T>(data, methodName);
		}

		public static Result<T> Ok(T data, List<Exception> exceptions, [CallerMemberName] string methodName = null)
		{
			var result = new Result<T>(data, methodName);
			// Null entries are skipped, and only the innermost exception's message is kept, so
			// chains and stack traces are dropped; a null list makes Where throw.
			foreach (var ex in exceptions.Where(e => e != null))
			{
				result.Exceptions.Add(ex.GetBaseException().Message);
			}

			return result;
		}

		public static Result<T> Error(Exception ex, List<Exception> exceptions, [CallerMemberName] string methodName = null)
		{
			var result = new Result<T>(ex, methodName);
			foreach (var e in exceptions.Where(e => e != null))
			{
				result.Exceptions.Add(e.GetBaseException().Message);
			}

			return result;
		}

		public static Result<T> Error(Exception ex, [CallerMemberName] string methodName = null)
		{
			return new Result<T>(ex, methodName);
		}

		public static Result<T> Error(Exception ex, string soapRequest, string soapResponse, [CallerMemberName] string methodName = null)
		{
			return new Result<T>(ex, methodName) { SoapRequest = soapRequest, SoapResponse = soapResponse };
		}

		public static Result<T> New(T data, Exception ex, string soapRequest, string soapResponse, [CallerMemberName] string methodName = null)
		{
			var result = new Result<T>(data, methodName) { SoapRequest = soapRequest, SoapResponse = soapResponse };
			// A null ex leaves the result as built from data alone.
			if (ex != null)
			{
				result.Attach(ex);
			}

			return result;
		}
	}
}
