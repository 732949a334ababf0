using UnityEngine;

/// <summary>
/// Light blob effect.
/// </summary>
[ExecuteInEditMode]
public class ParticleBuffer : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem self = null;

	[SerializeField]
	private float time = 0.0f;

	/// <summary>
	/// Falls back to this object's own ParticleSystem when none is assigned.
	/// </summary>
	void Awake()
	{
		// コンポーネント取得
		if (self == null)
		{
			self = this.gameObject.GetComponent<ParticleSystem>();
		}
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		if (self != null)
		{
			// Restarts on every enable. ExecuteInEditMode means this also runs in the editor.
			self.Play();
		}
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		if (self != null)
		{
		}
	}
}
