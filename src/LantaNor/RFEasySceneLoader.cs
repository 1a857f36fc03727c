using UnityEngine;
using UnityEngine.SceneManagement;

namespace LantaNor
{
    /// <summary>
    /// LoadScene() loads the scene named in SceneName; LoadScene(name) loads that one.
    /// </summary>
    public class RFEasySceneLoader : MonoBehaviour
    {
        [SerializeField]
        private string SceneName;

        public void LoadScene()
        {
            this.LoadScene(this.SceneName);
        }

        public void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
