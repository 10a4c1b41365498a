using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the panel of the current game state and keeps the stack of views opened over it
/// (dialogs, popups); GetTopView is None when no view is open.
/// </summary>
public class MenuController : MonoBehaviour
{
	/// <summary>
	/// The panel shown while the game is in gameState. One panel may be listed for several states.
	/// </summary>
	[Serializable]
	public class StatePanel
	{
		public GameController.gameState gameState;
		public GameObject panel;
	}

	private static MenuController _instance;

	public List<StatePanel> statePanels = new List<StatePanel>();
	public List<UIViewComponent> views = new List<UIViewComponent>();
	public UILabel popUpLabel;

	private List<UIViewType> _viewStack = new List<UIViewType>();
	private LocalNotifications _notifications = new LocalNotifications();

	#region prop
	public bool _isPopUp { get; private set; }
	public LocalNotifications notifications { get { return _notifications; } }
	#endregion

	public static MenuController GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
		GameController.OnGameStateChanged += onGameStateChanged;
	}

	void OnDestroy()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
	}

	void Start()
	{
		foreach(UIViewComponent view in views)
		{
			view.gameObject.SetActive(_viewStack.Contains(view.viewType));
		}
		showStatePanel(GameController.GetCurrentGameState());
	}

	#region state panels
	private void onGameStateChanged(GameController.gameState lastState, GameController.gameState state)
	{
		showStatePanel(state);
	}

	private void showStatePanel(GameController.gameState state)
	{
		List<GameObject> shown = new List<GameObject>();
		foreach(StatePanel sp in statePanels)
		{
			if(sp.gameState == state && !shown.Contains(sp.panel))
			{
				shown.Add(sp.panel);
			}
		}
		// Panels are hidden first, so a panel shared by the old and the new state stays open
		// without a new transition.
		foreach(StatePanel sp in statePanels)
		{
			if(!shown.Contains(sp.panel))
			{
				sp.panel.SetActive(false);
			}
		}
		foreach(GameObject panel in shown)
		{
			panel.SetActive(true);
		}
	}
	#endregion

	#region view stack
	public void AddView(UIViewType type)
	{
		// A view already open is moved to the top instead of being stacked twice.
		_viewStack.Remove(type);
		_viewStack.Add(type);

		UIViewComponent view = findView(type);
		if(view != null)
		{
			view.gameObject.SetActive(true);
		}
		else
		{
			Debug.LogWarning("MenuController: no view " + type);
		}
	}

	public void RemoveView(UIViewType type)
	{
		_viewStack.Remove(type);

		UIViewComponent view = findView(type);
		if(view != null)
		{
			view.gameObject.SetActive(false);
		}
	}

	public void PopView()
	{
		if(_viewStack.Count > 0)
		{
			RemoveView(_viewStack[_viewStack.Count - 1]);
		}
	}

	public UIViewType GetTopView()
	{
		if(_viewStack.Count == 0)
		{
			return UIViewType.None;
		}
		return _viewStack[_viewStack.Count - 1];
	}

	public bool ContainsView(UIViewType type)
	{
		return _viewStack.Contains(type);
	}

	private UIViewComponent findView(UIViewType type)
	{
		foreach(UIViewComponent view in views)
		{
			if(view.viewType == type)
			{
				return view;
			}
		}
		return null;
	}
	#endregion

	#region popup
	/// <summary>
	/// Opens the message popup over every view; GUI events are ignored until ClosePopUp.
	/// </summary>
	public static void ShowPopUP(string message)
	{
		Debug.Log("PopUp: " + message);
		_instance.popUpLabel.text = message;
		_instance._isPopUp = true;
		_instance.AddView(UIViewType.PopUp);
	}

	/// <summary>
	/// Called by the popup's OK button.
	/// </summary>
	public void ClosePopUp()
	{
		RemoveView(UIViewType.PopUp);
		_isPopUp = false;
	}
	#endregion
}
