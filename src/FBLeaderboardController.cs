/*
 * Keeps a Facebook score leaderboard in step with the game: each new highscore from GameController
 * is saved in PlayerData as pending and posted to the Graph "me/scores" endpoint, and the app's
 * score list is fetched, filtered, sorted and broadcast through OnScoresGet. The _pendingApi
 * string records which Graph request is in flight, so the asynchronous response callbacks know
 * whether to parse scores or clear the pending highscore. When there is no session, init starts a
 * publish login and stores a follow-up action that OnFacebookLogin carries out once the login
 * succeeds. Profile thumbnails are fetched per player by coroutines and delivered separately
 * through OnThumbnailGet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Evsarix;
using Evsarix.AppEvent;
using Evsarix.Facebook;

public class FBLeaderboardController : MonoBehaviour,IEvsarixCallback, IFacebookApiCallback, IFacebookSessionCallback {
	/// <summary>
	/// One leaderboard row, with the score kept as the string read from the response. CompareTo
	/// parses both scores as integers and negates the result, so List.Sort puts the highest score
	/// first: for "120" against "80", 120.CompareTo(80) is 1, negated to -1, so 120 sorts ahead.
	/// Both scores must be integer strings for the comparison to succeed.
	/// </summary>
	public class ScoreInfo:System.IComparable<ScoreInfo>
	{
		public string fbID;
		public string name;
		public string score;
		public Texture thumbnail;
		
		public int CompareTo(ScoreInfo scoreInfo)
		{
			return -int.Parse(score).CompareTo(int.Parse(scoreInfo.score));
		}
	}
	
	/// <summary>
	/// What to do once a login finishes; NULL means only retry a highscore still left pending by an
	/// earlier post.
	/// </summary>
	public enum AfterTokenFetchAction
	{
		NULL,
		GetScore,
		PostScore,
	}

	/// <summary>
	/// Compared against row IDs by isCurrentPlayer to pick out the local player's entry.
	/// </summary>
	public static string CurrentPlayerID;
	static FBLeaderboardController _Instance;
	List<ScoreInfo> _scoreInfos							= new List<ScoreInfo>();
	AfterTokenFetchAction _afterTokenFetchAction 		= AfterTokenFetchAction.NULL;
	/// <summary>
	/// Either "postScore", "getScore" or empty; set when a Graph request is issued and cleared by
	/// the response or failure callbacks.
	/// </summary>
	string _pendingApi									= string.Empty;
	int _pendingToPostScore;
	bool _isReauthorizing								= false;

	public static event System.Action<string,Texture> OnThumbnailGet;
	public static event System.Action<List<ScoreInfo>> OnScoresGet;
	
	void Awake ()
	{
		// The count includes this object, so only the first controller registers listeners and
		// becomes _Instance; a later copy returns without being made persistent.
		if(FindObjectsOfType(typeof(FBLeaderboardController)).Length > 1)
			return;

		DontDestroyOnLoad(gameObject);
		_Instance = this;
		addGameListeners();
		// Registers this object with Evsarix so the login and API callback methods below get
		// called.
		Evsarix.Evsarix.AddCallback(this);
	}

	public static FBLeaderboardController GetInstance()
	{
		return _Instance;
	}
	
	void addGameListeners()
	{
		GameController.OnNewHighscore 		+= onNewHighscore;
	}
	
	/// Call inside game
	void onNewHighscore(int score)
	{
		// Every time player got new highscore, store it as pending to post.
		// Only clear pending score when postScore() true success.
		// A failed or deferred post leaves the score pending, so OnFacebookLogin can retry it
		// later.
		PlayerData.pendToPostHighestScore = score;
		postScore (score);
	}
	
	public void OnFacebookLogin(Evsarix.Facebook.FacebookSessionException exception) 
	{
		if(exception != null)
			return;

		LogController.Log("fb logged in");

		// With no follow-up requested, a login only retries a highscore that failed to post
		// earlier.
		if(_afterTokenFetchAction == AfterTokenFetchAction.NULL)
		{
			if(PlayerData.pendToPostHighestScore != 0)
			{
				GetInstance().postScore(PlayerData.pendToPostHighestScore);
			}
		}
		else if(_afterTokenFetchAction == AfterTokenFetchAction.GetScore)
		{
			// Post any pending score before getting new score.
			if(PlayerData.pendToPostHighestScore != 0)
			{
				// The action is left as GetScore here, so the post's success response runs
				// getScores afterwards, and the fetched list already includes the new score.
				postScore(PlayerData.pendToPostHighestScore);
			}
			else
			{
				getScores();
				_afterTokenFetchAction = AfterTokenFetchAction.NULL;
			}

		}
		else if (_afterTokenFetchAction == AfterTokenFetchAction.PostScore)
		{
			// The action is cleared at once; if this post fails, the score stays pending and the
			// next login retries it through the NULL branch.
			postScore(PlayerData.pendToPostHighestScore);
			// do not clear application.score here. clear it only when out post is true.
			_afterTokenFetchAction = AfterTokenFetchAction.NULL;
		}
	}

	public void OnFacebookLogout (Evsarix.Facebook.FacebookSessionException exception)
	{
	}
	
	public void OnFacebookCancelLogin ()
	{
	}
	
	public void OnFacebookSessionFail (System.Exception e)
	{
	}

	
	/// <summary>
	/// The action is stored before any login attempt, because OnFacebookLogin reads it when the
	/// session opens. When already logged in, nothing more happens here.
	/// </summary>
	public void init(AfterTokenFetchAction action)
	{
		_afterTokenFetchAction = action;
		Debug.Log("FB Leaderboard: init");

		if(!EvsarixController.GetInstance().IsFacebookLoggedIn())
		{
			Debug.Log("FB Leaderboard: init rountine 1");
			List<string> permissions                = new List<string>();
			// Publish permission is requested because posting to me/scores writes on the player's
			// behalf.
			permissions.Add("publish_actions");
			if(EvsarixController.GetInstance().enabled)
			Evsarix.Facebook.Facebook.LoginForPublish(permissions);
		}
		else
		{
			Debug.Log("FB Leaderboard: init rountine 2");
		}
	}

	#region Copied From OldScript
	
	void getAccessToken()
	{
		Debug.Log("FB Leaderboard: getAccessToken");
	}
	
	void onAppAccessTokenFetched(string token)
	{
		Debug.Log("FB Leaderboard: onAppAccessTokenFetched");
	}
	
	void onAppAccessTokenExtended(System.Nullable<System.DateTime> newDate)
	{
		Debug.Log("FB Leaderboard: onAppAccessTokenExtended");
		getAccessToken();
	}

    /// <summary>
    /// Dispatches on _pendingApi: a getScore response is parsed into rows, while a postScore
    /// success clears the stored highscore and runs any fetch that getScores deferred while the
    /// post was in flight.
    /// </summary>
    public void OnFacebookApiRespond(System.Collections.Hashtable graphObject, System.Collections.Hashtable cargo, FacebookApiException exception)
    {
        if (exception != null)
        {
            return;
        }

        if (_pendingApi == "getScore" )
        {
            onGetScoresCompleted(string.Empty, graphObject);
            _pendingApi = string.Empty;
        }
        else if (_pendingApi == "postScore" )
        {
            // This and the matching line in OnFacebookApiResponse are the only places that clear
            // the pending highscore, so only a successful response ends the retries.
            PlayerData.pendToPostHighestScore = 0;
            _pendingApi = string.Empty;
            if (_afterTokenFetchAction == AfterTokenFetchAction.GetScore)
            {
                getScores();
                _afterTokenFetchAction = AfterTokenFetchAction.NULL;
            }
        }

    }

    /// <summary>
    /// Same dispatch as OnFacebookApiRespond, for the callback that delivers a response without an
    /// exception argument.
    /// </summary>
    public void OnFacebookApiResponse(System.Collections.Hashtable response, System.Collections.Hashtable cargo)
    {
        if (_pendingApi == "getScore")
        {
            onGetScoresCompleted(string.Empty, response);
            _pendingApi = string.Empty;
        }
        else if (_pendingApi == "postScore")
        {
            PlayerData.pendToPostHighestScore = 0;
            _pendingApi = string.Empty;
            if (_afterTokenFetchAction == AfterTokenFetchAction.GetScore)
            {
                getScores();
                _afterTokenFetchAction = AfterTokenFetchAction.NULL;
            }
        }
    }

    /// <summary>
    /// Frees the in-flight slot but keeps PlayerData.pendToPostHighestScore, so the score is posted
    /// again on a later login or highscore.
    /// </summary>
    public void OnFacebookApiFail(FacebookApiException e, System.Collections.Hashtable cargo)
    {
        _pendingApi = string.Empty;
    }
	
	/// <summary>
	/// True means only that the request was sent; the pending score is cleared later, in the
	/// response callback.
	/// </summary>
	public bool postScore(int score)
	{
		// Returns false while another call is in flight; the score stays pending for a later post.
		if(_pendingApi != string.Empty)
			return false;

		// Check pending highest score only in this function.
		Debug.Log("FB Leaderboard: attempt PostScore: " + score);

		// Simple post score function as all token should be guaranteed in Evsarix.
		try
		{
			// When not logged in, the score just stays in PlayerData until OnFacebookLogin posts
			// it.
			if(EvsarixController.GetInstance().IsFacebookLoggedIn())
			{
				LogController.Log("post score: " + score);
				System.Collections.Hashtable parameters = new System.Collections.Hashtable();
				parameters.Add("score", score.ToString());
				List<string> permissions                = new List<string>();
				permissions.Add("publish_actions");

				if(EvsarixController.GetInstance().enabled)
				{
					Evsarix.Facebook.Facebook.ExecuteApi("me/scores", parameters, permissions, HttpMethod.POST, null);
					// Marked in flight only after ExecuteApi returns, so if that call throws, the
					// catch returns false with the slot still empty.
					_pendingApi = "postScore";
					return true;
				}
				return false;
			}
			else 
			{
				LogController.Log("pending post score: " + score);
				return false;
			}

		}
		catch (System.Exception)
		{
			return false;
		}
	}
	
	private void onPostScoreCompleted(bool result)
	{
		Debug.Log("FB Leaderboard: onPostScoreCompleted: " + result);
	}
	#endregion
	
	#region get Score
	public void getScores()
	{
		// A score post in flight runs the fetch from its response.
		if(_pendingApi == "postScore")
		{
			_afterTokenFetchAction = AfterTokenFetchAction.GetScore;
			return;
		}
		if(Evsarix.Facebook.Facebook.IsLoggedIn())
		{
			LogController.Log("get scores");
			List<string> permissions				= new List<string>();
			permissions.Add("user_games_activity");
			permissions.Add("user_friends");
			if(EvsarixController.GetInstance().enabled)
			{
				_pendingApi	= "getScore";
				// Reads the whole app's score list using its configured Facebook ID, which is why
				// friend and game-activity permissions are requested.
				Evsarix.Facebook.Facebook.ExecuteApi(AppConfigController.GetCurrentAppConfig().facebookID + "/scores", new Hashtable(), permissions, HttpMethod.GET, null);
				AppEvents.Report ("getScores");
			}
		}
		else
		{
			LogController.Log("pending get score");
			// Starts a login with GetScore as the follow-up, so OnFacebookLogin performs the fetch
			// after any pending post.
			init(AfterTokenFetchAction.GetScore);
		}
	}

	/// <summary>
	/// Rebuilds _scoreInfos from the response's "data" array; the key argument is only logged.
	/// </summary>
	private void onGetScoresCompleted(string key, object values)
	{
		Debug.Log("FB Leaderboard: onGetScoresCompleted: " + key);
 		_scoreInfos					= new List<ScoreInfo>();
		ArrayList ar 				= (values as Hashtable)["data"] as ArrayList;
		ScoreInfo info;
		bool namespaceTrue;
		bool containScore 			= false;
		// A response without a data array is dumped to the log as key/value lines, leaving the
		// list empty and raising no event.
		if (ar == null)
		{
			Debug.Log("FB Leaderboard: onGetScoresCompleted invalid result");
			LogController.Log("FB Leaderboard: onGetScoresCompleted invalid result");
			string s = string.Empty;
			foreach (DictionaryEntry entry in (values as Hashtable))
			{
				s+= entry.Key + " " + entry.Value + "\n";
			}
			LogController.Log(s);
			return;
		}
		// For each entry, the top-level "score" value becomes the score, and nested tables supply
		// id, name and namespace. An entry whose namespace differs from the configured
		// facebookNamespace is dropped, and the break stops scanning that entry.
		foreach (object obj in ar)
		{
			info					= new ScoreInfo();
			namespaceTrue			= true;
			if(obj is Hashtable)
			{
				foreach (DictionaryEntry entry in (obj as Hashtable))
				{
					if (entry.Key.ToString() == "score")
					{
						info.score		= entry.Value.ToString();
						containScore	= true;
					}
					if (entry.Value is Hashtable)
					{
						foreach (DictionaryEntry ent in (entry.Value as Hashtable))
						{
							if (ent.Key.ToString() == "namespace")
							{
								if (ent.Value.ToString() != AppConfigController.GetCurrentAppConfig().facebookNamespace)
								{
									namespaceTrue		= false;
									break;
								}
							}
							else if (ent.Key.ToString() == "id")
							{
								info.fbID			= ent.Value.ToString();
							}
							else if (ent.Key.ToString() == "name")
							{
								info.name			= ent.Value.ToString();
							}

						}
					}
					if (namespaceTrue == false)
					{
						break;
					}
				}
			}
			if (namespaceTrue == true)
			{
				_scoreInfos.Add(info);
			}
		}
		
		// Highest score first, through ScoreInfo.CompareTo.
		_scoreInfos.Sort();
		foreach (ScoreInfo info1 in _scoreInfos)
		{
			// Thumbnails arrive later through OnThumbnailGet keyed by fbID; the rows' thumbnail
			// field is not filled here.
			getThumbnail(info1.fbID);
 		} 
		
		// containScore is set even by entries later dropped for their namespace, and the event
		// needs a subscriber.
		if (containScore == true && OnScoresGet != null)
		{
			foreach (ScoreInfo info1 in _scoreInfos)
			{
				LogController.Log(info1.fbID + " " + info1.name + " " + info1.score + " " + info1.thumbnail);
			}
			LogController.Log("score get: ");
			OnScoresGet(_scoreInfos);
		}
	}
	#endregion

	public bool isCurrentPlayer(string fbID)
	{
		return CurrentPlayerID == fbID;
	}

	public void getThumbnail(string fbID)
	{
		StartCoroutine(startGetThumbnail(fbID));
	}
	
	/// <summary>
	/// Asks for the picture description as JSON (redirect=false) and checks is_silhouette. For a
	/// real picture it downloads the given url and raises OnThumbnailGet with the texture. For a
	/// silhouette it only logs the response, and a missing field or download error ends the
	/// coroutine without raising the event.
	/// </summary>
	IEnumerator startGetThumbnail(string fbID)
	{
		WWW www 	= new WWW("http://graph.facebook.com/"+fbID + "/picture?redirect=false");
		
		// Wait until the request is done before moving on.
		yield return www;
		
		// No error (and the data has already finished downloading).

		if (www.error == null)
		{
			Hashtable table 	= MiniJSON.jsonDecode(www.text) as Hashtable;
			if (table.Contains("data"))
			{
				Hashtable data 	= table["data"] as Hashtable;
				if (data.Contains("is_silhouette"))
				{
					bool isSil		= (bool)data["is_silhouette"];
					if (isSil == false)
					{
						if (data.Contains("url"))
						{
							string url		= data["url"] as string;
							WWW www_img 	= new WWW(url);
							yield return www_img;
							if (www_img.error == null)
							{
								if (OnThumbnailGet != null)
								{
									OnThumbnailGet(fbID, www_img.texture);
								}
							}
						}
					}
					else
					{
						LogController.Log("try parse error: " + www.text);
						
					}
				}	
			}
			else
			{
				LogController.Log("table not contain error: " + www.text);
			}
		}
		else {
			Debug.Log(www.error);
			LogController.Log("www error: " + www.error);
		}
	}
		
}
