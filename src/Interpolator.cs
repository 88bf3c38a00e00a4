/*
 * Animates one float over time. To stores a start, a change and a duration, then lists the
 * instance in one shared InterpolationUpdater component, creating it on a new GameObject if
 * needed. Each frame the updater calls Update, which advances phase by unscaled time, maps it
 * through the Transition and reports through OnUpdate and OnComplete. Once time is back to zero,
 * the next Update unlists the instance and returns false. Stop and Set unlist it at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Interpolator {
	
	/// <summary>
	/// All instances share this updater. AddToList and RemoveFromList recreate it whenever it
	/// compares equal to null, and Unity also reports a destroyed component as null.
	/// </summary>
	protected static InterpolationUpdater InterpolationUpdater;
	
	public delegate void _Update(float value);
	public delegate void Complete(float value);
	
	public Transition transition = Transition.LINEAR;
	
	public float value;
	protected float change;
	protected float lastDeltaTime;

	protected float time;
	protected float start;
	public float phase;

	public bool running;
	
	public _Update OnUpdate;
	public Complete OnComplete;

	
	public Interpolator() {
	}
	
	public Interpolator(Transition transition) {
		this.transition = transition;
	}
	
	public float nextValue {
		get {return GetValueIn(lastDeltaTime);}
	}
	
	public float GetValueIn(float ntime) {
		// A zero time means no transition is active, so value comes back unchanged. Otherwise
		// phase 0.5, ntime 0.5 and time 2 give p 0.75.
		if(time == 0) return value;
		float p = phase + ntime/time;
		if(p > 1) p = 1;
		return start+transition.GetValue(p)*change;
	}

	protected bool Added;
	/// <summary>
	/// The Added flag keeps an interpolator from being listed twice, which would advance it twice
	/// per frame; once the shared updater is gone, it is listed again in the new one.
	/// </summary>
	protected void AddToList() {
		if(Added && InterpolationUpdater != null && InterpolationUpdater.Interpolaters.Contains(this)) return;
		if(InterpolationUpdater == null) {
			var go = new GameObject("InterpolationUpdater"); 
			InterpolationUpdater = go.AddComponent<InterpolationUpdater>();
		}
		InterpolationUpdater.Interpolaters.Add(this);
		Added = true;
	}

	public void Stop() {
		running = false;
		time = 0;
		RemoveFromList();
	}

	protected void RemoveFromList() {
		if(InterpolationUpdater == null) {
			var go = new GameObject("InterpolationUpdater"); 
			InterpolationUpdater = go.AddComponent<InterpolationUpdater>();
		}
		InterpolationUpdater.Interpolaters.Remove(this);
		Added = false;
	}

	public void To(float from, float to, float time) {
		AddToList();
		start = from;
		this.time = time;
		change = to-from;
		phase = 0;
		running = true;
	}
	public void To(float to, float time = 0.5f) {
		AddToList();
		start = value;
		this.time = time;
		change = to-start;
		phase = 0;
		running = true;
	}
	
	public void Set(float value) {
		RemoveFromList();
		this.value = value;
		change = 0;
		phase = 0;
		time = 0;
		if(OnUpdate != null) OnUpdate(this.value);
		running = false;
	}
	
	public bool Update(float deltaTime) {
		if(time != 0) {
			// Example: To(0, 10, 2) with LINEAR and a 0.5 s frame gives phase 0.25 and value 2.5.
			// The fourth such frame clamps phase to 1.
			phase += deltaTime/time;
			if(phase > 1) phase = 1;
			value = start+transition.GetValue(phase)*change;
			if(OnUpdate != null) OnUpdate(this.value);
			if(phase == 1) {
				this.value = start+change;
				time = 0;
				if(OnComplete != null) OnComplete(this.value);
			}
			lastDeltaTime = deltaTime;
			return true;
		} else {
			// Returning false tells the updater this entry has left its list, so it revisits the
			// same index.
			RemoveFromList();
			change = 0;
			phase = 0;
			running = false;
			return false;
		}
	}
}
