/*
 * Loads the pause panel prefab and places it under the object tagged ui_root at zero local
 * position and unit scale. Unlike the other panels, it leaves the RectTransform offsets unchanged.
 */
using UnityEngine;

public class GamePauseUIManager : MonoBehaviour {


    public static GamePauseUIManager Create() {

        GameObject prefab = Resources.Load("prefab/ui/game_pause_ui") as GameObject;
        GameObject go = GameObject.Instantiate(prefab);
        GamePauseUIManager sm = go.GetComponent<GamePauseUIManager>();
        sm.transform.SetParent(GameObject.FindGameObjectWithTag("ui_root").transform);
        sm.transform.localPosition = Vector3.zero;
        sm.transform.localScale = Vector3.one;
           
        return sm;
    }

}
