/*
 * Starts hidden at scale 0 and spins about z by degreesPerSecond every frame. Show scales it up
 * over 0.5 s after the given delay, and Close shrinks it over 0.2 s.
 */
using UnityEngine;

/// <summary>
/// The light that turns behind the drawn item.
/// </summary>
public class TurnLight : MonoBehaviour
{
	[SerializeField]
	private float degreesPerSecond = 90.0f;

	private void Awake()
	{
		transform.localScale = Vector3.zero;
	}

	private void Update()
	{
		transform.Rotate(0, 0, degreesPerSecond * Time.deltaTime);
	}

	public void Show(float delay)
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", delay));
	}

	public void Close()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f));
	}
}
