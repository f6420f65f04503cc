// Stand-in for the Facebook SDK for Unity (Facebook.Unity): not a Facebook client. Sign-in, Graph
// queries, link shares and app requests answer at once as one local test account,
// FB.TestAccount, whose id and invitable friends a test may set; shares and app requests succeed
// and are recorded there for a test to read.
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET
	}

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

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

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public interface IAppRequestResult : IResult
	{
	}

	public class AccessToken
	{
		internal AccessToken(string tokenString, string userId)
		{
			this.TokenString = tokenString;
			this.UserId = userId;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}

	public static class Utilities
	{
		// True when the key is present and its value is a T.
		public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
		{
			object found;
			if (dictionary != null && dictionary.TryGetValue(key, out found) && found is T)
			{
				value = (T)found;
				return true;
			}
			value = default(T);
			return false;
		}
	}

	// Stand-in only: one FB.ShareLink call.
	public sealed class TestShare
	{
		public string Description;
	}

	// Stand-in only: one FB.AppRequest call.
	public sealed class TestAppRequest
	{
		public List<string> To;
	}

	// Stand-in only: a friend the test account can invite.
	public sealed class TestFriend
	{
		public string Id;
		public string Name;
		public string PictureUrl;
	}

	internal sealed class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public string PostId { get; set; }

		// The error answer when there is an error, else the success dictionary.
		public static Result Answer(string error, Dictionary<string, object> success)
		{
			Result r = new Result();
			if (error != null)
			{
				r.Error = error;
				r.ResultDictionary = new Dictionary<string, object> { { "error", error } };
			}
			else
			{
				r.ResultDictionary = success;
			}
			r.RawResult = Json.Serialize(r.ResultDictionary);
			return r;
		}
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		// There is no overlay, so onHideUnity is never called.
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		// App events go nowhere.
		public static void ActivateApp()
		{
			CheckInit();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			CheckInit();
			Result r = Result.Answer(null, new Dictionary<string, object>());
			AccessToken.CurrentAccessToken = new AccessToken(TestAccount.TokenString, TestAccount.UserId);
			if (callback != null)
			{
				callback(r);
			}
		}

		// Answers "me" with the fields asked for and "me/invitable_friends" with the test account's
		// invitable friends (id, name, picture.data.url); anything else is an error.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			CheckInit();
			string path = query ?? "";
			string args = "";
			int q = path.IndexOf('?');
			if (q >= 0)
			{
				args = path.Substring(q + 1);
				path = path.Substring(0, q);
			}
			string[] parts = path.Trim('/').Split('/');
			bool self = parts[0] == "me";
			Dictionary<string, object> answer = null;
			string error = null;
			if (!IsLoggedIn)
			{
				error = "Test account: log in first";
			}
			else if (self && parts.Length == 1)
			{
				answer = Me(args);
			}
			else if (self && parts.Length == 2 && parts[1] == "invitable_friends")
			{
				List<object> friends = new List<object>();
				foreach (TestFriend f in TestAccount.InvitableFriends)
				{
					Dictionary<string, object> picture = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", f.PictureUrl } } } };
					friends.Add(new Dictionary<string, object> { { "id", f.Id }, { "name", f.Name }, { "picture", picture } });
				}
				answer = new Dictionary<string, object> { { "data", friends } };
			}
			else
			{
				error = "Test account: no answer for " + path;
			}
			Result r = Result.Answer(error, answer);
			if (callback != null)
			{
				callback(r);
			}
		}

		private static Dictionary<string, object> Me(string args)
		{
			string fields = "";
			foreach (string arg in args.Split('&'))
			{
				if (arg.StartsWith("fields="))
				{
					fields = Uri.UnescapeDataString(arg.Substring(7));
				}
			}
			Dictionary<string, object> me = new Dictionary<string, object>();
			int depth = 0;
			int start = 0;
			for (int i = 0; i <= fields.Length; i++)
			{
				char c = i < fields.Length ? fields[i] : ',';
				if (c == '(' || c == '{')
				{
					depth++;
				}
				else if (c == ')' || c == '}')
				{
					depth--;
				}
				else if (c == ',' && depth == 0)
				{
					string field = fields.Substring(start, i - start).Trim();
					int end = field.IndexOfAny(new char[] { '.', '(', '{' });
					AddField(me, end < 0 ? field : field.Substring(0, end));
					start = i + 1;
				}
			}
			return me;
		}

		private static void AddField(Dictionary<string, object> me, string name)
		{
			switch (name)
			{
				case "first_name":
					me[name] = TestAccount.FirstName;
					break;
				case "last_name":
					me[name] = TestAccount.LastName;
					break;
				case "email":
					me[name] = TestAccount.Email;
					break;
				case "picture":
					Dictionary<string, object> data = new Dictionary<string, object> { { "url", TestAccount.PictureUrl } };
					me[name] = new Dictionary<string, object> { { "data", data } };
					break;
			}
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			CheckInit();
			TestAccount.Shares.Add(new TestShare { Description = contentDescription });
			Result r = Result.Answer(null, new Dictionary<string, object>());
			r.PostId = TestAccount.UserId + "_" + TestAccount.Shares.Count;
			if (callback != null)
			{
				callback(r);
			}
		}

		// The answer's "to" is the recipients joined by commas, left out when there are none.
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			CheckInit();
			TestAppRequest request = new TestAppRequest { To = new List<string>(to ?? new string[0]) };
			TestAccount.AppRequests.Add(request);
			Dictionary<string, object> success = new Dictionary<string, object>();
			if (request.To.Count > 0)
			{
				success["to"] = string.Join(",", request.To);
			}
			Result r = Result.Answer(null, success);
			if (callback != null)
			{
				callback(r);
			}
		}

		private static void CheckInit()
		{
			if (!IsInitialized)
			{
				throw new InvalidOperationException("Facebook stand-in: call FB.Init first");
			}
		}

		// Stand-in only: the account every call answers as, and what the next calls give.
		public static class TestAccount
		{
			public static string UserId;
			public static string FirstName;
			public static string LastName;
			public static string Email;
			public static string PictureUrl;
			public static string TokenString;
			public static readonly List<TestShare> Shares = new List<TestShare>();
			public static readonly List<TestAppRequest> AppRequests = new List<TestAppRequest>();
			public static readonly List<TestFriend> InvitableFriends = new List<TestFriend>();

			static TestAccount()
			{
				SetDefaults();
			}

			// Default account, logged out, FB not initialized, nothing recorded.
			public static void Reset()
			{
				SetDefaults();
				Shares.Clear();
				AppRequests.Clear();
				InvitableFriends.Clear();
				AccessToken.CurrentAccessToken = null;
				IsInitialized = false;
			}

			private static void SetDefaults()
			{
				UserId = "100000000000001";
				FirstName = "Test";
				LastName = "Player";
				Email = "test.player@example.invalid";
				PictureUrl = "http://127.0.0.1/fb-test-player.png";
				TokenString = "test-access-token";
			}
		}
	}
}
