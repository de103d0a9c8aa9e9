/*
 * Scales an object from defaultScale up to targetScale with a bounce after delay1. At time1 +
 * delay1 it eases down by deltaScale, either once or in a ping-pong loop when isLoop is set. Close
 * cancels the pending second phase, stops scale tweens and shrinks the object back to
 * defaultScale.
 */
using UnityEngine;

public class ZoomAnimation : MonoBehaviour
{
	[SerializeField]
	private bool playOnStart;
	[SerializeField]
	private bool isLoop;

	[SerializeField]
	private float time1 = 1.0f;
	[SerializeField]
	private float time2 = 0.4f;
	[SerializeField]
	private float delay1 = 2.5f;

	[SerializeField]
	private Vector3 defaultScale = Vector3.zero;
	[SerializeField]
	private Vector3 targetScale = Vector3.one;
	[SerializeField]
	private Vector3 deltaScale = new Vector3(0.1f, 0.1f, 0.1f);

	private void Awake()
	{
		gameObject.transform.localScale = defaultScale;
	}

	private void Start()
	{
		if (playOnStart)
		{
			Show();
		}
	}

	private void Update()
	{
		
	}

	public void Show()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", targetScale, "time", time1, "easeType", "easeOutBounce", "delay", delay1));

		Invoke("StartAnimation", time1 + delay1);
	}

	private void StartAnimation()
	{
		if (isLoop)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("scale", targetScale - deltaScale, "time", time2, "loopType", "pingPong"));
		}
		else
		{
			iTween.ScaleTo(gameObject, iTween.Hash("scale", targetScale - deltaScale, "time", time2));
		}
	}

	public void Close()
	{
		// Cancelling first keeps a pending StartAnimation from starting a new tween after the
		// close.
		CancelInvoke("StartAnimation");

		iTween.Stop(gameObject, "scale");
		iTween.ScaleTo(gameObject, iTween.Hash("scale", defaultScale, "time", time1));
	}
}
