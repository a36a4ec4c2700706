/*
 * The first-run tutorial overlay. SetStage shows the hint of a stage: 1 at the start (touch and
 * hold to aim, release to shoot), 2 after a miss, 3 after a hit. A negative stage hides the hints:
 * -2 while the player aims, -1 once the tutorial is done, which also closes the overlay.
 */
using UnityEngine;

public class GameTutorial : MonoBehaviour
{
	public GameObject GO_Content;
	public GameObject GO_HintStart;
	public GameObject GO_HintMiss;
	public GameObject GO_HintHit;

	public int stage;

	public void SetStage(int stage)
	{
		this.stage = stage;
		GO_Content.SetActive(stage != -1);
		GO_HintStart.SetActive(stage == 1);
		GO_HintMiss.SetActive(stage == 2);
		GO_HintHit.SetActive(stage == 3);
	}
}
