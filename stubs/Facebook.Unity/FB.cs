// Stand-in for the Facebook SDK for Unity (sign-in service, headless). Init calls back at once;
// nobody is signed in and a login answers cancelled, unless a test signed a user in with
// FB.TestSignIn. Graph API calls answer from that user, the friends and the requests a test set:
// "me" (id, first_name, last_name, name, picture.data.url), "me/friends" ({"data":[friends]}),
// "me/apprequests" ({"data":[{id, from.id}]}),
// DELETE of a request id. Dialogs (app request, invite, share) succeed when signed in and are
// listed in FB.TestSent. StandIn.Reset signs out and forgets all of it.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult, IShareResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }

		public static Result Ok(Dictionary<string, object> dictionary)
		{
			return new Result { ResultDictionary = dictionary, RawResult = JsonConvert.SerializeObject(dictionary) };
		}

		public static Result Fail(string error)
		{
			return new Result { Error = error };
		}

		public static Result Cancel()
		{
			return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}", ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } };
		}

		public override string ToString()
		{
			return Error ?? RawResult;
		}
	}

	public static class FB
	{
		class Person
		{
			public string id, first, last;
		}

		static Person s_User;
		static readonly List<Person> s_Friends = new List<Person>();
		static readonly List<KeyValuePair<string, string>> s_Requests = new List<KeyValuePair<string, string>>();
		static int s_NextId;

		// What the dialogs sent, one line each: "AppRequest <to> <data>", "AppInvite <url>", "ShareLink <url> <description>".
		public static readonly List<string> TestSent = new List<string>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		// Signs a user with these friends in (a later login succeeds again after LogOut).
		public static void TestSignIn(string id, string firstName, string lastName, params (string id, string first, string last)[] friends)
		{
			s_User = new Person { id = id, first = firstName, last = lastName };
			s_Friends.Clear();
			foreach (var f in friends)
				s_Friends.Add(new Person { id = f.id, first = f.first, last = f.last });
			IsLoggedIn = true;
		}

		// A request (a sent life) from a friend waiting for the signed-in user under "me/apprequests".
		public static void TestAddRequest(string requestId, string fromId)
		{
			s_Requests.Add(new KeyValuePair<string, string>(requestId, fromId));
		}

		static FB()
		{
			StandIn.OnReset.Add(Reset);
		}

		static void Reset()
		{
			s_User = null;
			s_Friends.Clear();
			s_Requests.Clear();
			TestSent.Clear();
			IsInitialized = false;
			IsLoggedIn = false;
		}

		/// <summary>
		/// onHideUnity and authResponse are ignored here. The Facebook SDK calls onHideUnity when
		/// its dialogs hide or show the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// Does nothing here, while the Facebook SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result result;
			if (s_User == null)
				result = Result.Cancel();
			else
			{
				IsLoggedIn = true;
				result = Result.Ok(new Dictionary<string, object> { { "user_id", s_User.id }, { "access_token", "standin-token-" + s_User.id } });
			}
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		/// <summary>
		/// formData is ignored, so a POST answers like a GET of the same path. The Facebook SDK
		/// sends formData with the request.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result result = Graph(query, method);
			if (callback != null)
				callback(result);
		}

		/// <summary>
		/// message, filters, excludeIds, maxRecipients and title are ignored here. The Facebook SDK
		/// shows them in, or applies them to, its request dialog.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result result;
			if (!IsLoggedIn)
				result = Result.Cancel();
			else
			{
				var list = new List<object>(to ?? new string[0]);
				TestSent.Add("AppRequest " + string.Join(",", list) + " " + data);
				result = Result.Ok(new Dictionary<string, object> { { "request", NewId() }, { "to", list } });
			}
			if (callback != null)
				callback(result);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			Result result;
			if (!IsLoggedIn)
				result = Result.Cancel();
			else
			{
				TestSent.Add("ShareLink " + contentURL + " " + contentDescription);
				result = Result.Ok(new Dictionary<string, object> { { "postId", NewId() } });
			}
			if (callback != null)
				callback(result);
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Result result;
				if (!IsLoggedIn)
					result = Result.Cancel();
				else
				{
					TestSent.Add("AppInvite " + appLinkUrl);
					result = Result.Ok(new Dictionary<string, object> { { "didComplete", true } });
				}
				if (callback != null)
					callback(result);
			}
		}

		static Result Graph(string query, HttpMethod method)
		{
			if (!IsLoggedIn || s_User == null)
				return Result.Fail("An active access token must be used to query information about the current user.");
			string path = (query ?? string.Empty).Split('?')[0].Trim('/');
			if (method == HttpMethod.DELETE)
			{
				if (s_Requests.RemoveAll(r => r.Key == path) == 0)
					return Result.Fail("Unsupported delete request.");
				return Result.Ok(new Dictionary<string, object> { { "success", true } });
			}
			switch (path)
			{
				case "me":
					return Result.Ok(PersonData(s_User));
				case "me/friends":
					var friends = new List<object>();
					foreach (var f in s_Friends)
						friends.Add(PersonData(f));
					return Result.Ok(new Dictionary<string, object> { { "data", friends } });
				case "me/apprequests":
					var requests = new List<object>();
					foreach (var r in s_Requests)
					{
						var from = new Dictionary<string, object> { { "id", r.Value } };
						requests.Add(new Dictionary<string, object> { { "id", r.Key }, { "from", from } });
					}
					return Result.Ok(new Dictionary<string, object> { { "data", requests } });
			}
			return Result.Fail("Unknown path components: /" + path);
		}

		static Dictionary<string, object> PersonData(Person p)
		{
			var url = new Dictionary<string, object> { { "url", "https://graph.example/" + p.id + "/picture" } };
			return new Dictionary<string, object>
			{
				{ "id", p.id },
				{ "first_name", p.first },
				{ "last_name", p.last },
				{ "name", p.first + " " + p.last },
				{ "picture", new Dictionary<string, object> { { "data", url } } }
			};
		}

		static string NewId()
		{
			return "standin" + (++s_NextId);
		}
	}
}
