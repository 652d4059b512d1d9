using System;
using System.Collections.Generic;

namespace Zalvira.App.Mobile
{
	/// <summary>
	/// The device's picture store, as the system-camera flow polls it (the phone supplies it).
	/// </summary>
	public interface ICameraFileChecker
	{
		List<CameraFileCheckerImage> GetFilesCreatedAfter(DateTime createdDate);
	}
}
