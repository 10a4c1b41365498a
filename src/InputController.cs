/*
 * Turns arrow keys, on-screen buttons and touch swipes into four direction events, which it
 * broadcasts through the static InputEvent delegate. The single instance registers itself in
 * Awake. It re-reads sensitivity and screen density in init each time a run is prepared. Update
 * follows one finger from its touch start and compares the displacement against a density-scaled
 * threshold. The scene's control type decides whether Update (keys and swipes) or pressedBtn
 * (buttons) may raise events, and it also shows or hides the gamepad on each state change.
 */
using UnityEngine;

public class InputController : MonoBehaviour {
	
	public enum inputAction
	{
		swipeUp,
		swipeDown,
		swipeLeft,
		swipeRight
	}
	
    public delegate void InputEventHandler(inputAction action);
    public static InputEventHandler InputEvent;
	
	public bool initialized = false;
	
	
    private static InputController _instance;
	
	private float _sensitivity;
	
	private bool _startTouchCount = false;
    private Vector3 _v_startPosition;
	private float dpc;
	private Vector3 _lastTouchPosition;
	
	public bool checkInvalidBounds;
	public Transform TLInvalid;
	public Transform BRInvalid;
	private Rect _invalidRect;
	
	public GameObject 	go_gamePad;
	
	
	public float 		yInputBias 			= 1.2f;
	public float 		swipeTolerance 		= 0.004f;
	public float 		moveCmToActive 		= 0.3f;
	
	bool _isEnabledForNewInput = true;
	
	
	/// <summary>
	/// This logs an error but still returns null when no instance has run Awake.
	/// </summary>
	public static InputController GetInstance()
	{
		if(_instance == null)
		{
			Debug.LogError("InputController uninitialized");
		}
		
		return _instance;
	}
	
	public void init()
	{
		_sensitivity = PlayerData.settingsSensitivity;
		
		Debug.Log("Screen heigth: "+Screen.height+"        "+Screen.dpi);
		
		// A dpi of 0 means the density is unknown, so the screen width is used instead. An
		// 800-pixel-wide screen gives 40, and a dpi of 220 gives 100.
		if(Screen.dpi == 0)
		{
			dpc = Screen.width/20f;
		}
		else
		{
			dpc = Screen.dpi/2.2f;
		}
		
		
		swipeTolerance = 0.007f;
		
		Debug.Log("DPI: "+dpc+"          SwipeTolerance: "+swipeTolerance);
		
		// Touches that begin inside this rect are never tracked, so that screen region cannot
		// start a swipe.
		if(checkInvalidBounds)
		{
			Vector3 screenPoint1 = Camera.main.WorldToScreenPoint(TLInvalid.position);
			Vector3 screenPoint2 = Camera.main.WorldToScreenPoint(BRInvalid.position);
			
			// Screen y grows upward, so the rect starts at the bottom-right marker's height and
			// spans up to the top-left marker.
			_invalidRect = new Rect(screenPoint1.x, screenPoint2.y, Mathf.Abs(screenPoint1.x - screenPoint2.x), Mathf.Abs(screenPoint1.y - screenPoint2.y));
			
			Debug.Log("invlaid rect: " + _invalidRect);
		}
		
		_isEnabledForNewInput = true;
		_startTouchCount = false;
	}
	
	
    /// <summary>
    /// A value of -1 means no finger is being tracked; otherwise this holds the tracked touch's
    /// fingerId.
    /// </summary>
    private int _currentFingerId = -1;
    private Touch t = new Touch();
	
	void addListeners ()
	{
		GameController.OnGameStateChanged 	+= onGameStateChanged;
		GameController.OnPrepareRun 		+= onPrepareRun;
	}

	void removeListeners ()
	{
		GameController.OnGameStateChanged 	-= onGameStateChanged;
		GameController.OnPrepareRun 		-= onPrepareRun;
	}
	
	void Awake ()
	{
		_instance = this;
		addListeners();
	}
	
	void OnDestroy ()
	{
		removeListeners();
	}
	
