/*
 * The boosts panel opened over the duel from its prefab; SceneGame creates it once and activates it
 * on each request, bringing it to the front.
 */
using UnityEngine;

public class PanelBoostsInGame : MonoBehaviour
{
	public void Activate()
	{
		transform.SetAsLastSibling();
		gameObject.SetActive(true);
	}
}
