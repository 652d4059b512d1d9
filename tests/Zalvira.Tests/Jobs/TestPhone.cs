using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using SkiaSharp;
using Zalvira.App.Mobile.Host;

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
			if (value is Task) return value;  // an answer still to come
			return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result).Invoke(null, new[] { value });
		}
	}

	/// <summary>Small things the job tests share.</summary>
	public static class TestPhone
	{
		/// <summary>A fake of T that records its calls and answers them with answer.</summary>
		public static T Fake<T>(out PresentationRecorder recorder, Func<string, object> answer = null)
		{
			var fake = DispatchProxy.Create<T, PresentationRecorder>();
			recorder = (PresentationRecorder)(object)fake;
			if (answer != null) recorder.Answer = answer;
			return fake;
		}

		/// <summary>The keyboard-wedge scanner reads code, as the host's `scan` does.</summary>
		public static void Scan(this WedgeBarcodeReader scanner, string code)
		{
			scanner.SendCharacters(code);
			scanner.SendEnter();
		}

		/// <summary>A picture file for the phone's camera or gallery, made here.</summary>
		public static string Picture(SKColor color, int width, int height)
		{
			string path = Path.Combine(Path.GetTempPath(), $"zalvira-{Guid.NewGuid():N}.png");
			using var bitmap = new SKBitmap(width, height);
			bitmap.Erase(color);
			using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
			File.WriteAllBytes(path, data.ToArray());
			return path;
		}
	}
}
