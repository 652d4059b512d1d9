/*
 * Carries the outcome of a service call across WCF: a success flag, a connectivity flag, a payload
 * and exception details flattened to strings so they serialize. Results are built by the
 * constructors or by the Ok, Error and AuthenticationError factories, which also work for derived
 * types; Attach adds exception detail afterwards. On the receiving side Validate turns a failed or
 * exception-bearing result back into thrown exceptions.
 */
using MivoTec.Common;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Zalvira.WCF.Core
{
    [DataContract()]
    public class CoreResult
    {
        /// <summary>
        /// Backing list for Exceptions; this field, not the property, is marked for serialization,
        /// so a deserialized result may hold null here until the getter runs.
        /// </summary>
        [DataMember()]
        private List<string> _Exceptions;

        [DataMember()]
        public string MethodName { get; set; }

        //LOGIC about setting Data/Exceptions
        //    If there are required properties then it should
        //       either have data/no exceptions to indicate success
        //     or it should contain exceptions and not contain data
        //           to indicate a failure

        [DataMember()]
        public bool IsSuccessful { get; internal set; }

        // valid confirmed connectivity between the client and the resource
        // so an attempted action produced a known error,
        // NOTE: this can be True while exceptions are present
        [DataMember()]
        public bool IsConnected { get; internal set; }

        [DataMember()]
        public bool IncompleteImplementation { get; internal set; }

        [DataMember()]
        public object Data { get; internal set; }

        [DataMember()]
        public string ExceptionAsHTML { get; internal set; }

        [DataMember()]
        public string ExceptionAsString { get; internal set; }

        [DataMember()]
        public string BaseException { get; internal set; }

        [DataMember()]
        public string BaseExceptionStackTrace { get; internal set; }

        /// <summary>
        /// The getter creates an empty list on first read, so callers never see null, even after
        /// null was assigned.
        /// </summary>
        public List<string> Exceptions
        {
            get
            {
                if (_Exceptions == null)
                {
                    _Exceptions = new List<string>();
                }

                return _Exceptions;
            }
            set
            {
                _Exceptions = value;
            }
        }

        [DataMember()]
        public bool IsRemoteProxy { get; internal set; }

        public CoreResult()
        {
            // empty constructor for deserialization of this type from the wcf
        }

        /// <summary>
        /// Copies status and exception text from another result; the Exceptions list is assigned,
        /// not cloned, so both results then share one list instance.
        /// </summary>
        public CoreResult(CoreResult result, [CallerMemberName()] string methodName = null)
        {
            Exceptions = result.Exceptions;
            ExceptionAsHTML = result.ExceptionAsHTML;
            ExceptionAsString = result.ExceptionAsString;
            IsConnected = result.IsConnected;
            IsRemoteProxy = result.IsRemoteProxy;
            IsSuccessful = result.IsSuccessful;
        }

        /// <summary>
        /// Success shape: connected and successful, with the caller's member name captured by
        /// CallerMemberName.
        /// </summary>
        public CoreResult(object data, [CallerMemberName()] string methodName = null)
        {
            this.MethodName = methodName;
            this.Data = data;
            this.IsConnected = true;
            this.IsSuccessful = true;
        }

        /// <summary>
        /// Chains to the success constructor, so IsSuccessful stays true even when messages are
        /// attached; Validate then throws an AggregateException for them instead of the failure
        /// exception.
        /// </summary>
        public CoreResult(object data, List<Exception> exceptions, [CallerMemberName()] string methodName = null) : this(data, methodName)
        {
            this.Attach(exceptions);
        }

        /// <summary>
        /// Failure shape: IsConnected stays true and the exception detail is filled in by Attach.
        /// </summary>
        public CoreResult(Exception ex, [CallerMemberName()] string methodName = null)
        {
            this.MethodName = methodName;
            this.IsSuccessful = false;
            this.IsConnected = true;
            this.Attach(ex, methodName);
        }

        public CoreResult(Exception ex, List<Exception> exceptions, [CallerMemberName()] string methodName = null) : this(ex, methodName)
        {
            this.Attach(exceptions);
        }

        public static T AuthenticationError<T>([CallerMemberName()] string methodName = null) where T : CoreResult, new()
        {
            // Goes through Error<T> with a fixed message, so the result is a failure with
            // IncompleteImplementation false.
            return CoreResult.Error<T>(new Exception("Authentication failed"), methodName);
        }

        /// <summary>
        /// The new() constraint lets a derived result type be created and filled with the same
        /// success fields as the data constructor.
        /// </summary>
        public static T Ok<T>(object data, [CallerMemberName()] string methodName = null) where T : CoreResult, new()
        {
            var result = new T();
            result.MethodName = methodName;
            result.Data = data;
            result.IsConnected = true;
            result.IsSuccessful = true;
            return result;
        }

        /// <summary>
        /// With a null ex the result is only flagged as failed, with no exception text. Unlike
        /// Attach, BaseException and its stack trace come from ex itself, not from its innermost
        /// exception.
        /// </summary>
        public static T Error<T>(Exception ex, [CallerMemberName()] string methodName = null) where T : CoreResult, new()
        {
            var result = new T();
            result.MethodName = methodName;
            result.IsSuccessful = false;
            result.IsConnected = true;
            if (ex != null)
            {
                // Only the outer and innermost exceptions are checked; an
                // IncompleteImplementationException in the middle of a three-level chain is not
                // detected.
                result.IncompleteImplementation = ex is IncompleteImplementationException || ex.GetBaseException() is IncompleteImplementationException;
                result.ExceptionAsHTML = ex.ToHTMLDoc(methodName);
                result.ExceptionAsString = ex.ToString();
                result.BaseException = ex.Message;
                result.BaseExceptionStackTrace = ex.StackTrace;
            }
            return result;
        }

        /// <summary>
        /// Validate the request and response and all they contain
        /// This is for use at the front-end end of the communication channel
        /// </summary>
        public void Validate()
        {
            // Failure is checked first, so a failed result throws one exception whose message
            // embeds the base message and stack trace after the two marker prefixes, and its
            // Exceptions list is not reported.
            if (this.IsSuccessful == false)
            {
                throw new Exception($"WCFCoreException:{BaseException}WCFCoreExceptionST:{BaseExceptionStackTrace}");
            }

            if (this.Exceptions.Count > 0)
            {
                // Each stored message is rebuilt into a plain Exception by ToExceptions, so the
                // original exception types are lost.
                throw new AggregateException("One or more exceptions occurred, see the Exceptions property for more detail", this.Exceptions.ToExceptions());
            }
        }

        public void Attach(Exception ex, string methodName = null)
        {
            // A null exception leaves every field unchanged.
            if (ex != null)
            {
                IncompleteImplementation = ex is IncompleteImplementationException || ex.GetBaseException() is IncompleteImplementationException;
                ExceptionAsHTML = ex.ToHTMLDoc(methodName);
                ExceptionAsString = ex.ToString();
                BaseException = ex.GetBaseException().Message;
                BaseExceptionStackTrace = ex.GetBaseException().StackTrace;
            }
        }

        public void Attach(List<Exception> exceptions)
        {
            if (exceptions != null)
            {
                // Empty lists and lists holding only nulls leave Exceptions as it was; otherwise
                // the existing list is replaced, not appended to, and each entry keeps only its
                // innermost message.
                if (exceptions.Where(e => e != null).Count() > 0)
                {
                    this.Exceptions = new List<string>();

                    foreach (Exception exception in exceptions.Where(e => e != null))
                    {
                        this.Exceptions.Add(exception.GetBaseException().Message);
                    }
                }
            }
        }

        /// <summary>
        /// Method used to identify in the receipt of an object that it came through the core service contract from a remote location
        /// </summary>
        public CoreResult SetIsRemoteProxy()
        {
            // Returns the same instance so the call can be chained on a received result.
            IsRemoteProxy = true;
            return this;
        }

    }

}
