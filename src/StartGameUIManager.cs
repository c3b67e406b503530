/*
 * Builds the round-start banner under ui_root and fills in the round, the opponent name and the
 * difficulty. Create returns the component for the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartGameUIManager : MonoBehaviour
{
	public Text roundText;
	public Text enemyNameText;
	public Text difficultyText;

	public void Init (int enemyId, int round, string difficulty)
	{
		// round is zero-based: round 0 shows ROUND 1/ followed by EnemyDifficulty.MAXLEVEL.
		// enemyId indexes DataCenter's playerName.
		roundText.text = "ROUND " + (round + 1) + "/" + EnemyDifficulty.MAXLEVEL + " START";
		enemyNameText.text = "Opponent: " + DataCenter.Instance.playerName [enemyId];
		difficultyText.text = "Difficulty: " + difficulty;
	}

	public static StartGameUIManager Create (int enemyId, int round, string difficulty)
	{
		var pref = Resources.Load ("prefab/ui/start_game_ui") as GameObject;
		var go = GameObject.Instantiate (pref);
		var script = go.GetComponent<StartGameUIManager> ();
		script.transform.SetParent (GameObject.FindGameObjectWithTag ("ui_root").transform);
		script.transform.localPosition = Vector3.zero;
		script.transform.localScale = Vector3.one;

		script.Init (enemyId, round, difficulty);
		return script;
	}
}
