/*
 * Gives a vehicle a random material chosen once in Start, and reapplies it (or a low-quality
 * variant) whenever RefreshQuality is called.
 */
using UnityEngine;

public class RandomBus : MonoBehaviour {

	public Renderer[] renderers;

	public Material[] materials;
	public Material[] lowMaterials;

	protected int materialIndex = 0;

	// Use this for initialization
	void Start () {
		// Random.value can return 1, and the 0.01 margin keeps the index below Length: with 4
		// materials, 1 · 3.99 truncates to 3.
		materialIndex = (int)(Random.value * ((float)materials.Length - 0.01f));

		RefreshQuality();
	}

	public void RefreshQuality()
	{
		Material mat = materials[materialIndex];

		if (QualityManager.currentQuality > 7)
		{
			mat = lowMaterials[0];
		}else if(QualityManager.currentQuality > 5)
		{
			mat = lowMaterials[materialIndex];
		}

		foreach (Renderer r in renderers)
		{
			r.enabled = false;
			r.sharedMaterial = mat;
			r.enabled = true;
		}
	}
}
