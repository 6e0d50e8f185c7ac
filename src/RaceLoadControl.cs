/*
 * Loads the level's scene, using the enum value as build index, additively on top of this scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RaceLoadControl : MonoBehaviour {

    public LevelName Level;



	void Start() {
        SceneManager.LoadScene((int)Level, LoadSceneMode.Additive);
	}

	
}
