/*
 * Maps a phase from 0 to 1 onto eased progress for Interpolator. A Transition holds one curve
 * family in Type and one direction in Ease, or a Unity AnimationCurve when Type is TYPE_CURVE.
 * GetValue reshapes the phase by direction, applies the family's ease-in formula, then mirrors the
 * result back for EASEOUT and EASEINOUT. One formula per family therefore serves all three
 * directions. The static fields are shared ready-made instances for the named combinations.
 */
using UnityEngine;
public class Transition {
	
	public const int TYPE_LINEAR = 0;
	public const int TYPE_POW = 1; 
	public const int TYPE_EXPO = 2; 
	public const int TYPE_CIRC = 3; 
	public const int TYPE_SINE = 4; 
	public const int TYPE_BACK = 5; 
	public const int TYPE_BOUNCE = 6; 
	public const int TYPE_ELASTIC = 7; 
	public const int TYPE_QUAD = 8; 
	public const int TYPE_CUBIC = 9; 
	public const int TYPE_QUART = 10; 
	public const int TYPE_QUINT = 11;

	public const int EASEIN = 0;
	public const int EASEOUT = 1;
	public const int EASEINOUT = 2;
	
	
	/// <summary>
	/// Curve transitions skip Ease entirely and return Curve.Evaluate(phase) as it is.
	/// </summary>
	public const int TYPE_CURVE = 100;
	
	protected AnimationCurve Curve;
	// Transitions
	public static Transition LINEAR = new Transition(TYPE_LINEAR,EASEIN);
	public static Transition POW_EASEIN = new Transition(TYPE_POW,EASEIN);
	public static Transition POW_EASEOUT = new Transition(TYPE_POW,EASEOUT);
	public static Transition POW_EASEINOUT = new Transition(TYPE_POW,EASEINOUT);
	public static Transition EXPO_EASEIN = new Transition(TYPE_EXPO,EASEIN);
	public static Transition EXPO_EASEOUT = new Transition(TYPE_EXPO,EASEOUT);
	public static Transition EXPO_EASEINOUT = new Transition(TYPE_EXPO,EASEINOUT);
	public static Transition CIRC_EASEIN = new Transition(TYPE_CIRC,EASEIN);
	public static Transition CIRC_EASEOUT = new Transition(TYPE_CIRC,EASEOUT);
	public static Transition CIRC_EASEINOUT = new Transition(TYPE_CIRC,EASEINOUT);
	public static Transition SINE_EASEIN = new Transition(TYPE_SINE,EASEIN);
	public static Transition SINE_EASEOUT = new Transition(TYPE_SINE,EASEOUT);
	public static Transition SINE_EASEINOUT = new Transition(TYPE_SINE,EASEINOUT);
	public static Transition BACK_EASEIN = new Transition(TYPE_BACK,EASEIN);
	public static Transition BACK_EASEOUT = new Transition(TYPE_BACK,EASEOUT);
	public static Transition BACK_EASEINOUT = new Transition(TYPE_BACK,EASEINOUT);
	public static Transition BOUNCE_EASEIN = new Transition(TYPE_BOUNCE,EASEIN);
	public static Transition BOUNCE_EASEOUT = new Transition(TYPE_BOUNCE,EASEOUT);
	public static Transition BOUNCE_EASEINOUT = new Transition(TYPE_BOUNCE,EASEINOUT);
	public static Transition ELASTIC_EASEIN = new Transition(TYPE_ELASTIC,EASEIN);
	public static Transition ELASTIC_EASEOUT = new Transition(TYPE_ELASTIC,EASEOUT);
	public static Transition ELASTIC_EASEINOUT = new Transition(TYPE_ELASTIC,EASEINOUT);
	public static Transition QUAD_EASEIN = new Transition(TYPE_QUAD,EASEIN);
	public static Transition QUAD_EASEOUT = new Transition(TYPE_QUAD,EASEOUT);
	public static Transition QUAD_EASEINOUT = new Transition(TYPE_QUAD,EASEINOUT);
	public static Transition CUBIC_EASEIN = new Transition(TYPE_CUBIC,EASEIN);
	public static Transition CUBIC_EASEOUT = new Transition(TYPE_CUBIC,EASEOUT);
	public static Transition CUBIC_EASEINOUT = new Transition(TYPE_CUBIC,EASEINOUT);
	public static Transition QUART_EASEIN = new Transition(TYPE_QUART,EASEIN);
	public static Transition QUART_EASEOUT = new Transition(TYPE_QUART,EASEOUT);
	public static Transition QUART_EASEINOUT = new Transition(TYPE_QUART,EASEINOUT);
	public static Transition QUINT_EASEIN = new Transition(TYPE_QUINT,EASEIN);
	public static Transition QUINT_EASEOUT = new Transition(TYPE_QUINT,EASEOUT);
	public static Transition QUINT_EASEINOUT = new Transition(TYPE_QUINT,EASEINOUT);
	
