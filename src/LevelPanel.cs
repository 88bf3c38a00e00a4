/*
 * Drives a page of six level slots. Start finds the nearest ancestor camera and caches each slot's
 * sprite, renderers and text children. SetStart then fills the slots from PlayerData and LevelData
 * for the levels after firstLevel. A click on a slot with enough stars stores it in selectedLevel
 * and notifies MainMenu. Update fades the selected slot's highlight in and the others out, and
 * moves the outer slots as the camera's aspect changes. SetStart must run after Start, because it
 * fills the arrays Start creates.
 */
using UnityEngine;

public class LevelPanel : MonoBehaviour {
	
	private Camera Camera;
	
	// Data
	protected JALRAVEX_Sprite[] Levels;
	protected Renderer[] Stars;
	protected BitmapText[] Times;
	
	protected Renderer[] Backgrounds;
	protected Renderer[] Foregrounds;
	protected Renderer[] Locked;
	protected Renderer[] Trophies;
	
	protected BitmapText[] LockedText;
	protected BitmapText[] LevelNums;
	
	public int startLevel = 0;
	
	public int selectedLevel = -1;
	
	// Use this for initialization
	void Start () {
		// The search begins at the parent, so a camera on this object itself is ignored. An
		// ancestor must carry one, since Update reads Camera every frame.
		Transform t = transform.parent;
		if(Camera == null) { 
			while(t != null) {
				if(t.camera != null) { Camera = t.camera; break; }
				t = t.parent;
			}
		}
		Levels = new JALRAVEX_Sprite[6];
		Stars = new Renderer[Levels.Length*3];
		Times = new BitmapText[Levels.Length];
		Backgrounds = new Renderer[Levels.Length];
		Foregrounds = new Renderer[Levels.Length];
		
		Locked = new Renderer[Levels.Length];
		Trophies = new Renderer[Levels.Length];
		
		LockedText = new BitmapText[Levels.Length];
		LevelNums = new BitmapText[Levels.Length];
		
		Alphas = new float[Levels.Length];
		
		for(int i = 0; i < Levels.Length; i++) {
			Levels[i] = transform.FindChild("Level"+i).GetComponent<JALRAVEX_Sprite>();
			// Each button carries its slot index, 0 to 5, and LevelClicked adds startLevel back to
			// get the level.
			Levels[i].GetComponent<SimpleButton>().Data = i;
			Levels[i].GetComponent<SimpleButton>().OnClickWithData = LevelClicked;
			Backgrounds[i] = Levels[i].transform.FindChild("Background").renderer;
			Foregrounds[i] = Levels[i].transform.FindChild("Foreground").renderer;
			Locked[i] = Levels[i].transform.FindChild("Locked").renderer;
			LockedText[i] = Levels[i].transform.FindChild("LockedText").GetComponent<BitmapText>();
			LevelNums[i] = Levels[i].transform.FindChild("LevelNum").GetComponent<BitmapText>();
			Trophies[i] = Levels[i].transform.FindChild("Trophy").GetChild(0).renderer;
			for(int j = 0; j < 3; j++) {
				// Stars are flattened as slot*3+star, so slot 2's third star sits at index 8.
				Stars[i*3+j] = Levels[i].transform.FindChild("Star"+j).GetChild(0).renderer;
			}
			Times[i] = Levels[i].transform.FindChild("Time").GetComponent<BitmapText>();
		}
	}
	
	private void LevelClicked(object data) {
		int stars = PlayerData.GetStars();
		if(stars >= LevelData.Levels[(int)data+startLevel].NeededStars) {
			// selectedLevel keeps the slot index, which Update compares with its loop index to
			// pick the highlight.
			selectedLevel = (int) data;
			FindObjectOfType<MainMenu>().LevelSelected();
		}
	}
	
	/// <summary>
	/// Example: 125 seconds gives 2 minutes and 5 seconds, padded to "02:05".
	/// </summary>
	protected string ParseTime(int time) {
		int mins = Mathf.FloorToInt(time/60);
		int secs = time-mins*60;
		
		string ms = ""+mins;
		string ss = ""+secs;
		if(ms.Length == 1) ms = "0"+ms;
		if(ss.Length == 1) ss = "0"+ss;
		
		return ms+":"+ss;
	}
	
