/*
 * Trophy pickup for the current level. Start reads the level number from the scene's MainGame and
 * shows alreadyMaterial if the trophy was stored before. Touching it counts an achievement only
 * the first time, then saves it and hides the object.
 */
using UnityEngine;

public class Trophy : MonoBehaviour {

	public Material alreadyMaterial;

	protected int levelNum;
	protected bool already;

	void OnTriggerEnter (Collider c)
	{
		if (!already)
		{
			AchievementTracker.AddTrophy();
		}

		TrophyDisplay.Instance.Show();

		AudioSource.PlayClipAtPoint(IngameMenu.Instance.CollectSound, Vector3.zero, PlayerData.GetSoundVolume());

		PlayerData.AddTrophy(levelNum);

		PlayerData.Save();

		gameObject.SetActive(false);
		
	}
	// Use this for initialization
	void Start () {
		levelNum = FindObjectOfType<MainGame>().LevelNum;

		already = PlayerData.GetTrophy(levelNum);

		if (already)
		{
			renderer.material = alreadyMaterial;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
