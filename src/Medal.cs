/*
 * Queues earned medals and plays a timed award animation for each one. The static AddMedal records
 * a higher level, pays a reward per newly reached level and appends one WaitingMedal per level to
 * the shared waiting list. A Medal instance with CanShow set takes the first entry whenever Ready
 * is true, and Show slides it in with the game paused. Update then drives the sequence on unscaled
 * time, and Phase2, run when the move interpolator finishes, either starts the particles or, after
 * the slide out, sets Ready for the next entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Medal : MonoBehaviour {
	
	/// <summary>
	/// Shared queue filled by AddMedal and consumed in order by Update, one entry per granted
	/// level.
	/// </summary>
	public static List<WaitingMedal> waiting = new List<WaitingMedal>();
	
	protected Interpolator MoveInterpolator;
	protected Interpolator MoveOutInterpolator;
	protected Interpolator SunInterpolator;
	
	protected Transform Border;
	protected Transform Flag0;
	protected Transform Flag1;
	protected Transform Inner;
	protected Transform Title;
	protected BitmapText Money;
	protected Transform Description;
	
	public Transform Background;
	
	protected ParticleSystem Particle;
	protected Renderer Glow;
	protected Renderer Icon;
	protected Transform Sun;
	
	protected bool Initialized = false;
	
	/// <summary>
	/// The level is stored before rewards are paid because AchievementTracker.AddMoney and
	/// AddAchievement re-enter CheckAchievements, which calls AddMedal again for every category.
	/// </summary>
	public static void AddMedal(string Name, int Level)
	{
		int storedLevel = PlayerData.GetMedal(Name);
		
		
		
		if (storedLevel < Level)
		{
			Tracking.Achievement(Name, Level);
			PlayerData.SetMedal(Name, Level);
			
			// Every skipped level is rewarded and queued: going from 0 to 3 pays 1000 + 2500 +
			// 5000 = 8500 and queues levels 1, 2 and 3.
			for (int grantedLevel = storedLevel+1; grantedLevel <= Level; grantedLevel++)
			{
				int reward = 1000;
				if (grantedLevel == 2)
					reward = 2500;
				if (grantedLevel == 3)
					reward = 5000;
				
				AchievementTracker.AddMoney(reward);
				PlayerData.AddMoney(reward);
			
				WaitingMedal entry = new WaitingMedal();
				entry.Name = Name;
				entry.Level = grantedLevel;
				
				Medal.waiting.Add(entry);
				
			}
			
			PlayerData.Save();
			
			AchievementTracker.AddAchievement();
			AchievementTracker.Save();

		}
		
		
	}

	/// <summary>
	/// Resets every part of the animation for the current AchievementName and AchievementLevel,
	/// places the medal above the camera view and starts the slide in. Clearing Ready makes Update
	/// run the timed sequence and take no other entry meanwhile. Initialize is repeated here so
	/// Show works even before Start.
	/// </summary>
	public void Show()
	{
		Initialize();
		
		if (Background  != null)
			Background.collider.enabled = true;
		
		string Quality = "Bronze";
		
		if (AchievementLevel == 2)
			Quality = "Silver";
		if (AchievementLevel == 3)
			Quality = "Gold";
		
		
		if (AchievementLevel  == 1)
			Money.Text = "1.000";
		
		if (AchievementLevel  == 2)
			Money.Text = "2.500";
		
		if (AchievementLevel  == 3)
			Money.Text = "5.000";
		
		
		Border.GetComponent<JALRAVEX_Sprite>().FrameName = Quality + "MedalBorder.png";
		Inner.GetComponent<JALRAVEX_Sprite>().FrameName = Quality + "MedalInner.png";
		Flag0.GetComponent<JALRAVEX_Sprite>().FrameName = Quality + "MedalFlag.png";
		Flag1.GetComponent<JALRAVEX_Sprite>().FrameName = Quality + "MedalFlag.png";
		Icon.GetComponent<JALRAVEX_Sprite>().FrameName = AchievementName + "_" + Quality + ".png";
		Title.GetComponent<BitmapText>().Text = LanguageTable.GetText("Achievement." + AchievementName + ".Title");
		Description.GetComponent<BitmapText>().Text = LanguageTable.GetText("Achievement." + AchievementName + "." + Quality + "Description");
		
		Title.renderer.enabled = false;
		Description.renderer.enabled = false;
		Glow.enabled = false;
		
		SunMaterial.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
		
		transform.position = new Vector3(GUICamera.transform.position.x, GUICamera.orthographicSize + 5f, transform.position.z);
		
		FirstSoundPlayed = false;
		
		MoveOut = false;
		ShowTimer = 0f;
		
		Icon.enabled = false;
		
		FirstFrame = true;
		
		MoveInterpolator.transition = Transition.BACK_EASEOUT;
		MoveInterpolator.To(1f, 0.75f);
		// The clip is started with timeScale at 1 and the game is then left at 0 for the whole
		// animation, so all timing in Update uses unscaled time.
		Time.timeScale = 1f;
		AudioSource.PlayClipAtPoint(SwoshIn, Vector3.zero, PlayerData.GetSoundVolume());
		Time.timeScale = 0f;
		
		Ready = false;
	}
	
	public Camera GUICamera;
	
	/// <summary>
	/// Runs once: creates the move and sun interpolators, looks up the named child parts and, if no
	/// GUICamera was assigned, takes the camera of the nearest ancestor that has one.
	/// </summary>
	protected void Initialize()
	{
		if (!Initialized)
		{
			MoveInterpolator = new Interpolator(Transition.BACK_EASEOUT);
			MoveInterpolator.OnUpdate = UpdatePosition;
			MoveInterpolator.OnComplete = Phase2;
			
			SunInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
			SunInterpolator.OnUpdate = UpdateSun;
			
			
			Border = transform.FindChild("Border");
			Flag0 = transform.FindChild("Flag0");
			Flag1 = transform.FindChild("Flag1");
			Sun = transform.FindChild("Sun");
			Inner = transform.FindChild("Inner");
			Icon = transform.FindChild("Icon").renderer;
			Particle = transform.FindChild("GlowParticle").particleSystem;
			Glow = transform.FindChild("Glow").renderer;
			
			Title = transform.FindChild("Title");
			Description = transform.FindChild("Description");
			
			Money = transform.FindChild("Money").GetComponent<BitmapText>();
			
			SunMaterial = Sun.GetChild(0).GetChild(0).renderer.sharedMaterial;
			
			
			Transform parent = transform.parent;
			
			if (GUICamera == null)
			{
				while (parent != null)
				{
					if (parent.camera != null)
					{
						GUICamera = parent.camera;
						break;
					}
					
					parent = parent.parent;
				}
			}
			
			Initialized = true;
		}
	}
	
	// Use this for initialization
	void Start () {
		Initialize();
	}
	
	protected bool FirstFrame = true;
	
	public bool Ready = true;
	
	public bool CanShow = false;
	
	protected bool FirstShow = true;
	
	/// <summary>
	/// After a slide out this marks the instance Ready for the next queued medal; after a slide in
	/// it restarts the glow particles.
	/// </summary>
	protected void Phase2(float value)
	{
		if (MoveOut)
		{
			Ready = true;
			return;
		}
		
		FirstShow = false;
		
		Particles = true;
		Particle.Stop();
		Particle.Play();
	}
	
	
	
	protected void UpdateSun(float value)
	{
		SunMaterial.SetColor("_Color", new Color(1f, 1f, 1f, value));
	}
	
	protected void UpdatePosition(float value)
	{
		if (Background != null)
		{
			// The backdrop fades only for the first medal of a run or the last one leaving with an
			// empty queue, so it stays up between queued medals; its alpha peaks at 0.5.
			if ((waiting.Count == 0 && MoveOut) || FirstShow)
			{
				if (Background.renderer != null)
				{
					Background.renderer.enabled = value > 0f;
					Background.renderer.material.SetColor("_Color", new Color(0f, 0f, 0f, value * 0.5f));
				}
				Background.collider.enabled = value > 0f;
			}
		}
		
		// Value 0 maps to orthographicSize + 15 and value 1 to 0: with orthographicSize 10 the
		// medal moves from y = 25 down to y = 0, keeping the camera's x.
		transform.position = new Vector3(GUICamera.transform.position.x, GUICamera.orthographicSize + 15f - (15f + GUICamera.orthographicSize) * value, transform.position.z);
	}
	
	protected float BorderPhase = 0f;
	protected float Flag0Phase = 0f;
	protected float Flag1Phase = Mathf.PI;
	protected Material SunMaterial = null;
	
	protected float ShowTimer = 0f;
	
	protected bool MoveOut = false;
	protected bool FirstSoundPlayed = false;
	
	public AudioClip SwoshIn;
	public AudioClip SwoshOut;
	
	public AudioClip Bling;
	public AudioClip Success;
	
	public string AchievementName = "";
	public int AchievementLevel = 1;
	
	protected bool Particles = false;
	
	public bool DoShow = false;
	
	// Update is called once per frame
	void Update ()
	{
		// Once idle with an empty queue, FirstShow is set again so the next medal fades the
		// backdrop in.
		if (CanShow)
		{
			if (Ready && waiting.Count == 0)
			{
				FirstShow = true;
			}
		}
		
		if (CanShow)
		{
			if (Ready && waiting.Count > 0)
			{
				AchievementLevel = waiting[0].Level;
				AchievementName = waiting[0].Name;
				
				waiting.RemoveAt(0);
				
				Show();
			}
		}
		
		// Timeline in unscaled seconds since Show: Success sound at 0.25, sun fade from 0.5, glow
		// fade-in from 0.75 to 1.25 (alpha (t - 0.75) * 2, so 0 to 1), then icon, texts and Bling
		// while the glow fades out, glow off after 1.75, slide out after 3.
		if (!Ready)
		{
			if (Particles)
			{
				Particle.Simulate(Time.unscaledDeltaTime, false, false);
			}
			
			BorderPhase += Time.unscaledDeltaTime;
			Flag0Phase += Time.unscaledDeltaTime;
			// Flag1 starts at pi and advances 1.2 times as fast, so the two flags sway out of
			// step.
			Flag1Phase += Time.unscaledDeltaTime * 1.2f;
			
			Border.transform.rotation = Quaternion.AngleAxis(BorderPhase * 20f, Vector3.forward);
			Sun.transform.rotation = Quaternion.AngleAxis(-BorderPhase * 20f, Vector3.forward);
			
			Flag0.transform.rotation = Quaternion.AngleAxis(-10f + Mathf.Sin(Flag0Phase) * 4f, Vector3.forward);
			Flag1.transform.rotation = Quaternion.AngleAxis(10f + Mathf.Cos(Flag1Phase) * 4f, Vector3.forward);
			
			ShowTimer += Time.unscaledDeltaTime;
			
			if (ShowTimer > 0.5f)
			{
				if (SunInterpolator.value == 0f && !MoveOut)
					SunInterpolator.To(1f, 0.5f);
			}
			
			if (ShowTimer > 0.25f)
			{
				if (!FirstSoundPlayed)
				{
					Time.timeScale = 1f;
					AudioSource.PlayClipAtPoint(Success, Vector3.zero, PlayerData.GetSoundVolume());
					Time.timeScale = 0f;
					FirstSoundPlayed = true;
				}
			}
			
			if (ShowTimer > 1.25f)
			{
				if (ShowTimer > 1.75f)
				{
					Glow.enabled = false;
				}
				else
				{
					// Icon.enabled serves as the flag that plays Bling and shows the texts only on
					// the first frame of this window.
					if (!Icon.enabled)
					{
						Time.timeScale = 1f;
						AudioSource.PlayClipAtPoint(Bling, Vector3.zero, PlayerData.GetSoundVolume());
						Time.timeScale = 0f;
						Title.renderer.enabled = true;
						Description.renderer.enabled = true;
						Money.renderer.enabled = true;
						Money.transform.GetChild(0).renderer.enabled = true;
					}
					
					Icon.enabled = true;
					
					Glow.material.SetColor("_Color", new Color(1f, 1f, 1f, 1f - (ShowTimer - 1.25f) * 2f));
				}
			}
			else if (ShowTimer > 0.75f)
			{
				Glow.enabled = true;
				Glow.material.SetColor("_Color", new Color(1f, 1f, 1f, (ShowTimer - 0.75f) * 2f));
			}
			
			if (ShowTimer > 3f)
			{
				// MoveOut makes the slide out start once; its completion reaches Phase2, which
				// then sets Ready.
				if (!MoveOut)
				{
					Title.renderer.enabled = false;
					Description.renderer.enabled = false;
					Money.renderer.enabled = false;
					Money.transform.GetChild(0).renderer.enabled = false;
					
					Time.timeScale = 1f;
					AudioSource.PlayClipAtPoint(SwoshOut, Vector3.zero, PlayerData.GetSoundVolume());
					Time.timeScale = 0f;
					
					MoveOut = true;
					SunInterpolator.To(0f, 0.5f);
					MoveInterpolator.transition = Transition.BACK_EASEIN;
					MoveInterpolator.To(0f, 0.75f);
				}
			}
		}
	}

	public class WaitingMedal
	{
		public string Name;
		public int Level;
	}
}
