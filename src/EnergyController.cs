using UnityEngine;

/// <summary>
/// Energy needed to play: a run costs one when GameController.checkEnergy is set.
/// </summary>
public class EnergyController : MonoBehaviour
{
	private static EnergyController _instance;

	public static EnergyController GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
	}

	public void consumeEnergy()
	{
		PlayerData.energy -= 1;
		Debug.Log("Energy left: " + PlayerData.energy);
	}
}
