using UnityEngine;

/// <summary>
/// CollectionButton only holds a reference to it.
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
}
