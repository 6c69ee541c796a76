/*
 * Static coroutines that upload JSON to, and download text from, server scripts by name. Send
 * posts the Base64 of the UTF-8 JSON together with an id. Load fetches a text file and passes its
 * contents to a callback.
 */
using UnityEngine;
using System.Collections;

public class ServerMap : MonoBehaviour
{
	public delegate void OnLoadEvent(string jsonText);

	//SERVER
	public static IEnumerator Send(string json, string script = "map", string id = "" )
	{
		// The body is sent as Base64 of its UTF-8 bytes.
		byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(json);
        string encoded = System.Convert.ToBase64String(plainTextBytes);

		WWWForm form = new WWWForm();
        form.AddField("data", encoded);
		form.AddField("id", id);

		WWW www = new WWW(string.Format("https://game-server.example/app/{0}.php", script), form);
		// The response is not checked; only a log line follows.
		yield return www;
		
		Debug.Log("Send "+script);
	}
	
	public static IEnumerator Load(OnLoadEvent callback, string path = "map" )
	{
		// The random number makes each URL different, so caches do not return an earlier copy.
		string url = "https://game-server.example/app/"+path+".txt?p=12"+Random.value * 10000;
		Debug.Log("Load from " + url);
		WWW www = new WWW(url);
		
		yield return www;

		// A failed request, or a missing file detected by the page text, skips the callback.
		if (www.error != null || www.text.IndexOf("404 Not Found")>=0)
		{
			Debug.LogWarning("Load Map fail this version not found");
			yield break;
		}

		// A null callback is allowed; the text is then dropped.
		if (callback != null) callback(www.text);
		
		Debug.Log("Load Map");
	}
}