	public int Type;
	public int Ease;
	
	public Transition(int type, int ease = EASEIN) {
		Type = type;
		Ease = ease;
	}
	
	public Transition(AnimationCurve Curve) {
		this.Curve = Curve;
		Type = TYPE_CURVE;
	}
	
	public float GetValue(float phase) {
		
		if(Type == TYPE_CURVE)
			return Curve.Evaluate(phase);
		
		float f = phase;
		
		// EASEOUT runs the formula on the reversed phase and flips the result. For QUAD at phase
		// 0.25, f becomes 0.75, squares to 0.5625, and 0.4375 is returned.
		if(Ease == EASEOUT) f = 1-phase;
		// EASEINOUT folds the phase into a 0..1..0 triangle: p=0.25 gives 0.5, and p=0.75 also
		// gives 0.5; the second half's result is mirrored at the end, so it runs from 0 to 1.
		if(Ease == EASEINOUT) {
			if(phase <= 0.5f) f = phase*2;
			else f = 2f*(1f - phase);
		}
		
		
		if(Type == TYPE_POW) { // POW !!
			f = Mathf.Pow(f,6);
		}
		if(Type == TYPE_EXPO) { // EXPO !!
			// EXPO does not start exactly at 0: f = 0 gives 2^-8, about 0.0039, while f = 1 gives
			// 1.
			f = Mathf.Pow(2,8*(f-1));
		}
		if(Type == TYPE_CIRC) { // CIRC !!
			// This equals 1 - sqrt(1 - f²) for f in 0..1, so f = 0.6 gives 0.2.
			f = 1-Mathf.Sin(Mathf.Acos(f));
		}
		if(Type == TYPE_SINE) { // SINE !!
			f = 1-Mathf.Cos(f*Mathf.PI/2);
		}
		if(Type == TYPE_BACK) { // BACK !!
			// The value dips below zero for f under about 0.618 before rising to 1. For example, f
			// = 0.5 gives about -0.077, so the value briefly passes the start.
			f = Mathf.Pow(f,2) * (2.618f*f - 1.618f);
		}
		
		if(Type == TYPE_ELASTIC) { // ELASTIC !!
			float a = 2;
			float b = 10;
			float p = 1;
			float n = (f-1);
			f = n;
			// The cosine oscillation is damped by 2^(10(f-1)). f = 1 gives 1, and f = 0 gives
			// about -0.0005.
			f = Mathf.Pow(a, b * n) * Mathf.Cos(20 * f * Mathf.PI * p / 3);
		}

		if(Type == TYPE_QUAD) f=Mathf.Pow(f,2);
		if(Type == TYPE_CUBIC) f=Mathf.Pow(f,3);
		if(Type == TYPE_QUART) f=Mathf.Pow(f,4);
		if(Type == TYPE_QUINT) f=Mathf.Pow(f,5);


		// Each pass halves the arc height x and lowers the threshold (7-4d)/11 through 7/11, 3/11,
		// 1/11 and 0. Any f from 0 to 1 therefore exits by the fourth pass. For example, f = 0.5
		// falls in the second arc and gives 0.25 - 0.125², about 0.234.
		if(Type == TYPE_BOUNCE) { // BOUNCE  !!
			float n1 = 0;
			float d = 0;
			float x = 1;
			while(true) {
				if (f >= (7 - 4 * d) / 11) {
					n1 = x * x - Mathf.Pow((11 - 6 * d - 11 * f) / 4,2);
					break;
				} 
				d += x;
				x = x / 2;
			}
			f = n1;
		}
		
		if(Ease == EASEOUT) return 1f - f;
		// Second half example: for QUAD at phase 0.75 the fold gives f = 0.5, squared to 0.25, and
		// 0.875 is returned.
		if(Ease == EASEINOUT) return phase <= 0.5f ? f/2 : 1f - f/2;
		return f;
	}
	
}