	void Update ()
	{
		if(!initialized)
		{
			initialized = true;
		}
		
		// In Button mode the method returns before reading keys and touches, so only pressedBtn
		// can raise events.
		if(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType == GameControlType.Button)
		{
			return;
		}
		
		
		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			raiseEvent(inputAction.swipeLeft);
		}
		if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			raiseEvent(inputAction.swipeRight);
		}
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			raiseEvent(inputAction.swipeUp);
		}
		if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			raiseEvent(inputAction.swipeDown);
		}
		
        // The loop breaks after its first pass, so only the first touch in the list can start
        // tracking, and only in the frame its phase is Began.
        if (_currentFingerId == -1)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                t = Input.touches[i];
                if (t.phase == TouchPhase.Began)
                {
					if(!checkInvalidBounds || !_invalidRect.Contains(new Vector2(t.position.x, t.position.y)))
					{
						_currentFingerId = t.fingerId;
                	    _v_startPosition = t.position;
						_lastTouchPosition = _v_startPosition;
                    }
                }
                break;
            }
        }
        if (_currentFingerId != -1)
        {
            if (Input.touchCount > 0)
            {
				bool found = false;
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.touches[i].fingerId == _currentFingerId)
                    {
                        found = true;
                        t = Input.touches[i];
                        break;
                    }
                }
                // If the tracked finger is missing while other touches remain, nothing is
                // evaluated this frame.
                if (found)
                {
                    Vector3 v_currentPosition = t.position;
                    // Offsets are start minus current, so a finger moving left or down gives
                    // positive values.
                    float xoffset = _v_startPosition.x - v_currentPosition.x;
                    float yoffset = _v_startPosition.y - v_currentPosition.y;
					
					// The threshold grows as sensitivity falls. With dpc 100 and sensitivity 0.5,
					// it is 100 × 0.3 × 1.5 = 45 pixels.
					float _swipeTolerance = dpc * moveCmToActive*(1+(1f-_sensitivity));
					
					
					// A ratio below tan 30°, about 0.577, counts as horizontal. A zero x offset
					// gives an infinite ratio, and 0/0 gives NaN, which fails the test; both go to
					// the vertical branch.
					if (Mathf.Abs(yoffset) / Mathf.Abs(xoffset) < Mathf.Tan(30 * Mathf.Deg2Rad))
					{
						// Horizontal swipes need 1.25 times the threshold, for example 56.25
						// pixels when the threshold is 45.
						if(xoffset > _swipeTolerance*1.25f)
						{
							raiseEvent(inputAction.swipeLeft);
							// Clearing the finger ends tracking, so each tracked touch produces at
							// most one swipe.
							_currentFingerId = -1;
						}
						if(xoffset < -_swipeTolerance*1.25f)
						{
							raiseEvent(inputAction.swipeRight);
							_currentFingerId = -1;
						}
					}
					else
					{
						if (yoffset > _swipeTolerance)
						{
							raiseEvent(inputAction.swipeDown);
							_currentFingerId = -1;
						}
						if (yoffset < -_swipeTolerance)
						{
							raiseEvent(inputAction.swipeUp);
							_currentFingerId = -1;
						}
					}
					
					
					// This stores the latest position for the release branch below, which runs
					// once every touch has lifted.
					_lastTouchPosition = v_currentPosition;
                }
            }
			else
			{
                // After release, the last recorded position is tested against a fifth of the
                // threshold: 45 becomes 9, or 11.25 for horizontal. This lets a short flick that
                // lifted before crossing the full threshold still count.
                Vector3 v_currentPosition = _lastTouchPosition;
                float xoffset = _v_startPosition.x - v_currentPosition.x;
                float yoffset = _v_startPosition.y - v_currentPosition.y;
				
				float _swipeTolerance = dpc * moveCmToActive*(1+(1f-_sensitivity)) * 0.2f;
				
				if (Mathf.Abs(yoffset) / Mathf.Abs(xoffset) < Mathf.Tan(30 * Mathf.Deg2Rad))
				{
					if(xoffset > _swipeTolerance*1.25f)
					{
						raiseEvent(inputAction.swipeLeft);
						_currentFingerId = -1;
					}
					if(xoffset < -_swipeTolerance*1.25f)
					{
						raiseEvent(inputAction.swipeRight);
						_currentFingerId = -1;
					}
				}
				else
				{
					if (yoffset > _swipeTolerance)
					{
						raiseEvent(inputAction.swipeDown);
						_currentFingerId = -1;
					}
					if (yoffset < -_swipeTolerance)
					{
						raiseEvent(inputAction.swipeUp);
						_currentFingerId = -1;
					}
				}
				// Tracking always ends after a release, whether or not a swipe fired.
				_currentFingerId = -1;
			}
        }
	}
	
	void onGameStateChanged(GameController.gameState arg1, GameController.gameState arg2)
	{
		activeInputControlRelated();
	}
	
	void onPrepareRun()
	{
		init();
	}
	
	/// <summary>
	/// With no subscribers, the action is dropped.
	/// </summary>
	private void raiseEvent(inputAction action)
	{	
        if (InputEvent != null)
			InputEvent(action);
	}
	
	public void pressedBtn (InputBtnType ibt)
	{
		// In Swipe mode the on-screen buttons raise nothing.
		if(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType == GameControlType.Swipe)
		{
			return;
		}
		
		switch(ibt)
		{
			case InputBtnType.Up:
				raiseEvent(inputAction.swipeUp);
			break;
			
			case InputBtnType.Down:
				raiseEvent(inputAction.swipeDown);
			break;
			
			case InputBtnType.Right:
				raiseEvent(inputAction.swipeRight);
			break;
			
			case InputBtnType.Left:
				raiseEvent(inputAction.swipeLeft);
			break;
		}
	}
	
	/// <summary>
	/// The gamepad is shown only in Button mode; if no gamepad is assigned, nothing changes.
	/// </summary>
	void activeInputControlRelated ()
	{
		if(go_gamePad == null)
			return;
		
		if(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType == GameControlType.Button)
		{
			go_gamePad.SetActiveRecursively(true);
		}
		else
		{
			go_gamePad.SetActiveRecursively(false);
		}
	}
}
