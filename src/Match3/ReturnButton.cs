/*
 * Button handlers that load the main scene, or clear all LevelManager state and then load the
 * editor scene, both asynchronously.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Match3
{
    public class ReturnButton : MonoBehaviour
    {
        public ReturnButton()
        {
        }

        public void ReturnToMainScene()
        {
            SceneManager.LoadSceneAsync("MainScene");
        }
        
        public void ReturnToEditor()
        {
            SingletonComponent<LevelManager>.Instance.ClearAll();
            SceneManager.LoadSceneAsync("Match3EditorScene");
        }
    }
}
