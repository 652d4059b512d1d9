/*
 * Reports exceptions to App Center Crashes with the app's uptime added to a copy of the caller's
 * properties. LogError wraps a plain message in an Exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;

namespace Zalvira.App.Mobile
{
	public static class Logger
	{
		public static void LogException(Exception ex, IDictionary<string, string> properties = null)
		{
			// The properties are copied so the caller's dictionary is not changed by adding
			// upTime.
			var props = properties?.ToDictionary(kv => kv.Key, kv => kv.Value) ?? new Dictionary<string, string>();
			props.Add("upTime", App.UpTime.ToString(@"hh\:mm\:ss"));
			Crashes.TrackError(ex, properties: props);
		}
		public static void LogError(string message, IDictionary<string, string> properties = null)
		{
			LogException(new Exception(message), properties);
		}
	}
}
