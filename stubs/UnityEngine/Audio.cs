// Stand-in for Unity's audio (headless): clips hold their samples, a source's play position
// advances with unscaled frame time (one-shots play over it; each start is noted in StandIn.Played), the microphone is a device backed by a WAV file (StandIn.MicrophoneFile),
// and the mixer keeps its parameters. No sound is made.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float[] m_Data = new float[0];

		// A blank, silent clip (also what Resources makes by name for sound that is not there).
		public AudioClip()
		{
		}

		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; }

		public float length
		{
			get { return frequency > 0 ? samples / (float)frequency : 0f; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip
			{
				name = name,
				samples = lengthSamples,
				channels = channels,
				frequency = frequency,
				m_Data = new float[lengthSamples * channels]
			};
		}

		// Copies interleaved samples from the sample frame offsetSamples on, as far as both reach.
		public bool GetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			int n = Math.Min(data.Length, m_Data.Length - start);
			if (n > 0)
				Array.Copy(m_Data, start, data, 0, n);
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			int n = Math.Min(data.Length, m_Data.Length - start);
			if (n > 0)
				Array.Copy(data, 0, m_Data, start, n);
			return true;
		}

		// The sample of one channel at a sample frame (0 outside the clip).
		internal float Sample(int frame, int channel)
		{
			int i = frame * channels + Math.Min(channel, channels - 1);
			return frame >= 0 && i < m_Data.Length ? m_Data[i] : 0f;
		}

		// A clip from a 16-bit PCM WAV file's bytes; null when the bytes are not such a file.
		internal static AudioClip FromWav(string name, byte[] bytes)
		{
			if (bytes == null || bytes.Length < 12 || ReadId(bytes, 0) != "RIFF" || ReadId(bytes, 8) != "WAVE")
				return null;
			int channels = 0, frequency = 0, bits = 0;
			int pos = 12;
			while (pos + 8 <= bytes.Length)
			{
				string id = ReadId(bytes, pos);
				int size = BitConverter.ToInt32(bytes, pos + 4);
				int body = pos + 8;
				if (id == "fmt " && size >= 16)
				{
					channels = BitConverter.ToInt16(bytes, body + 2);
					frequency = BitConverter.ToInt32(bytes, body + 4);
					bits = BitConverter.ToInt16(bytes, body + 14);
				}
				else if (id == "data")
				{
					if (bits != 16 || channels <= 0)
						return null;
					int count = Math.Min(size, bytes.Length - body) / 2;
					var clip = Create(name, count / channels, channels, frequency, false);
					for (int i = 0; i < count / channels * channels; i++)
						clip.m_Data[i] = BitConverter.ToInt16(bytes, body + i * 2) / 32768f;
					return clip;
				}
				pos = body + size + (size & 1);
			}
			return null;
		}

		static string ReadId(byte[] bytes, int pos)
		{
			return System.Text.Encoding.ASCII.GetString(bytes, pos, 4);
		}
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		bool m_Playing;
		int m_StartSample;
		float m_StartTime;
		float m_Volume = 1f;

		public bool loop { get; set; }

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = value < 0f ? 0f : value > 1f ? 1f : value; }
		}

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				m_Playing = false;
				m_StartSample = 0;
			}
		}

		// The play position in sample frames; it advances with unscaled time while playing.
		public int timeSamples
		{
			get
			{
				if (m_Clip == null || m_Clip.samples == 0)
					return 0;
				int pos = m_StartSample;
				if (m_Playing)
					pos += (int)(Math.Max(0f, Time.unscaledTime - m_StartTime) * m_Clip.frequency);
				return loop ? pos % m_Clip.samples : Math.Min(pos, m_Clip.samples);
			}
			set
			{
				m_StartSample = Math.Max(0, value);
				m_StartTime = Time.unscaledTime;
			}
		}

		public bool isPlaying
		{
			get { return m_Playing && m_Clip != null && (loop || timeSamples < m_Clip.samples); }
		}

		// Plays from the position set by timeSamples (0 after Stop or at the clip's end).
		public void Play()
		{
			int pos = timeSamples;
			m_StartSample = m_Clip != null && pos >= m_Clip.samples ? 0 : pos;
			m_StartTime = Time.unscaledTime;
			m_Playing = true;
			if (m_Clip != null)
				StandIn.Played.Add(new KeyValuePair<AudioSource, AudioClip>(this, m_Clip));
		}

		public void Stop()
		{
			m_Playing = false;
			m_StartSample = 0;
		}

		// Clips played once over the source's clip: each with its start time and volume scale.
		readonly List<Tuple<AudioClip, float, float>> m_OneShots = new List<Tuple<AudioClip, float, float>>();

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null && clip.samples > 0)
			{
				m_OneShots.Add(Tuple.Create(clip, Time.unscaledTime, volumeScale));
				StandIn.Played.Add(new KeyValuePair<AudioSource, AudioClip>(this, clip));
			}
		}

		// The clip's samples from the play position on, and the one-shots still playing, at the source's
		// volume (silence when stopped).
		public void GetOutputData(float[] samples, int channel)
		{
			Array.Clear(samples, 0, samples.Length);
			int pos = timeSamples;
			for (int i = 0; isPlaying && i < samples.Length; i++)
			{
				int frame = pos + i;
				if (loop)
					frame %= m_Clip.samples;
				samples[i] = m_Clip.Sample(frame, channel) * m_Volume;
			}
			m_OneShots.RemoveAll(s => (Time.unscaledTime - s.Item2) * s.Item1.frequency >= s.Item1.samples);
			foreach (var shot in m_OneShots)
			{
				int start = (int)((Time.unscaledTime - shot.Item2) * shot.Item1.frequency);
				for (int i = 0; i < samples.Length; i++)
					samples[i] += shot.Item1.Sample(start + i, channel) * shot.Item3 * m_Volume;
			}
		}
	}

	public static class Microphone
	{
		const string Device = "StandInMic";

		static AudioClip s_Clip;
		static bool s_Loop;
		static float s_StartTime;

		static Microphone()
		{
			StandIn.OnReset.Add(() => s_Clip = null);
		}

		// One device while StandIn.MicrophoneFile names an existing WAV file, else none.
		public static string[] devices
		{
			get
			{
				string file = StandIn.MicrophoneFile;
				return !string.IsNullOrEmpty(file) && File.Exists(file) ? new[] { Device } : new string[0];
			}
		}

		// A mono clip of lengthSec * frequency samples holding the file's samples (first channel,
		// resampled to frequency, cut to the clip); null with no device.
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			if (devices.Length == 0)
				return null;
			var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			var wav = AudioClip.FromWav("Microphone", File.ReadAllBytes(StandIn.MicrophoneFile));
			if (wav != null && wav.frequency > 0)
			{
				var data = new float[clip.samples];
				for (int i = 0; i < data.Length; i++)
				{
					long frame = (long)i * wav.frequency / frequency;
					if (frame >= wav.samples)
						break;
					data[i] = wav.Sample((int)frame, 0);
				}
				clip.SetData(data, 0);
			}
			s_Clip = clip;
			s_Loop = loop;
			s_StartTime = Time.unscaledTime;
			return clip;
		}

		// Samples recorded so far (wrapping when looping); above 0 at once after Start.
		public static int GetPosition(string deviceName)
		{
			if (s_Clip == null || s_Clip.samples == 0)
				return 0;
			int pos = (int)(Math.Max(0f, Time.unscaledTime - s_StartTime) * s_Clip.frequency);
			pos = s_Loop ? pos % s_Clip.samples : Math.Min(pos, s_Clip.samples);
			return Math.Max(1, pos);
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			m_Parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return m_Parameters.TryGetValue(name, out value);
		}
	}
}
