using UnityEngine;

public class MySingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	/// <summary>
	/// The live T in the scene, found again once the kept one is destroyed.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}

	public void Awake()
	{
		if (this != Instance)
		{
			Destroy(gameObject);
		}
	}
}
