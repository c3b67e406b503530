/*
 * LoadScene stores the target and opens the switch scene; this component's Start there then loads
 * the stored target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SwitchSceneUIManager : MonoBehaviour
{
	public static string targetSceneName;
	public Text loadingText;

	private string[] tips = new string[] {
	};

	void Start ()
	{
		SceneManager.LoadScene (targetSceneName);
	}

	public static void LoadScene (string name)
	{
		targetSceneName = name;
		SceneManager.LoadScene (Utility.SwitchSceneName);
	}
}