	public void SetStart(int firstLevel) {
		selectedLevel = -1;
		startLevel = firstLevel;
		// Resetting stars & times
		int stars = PlayerData.GetStars();
		for(int i = 0; i < Levels.Length; i++) {
			Alphas[i] = 0;
			// num is the one-based level number padded to two digits: startLevel 6 and slot 0 give
			// "07" and frame "Level07.png".
			string num = (startLevel+i+1)+"";
			if(num.Length == 1) num = "0"+num;
			Levels[i].FrameName = "Level"+num+".png";
			// PlayerData is queried with the one-based level number, while LevelData.Levels is
			// indexed from zero.
			int levelStars = PlayerData.GetLevelStars(i+startLevel+1);
			Stars[i*3].enabled = levelStars>0;
			Stars[i*3+1].enabled = levelStars>1;
			Stars[i*3+2].enabled = levelStars>2;
			LevelNums[i].Text = num;
			int time = PlayerData.GetLevelTime(i+startLevel+1);
			if(time == 0) {
				Times[i].Text = "--:--";
			} else {
				Times[i].Text = ParseTime(time);
			}
			
			// Slots past the end of LevelData.Levels are hidden, so a last page may show fewer
			// than six levels.
			if(LevelData.Levels.Count > i+startLevel) {
				Foregrounds[i].enabled = false;
				Levels[i].gameObject.SetActive(true);
				// A level is locked while the player's total stars are below its NeededStars. The
				// darkened background, the lock and the needed-star count appear only then.
				Backgrounds[i].enabled = stars<LevelData.Levels[i+startLevel].NeededStars;
				Locked[i].enabled = stars<LevelData.Levels[i+startLevel].NeededStars;
				LockedText[i].renderer.enabled = stars<LevelData.Levels[i+startLevel].NeededStars;
				if(stars<LevelData.Levels[i+startLevel].NeededStars) {
					Backgrounds[i].material.SetColor("_Color", new Color(0,0,0,0.5f));
					LockedText[i].Text = LevelData.Levels[i+startLevel].NeededStars+"";
				}
				Trophies[i].enabled = PlayerData.GetTrophy(startLevel+i+1);
			} else {
				Levels[i].gameObject.SetActive(false);
			}
		}
		// This makes the next Update apply the half-transparent black colour to all six
		// backgrounds.
		firstFrame = true;
	}
	
	protected bool firstFrame = false;
	
	protected float parsedRatio = 0;
	
	protected float[] Alphas;
	
	// Update is called once per frame
	void Update () {
		if(firstFrame) { 
			for(int i = 0; i < Backgrounds.Length; i++) 
				Backgrounds[i].material.SetColor("_Color", new Color(0,0,0,0.5f));
			firstFrame = false;
		}
		float r = Camera.pixelWidth/Camera.pixelHeight;
		for(int i = 0; i < Foregrounds.Length; i++) {
			if(selectedLevel == i) {
				if(Alphas[i] < 1) {
					// At 8 per second, a highlight fades fully in or out in an eighth of a second.
					// Alpha stays within 0..1 and is scaled to at most 0.4 when applied.
					Alphas[i] += Time.unscaledDeltaTime*8;
					if(Alphas[i] > 1) Alphas[i] = 1;
				}
			} else if(Alphas[i] > 0) {
				Alphas[i] -= Time.unscaledDeltaTime*8;
				if(Alphas[i] < 0) Alphas[i] = 0;
			}
			Foregrounds[i].enabled = Alphas[i] > 0;
			if(Alphas[i] > 0)
				Foregrounds[i].material.SetColor("_Color", new Color(1,1,1,Alphas[i]*0.4f));
		}
		if(r != parsedRatio) {
			// Slots 0 and 3 move left and slots 2 and 5 move right. At r = 1.332767 they sit at x
			// = ±10.25, and each 0.1 of r above that adds about 0.9 units outward.
			Levels[0].transform.localPosition = new Vector3(-10.25f-(r/1.332767f-1)*12,Levels[0].transform.localPosition.y,Levels[0].transform.localPosition.z);
			Levels[3].transform.localPosition = new Vector3(-10.25f-(r/1.332767f-1)*12,Levels[3].transform.localPosition.y,Levels[3].transform.localPosition.z);
			Levels[2].transform.localPosition = new Vector3(10.25f+(r/1.332767f-1)*12,Levels[2].transform.localPosition.y,Levels[2].transform.localPosition.z);
			Levels[5].transform.localPosition = new Vector3(10.25f+(r/1.332767f-1)*12,Levels[5].transform.localPosition.y,Levels[5].transform.localPosition.z);
		}
	}
}
