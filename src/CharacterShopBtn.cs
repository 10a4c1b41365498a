/*
 * A character shop button that plays its click sound and then acts by type: Back closes the shop,
 * while Next and Previous switch the shown character through the CharacterShopController
 * singleton. InitBeforeShirt reads the first child of "PlayersContainer" whose name lacks "Ball".
 * It stores that child's shirt material in static fields shared by every button and by
 * UpgradeBtnController. It runs when a Back button is enabled and after each character switch.
 */
using UnityEngine;

public class CharacterShopBtn : MonoBehaviour
{	
    public enum CharacterShopBtnType
    {
        Back,
		Next,
		Previous,
    }	
    public CharacterShopBtnType characterShopBtnType;
	
	public string activateAudioName = "generic";
	
	private AudioClip audioActivate;
	
	/// <summary>
	/// Static, so all buttons share one cache; if the Find fails, the previously cached container
	/// is reused.
	/// </summary>
	static public Transform playerContainer; 
	static public Material shirtMatBefore;
	static string avatorName;
	
	/// <summary>
	/// Clip and volume are set on every enable, so a changed sound setting takes effect the next
	/// time the shop opens.
	/// </summary>
	void OnEnable(){
        audioActivate = AudioContainer.getAudioClip(activateAudioName);
        gameObject.audio.volume = PlayerData.settingsSoundVolume;
        gameObject.audio.clip = audioActivate;		
		if(characterShopBtnType == CharacterShopBtnType.Back)
		{
			InitBeforeShirt();
		}
	}
	
	public static void InitBeforeShirt(){
		if(GameObject.Find("PlayersContainer"))
		{
			playerContainer = GameObject.Find("PlayersContainer").transform;
		}
		
		if(playerContainer)
		{
			foreach (Transform eachTrans in playerContainer)
			{
				//init shirt mat
				if(!eachTrans.name.Contains("Ball"))
				{
					// Material slot 1 of the skinned mesh is taken as the shirt; a character with
					// fewer than two materials throws here.
					shirtMatBefore = eachTrans.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials[1];
					
					UpgradeBtnController.currentShirtMat = shirtMatBefore;
					avatorName = eachTrans.name;
						
					// Only the first non-ball child is used.
					break;
				}
			}
		}
					
	}

    void OnClick()
    {
		if (gameObject.audio.clip != null)
		{
			gameObject.audio.Play();
		}
		
        switch (characterShopBtnType)
        { 
            case CharacterShopBtnType.Back:
				FlurryController.LogEvent("@ Char Store Back Page Btn");
                CharacterShopController.GetInstance().enableShop(false);
				break;
			case CharacterShopBtnType.Next:
				FlurryController.LogEvent("@ Char Store Next Page Btn");
				CharacterShopController.GetInstance().switchToNextCharacter();
				// Runs after the switch, so the cached shirt belongs to the newly shown character.
				InitBeforeShirt();
				break;
			case CharacterShopBtnType.Previous:
				FlurryController.LogEvent("@ Char Store Previous Page Btn");
				CharacterShopController.GetInstance().switchToPreviousCharacter();
				InitBeforeShirt();
				break;	
			default:
                    break;
        }
    }
	
}
