// Stands in for Plugin.SimpleAudioPlayer (the phone's speaker): a loaded WAV sound is "played" by
// printing "[sound] NAME" on standard output, NAME being the title in the WAV's LIST/INFO INAM
// chunk (else "unnamed"), and PlaybackEnded is raised once the sound's duration has passed.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer : IDisposable
    {
        event EventHandler PlaybackEnded;

        bool Load(Stream audioStream);

        void Play();

        void Stop();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer CreateSimpleAudioPlayer() => new SimpleAudioPlayer();
    }

    class SimpleAudioPlayer : ISimpleAudioPlayer
    {
        string name;
        TimeSpan duration;
        bool playing;

        public event EventHandler PlaybackEnded;

        public bool Load(Stream audioStream)
        {
            var data = new MemoryStream();
            audioStream.CopyTo(data);
            var wav = data.ToArray();
            string Tag(int at) => Encoding.ASCII.GetString(wav, at, 4);
            int Int(int at) => BitConverter.ToInt32(wav, at);
            if (wav.Length < 12 || Tag(0) != "RIFF" || Tag(8) != "WAVE")
                return false;
            int byteRate = 0, dataSize = 0;
            name = "unnamed";
            // Walks the chunks; a LIST chunk's sub-chunks (INFO: INAM...) are walked as if at top level.
            for (int at = 12, size; at + 8 <= wav.Length; at += 8 + (size + 1 & ~1))
            {
                size = Math.Min(Int(at + 4), wav.Length - at - 8);
                if (size < 0)
                    return false;
                switch (Tag(at))
                {
                    case "fmt " when size >= 12: byteRate = Int(at + 16); break;
                    case "data": dataSize = size; break;
                    case "LIST": size = 4; break;
                    case "INAM": name = Encoding.ASCII.GetString(wav, at + 8, size).TrimEnd('\0'); break;
                }
            }
            if (byteRate <= 0)
                return false;
            duration = TimeSpan.FromSeconds((double)dataSize / byteRate);
            return true;
        }

        public void Play()
        {
            playing = true;
            Console.Out.WriteLine($"[sound] {name}");
            Task.Delay(duration).ContinueWith(_ =>
            {
                if (playing)
                {
                    playing = false;
                    PlaybackEnded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Stop() => playing = false;

        public void Dispose() => Stop();
    }
}
