/*
 * Keeps one copy of its object across scene loads and destroys later copies in Awake.
 * ResetScenePersist destroys the surviving copy so the next loaded scene's own copy is kept.
 */
using UnityEngine;

public class ScenePersist : MonoBehaviour
{
    void Awake()
    {
        int scenePersistCount = FindObjectsOfType<ScenePersist>().Length;
        if (scenePersistCount > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public void ResetScenePersist()
    {
        Destroy(gameObject);
    }
}
