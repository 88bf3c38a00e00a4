/*
 * Simulates a four-wheeled bus with a rigidbody body and Unity wheel colliders, and keeps separate
 * visual models in step with them. Tuning values sit in serialized fields behind properties whose
 * setters raise Reinit and a Changed flag for each setting. Init copies only the flagged values
 * onto the colliders and the body, first from Start and later from FixedUpdate whenever Reinit is
 * set. For the player bus, FixedUpdate reads throttle, brake and steering from the static input
 * layer and derives engine RPM from wheel RPM. It then picks gears, applies torque, braking,
 * anti-roll and resistance forces, and fades engine sounds, while Update reads the reset key and
 * poses the wheel and body models every frame.
 */
using UnityEngine;

/// <summary>
/// Start and Update also run in the editor outside play mode, which is why Start guards input,
/// sound and centre-of-mass setup with Application.isPlaying while still building the wheel arrays
/// that the editor-time Update needs.
/// </summary>
[ExecuteInEditMode]
public class Bus : MonoBehaviour {

	/// <summary>
	/// Only a player bus honours the reset key and runs the drive logic in FixedUpdate; a bus with
	/// this cleared still gets Init there, then returns before any force is applied.
	/// </summary>
	public bool IsPlayer = true;

	//Models:
	public GameObject BusModel;
	/// <summary>
	/// Gathered in Start in the order front-left, front-right, rear-left, rear-right, and Update
	/// poses each model from the collider at the same index.
	/// </summary>
	public GameObject FrontLeftWheelModel;
	public GameObject FrontRightWheelModel;
	public GameObject RearLeftWheelModel;
	public GameObject RearRightWheelModel;
	protected GameObject[] models; //Automatically generated
	
	//Colliders:
	public GameObject BusCollider;
	/// <summary>
	/// Each collider object must carry a WheelCollider component, fetched once in Start.
	/// </summary>
	public GameObject FrontLeftWheelCollider;
	public GameObject FrontRightWheelCollider;
	public GameObject RearLeftWheelCollider;
	public GameObject RearRightWheelCollider;
	protected GameObject[] colliderObjects;
	/// <summary>
	/// Indexes 0 and 1 are the front pair and 2 and 3 the rear pair; Init, the anti-roll code and
	/// the torque code all rely on this order.
	/// </summary>
	protected WheelCollider[] colliders;
	/// <summary>
	/// Radii copied once in Start and used only by Update to turn wheel RPM into model spin; Init
	/// writes later radius changes to the colliders, not to this array.
	/// </summary>
	protected float[] radius;
	/// <summary>
	/// Signed offset along each collider's up axis at which Update places the wheel model; negative
	/// puts the model below the collider, and the last value is kept while the wheel is off the
	/// ground.
	/// </summary>
	protected float[] suspension;
	/// <summary>
	/// Spin angle in degrees accumulated per wheel by Update and fed to Quaternion.AngleAxis about
	/// the model's right axis.
	/// </summary>
	protected float[] rotations;
	
	//Drivetrain
	public float[] GearRatios = new float[0];
	/// <summary>
	/// When false, the gear selection block in FixedUpdate is skipped entirely.
	/// </summary>
	public bool AutoShift = true;
	
	/// <summary>
	/// Select which axles get motor torque and which wheels are averaged into the RPM the engine
	/// sees; each enabled axle adds two wheels to that average.
	/// </summary>
	public bool FrontWheelAccleration = false;
	public bool RearWheelAccleration = true;
	
	/// <summary>
	/// IdleRPM is both the offset and the floor of the derived engine RPM; ShiftUpRPM and
	/// ShiftDownRPM bound the window in which automatic shifting looks for a gear.
	/// </summary>
	public int IdleRPM = 1000;
	public int MaxRPM = 1000;
	public int ShiftUpRPM = 3000;
	public int ShiftDownRPM = 1200;
	
	/// <summary>
	/// -1 is reverse and uses GearRatios[0], 0 is neutral with ratio 0, and n of 1 or more uses
	/// GearRatios[n], so GearRatios needs one entry more than the number of forward gears.
	/// </summary>
	protected int currentGear = 0;
	/// <summary>
	/// Counts down while a chosen gear engages; currentGear changes only when it runs out, and it
	/// is then set to exactly 0.0 so the AutoShift check for equality with zero passes again.
	/// </summary>
	protected float shiftTimer = 0.0f;
	/// <summary>
	/// Delay before a planned shift begins; when it runs out, shiftingTo is copied into shiftTo and
	/// the 0.5 s engagement timer starts, so a change takes about 0.7 s from decision to effect.
	/// </summary>
	protected float shiftIn = 0.0f;
	/// <summary>
	/// Best gear found by the last automatic search, and the gear currentGear takes when shiftTimer
	/// expires.
	/// </summary>
	protected int shiftTo = 0;
	/// <summary>
	/// Gear already scheduled; a new shift is planned only when the search finds a gear different
	/// from both this one and the current gear.
	/// </summary>
	protected int shiftingTo = 0;
	
	/// <summary>
	/// Multiplies the gear ratio both when turning wheel RPM into engine RPM and when turning curve
	/// torque into drive torque.
	/// </summary>
	public float FinalDriveRatio = 3.0f;
	/// <summary>
	/// Divides the per-wheel motor torque; 2 halves it.
	/// </summary>
	public float MassMultiplier = 1.0f;
	
	/// <summary>
	/// Gear and EngineRPM are written each player FixedUpdate for other code to read; EngineRPM
	/// also drives the engine sound pitch and band choice.
	/// </summary>
	public int Gear = 0;
	public int EngineRPM = 0;
	
	/// <summary>
	/// Evaluated at engine RPM; its value times gear ratio, final drive and throttle is the drive
	/// torque, and times the ratios alone it ranks gears during automatic shifting.
	/// </summary>
	public AnimationCurve TorqueCurve = new AnimationCurve();
	
	/// <summary>
	/// Linear drag: each player step adds a force of -AirResistance times velocity at the centre of
	/// mass, so 10 units/s with 1.5 gives 15 against motion.
	/// </summary>
	public float AirResistance = 1.5f;
	/// <summary>
	/// TireResistance and GroundResistance scale the rolling resistance on each grounded wheel;
	/// GroundResistance is reset to 1 in Start.
	/// </summary>
	public float TireResistance = 0.25f;
	public float GroundResistance = 1.0f;
	
	//Sounds:
	public AudioClip[] EngineSounds = new AudioClip[0];
	/// <summary>
	/// Reference RPM for the clip at the same index in EngineSounds, in ascending order; each clip
	/// plays at pitch EngineRPM divided by its value and is audible while EngineRPM is above it and
	/// at or below the next entry.
	/// </summary>
	public float[] EngineSoundsRPM = new float[0];
	/// <summary>
	/// Created in Start only in play mode, one per clip, all looping from the start.
	/// </summary>
	protected AudioSource[] EngineSoundSources;
	/// <summary>
	/// Offset of the engine sound container in the bus's own space.
	/// </summary>
	public Vector3 EnginePosition = Vector3.zero;

	/// <summary>
	/// Static, so all Bus instances share one input layer; the player bus sets it in Start and only
	/// the player path of FixedUpdate reads it.
	/// </summary>
	public static InputLayer layer;
	/// <summary>
	/// FixedUpdate stops after reset and Init until this is true; for the player it is set by the
	/// callback handed to the input mapper, for other buses directly in Start.
	/// </summary>
	protected bool playGame = false;
	protected bool resetPressed = false;

	/// <summary>
	/// Raised by every setter that affects colliders or mass; FixedUpdate calls Init while it is
	/// set, and Init clears it.
	/// </summary>
	protected bool Reinit = true;
	
	//CustomProperties
		
