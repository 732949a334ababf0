/*
 * Invokes finishevent once its particle system has stopped after Play or EmitPlay started it,
 * while its object is active. Because isaction is never reset, this fires at most once. Awake
 * disables the component when no system is assigned, so Update never runs against a null
 * reference.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticleFinishEvent : MonoBehaviour {
	[SerializeField]
	private ParticleSystem self;
	[SerializeField]
	private UnityEvent finishevent;
	private bool isplayed;
	private bool isaction;
	public ParticleSystem GetParticle
	{
		get{return self;}
	}
	void Awake()
	{
		if (self == null)
		{
			enabled = false;
			return;
		}
	}
	void Update () {
		if (self.isStopped && isplayed && !isaction && self.gameObject.activeSelf && self.gameObject.activeInHierarchy)
		{
			isaction = true;
			finishevent.Invoke();
		}
	}

	public void AddFinishEvent(UnityAction callback)
	{
		if (callback != null)
		{
			finishevent.AddListener(callback);
		}
	}
	public void SetFinishEvent(UnityAction callback)
	{
		// This clears the listeners added at runtime before adding the new one, so a null callback
		// leaves none of those.
		finishevent.RemoveAllListeners();
		AddFinishEvent(callback);
	}

	public void Play()
	{
		isplayed = true;
		self.Play(true);
	}

	public void EmitPlay(int emit)
	{
		self.Emit(emit);
		Play();
	}

	public void Stop()
	{
		self.Stop(true);
	}
}
