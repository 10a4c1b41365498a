/*
 * Drives the in-game stamina UI. The slider eases toward the current stamina fraction. A pulsing
 * alert and a looping warning sound play while stamina is low. On each stamina pickup, an icon
 * flies from the pickup's world position into the UI. Events are subscribed in Awake, and Update
 * only acts while the game state is playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaminaBar : MonoBehaviour
{
    public TweenScale alertScale;
	
	public float alertStartPercentage;
	public float alertStartDuration;
	public float alertEndDuration;
	public string alertSound;
	public string alertSound2;
	
    public UISlider slider;

    public AnimationCurve curve;

    public float duration;

    private float _currentDuration;
    private float _startSliderPos;
	
	private bool _readySliderAnimation;
	
	public Camera ui_GAME_Camera;
	public List<TweenTransform> flyOff;
	public List<TweenColor> flyOffTweenColor;
	public List<UIButtonTween> flyOffButtonTween;
	public List<Transform> flyOffStart;
	public List<Transform> flyOffEnd;		
	public Transform flyOffDest;
	/// <summary>
	/// Round-robin index into the parallel lists flyOff, flyOffTweenColor, flyOffStart and
	/// flyOffEnd, which must have equal lengths.
	/// </summary>
	private int _flyOffIndex;	
	private Vector3 _flyOffDestPos;

	public ParticleSystem ps_SliderBarStar;
	public ParticleSystem ps_SliderBarStarLayout;
	
	private float staminaSliderBarEffTimeRemain;
	
	public TweenScale addEff;
	
    private void Awake ()
    {
        GameController.OnStaminaChanged += HandleGameControllerOnStaminaChanged;
		GameController.OnGameStateChanged += HandleGameControllerOnGameStateChanged;
		PowerupsController.PowerupEvent += powerupEvent;
    }
	
	private void HandleGameControllerOnGameStateChanged (GameController.gameState arg1, GameController.gameState arg2)
	{
		// Refreshes the alert on entering play so it matches the stamina already held.
		if (arg2 == GameController.gameState.playing) {
			HandleGameControllerOnStaminaChanged(GameController.GetInstance()._CurrentStamina);
		}
	}

    private void HandleGameControllerOnStaminaChanged (float obj)
    {
		// Example: with staminaPerGame 100 and alertStartPercentage 30, the alert shows below 30
		// stamina.
		if(obj / GlobalSettings.GetInstance().staminaPerGame < alertStartPercentage/100f) {
			
			alertScale.gameObject.SetActive(true);
			// The pulse duration is linear in stamina: alertEndDuration at 0 and
			// alertStartDuration at the threshold; with start 1, end 0.2 and threshold 30, stamina
			// 15 gives 0.2 + 0.8 * 15 / 30 = 0.6.
			alertScale.duration = alertEndDuration+(alertStartDuration-alertEndDuration)*(obj)/((alertStartPercentage/100f)*GlobalSettings.GetInstance().staminaPerGame);
			
			// Below a third of the threshold (9.9 stamina in the example above), the second sound
			// is used instead.
			if(obj / GlobalSettings.GetInstance().staminaPerGame < (alertStartPercentage/100f)*0.33f) {
				
				// The sound restarts only when it is stopped or the clip differs, so repeated
				// stamina changes don't restart the loop.
				if(!audio.isPlaying || audio.clip.name != alertSound2) {
					audio.Stop();
					audio.volume = PlayerData.settingsSoundVolume;
					audio.clip = AudioContainer.getAudioClip(alertSound2);
					audio.Play();
				}				
			} else {
				
				if(!audio.isPlaying || audio.clip.name != alertSound) {
					audio.Stop();
					audio.volume = PlayerData.settingsSoundVolume;
					audio.clip = AudioContainer.getAudioClip(alertSound);
					audio.Play();
				}				
				
			}
			 
			
		} else {
			alertScale.gameObject.SetActive(false);
			if(audio.isPlaying) {
				audio.Stop();
			}
		}
    }
	
    private void powerupEvent(PowerupsController.PowerupType powerupType, Vector3 worldPos, float val)
    {
		if(powerupType != PowerupsController.PowerupType.Stamina)
			return;
	
		// While this flag is set, Update returns early and the slider holds still until
		// startSliderAnimation clears it.
		_readySliderAnimation = true;
	
		// Maps the pickup through main-camera screen space into UI-camera world space; z is zeroed
		// for the UI plane.
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		screenPos.z = 0;
		Vector3 dest = ui_GAME_Camera.ScreenToWorldPoint(screenPos);
		// The increment runs before use, so the first pickup uses slot 1, and the index wraps to 0
		// after the last slot.
		_flyOffIndex++;
		if(_flyOffIndex == flyOff.Count) _flyOffIndex = 0;
		flyOff[_flyOffIndex].transform.position = dest;
		flyOff[_flyOffIndex].transform.localScale = flyOffStart[_flyOffIndex].transform.localScale;
		// Moving the start marker makes the tween begin at the pickup point.
		flyOffStart[_flyOffIndex].position = dest;
		flyOff[_flyOffIndex].Reset();
		flyOffTweenColor[_flyOffIndex].Reset();

		flyOff[_flyOffIndex].Play(true);
		flyOffTweenColor[_flyOffIndex].Play(true);
				
    }
	private void sliderBarEffChecking (){
		// The star particles emit for duration seconds after startSliderAnimation.
		if(staminaSliderBarEffTimeRemain > 0){
			staminaSliderBarEffTimeRemain -= Time.deltaTime;
			ps_SliderBarStarLayout.emissionRate = 5f;
			ps_SliderBarStar.emissionRate = 5f;
		}
		else {
			ps_SliderBarStarLayout.emissionRate = 0f;
			ps_SliderBarStar.emissionRate = 0f;		
		}	
	}
	private void startSliderAnimation(){
		staminaSliderBarEffTimeRemain = duration;
		_readySliderAnimation = false;
		// Records the starting value that Update eases from.
		_startSliderPos = slider.sliderValue;
        _currentDuration = duration;

		
		// Each tweener on addEff is restarted forward from its beginning.
		foreach(UITweener tw in addEff.GetComponents<UITweener>()){
			tw.Play(true);
			tw.Reset();
			tw.Play(true);
		}
	}
	private void Start(){
 		for (int i = 0; i < flyOff.Count; i++) {
			// All end markers are snapped to flyOffDest, so every fly-off lands on the same point.
			flyOffEnd[i].position = flyOffDest.position;
		}
	}
    private void Update ()
    {
		if(GameController.GetInstance().currentGameState == GameController.gameState.playing){

			sliderBarEffChecking();

			if(_readySliderAnimation){
				return;
			}
			
	        if (_currentDuration > 0)
	        {
	            _currentDuration -= Time.deltaTime;

	            // The elapsed fraction goes through the curve; with a start of 0.5, a target of
	            // 0.8 and a curve value of 0.5, the slider reads 0.5 + 0.5 * 0.3 = 0.65.
	            slider.sliderValue = _startSliderPos + curve.Evaluate((duration - _currentDuration) / duration) * (GameController.GetInstance()._CurrentStamina / GlobalSettings.GetInstance().staminaPerGame - _startSliderPos);
	        }
	        else
	        {
	            // Once the animation ends, the slider tracks the stamina fraction directly.
	            slider.sliderValue = GameController.GetInstance()._CurrentStamina / GlobalSettings.GetInstance().staminaPerGame;
	        }
		}
    }
}
