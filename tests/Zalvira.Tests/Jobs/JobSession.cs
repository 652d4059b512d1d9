using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Zalvira.Tests.Jobs
{
	/// <summary>
	/// A screen for view models tested without the phone stand-in: records each call made on it (alerts, sheets,
	/// navigation) and answers a call that returns a value (a getter too: "get_X") with <see cref="Answer"/>, or else
	/// the type's default.
	/// Create with <c>DispatchProxy.Create&lt;IPresentationService, PresentationRecorder&gt;()</c>.
	/// </summary>
	public class PresentationRecorder : DispatchProxy
	{
		public List<(string Name, object[] Args)> Calls { get; } = new List<(string, object[])>();
		public Func<string, object> Answer = name => null;

		protected override object Invoke(MethodInfo method, object[] args)
		{
			Calls.Add((method.Name, args));
			var type = method.ReturnType;
			if (type == typeof(Task)) return Task.CompletedTask;
			if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(Task<>))
				return Answer(method.Name) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
			var result = type.GetGenericArguments()[0];
			var value = Answer(method.Name) ?? (result.IsValueType ? Activator.CreateInstance(result) : null);
			return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result).Invoke(null, new[] { value });
		}
	}
}
