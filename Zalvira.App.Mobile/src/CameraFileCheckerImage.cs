/*
 * Wraps three delegates supplied by the caller, so an image's ID, content stream and source
 * deletion are decided by whoever builds it. Each member call runs its delegate again.
 */
using System;
using System.IO;

namespace Zalvira.App.Mobile
{
	public class CameraFileCheckerImage
	{
		private readonly Func<string> getID;
		private readonly Func<Stream> openStream;
		private readonly Action deleteSource;

		public CameraFileCheckerImage(Func<string> getID, Func<Stream> openStream, Action deleteSource)
		{
			this.getID = getID ?? throw new ArgumentNullException(nameof(getID));
			this.openStream = openStream ?? throw new ArgumentNullException(nameof(openStream));
			this.deleteSource = deleteSource ?? throw new ArgumentNullException(nameof(deleteSource));
		}

		public string ID { get => getID(); }

		public Stream OpenStream()
		{
			return openStream();
		}

		public void DeleteSource()
		{
			deleteSource();
		}
	}
}
