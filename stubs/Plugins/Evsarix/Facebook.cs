// Stand-in for the Evsarix SDK (ads, billing, Facebook, analytics): Facebook sign-in, Graph calls (scores) and dialogs for one local user; no network, purchases answer unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evsarix.Facebook
{
	public enum HttpMethod { GET, POST, DELETE }

	public class FacebookApiException : Exception
	{
		public FacebookApiException() { }
		public FacebookApiException(string message) : base(message) { }
	}

	public class FacebookDialogException : Exception
	{
		public FacebookDialogException() { }
		public FacebookDialogException(string message) : base(message) { }
	}

	public class FacebookSessionException : Exception
	{
		public FacebookSessionException() { }
		public FacebookSessionException(string message) : base(message) { }
	}

	public interface IFacebookSessionCallback : IEvsarixCallback
	{
		void OnFacebookLogin(FacebookSessionException exception);
		void OnFacebookLogout(FacebookSessionException exception);
		void OnFacebookCancelLogin();
		void OnFacebookSessionFail(Exception e);
	}

	public interface IFacebookApiCallback : IEvsarixCallback
	{
		void OnFacebookApiRespond(Hashtable graphObject, Hashtable cargo, FacebookApiException exception);
		void OnFacebookApiFail(FacebookApiException e, Hashtable cargo);
	}

	public interface IFacebookDialogCallback : IEvsarixCallback
	{
		void OnFacebookDialogRespond(Hashtable response, Hashtable cargo, FacebookDialogException exception);
	}

	public static class Facebook
	{
		public const string LocalUserId = "100001";
		public const string LocalUserName = "Local Player";

		/// <summary>Test/example hook: the app namespace put on the local user's score entries (the app config's facebookNamespace); none when null.</summary>
		public static string AppNamespace { get; set; }

		static bool _loggedIn;
		static int? _score;
		static int _posts;

		public static bool IsLoggedIn()
		{
			return _loggedIn;
		}

		public static void LoginForPublish(List<string> permissions)
		{
			Debug.Log("Facebook.LoginForPublish " + string.Join(",", permissions ?? new List<string>()) + ": " + LocalUserName + " (" + LocalUserId + ")");
			Evsarix.Later(() =>
			{
				_loggedIn = true;
				Evsarix.Dispatch<IFacebookSessionCallback>(cb => cb.OnFacebookLogin(null));
			});
		}

		public static void ExecuteApi(string graphPath, Hashtable parameters, List<string> permissions, HttpMethod method, Hashtable cargo)
		{
			Hashtable result = null;
			FacebookApiException error = null;
			if (!_loggedIn)
				error = new FacebookApiException("not logged in");
			else if (graphPath == "me/scores" && method == HttpMethod.POST)
			{
				int score;
				if (parameters != null && parameters["score"] != null && int.TryParse(parameters["score"].ToString(), out score))
				{
					_score = score;
					result = new Hashtable { { "success", true } };
				}
				else
					error = new FacebookApiException("(#100) score must be an integer");
			}
			else if (graphPath != null && graphPath.EndsWith("/scores") && method == HttpMethod.GET)
			{
				ArrayList data = new ArrayList();
				if (_score.HasValue)
				{
					Hashtable entry = new Hashtable { { "score", _score.Value }, { "user", new Hashtable { { "id", LocalUserId }, { "name", LocalUserName } } } };
					if (AppNamespace != null)
						entry["application"] = new Hashtable { { "namespace", AppNamespace } };
					data.Add(entry);
				}
				result = new Hashtable { { "data", data } };
			}
			else
				error = new FacebookApiException("Unknown graph call: " + method + " " + graphPath);

			Debug.Log("Facebook.ExecuteApi " + method + " " + graphPath + " " + Evsarix.ToJson(parameters) + " [" + string.Join(",", permissions ?? new List<string>()) + "]: " + (error == null ? Evsarix.ToJson(result) : error.Message));
			Evsarix.Later(() =>
			{
				if (error == null)
					Evsarix.Dispatch<IFacebookApiCallback>(cb => cb.OnFacebookApiRespond(result, cargo, null));
				else
					Evsarix.Dispatch<IFacebookApiCallback>(cb => cb.OnFacebookApiFail(error, cargo));
			});
		}

		public static void ShowDialog(string dialog, Hashtable parameters, Hashtable cargo)
		{
			Hashtable response = new Hashtable();
			Hashtable answerCargo = cargo ?? new Hashtable();
			FacebookDialogException error = null;
			if (dialog == "feed")
			{
				string postId = LocalUserId + "_" + (++_posts);
				response["post_id"] = postId;
				answerCargo["post_id"] = postId;
			}
			else
				error = new FacebookDialogException("Unknown dialog: " + dialog);
			Debug.Log("Facebook.ShowDialog " + dialog + " " + Evsarix.ToJson(parameters) + ": " + (error == null ? "posted " + response["post_id"] : error.Message));
			Evsarix.Later(() => Evsarix.Dispatch<IFacebookDialogCallback>(cb => cb.OnFacebookDialogRespond(response, answerCargo, error)));
		}

		internal static void Reset()
		{
			_loggedIn = false;
			_score = null;
			_posts = 0;
			AppNamespace = null;
		}
	}
}
