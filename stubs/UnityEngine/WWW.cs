// Stand-in for Unity's WWW and WWWForm (headless). A request is complete when made.
// file:// reads the local file. http(s) is a server backed by the folder StandIn.ServerFolder:
// the URL maps to ServerFolder/<host>/<path> (ServerFolder/<host> for an empty path); with a query
// the file "<path>?<query>" ('/' in the query as '_') is tried first. A GET of a missing file answers
// "404 Not Found"; a POST stores the url-encoded form in the file of the URL without its query.
// With no ServerFolder every http(s) request fails as with no connection.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		const string NotFound = "404 Not Found";

		byte[] m_Bytes = new byte[0];

		public WWW(string url)
		{
			this.url = url;
			Get();
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string file;
			if (ServerFile(out file, false))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllBytes(file, form.data);
				text = string.Empty;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public string text { get; private set; }
		public byte[] bytes { get { return m_Bytes; } }

		// Image data is not decoded: a 1x1 texture.
		public Texture2D texture
		{
			get { return new Texture2D(1, 1); }
		}

		public AudioClip GetAudioClip()
		{
			return GetAudioClip(true);
		}

		// The clip of a 16-bit PCM WAV answer; null for other data.
		public AudioClip GetAudioClip(bool threeD)
		{
			return AudioClip.FromWav(Path.GetFileNameWithoutExtension(url.Split('?')[0]), m_Bytes);
		}

		void Get()
		{
			string file;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				file = LocalPath(url.Substring("file://".Length));
				if (File.Exists(file))
					Answer(File.ReadAllBytes(file));
				else
				{
					error = "Couldn't open file " + file;
					text = string.Empty;
				}
			}
			else if (ServerFile(out file, true))
				Answer(File.ReadAllBytes(file));
			else if (error == null)
			{
				error = NotFound;
				text = NotFound;
				m_Bytes = Encoding.UTF8.GetBytes(NotFound);
			}
		}

		void Answer(byte[] data)
		{
			m_Bytes = data;
			text = Encoding.UTF8.GetString(data);
		}

		// The server folder's file for an http(s) URL: false with error set when there is no
		// server or the URL is not http(s); false with no error when reading and no file is there.
		bool ServerFile(out string file, bool read)
		{
			file = null;
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			string prefix = scheme < 0 ? string.Empty : url.Substring(0, scheme).ToLowerInvariant();
			if (prefix != "http" && prefix != "https")
			{
				error = "Malformed URL";
				text = string.Empty;
				return false;
			}
			if (string.IsNullOrEmpty(StandIn.ServerFolder))
			{
				error = "Cannot connect to host";
				text = string.Empty;
				return false;
			}
			string rest = url.Substring(scheme + 3);
			int hash = rest.IndexOf('#');
			if (hash >= 0)
				rest = rest.Substring(0, hash);
			string query = null;
			int q = rest.IndexOf('?');
			if (q >= 0)
			{
				query = rest.Substring(q + 1).Replace('/', '_');
				rest = rest.Substring(0, q);
			}
			int slash = rest.IndexOf('/');
			string host = slash < 0 ? rest : rest.Substring(0, slash);
			string path = slash < 0 ? string.Empty : rest.Substring(slash + 1).Trim('/');
			file = path.Length == 0
				? Path.Combine(StandIn.ServerFolder, host)
				: Path.Combine(StandIn.ServerFolder, host, path);
			if (!read)
				return true;
			if (!string.IsNullOrEmpty(query) && File.Exists(file + "?" + query))
			{
				file = file + "?" + query;
				return true;
			}
			return File.Exists(file);
		}

		// "file:///C:/x" and "file:////x" (as "file:///" + an absolute path gives) name local paths.
		static string LocalPath(string path)
		{
			while (path.StartsWith("//", StringComparison.Ordinal))
				path = path.Substring(1);
			if (path.Length >= 3 && path[0] == '/' && path[2] == ':')
				path = path.Substring(1);
			return path;
		}
	}

	public class WWWForm
	{
		readonly StringBuilder m_Fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_Fields.Length > 0)
				m_Fields.Append('&');
			m_Fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? string.Empty));
		}

		// The fields url-encoded: a=1&b=2.
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(m_Fields.ToString()); }
		}
	}
}
