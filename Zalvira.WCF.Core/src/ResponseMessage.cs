namespace Zalvira.WCF.Core
{
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.Runtime.Serialization;

	using Zalvira.WCF.Core;

	[DataContract]
	public class ResponseMessage : Poco
	{
		#region Members

		private ResponseTypes _MessageType;
		private string _Message;
		private string _StackTrace;

		#endregion

		#region Properties

		/// <summary>
		/// What type of message is this ("Error", "Info", "Warn", "FatalError");
		/// </summary>
		[DataMember]
		public ResponseTypes MessageType
		{
			get { return _MessageType; }
			set { SetProperty(ref _MessageType, value); }
		}

		/// <summary>
		/// What is the actual message
		/// </summary>		
		[DataMember]
		public string Message
		{
			get { return _Message; }
			set { SetProperty(ref _Message, value); }
		}

		/// <summary>
		/// A stack trace of what happend that led up to the response
		/// </summary>		
		[DataMember]
		public string StackTrace
		{
			get { return _StackTrace; }
			set { SetProperty(ref _StackTrace, value); }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// ex must not be null; its Message is read at once.
		/// </summary>
		public ResponseMessage(Exception ex) : base(initializeDefaultValues: true)
		{
			// Check if this is an EF exception, and if so, get the inner exception
			if (ex.Message == "An error occurred while executing the command definition. See the inner exception for details."
					&& ex.InnerException != null)
			{
				// Only one level is unwrapped, and only for this exact message text.
				ex = ex.InnerException;
			}

			MessageType = ResponseTypes.Error;

			// The text after the prefix is split at "WCFCoreExceptionST:" into message and stack
			// trace; without that marker the rest is the message and the exception's trace is kept.
			if (ex.Message.StartsWith("WCFCoreException:"))
			{
				int stIndex = ex.Message.IndexOf("WCFCoreExceptionST:", StringComparison.Ordinal);
				if (stIndex >= "WCFCoreException:".Length)
				{
					Message = ex.Message.Substring("WCFCoreException:".Length, stIndex - "WCFCoreException:".Length);
					StackTrace = ex.Message.Substring(stIndex + "WCFCoreExceptionST:".Length);
				}
				else
				{
					Message = ex.Message.Substring("WCFCoreException:".Length);
					StackTrace = ex.StackTrace;
				}
			}
			else
			{
				Message = ex.Message;
				StackTrace = ex.StackTrace;
			}
		}

		public ResponseMessage(string message, ResponseTypes type) : base(initializeDefaultValues: true)
		{
			MessageType = type;
			Message = message;
		}

		public ResponseMessage(string message, string stackTrace) : base(initializeDefaultValues: true)
		{
			MessageType = ResponseTypes.Error;
			Message = message;
			StackTrace = stackTrace;
		}

		/// <summary>
		/// ex.ToString() gives type, message, inner exceptions and trace, all stored as the stack
		/// trace.
		/// </summary>
		public ResponseMessage(string message, Exception ex) : this(message, ex.ToString())
		{
		}

		#endregion
	}
}
