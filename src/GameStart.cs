/*
 * On start, if the active scene is Scene_GameStart, SceneSelecter switches to the Title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStart : MonoBehaviour {

	// Use this for initialization
	void Start () {

        if(SceneSelecter.I.GetCurrentSceneData().name == "Scene_GameStart")
        {
            SceneSelecter.I.ChangeScene(SCENE.Title, 1.0f, false);
        }
    }
	
}
