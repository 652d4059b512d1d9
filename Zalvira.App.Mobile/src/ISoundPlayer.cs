/*
 * Plays a sound handed over as a stream of audio data.
 */
using System.IO;

namespace Zalvira.App.Mobile
{
	public interface ISoundPlayer
	{
		void PlaySound(Stream stream);
	}
}
