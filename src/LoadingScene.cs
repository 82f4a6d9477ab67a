using UnityEngine.SceneManagement;

/// <summary>
/// The one path by which the game changes scene.
/// </summary>
public static class LoadingScene
{
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
