/*
 * Holds only a serialized Hidden flag; nothing in this class acts on it.
 */
using UnityEngine;

public class HideChildren : MonoBehaviour
{
	[SerializeField]
	public bool Hidden;
}
