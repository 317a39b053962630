/*
 * Shows the loading scene, then one frame later starts the target scene's asynchronous load,
 * driven by a temporary object that survives the first scene change.
 */
using UnityEngine;
using System.Collections;

public class SceneLoadingManager : MonoBehaviour {

    public static void Load(string name)
    {
            var go = new GameObject("ScenelManager");
            var manager = go.AddComponent<SceneLoadingManager>();
            manager.StartCoroutine(manager.InnerLoad(name));
        

    }
    IEnumerator InnerLoad(string name)
    {
        DontDestroyOnLoad(gameObject);
        Application.LoadLevel("LoadingScene");

        yield return null;

        Application.LoadLevelAsync(name);

        Destroy(gameObject);
    }
}