	protected bool FrontWheelRadiusChanged = true;
	/// <summary>
	/// Each tunable follows one pattern: a serialized backing field, a property whose setter raises
	/// Reinit and a Changed flag for its axle, and for rear values a Same flag that makes the rear
	/// getter return the front value. Changed flags start true so the first Init writes every
	/// value.
	/// </summary>
	[SerializeField]
	protected float _FrontWheelRadius = 0.5f;
	public float FrontWheelRadius{
		get{
			return _FrontWheelRadius;
		}
		set {
			_FrontWheelRadius = value;
			Reinit = true;
			FrontWheelRadiusChanged = true;
			// With the rear value mirroring the front one, a front change also changes what the
			// rear getter returns, so the rear pair is marked for rewriting too.
			if(SameWheelRadius == true){
				RearWheelRadiusChanged = true;
			}
		}
	}
	
	
	protected bool RearWheelRadiusChanged = true;
	[SerializeField]
	protected float _RearWheelRadius = 0.5f;
	/// <summary>
	/// The setter stores its own value even while SameWheelRadius is on; that stored value only
	/// takes effect once the flag is cleared.
	/// </summary>
	public float RearWheelRadius{
		get{
			if(SameWheelRadius){
				return FrontWheelRadius;
			}
			return _RearWheelRadius;
		}
		set {
			_RearWheelRadius = value;
			Reinit = true;
			RearWheelRadiusChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelRadius = false;
	public bool SameWheelRadius{
		get{
			return _SameWheelRadius;
		}
		set {
			_SameWheelRadius = value;
			Reinit = true;
			// Switching the mirror flag either way changes the rear getter's result, so the rear
			// pair is marked dirty.
			RearWheelRadiusChanged = true;
		}
	}
		
	
	[SerializeField]
	protected float _FrontWheelAntiRoll = 5000.0f;
	/// <summary>
	/// Anti-roll stiffness is read by FixedUpdate every step, so these setters raise no dirty flag.
	/// </summary>
	public float FrontWheelAntiRoll{
		get{
			return _FrontWheelAntiRoll;
		}
		set {
			_FrontWheelAntiRoll = value;
		}
	}
	
	[SerializeField]
	protected float _RearWheelAntiRoll = 5000.0f;
	public float RearWheelAntiRoll{
		get{
			if(SameWheelAntiRoll){
				return FrontWheelAntiRoll;
			}
			return _RearWheelAntiRoll;
		}
		set {
			_RearWheelAntiRoll = value;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelAntiRoll = false;
	public bool SameWheelAntiRoll{
		get{
			return _SameWheelAntiRoll;
		}
		set {
			_SameWheelAntiRoll = value;
		}
	}

	
	protected bool BodyMassChanged = true;
	[SerializeField]
	protected float _BodyMass = 1000.0f;
	/// <summary>
	/// Written to the bus rigidbody's mass by Init.
	/// </summary>
	public float BodyMass{
		get{
			return _BodyMass;
		}
		set {
			_BodyMass = value;
			Reinit = true;
			BodyMassChanged = true;
		}
	}
	
	
	[SerializeField]
	protected Vector3 _CenterOfMass = Vector3.zero;
	/// <summary>
	/// Added once in Start, in play mode, to the centre of mass the rigidbody already has, so it is
	/// an offset rather than an absolute point.
	/// </summary>
	public Vector3 CenterOfMass{
		get{
			return _CenterOfMass;
		}
		set {
			_CenterOfMass = value;
			Reinit = true;
			CenterOfMassChanged = true;
		}
	}
	protected bool CenterOfMassChanged = false;
	
	
	
	protected bool FrontWheelSuspensionDistanceChanged = true;
	[SerializeField]
	protected float _FrontWheelSuspensionDistance = 10.0f;
	/// <summary>
	/// Besides going to the colliders, the collider's suspension distance is the divisor of the
	/// travel fraction in FixedUpdate and part of the ray length in Update.
	/// </summary>
	public float FrontWheelSuspensionDistance{
		get{
			return _FrontWheelSuspensionDistance;
		}
		set {
			_FrontWheelSuspensionDistance = value;
			Reinit = true;
			FrontWheelSuspensionDistanceChanged = true;
			if(SameWheelSuspensionDistance){
				RearWheelSuspensionDistanceChanged = true;
			}
		}
	}
	
	protected bool RearWheelSuspensionDistanceChanged = true;
	[SerializeField]
	protected float _RearWheelSuspensionDistance = 10.0f;
	public float RearWheelSuspensionDistance{
		get{
			if(SameWheelSuspensionDistance){
				return FrontWheelSuspensionDistance;
			}
			return _RearWheelSuspensionDistance;
		}
		set {
			_RearWheelSuspensionDistance = value;
			Reinit = true;
			RearWheelSuspensionDistanceChanged = true;
		}
	}
	
	
	[SerializeField]
	protected bool _SameWheelSuspensionDistance = false;
	public bool SameWheelSuspensionDistance{
		get{
			return _SameWheelSuspensionDistance;
		}
		set {
			_SameWheelSuspensionDistance = value;
			Reinit = true;
			RearWheelSuspensionDistanceChanged = true;
		}
	}
	
	
	protected bool FrontWheelMassChanged = true;
	[SerializeField]
	protected float _FrontWheelMass = 10.0f;
	public float FrontWheelMass{
		get{
			return _FrontWheelMass;
		}
		set {
			_FrontWheelMass = value;
			Reinit = true;
			FrontWheelMassChanged = true;
			if(SameWheelMass){
				RearWheelMassChanged = true;
			}
		}
	}
	
	protected bool RearWheelMassChanged = true;
	[SerializeField]
	protected float _RearWheelMass = 10.0f;
	public float RearWheelMass{
		get{
			if(SameWheelMass){
				return FrontWheelMass;
			}
			return _RearWheelMass;
		}
		set {
			_RearWheelMass = value;
			Reinit = true;
			RearWheelMassChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelMass = false;
	public bool SameWheelMass{
		get{
			return _SameWheelMass;
		}
		set {
			_SameWheelMass = value;
			Reinit = true;
			RearWheelMassChanged = true;
		}
	}
	
	
	
	protected bool FrontWheelSpringChanged = true;
	[SerializeField]
	protected float _FrontWheelSpring = 5000.0f;
	public float FrontWheelSpring{
		get{
			return _FrontWheelSpring;
		}
		set {
			_FrontWheelSpring = value;
			Reinit = true;
			FrontWheelSpringChanged = true;
			if(SameWheelSpring){
				RearWheelSpringChanged = true;
			}
		}
	}
	
	protected bool RearWheelSpringChanged = true;
	[SerializeField]
	protected float _RearWheelSpring = 5000.0f;
	public float RearWheelSpring{
		get{
			if(SameWheelSpring){
				return FrontWheelSpring;
			}
			return _RearWheelSpring;
		}
		set {
			_RearWheelSpring = value;
			Reinit = true;
			RearWheelSpringChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelSpring = false;
	public bool SameWheelSpring{
		get{
			return _SameWheelSpring;
		}
		set {
			_SameWheelSpring = value;
			Reinit = true;
			RearWheelSpringChanged = true;
		}
	}
	
	
	
	protected bool FrontWheelDamperChanged = true;
	[SerializeField]
	protected float _FrontWheelDamper = 500.0f;
	public float FrontWheelDamper{
		get{
			return _FrontWheelDamper;
		}
		set {
			_FrontWheelDamper = value;
			Reinit = true;
			FrontWheelDamperChanged = true;
			if(SameWheelDamper){
				RearWheelDamperChanged = true;
			}
		}
	}
	
	protected bool RearWheelDamperChanged = true;
	[SerializeField]
	protected float _RearWheelDamper = 500.0f;
	public float RearWheelDamper{
		get{
			if(SameWheelDamper){
				return FrontWheelDamper;
			}
			return _RearWheelDamper;
		}
		set {
			_RearWheelDamper = value;
			Reinit = true;
			RearWheelDamperChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelDamper = false;
	public bool SameWheelDamper{
		get{
			return _SameWheelDamper;
		}
		set {
			_SameWheelDamper = value;
			Reinit = true;
			RearWheelDamperChanged = true;
		}
	}
	
	
	
	protected bool FrontWheelTargetPositionChanged = true;
	[SerializeField]
	protected float _FrontWheelTargetPosition = 0.0f;
	/// <summary>
	/// Spring, damper and target position for an axle are written together as one JointSpring in
	/// Init, so changing any of the three rewrites all of them.
	/// </summary>
	public float FrontWheelTargetPosition{
		get{
			return _FrontWheelTargetPosition;
		}
		set {
			_FrontWheelTargetPosition = value;
			Reinit = true;
			FrontWheelTargetPositionChanged = true;
			if(SameWheelTargetPosition){
				RearWheelTargetPositionChanged = true;
			}
		}
	}
	
	protected bool RearWheelTargetPositionChanged = true;
	[SerializeField]
	protected float _RearWheelTargetPosition = 0.0f;
	public float RearWheelTargetPosition{
		get{
			if(SameWheelTargetPosition){
				return FrontWheelTargetPosition;
			}
			return _RearWheelTargetPosition;
		}
		set {
			_RearWheelTargetPosition = value;
			Reinit = true;
			RearWheelTargetPositionChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelTargetPosition = false;
	public bool SameWheelTargetPosition{
		get{
			return _SameWheelTargetPosition;
		}
		set {
			_SameWheelTargetPosition = value;
			Reinit = true;
			RearWheelTargetPositionChanged = true;
		}
	}

	
	
	//WheelFrictionCurve:
	//extremumSlip asymptoteSlip extremumValue asymptoteValue stiffness
	
	
	protected bool FrontWheelForwardFrictionExtremumSlipChanged = true;
	[SerializeField]
	protected float _FrontWheelForwardFrictionExtremumSlip = 1.0f;
	/// <summary>
	/// The five friction values for each axle and direction are combined into one
	/// WheelFrictionCurve by Init; a change to any of them reassigns the whole curve.
	/// </summary>
	public float FrontWheelForwardFrictionExtremumSlip{
		get{
			return _FrontWheelForwardFrictionExtremumSlip;
		}
		set {
			_FrontWheelForwardFrictionExtremumSlip = value;
			Reinit = true;
			FrontWheelForwardFrictionExtremumSlipChanged = true;
			if(SameWheelForwardFrictionExtremumSlip){
				RearWheelForwardFrictionExtremumSlipChanged = true;
			}
		}
	}
	
	protected bool RearWheelForwardFrictionExtremumSlipChanged = true;
	[SerializeField]
	protected float _RearWheelForwardFrictionExtremumSlip = 1.0f;
	public float RearWheelForwardFrictionExtremumSlip{
		get{
			if(SameWheelForwardFrictionExtremumSlip){
				return FrontWheelForwardFrictionExtremumSlip;
			}
			return _RearWheelForwardFrictionExtremumSlip;
		}
		set {
			_RearWheelForwardFrictionExtremumSlip = value;
			Reinit = true;
			RearWheelForwardFrictionExtremumSlipChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelForwardFrictionExtremumSlip = false;
	public bool SameWheelForwardFrictionExtremumSlip{
		get{
			return _SameWheelForwardFrictionExtremumSlip;
		}
		set {
			_SameWheelForwardFrictionExtremumSlip = value;
			Reinit = true;
			RearWheelForwardFrictionExtremumSlipChanged = true;
		}
	}
	
	
	
	protected bool FrontWheelForwardFrictionExtremumValueChanged = true;
	[SerializeField]
	protected float _FrontWheelForwardFrictionExtremumValue = 20000.0f;
	public float FrontWheelForwardFrictionExtremumValue{
		get{
			return _FrontWheelForwardFrictionExtremumValue;
		}
		set {
			_FrontWheelForwardFrictionExtremumValue = value;
			Reinit = true;
			FrontWheelForwardFrictionExtremumValueChanged = true;
			if(SameWheelForwardFrictionExtremumValue){
				RearWheelForwardFrictionExtremumValueChanged = true;
			}
		}
	}
	
	protected bool RearWheelForwardFrictionExtremumValueChanged = true;
	[SerializeField]
	protected float _RearWheelForwardFrictionExtremumValue = 20000.0f;
	public float RearWheelForwardFrictionExtremumValue{
		get{
			if(SameWheelForwardFrictionExtremumValue){
				return FrontWheelForwardFrictionExtremumValue;
			}
			return _RearWheelForwardFrictionExtremumValue;
		}
		set {
			_RearWheelForwardFrictionExtremumValue = value;
			Reinit = true;
			RearWheelForwardFrictionExtremumValueChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelForwardFrictionExtremumValue = false;
	public bool SameWheelForwardFrictionExtremumValue{
		get{
			return _SameWheelForwardFrictionExtremumValue;
		}
		set {
			_SameWheelForwardFrictionExtremumValue = value;
			Reinit = true;
			RearWheelForwardFrictionExtremumValueChanged = true;
		}
	}
	
	
	
	protected bool FrontWheelForwardFrictionAsymptoteSlipChanged = true;
	[SerializeField]
	protected float _FrontWheelForwardFrictionAsymptoteSlip = 2.0f;
	public float FrontWheelForwardFrictionAsymptoteSlip{
		get{
			return _FrontWheelForwardFrictionAsymptoteSlip;
		}
		set {
			_FrontWheelForwardFrictionAsymptoteSlip = value;
			Reinit = true;
			FrontWheelForwardFrictionAsymptoteSlipChanged = true;
			if(SameWheelForwardFrictionAsymptoteSlip){
				RearWheelForwardFrictionAsymptoteSlipChanged = true;
			}
		}
	}
	
	protected bool RearWheelForwardFrictionAsymptoteSlipChanged = true;
	[SerializeField]
	protected float _RearWheelForwardFrictionAsymptoteSlip = 2.0f;
	public float RearWheelForwardFrictionAsymptoteSlip{
		get{
			if(SameWheelForwardFrictionAsymptoteSlip){
				return FrontWheelForwardFrictionAsymptoteSlip;
			}
			return _RearWheelForwardFrictionAsymptoteSlip;
		}
		set {
			_RearWheelForwardFrictionAsymptoteSlip = value;
			Reinit = true;
			RearWheelForwardFrictionAsymptoteSlipChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelForwardFrictionAsymptoteSlip = false;
	public bool SameWheelForwardFrictionAsymptoteSlip{
		get{
			return _SameWheelForwardFrictionAsymptoteSlip;
		}
		set {
			_SameWheelForwardFrictionAsymptoteSlip = value;
			Reinit = true;
			RearWheelForwardFrictionAsymptoteSlipChanged = true;
		}
	}
	
	
	
	protected bool FrontWheelForwardFrictionAsymptoteValueChanged = true;
	[SerializeField]
	protected float _FrontWheelForwardFrictionAsymptoteValue = 10000.0f;
	public float FrontWheelForwardFrictionAsymptoteValue{
		get{
			return _FrontWheelForwardFrictionAsymptoteValue;
		}
		set {
			_FrontWheelForwardFrictionAsymptoteValue = value;
			Reinit = true;
			FrontWheelForwardFrictionAsymptoteValueChanged = true;
			if(SameWheelForwardFrictionAsymptoteValue){
				RearWheelForwardFrictionAsymptoteValueChanged = true;
			}
		}
	}
	
	protected bool RearWheelForwardFrictionAsymptoteValueChanged = true;
	[SerializeField]
	protected float _RearWheelForwardFrictionAsymptoteValue = 10000.0f;
	public float RearWheelForwardFrictionAsymptoteValue{
		get{
			if(SameWheelForwardFrictionAsymptoteValue){
				return FrontWheelForwardFrictionAsymptoteValue;
			}
			return _RearWheelForwardFrictionAsymptoteValue;
		}
		set {
			_RearWheelForwardFrictionAsymptoteValue = value;
			Reinit = true;
			RearWheelForwardFrictionAsymptoteValueChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelForwardFrictionAsymptoteValue = false;
	public bool SameWheelForwardFrictionAsymptoteValue{
		get{
			return _SameWheelForwardFrictionAsymptoteValue;
		}
		set {
			_SameWheelForwardFrictionAsymptoteValue = value;
			Reinit = true;
			RearWheelForwardFrictionAsymptoteValueChanged = true;
		}
	}
	
	
	
	protected bool FrontWheelForwardFrictionStiffnessChanged = true;
	[SerializeField]
	protected float _FrontWheelForwardFrictionStiffness = 0.02f;
	public float FrontWheelForwardFrictionStiffness{
		get{
			return _FrontWheelForwardFrictionStiffness;
		}
		set {
			_FrontWheelForwardFrictionStiffness = value;
			Reinit = true;
			FrontWheelForwardFrictionStiffnessChanged = true;
			if(SameWheelForwardFrictionStiffness){
				RearWheelForwardFrictionStiffnessChanged = true;
			}
		}
	}
	
	protected bool RearWheelForwardFrictionStiffnessChanged = true;
	[SerializeField]
	protected float _RearWheelForwardFrictionStiffness = 0.02f;
	public float RearWheelForwardFrictionStiffness{
		get{
			if(SameWheelForwardFrictionStiffness){
				return FrontWheelForwardFrictionStiffness;
			}
			return _RearWheelForwardFrictionStiffness;
		}
		set {
			_RearWheelForwardFrictionStiffness = value;
			Reinit = true;
			RearWheelForwardFrictionStiffnessChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelForwardFrictionStiffness = false;
	public bool SameWheelForwardFrictionStiffness{
		get{
			return _SameWheelForwardFrictionStiffness;
		}
		set {
			_SameWheelForwardFrictionStiffness = value;
			Reinit = true;
			RearWheelForwardFrictionStiffnessChanged = true;
		}
	}

	
	
	
	
	
	
	protected bool FrontWheelSidewaysFrictionExtremumSlipChanged = true;
	[SerializeField]
	protected float _FrontWheelSidewaysFrictionExtremumSlip = 1.0f;
	/// <summary>
	/// Sideways values follow the same pattern as the forward ones and end up in each collider's
	/// sidewaysFriction.
	/// </summary>
	public float FrontWheelSidewaysFrictionExtremumSlip{
		get{
			return _FrontWheelSidewaysFrictionExtremumSlip;
		}
		set {
			_FrontWheelSidewaysFrictionExtremumSlip = value;
			Reinit = true;
			FrontWheelSidewaysFrictionExtremumSlipChanged = true;
			if(SameWheelSidewaysFrictionExtremumSlip){
				RearWheelSidewaysFrictionExtremumSlipChanged = true;
			}
		}
	}
	
	protected bool RearWheelSidewaysFrictionExtremumSlipChanged = true;
	[SerializeField]
	protected float _RearWheelSidewaysFrictionExtremumSlip = 1.0f;
	public float RearWheelSidewaysFrictionExtremumSlip{
		get{
			if(SameWheelSidewaysFrictionExtremumSlip){
				return FrontWheelSidewaysFrictionExtremumSlip;
			}
			return _RearWheelSidewaysFrictionExtremumSlip;
		}
		set {
			_RearWheelSidewaysFrictionExtremumSlip = value;
			Reinit = true;
			RearWheelSidewaysFrictionExtremumSlipChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelSidewaysFrictionExtremumSlip = false;
	public bool SameWheelSidewaysFrictionExtremumSlip{
		get{
			return _SameWheelSidewaysFrictionExtremumSlip;
		}
		set {
			_SameWheelSidewaysFrictionExtremumSlip = value;
			Reinit = true;
			RearWheelSidewaysFrictionExtremumSlipChanged = true;
		}
	}
	
	
	
	protected bool FrontWheelSidewaysFrictionExtremumValueChanged = true;
	[SerializeField]
	protected float _FrontWheelSidewaysFrictionExtremumValue = 20000.0f;
	public float FrontWheelSidewaysFrictionExtremumValue{
		get{
			return _FrontWheelSidewaysFrictionExtremumValue;
		}
		set {
			_FrontWheelSidewaysFrictionExtremumValue = value;
			Reinit = true;
			FrontWheelSidewaysFrictionExtremumValueChanged = true;
			if(SameWheelSidewaysFrictionExtremumValue){
				RearWheelSidewaysFrictionExtremumValueChanged = true;
			}
		}
	}
	
	protected bool RearWheelSidewaysFrictionExtremumValueChanged = true;
	[SerializeField]
	protected float _RearWheelSidewaysFrictionExtremumValue = 20000.0f;
	public float RearWheelSidewaysFrictionExtremumValue{
		get{
			if(SameWheelSidewaysFrictionExtremumValue){
				return FrontWheelSidewaysFrictionExtremumValue;
			}
			return _RearWheelSidewaysFrictionExtremumValue;
		}
		set {
			_RearWheelSidewaysFrictionExtremumValue = value;
			Reinit = true;
			RearWheelSidewaysFrictionExtremumValueChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelSidewaysFrictionExtremumValue = false;
	public bool SameWheelSidewaysFrictionExtremumValue{
		get{
			return _SameWheelSidewaysFrictionExtremumValue;
		}
		set {
			_SameWheelSidewaysFrictionExtremumValue = value;
			Reinit = true;
			RearWheelSidewaysFrictionExtremumValueChanged = true;
		}
	}
	
	
	
	protected bool FrontWheelSidewaysFrictionAsymptoteSlipChanged = true;
	[SerializeField]
	protected float _FrontWheelSidewaysFrictionAsymptoteSlip = 2.0f;
	public float FrontWheelSidewaysFrictionAsymptoteSlip{
		get{
			return _FrontWheelSidewaysFrictionAsymptoteSlip;
		}
		set {
			_FrontWheelSidewaysFrictionAsymptoteSlip = value;
			Reinit = true;
			FrontWheelSidewaysFrictionAsymptoteSlipChanged = true;
			if(SameWheelSidewaysFrictionAsymptoteSlip){
				RearWheelSidewaysFrictionAsymptoteSlipChanged = true;
			}
		}
	}
	
	protected bool RearWheelSidewaysFrictionAsymptoteSlipChanged = true;
	[SerializeField]
	protected float _RearWheelSidewaysFrictionAsymptoteSlip = 2.0f;
	public float RearWheelSidewaysFrictionAsymptoteSlip{
		get{
			if(SameWheelSidewaysFrictionAsymptoteSlip){
				return FrontWheelSidewaysFrictionAsymptoteSlip;
			}
			return _RearWheelSidewaysFrictionAsymptoteSlip;
		}
		set {
			_RearWheelSidewaysFrictionAsymptoteSlip = value;
			Reinit = true;
			RearWheelSidewaysFrictionAsymptoteSlipChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelSidewaysFrictionAsymptoteSlip = false;
	public bool SameWheelSidewaysFrictionAsymptoteSlip{
		get{
			return _SameWheelSidewaysFrictionAsymptoteSlip;
		}
		set {
			_SameWheelSidewaysFrictionAsymptoteSlip = value;
			Reinit = true;
			RearWheelSidewaysFrictionAsymptoteSlipChanged = true;
		}
	}	
	
	
	protected bool FrontWheelSidewaysFrictionAsymptoteValueChanged = true;
	[SerializeField]
	protected float _FrontWheelSidewaysFrictionAsymptoteValue = 10000.0f;
	public float FrontWheelSidewaysFrictionAsymptoteValue{
		get{
			return _FrontWheelSidewaysFrictionAsymptoteValue;
		}
		set {
			_FrontWheelSidewaysFrictionAsymptoteValue = value;
			Reinit = true;
			FrontWheelSidewaysFrictionAsymptoteValueChanged = true;
			if(SameWheelSidewaysFrictionAsymptoteValue){
				RearWheelSidewaysFrictionAsymptoteValueChanged = true;
			}
		}
	}
	
	protected bool RearWheelSidewaysFrictionAsymptoteValueChanged = true;
	[SerializeField]
	protected float _RearWheelSidewaysFrictionAsymptoteValue = 10000.0f;
	public float RearWheelSidewaysFrictionAsymptoteValue{
		get{
			if(SameWheelSidewaysFrictionAsymptoteValue){
				return FrontWheelSidewaysFrictionAsymptoteValue;
			}
			return _RearWheelSidewaysFrictionAsymptoteValue;
		}
		set {
			_RearWheelSidewaysFrictionAsymptoteValue = value;
			Reinit = true;
			RearWheelSidewaysFrictionAsymptoteValueChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelSidewaysFrictionAsymptoteValue = false;
	public bool SameWheelSidewaysFrictionAsymptoteValue{
		get{
			return _SameWheelSidewaysFrictionAsymptoteValue;
		}
		set {
			_SameWheelSidewaysFrictionAsymptoteValue = value;
			Reinit = true;
			RearWheelSidewaysFrictionAsymptoteValueChanged = true;
		}
	}	
	
	
	protected bool FrontWheelSidewaysFrictionStiffnessChanged = true;
	[SerializeField]
	protected float _FrontWheelSidewaysFrictionStiffness = 0.01f;
	public float FrontWheelSidewaysFrictionStiffness{
		get{
			return _FrontWheelSidewaysFrictionStiffness;
		}
		set {
			_FrontWheelSidewaysFrictionStiffness = value;
			Reinit = true;
			FrontWheelSidewaysFrictionStiffnessChanged = true;
			if(SameWheelSidewaysFrictionStiffness){
				RearWheelSidewaysFrictionStiffnessChanged = true;
			}
		}
	}
	
	protected bool RearWheelSidewaysFrictionStiffnessChanged = true;
	[SerializeField]
	protected float _RearWheelSidewaysFrictionStiffness = 0.01f;
	public float RearWheelSidewaysFrictionStiffness{
		get{
			if(SameWheelSidewaysFrictionStiffness){
				return FrontWheelSidewaysFrictionStiffness;
			}
			return _RearWheelSidewaysFrictionStiffness;
		}
		set {
			_RearWheelSidewaysFrictionStiffness = value;
			Reinit = true;
			RearWheelSidewaysFrictionStiffnessChanged = true;
		}
	}
	
	[SerializeField]
	protected bool _SameWheelSidewaysFrictionStiffness = false;
	public bool SameWheelSidewaysFrictionStiffness{
		get{
			return _SameWheelSidewaysFrictionStiffness;
		}
		set {
			_SameWheelSidewaysFrictionStiffness = value;
			Reinit = true;
			RearWheelSidewaysFrictionStiffnessChanged = true;
		}
	}
	
	/// <summary>
	/// Runs in the editor as well as in play; only the play-mode parts set up input and sounds,
	/// while the arrays and the first Init always happen, and Init and Update depend on those
	/// arrays.
	/// </summary>
	private void Start () {
		if(Application.isPlaying){
			if(IsPlayer){
				// The layer goes into the static field so FixedUpdate can query it by action name.
				layer = gameObject.AddComponent<InputLayer>();
				
				//register mapper
				InputMapper mapper = gameObject.AddComponent<InputMapper>();
				
				// Every action name read with GetInputValue in FixedUpdate is registered here,
				// paired with a second, human-readable string; the camera actions are not read in
				// this class.
				mapper.AddMapping("SteerLeft", "Nach links lenken");
				mapper.AddMapping("SteerRight", "Nach rechts lenken");
				mapper.AddMapping("Throttle", "Gas geben");
				mapper.AddMapping("Brakes", "Bremsen");
				
				mapper.AddMapping("RotateCameraLeft", "Kamera nach links lenken");
				mapper.AddMapping("RotateCameraRight", "Kamera nach rechts lenken");
				
				// Only once the delegate passed here runs does playGame become true, so the
				// player's drive logic waits for it.
				mapper.StartMapping(layer, delegate(){
					playGame = true;
					
				});
			}else{
				playGame = true;
			}
			//Create objects
			
			GameObject SoundContainer = new GameObject("SoundManager");
			// The container hangs under the visual model, which Update moves with the physics
			// body, so the sounds travel with the bus.
			SoundContainer.transform.parent = BusModel.transform;
			SoundContainer.transform.localPosition = EnginePosition;
			
			// Each source starts looping at zero volume; FixedUpdate then only changes pitch and
			// fades volume, so a clip never restarts when the RPM band changes.
			EngineSoundSources = new AudioSource[EngineSounds.Length];
			for(int i = 0;i< EngineSounds.Length;i++){
				GameObject engineSoundI = new GameObject("Engine sound "+i);
				
				AudioSource source = engineSoundI.AddComponent<AudioSource>();
				source.clip = EngineSounds[i];
				source.loop = true;
				source.volume = 0.0f;
				source.minDistance = 100.0f;
				source.maxDistance = 500.0f;
				source.Play();
				
				EngineSoundSources[i] = source;
				
				engineSoundI.transform.parent = SoundContainer.transform;
				engineSoundI.transform.localPosition = Vector3.zero;
			}
			// This is set after the children are parented. Positions take world space here, with
			// the EnginePosition offset taken in the bus's own space.
			SoundContainer.transform.position = transform.TransformPoint(EnginePosition);
		}
		
		// Overrides any value set in the inspector.
		GroundResistance = 1.0f;
		
		if(Application.isPlaying){
			// The guard keeps an edit-mode Start from shifting the body's centre of mass.
			BusCollider.rigidbody.centerOfMass += CenterOfMass;
		}
		
		models = new GameObject[]{
			FrontLeftWheelModel,
			FrontRightWheelModel,
			RearLeftWheelModel,
			RearRightWheelModel,
		};
		
		colliderObjects = new GameObject[]{
			FrontLeftWheelCollider,
			FrontRightWheelCollider,
			RearLeftWheelCollider,
			RearRightWheelCollider,
		};
		
		// Init dereferences every entry, so each collider object must carry a WheelCollider.
		colliders = new WheelCollider[]{
			FrontLeftWheelCollider.GetComponent<WheelCollider>(),
			FrontRightWheelCollider.GetComponent<WheelCollider>(),
			RearLeftWheelCollider.GetComponent<WheelCollider>(),
			RearRightWheelCollider.GetComponent<WheelCollider>(),
		};
		
		// Read through the getters, so the rear entries follow the front radius while
		// SameWheelRadius is set.
		radius = new float[]{
			FrontWheelRadius,
			FrontWheelRadius,
			RearWheelRadius,
			RearWheelRadius,
		};
		
		// Both start at zero: wheel models sit at their collider positions until the first ground
		// hit, and start unspun.
		suspension = new float[4];
		rotations = new float[4];
		
		// Must follow the array setup, since Init writes through colliders.
		Init();
	}
	
	/// <summary>
	/// Pushes the settings whose Changed flags are set onto the four colliders and the bus
	/// rigidbody, then clears those flags; front values go to indexes 0 and 1 and rear values, read
	/// through the mirroring getters, to 2 and 3.
	/// </summary>
	protected void Init(){
		if(FrontWheelRadiusChanged){
			colliders[0].radius = FrontWheelRadius;
			colliders[1].radius = FrontWheelRadius;
			FrontWheelRadiusChanged = false;
		}
		
		if(RearWheelRadiusChanged){
			colliders[2].radius = RearWheelRadius;
			colliders[3].radius = RearWheelRadius;
			RearWheelRadiusChanged = false;
		}
		
		if(FrontWheelSuspensionDistanceChanged){
			colliders[0].suspensionDistance = FrontWheelSuspensionDistance;
			colliders[1].suspensionDistance = FrontWheelSuspensionDistance;
			FrontWheelSuspensionDistanceChanged = false;
		}
		
		if(RearWheelSuspensionDistanceChanged){
			colliders[2].suspensionDistance = RearWheelSuspensionDistance;
			colliders[3].suspensionDistance = RearWheelSuspensionDistance;
			RearWheelSuspensionDistanceChanged = false;
		}
		
		if(FrontWheelSpringChanged || FrontWheelDamperChanged || FrontWheelTargetPositionChanged){
			// JointSpring is a struct and suspensionSpring a property, so the spring is built in
			// full and assigned; editing a returned copy would not reach the collider.
			JointSpring jp = new JointSpring();
			jp.spring = FrontWheelSpring;
			jp.damper = FrontWheelDamper;
			jp.targetPosition = FrontWheelTargetPosition;
			colliders[0].suspensionSpring =  jp;
			colliders[1].suspensionSpring =  jp;
			
			FrontWheelSpringChanged = false;
			FrontWheelDamperChanged = false;
			FrontWheelTargetPositionChanged = false;
		}
		
		if(RearWheelSpringChanged || RearWheelDamperChanged || RearWheelTargetPositionChanged){
			JointSpring jp = new JointSpring();
			jp.spring = RearWheelSpring;
			jp.damper = RearWheelDamper;
			jp.targetPosition = RearWheelTargetPosition;
			colliders[2].suspensionSpring =  jp;
			colliders[3].suspensionSpring =  jp;
			
			RearWheelSpringChanged = false;
			RearWheelDamperChanged = false;
			RearWheelTargetPositionChanged = false;
		}
		
		if(FrontWheelMassChanged){
			colliders[0].mass = FrontWheelMass;
			colliders[1].mass = FrontWheelMass;
			FrontWheelMassChanged = false;
		}
		
		if(RearWheelMassChanged){
			colliders[2].mass = RearWheelMass;
			colliders[3].mass = RearWheelMass;
			RearWheelMassChanged = false;
		}
		
		if(BodyMassChanged){
			BusCollider.rigidbody.mass = BodyMass;
			BodyMassChanged = false;
		}
		
		if(FrontWheelForwardFrictionAsymptoteSlipChanged || FrontWheelForwardFrictionAsymptoteValueChanged || FrontWheelForwardFrictionExtremumSlipChanged || FrontWheelForwardFrictionExtremumValueChanged || FrontWheelForwardFrictionStiffnessChanged){
			// Same whole-struct assignment as the spring; both colliders of the axle receive the
			// same curve value.
			WheelFrictionCurve curve = new WheelFrictionCurve();
			curve.extremumSlip = FrontWheelForwardFrictionExtremumSlip;
			curve.extremumValue = FrontWheelForwardFrictionExtremumValue;
			curve.asymptoteSlip = FrontWheelForwardFrictionAsymptoteSlip;
			curve.asymptoteValue = FrontWheelForwardFrictionAsymptoteValue;
			curve.stiffness = FrontWheelForwardFrictionStiffness;
			colliders[0].forwardFriction = curve;
			colliders[1].forwardFriction = curve;

			FrontWheelForwardFrictionAsymptoteSlipChanged = false;
			FrontWheelForwardFrictionAsymptoteValueChanged = false;
			FrontWheelForwardFrictionExtremumSlipChanged = false;
			FrontWheelForwardFrictionExtremumValueChanged = false;
			FrontWheelForwardFrictionStiffnessChanged = false;
		}
		
		if(RearWheelForwardFrictionAsymptoteSlipChanged || RearWheelForwardFrictionAsymptoteValueChanged || RearWheelForwardFrictionExtremumSlipChanged || RearWheelForwardFrictionExtremumValueChanged || RearWheelForwardFrictionStiffnessChanged){
			WheelFrictionCurve curve = new WheelFrictionCurve();
			curve.extremumSlip = RearWheelForwardFrictionExtremumSlip;
			curve.extremumValue = RearWheelForwardFrictionExtremumValue;
			curve.asymptoteSlip = RearWheelForwardFrictionAsymptoteSlip;
			curve.asymptoteValue = RearWheelForwardFrictionAsymptoteValue;
			curve.stiffness = RearWheelForwardFrictionStiffness;
			colliders[2].forwardFriction = curve;
			colliders[3].forwardFriction = curve;
			
			RearWheelForwardFrictionAsymptoteSlipChanged = false;
			RearWheelForwardFrictionAsymptoteValueChanged = false;
			RearWheelForwardFrictionExtremumSlipChanged = false;
			RearWheelForwardFrictionExtremumValueChanged = false;
			RearWheelForwardFrictionStiffnessChanged = false;
		}
		

		//Side

		if(FrontWheelSidewaysFrictionAsymptoteSlipChanged || FrontWheelSidewaysFrictionAsymptoteValueChanged || FrontWheelSidewaysFrictionExtremumSlipChanged || FrontWheelSidewaysFrictionExtremumValueChanged || FrontWheelSidewaysFrictionStiffnessChanged){
			WheelFrictionCurve curve = new WheelFrictionCurve();
			curve.extremumSlip = FrontWheelSidewaysFrictionExtremumSlip;
			curve.extremumValue = FrontWheelSidewaysFrictionExtremumValue;
			curve.asymptoteSlip = FrontWheelSidewaysFrictionAsymptoteSlip;
			curve.asymptoteValue = FrontWheelSidewaysFrictionAsymptoteValue;
			curve.stiffness = FrontWheelSidewaysFrictionStiffness;
			colliders[0].sidewaysFriction = curve;
			colliders[1].sidewaysFriction = curve;
			
			FrontWheelSidewaysFrictionAsymptoteSlipChanged = false;
			FrontWheelSidewaysFrictionAsymptoteValueChanged = false;
			FrontWheelSidewaysFrictionExtremumSlipChanged = false;
			FrontWheelSidewaysFrictionExtremumValueChanged = false;
			FrontWheelSidewaysFrictionStiffnessChanged = false;
		}
		
		if(RearWheelSidewaysFrictionAsymptoteSlipChanged || RearWheelSidewaysFrictionAsymptoteValueChanged || RearWheelSidewaysFrictionExtremumSlipChanged || RearWheelSidewaysFrictionExtremumValueChanged || RearWheelSidewaysFrictionStiffnessChanged){
			WheelFrictionCurve curve = new WheelFrictionCurve();
			curve.extremumSlip = RearWheelSidewaysFrictionExtremumSlip;
			curve.extremumValue = RearWheelSidewaysFrictionExtremumValue;
			curve.asymptoteSlip = RearWheelSidewaysFrictionAsymptoteSlip;
			curve.asymptoteValue = RearWheelSidewaysFrictionAsymptoteValue;
			curve.stiffness = RearWheelSidewaysFrictionStiffness;
			colliders[2].sidewaysFriction = curve;
			colliders[3].sidewaysFriction = curve;
			
			RearWheelSidewaysFrictionAsymptoteSlipChanged = false;
			RearWheelSidewaysFrictionAsymptoteValueChanged = false;
			RearWheelSidewaysFrictionExtremumSlipChanged = false;
			RearWheelSidewaysFrictionExtremumValueChanged = false;
			RearWheelSidewaysFrictionStiffnessChanged = false;
		}
		
		
		// Cleared only after every flagged group has been written.
		Reinit = false;
	}
	
	/// <summary>
	/// Order each step: apply a pending reset, apply changed settings, then for the player advance
	/// any shift, derive RPM and torque, brake, choose gears, update sound, add anti-roll and
	/// resistance forces, and set motor torque and steering.
	/// </summary>
	void FixedUpdate () {
		if(resetPressed && IsPlayer){
			// Lifts the body 5 units, stands it upright and stops it; the flag is cleared every
			// step even for buses that ignore it, so a press never carries over.
			BusCollider.transform.position+=new Vector3(0.0f, 5.0f, 0.0f);
			BusCollider.transform.rotation = Quaternion.identity;
			BusCollider.rigidbody.velocity = Vector3.zero;
			BusCollider.rigidbody.angularVelocity = Vector3.zero;
		}
		resetPressed = false;

		// Property changes made since the last step reach the colliders here, before any force is
		// computed.
		if(Reinit){
			Init();
		}
		
		if(!IsPlayer) return;
		if(!playGame) return;
		
		// With a 0.02 s step, shiftIn 0.2 and shiftTimer 0.5 add up to roughly 35 steps between
		// planning a shift and currentGear changing.
		if(shiftIn > 0.0f){
			shiftIn -= Time.deltaTime;
			if(shiftIn <= 0.0f){
				shiftTo = shiftingTo;
				shiftTimer = 0.5f;
			}
		}
		if(shiftTimer > 0.0f){
			shiftTimer -= Time.deltaTime;
			if(shiftTimer <= 0.0f){
				shiftTimer = 0.0f;
				currentGear = shiftTo;
			}
		}
		
		// Average RPM of the wheels on driven axles. Example: rear drive only with rear wheels at
		// 98 and 102 gives 200 / 2 = 100.
		float drivenWheelRpm = 0.0f;
		float drivenWheelCount = 0.0f;
		if(FrontWheelAccleration){
			drivenWheelCount += 2;
			drivenWheelRpm+=colliders[0].rpm + colliders[1].rpm;
		}
		if(RearWheelAccleration){
			drivenWheelCount += 2;
			drivenWheelRpm+=colliders[2].rpm + colliders[3].rpm;
		}
		drivenWheelRpm/= drivenWheelCount;
		

		float gearRatio = 0.0f;
		if(currentGear > 0){
			gearRatio = GearRatios[currentGear];
		}
		if(currentGear == -1){
			gearRatio = GearRatios[0];
		}
		// Magnitude only, so it is the same whether the bus rolls forward or backward.
		float speed = BusCollider.rigidbody.velocity.magnitude;
		
		float throttle = layer.GetInputValue("Throttle");
		float brakes = layer.GetInputValue("Brakes");
		
		// In reverse the pedals swap roles: the brake input drives and the throttle input brakes.
		if(currentGear == -1){
			float brakestmp = throttle;
			throttle = brakes;
			brakes = brakestmp;
		}
		
		// Rolling backward in a forward gear with throttle held: the throttle also feeds the brake
		// force, which acts against the velocity, while drive torque is still applied.
		if(drivenWheelRpm < 0.0f && throttle > 0.0f && currentGear > 0){
			brakes = throttle;
		}
		
		
		// Example: IdleRPM 1000, wheels at 100 RPM, FinalDriveRatio 3 and ratio 4 give 1000 + 100
		// × 3 × 4 = 2200. Neutral has ratio 0 and yields exactly IdleRPM, and any result below
		// IdleRPM is raised to it.
		float rpm = IdleRPM + (drivenWheelRpm) * FinalDriveRatio * gearRatio;
		if(rpm < IdleRPM) rpm = IdleRPM;
		
		// Below 0.5 speed with no throttle (in reverse, no brake input after the swap) the gearbox
		// drops to neutral; leaving reverse this way also clears the swapped brake value, so
		// holding throttle at a standstill in reverse adds no brake force that step.
		if(speed < 0.5f && throttle == 0.0f){
			if(currentGear == -1){
				brakes = 0.0f;	
			}
			currentGear = 0;
		}
		
		
		
		EngineRPM = (int)rpm;
		Gear = currentGear;
		// Example: a curve value of 400 at 2200 RPM, ratio 4, FinalDriveRatio 3 and full throttle
		// give 400 × 4 × 3 × 1 = 4800.
		float torque = TorqueCurve.Evaluate(rpm)*gearRatio*FinalDriveRatio*throttle;
		//Finally sort torque for front/rear wheel driven busses
		float wheelTorque = torque/ 4.0f / MassMultiplier;
		// Torque is split four ways whichever axles are driven: 4800 / 4 / MassMultiplier 1 = 1200
		// per driven wheel; holding Left Shift, read from Unity input rather than the layer,
		// raises that to 6000.
		if(Input.GetKey(KeyCode.LeftShift)){
			wheelTorque *= 5;
		}
		// Each wheel position gets a force against the direction of travel of brakes × 100000 ×
		// deltaTime; at full brake and a 0.02 s step that is 2000 per wheel, 8000 in all. At zero
		// velocity the normalized vector is zero, so no force is added at rest.
		if(brakes > 0.0f){
			float dir = -1.0f;
			BusCollider.rigidbody.AddForceAtPosition(BusCollider.rigidbody.velocity.normalized*dir*(brakes*100000.0f)*Time.deltaTime, colliders[0].transform.position);
			BusCollider.rigidbody.AddForceAtPosition(BusCollider.rigidbody.velocity.normalized*dir*(brakes*100000.0f)*Time.deltaTime, colliders[1].transform.position);
			BusCollider.rigidbody.AddForceAtPosition(BusCollider.rigidbody.velocity.normalized*dir*(brakes*100000.0f)*Time.deltaTime, colliders[2].transform.position);
			BusCollider.rigidbody.AddForceAtPosition(BusCollider.rigidbody.velocity.normalized*dir*(brakes*100000.0f)*Time.deltaTime, colliders[3].transform.position);
		}
		
		// Gear selection runs only while no engagement is in progress. From neutral, brake input
		// selects reverse and throttle selects first gear at once, skipping the delays; brake is
		// checked first, so holding both picks reverse.
		if(AutoShift && shiftTimer == 0.0f){
			//First shift from 1st gear
			if(brakes > 0.0f && currentGear == 0){
				currentGear = -1;
				shiftTimer = 0.0f;
				shiftIn = 0.0f;
			}else if(throttle > 0.0f && currentGear == 0){
				currentGear = 1;
				shiftTimer = 0.0f;
				shiftIn = 0.0f;
			}else if(currentGear > 0){
				// Scores each forward gear at the current wheel speed and full throttle: a gear
				// qualifies if its RPM is below ShiftUpRPM (the top gear always passes this part)
				// and above ShiftDownRPM, and the qualifying gear with the most torque wins. If
				// none qualifies, shiftTo keeps its previous value.
				float torqueStore = 0.0f;
				
				bool idle = true;
				float rpmT = 0.0f;
				// Example with IdleRPM 1000, ShiftUpRPM 3000, ShiftDownRPM 1200, FinalDriveRatio
				// 3, wheels at 200 RPM, ratios 4, 2.5 and 1.5 for gears 1 to 3 and a flat curve of
				// 400: gear 1 reaches 3400 and drops out, gear 2 gives 2500 RPM and 3000 torque,
				// gear 3 gives 1900 and 1800, so gear 2 wins.
				for(int i = 1;i<GearRatios.Length;i++){
					rpmT = IdleRPM + (drivenWheelRpm) * FinalDriveRatio * GearRatios[i];
					float torqueT = TorqueCurve.Evaluate(rpmT)*GearRatios[i]*FinalDriveRatio*1.0f;
					
					if(rpmT < ShiftUpRPM || i == GearRatios.Length-1){
						
						if(rpmT > ShiftDownRPM && torqueT > torqueStore){
							shiftTo = i;
							torqueStore = torqueT;
						}
					}
					if(rpmT > IdleRPM){
						idle = false;
					}
				}
				// The current torque includes throttle, so off throttle the difference is the
				// whole best torque. In the example above, first gear at full throttle gives 4800
				// against 3000, a gap of 1800, above the 500 threshold, so a shift to gear 2 is
				// planned 0.2 s later.
				float torqueDifference = torque-torqueStore;
				if(torqueDifference < 0){
					torqueDifference = -torqueDifference;
				}
				if(shiftTo != shiftingTo && shiftTo != currentGear && torqueDifference > 500.0f){
					shiftingTo = shiftTo;
					shiftIn = 0.2f;
				}
			}
		}
		
		//Handle engine sound
		for(int i = 0; i < EngineSoundSources.Length;i++){
			// Example with EngineSoundsRPM 800, 1600, 2400 and EngineRPM 2000: clip 1 is in its
			// band and fades in at pitch 1.25, while clips 0 and 2 fade out at pitches 2.5 and
			// about 0.83. Volume moves by 10 per second, so a full fade takes 0.1 s.
			EngineSoundSources[i].pitch = EngineRPM/EngineSoundsRPM[i];
			if((i == 0 || EngineRPM > EngineSoundsRPM[i]) && (i == EngineSoundSources.Length-1 || EngineRPM <= EngineSoundsRPM[i+1])){
				if(EngineSoundSources[i].volume < 1.0f){
					EngineSoundSources[i].volume += Time.deltaTime*10.0f;
				}
			}else{
				if(EngineSoundSources[i].volume > 0.0f){
					EngineSoundSources[i].volume -= Time.deltaTime*10.0f;
				}
			}
		}
		
		//Add grip forces
        WheelHit hit = new WheelHit();
        WheelHit hit2 = new WheelHit();
        WheelHit hit3 = new WheelHit();
        WheelHit hit4 = new WheelHit();
		
		// The returned flags decide which wheels get anti-roll and rolling resistance forces
		// below.
		bool hitV = colliders[0].GetGroundHit(out hit);
		bool hit2V = colliders[1].GetGroundHit(out hit2);
		bool hit3V = colliders[2].GetGroundHit(out hit3);
		bool hit4V = colliders[3].GetGroundHit(out hit4);
		
		// Suspension extension as a fraction of travel, 1 meaning fully extended and the default
		// for a wheel in the air; the hit lies below the collider, so its local y is negative.
		// Example: local y -0.9, radius 0.5, suspensionDistance 1 give (0.9 - 0.5) / 1 = 0.4.
		float lfs = 1.0f;
		float rfs = 1.0f;
		float lrs = 1.0f;
		float rrs = 1.0f;
		if(hitV){
			lfs = (-colliders[0].transform.InverseTransformPoint(hit.point).y - colliders[0].radius) / colliders[0].suspensionDistance;
		}
		if(hit2V){
			rfs = (-colliders[1].transform.InverseTransformPoint(hit2.point).y - colliders[1].radius) / colliders[1].suspensionDistance;
		}
		if(hit3V){
			lrs = (-colliders[2].transform.InverseTransformPoint(hit3.point).y - colliders[2].radius) / colliders[2].suspensionDistance;
		}
		if(hit4V){
			rrs = (-colliders[3].transform.InverseTransformPoint(hit4.point).y - colliders[3].radius) / colliders[3].suspensionDistance;
		}
		
		// Example with anti-roll 5000, left 0.6 and right 0.4: frontAntiRoll is 1000, so the left
		// wheel is pushed 1000 down its up axis and the right 1000 up, pulling the more extended
		// side down and lifting the more compressed one.
		float frontAntiRoll = (lfs - rfs) * FrontWheelAntiRoll;
        float rearAntiRoll = (lrs - rrs) * RearWheelAntiRoll;
		
		// Rolling resistance acts along the wheel's local backward axis in proportion to wheel
		// RPM, so it opposes rotation either way. Example: 100 RPM, radius 0.5, TireResistance
		// 0.25, GroundResistance 1 and a 0.02 s step give 0.25 × 100 × 60 × 3.1416 × 0.02 ≈ 94.
		if(hitV){
        	BusCollider.rigidbody.AddForceAtPosition(colliders[0].transform.up * -frontAntiRoll, colliders[0].transform.position);
			//Ground Resistance
			BusCollider.rigidbody.AddForceAtPosition(colliders[0].transform.rotation * new Vector3(0.0f, 0.0f, -((GroundResistance*TireResistance*colliders[0].rpm*60.0f*(colliders[0].radius * 2.0f * Mathf.PI)))*Time.deltaTime), colliders[0].transform.position);
		}
		if(hit2V){
        	BusCollider.rigidbody.AddForceAtPosition(colliders[1].transform.up * frontAntiRoll, colliders[1].transform.position);

			//Ground Resistance
			BusCollider.rigidbody.AddForceAtPosition( colliders[1].transform.rotation * new Vector3(0.0f, 0.0f, -((GroundResistance*TireResistance*colliders[1].rpm*60.0f*(colliders[1].radius * 2.0f * Mathf.PI)))*Time.deltaTime), colliders[1].transform.position);
		}
		if(hit3V){
        	BusCollider.rigidbody.AddForceAtPosition(colliders[2].transform.up * -rearAntiRoll, colliders[2].transform.position);
			//Ground Resistance
			BusCollider.rigidbody.AddForceAtPosition( colliders[2].transform.rotation * new Vector3(0.0f, 0.0f, -((GroundResistance*TireResistance*colliders[2].rpm*60.0f*(colliders[2].radius * 2.0f * Mathf.PI)))*Time.deltaTime), colliders[2].transform.position);
		}
		if(hit4V){
	        BusCollider.rigidbody.AddForceAtPosition( colliders[3].transform.up * rearAntiRoll, colliders[3].transform.position);
			//Ground Resistance
			BusCollider.rigidbody.AddForceAtPosition(colliders[3].transform.rotation * new Vector3(0.0f, 0.0f, -((GroundResistance*TireResistance*colliders[3].rpm*60.0f*(colliders[3].radius * 2.0f * Mathf.PI)))*Time.deltaTime), colliders[3].transform.position);
		}
		//Air Resistance
		BusCollider.rigidbody.AddForceAtPosition(-AirResistance*BusCollider.rigidbody.velocity, BusCollider.rigidbody.worldCenterOfMass);
		
		// SteerRight minus SteerLeft, times 20 below, is the front steer angle in degrees: full
		// right input alone gives 20, and both held cancel to 0.
		float steer = -layer.GetInputValue("SteerLeft") + layer.GetInputValue("SteerRight");
		// Only grounded wheels get torque and others are set to 0, so a lifted wheel gets no
		// drive; rear wheels also need throttle above zero, which in reverse is the swapped brake
		// input.
		if(FrontWheelAccleration){
			if(colliders[0].isGrounded){
				colliders[0].motorTorque = wheelTorque;
			}else{
				colliders[0].motorTorque = 0.0f;
			}
			if(colliders[1].isGrounded){
				colliders[1].motorTorque = wheelTorque;
			}else{
				colliders[1].motorTorque = 0.0f;
			}
		}
		if(RearWheelAccleration){
			if(colliders[2].isGrounded && throttle > 0.0f){
				colliders[2].motorTorque = wheelTorque;
			}else{
				colliders[2].motorTorque = 0.0f;
			}
			if(colliders[3].isGrounded && throttle > 0.0f){
				colliders[3].motorTorque = wheelTorque;
			}else{
				colliders[3].motorTorque = 0.0f;
			}
		}
		
		colliders[0].steerAngle = steer*20.0f;
		colliders[1].steerAngle = steer*20.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// The reset key is read once a frame here and applied at the next physics step.
		if(Input.GetKeyDown(KeyCode.R)) resetPressed = true;
		//Update wheels
		for(int i = 0; i < models.Length;i++){
			// Each model is placed from the collider at the same index, so models and colliders
			// must hold the same wheel in each slot.
			WheelHit hit = new WheelHit();
			
			//Suspension
			if(colliders[i].GetGroundHit (out hit)) {
				// For a grounded wheel, a ray down the collider's up axis as long as suspension
				// plus radius finds the ground; the wheel centre sits one radius above the hit,
				// and its distance below the collider becomes the negative offset. Example: a hit
				// 0.9 below with radius 0.5 gives -0.4.
				RaycastHit rh = new RaycastHit();
				
				if(Physics.Raycast(colliders[i].transform.position, -colliders[i].transform.up, out rh, colliders[i].suspensionDistance + colliders[i].radius)){
					Vector3 ss = rh.point + colliders[i].transform.up * colliders[i].radius;
					suspension[i] = -(colliders[i].transform.position - ss).magnitude;
				}
			}
			// Adds rpm × deltaTime / radius degrees each frame: 100 RPM, a 0.02 s frame and the
			// radius 0.5 from Start add 4 degrees.
			rotations[i] += (colliders[i].rpm*Time.deltaTime)/radius[i];
			models[i].transform.position = colliders[i].transform.position + colliders[i].transform.up * suspension[i];
			// Composed as collider orientation, then steering yaw about local up, then spin about
			// local right, so the spin axis turns with the steering.
			models[i].transform.rotation = colliders[i].transform.rotation * 
				Quaternion.AngleAxis(colliders[i].steerAngle, Vector3.up) *
					Quaternion.AngleAxis(rotations[i], Vector3.right);
		}
		
		//Update body
		BusModel.transform.position = BusCollider.transform.position;
		// The body model copies the physics body's pose, carrying the engine sound container with
		// it.
		BusModel.transform.rotation = BusCollider.transform.rotation;
	}
}
