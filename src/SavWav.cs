/*
 * Writes an AudioClip to a WAV file under the app's persistent data folder. It reads the clip's
 * interleaved float samples in one call and writes a 44-byte RIFF header. Each sample then follows
 * as 16-bit little-endian PCM, clamped to -1..1 and scaled by 32767.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Saves an AudioClip as a 16-bit PCM WAV file in Application.persistentDataPath.
/// </summary>
public static class SavWav
{
	const int HeaderSize = 44;

	public static bool Save(string filename, AudioClip clip)
	{
		if (clip == null)
			return false;
		if (!filename.ToLowerInvariant().EndsWith(".wav"))
			filename += ".wav";
		var path = Path.Combine(Application.persistentDataPath, filename);
		Directory.CreateDirectory(Path.GetDirectoryName(path));

		var samples = new float[clip.samples * clip.channels];
		clip.GetData(samples, 0);

		using (var w = new BinaryWriter(File.Create(path)))
		{
			int dataSize = samples.Length * 2;
			w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
			// The RIFF size counts every byte after its own 8. For example, 1000 stereo frames
			// give 2000 samples, so dataSize is 4000 and this field is 36 + 4000 = 4036.
			w.Write(HeaderSize - 8 + dataSize);
			w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16);
			w.Write((short)1);
			w.Write((short)clip.channels);
			w.Write(clip.frequency);
			w.Write(clip.frequency * clip.channels * 2);
			w.Write((short)(clip.channels * 2));
			w.Write((short)16);
			w.Write(System.Text.Encoding.ASCII.GetBytes("data"));
			w.Write(dataSize);
			foreach (var s in samples)
				w.Write((short)(Mathf.Clamp(s, -1f, 1f) * short.MaxValue));
		}
		return true;
	}
}
