/*
 * Loads the current level's ground prefab and skybox material from Resources by name, such as
 * "EasyGround" and "EasySky", and skips whichever is missing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreateGround : MonoBehaviour
{
    void Start()
    {
        string name = Data.levelStage.levelName;

        string groundPath = name + "Ground";
        string skyPath = name + "Sky";

        GameObject ground = Resources.Load<GameObject>(groundPath);
        Material sky = Resources.Load<Material>(skyPath);

        if (ground != null)
        {
            Object.Instantiate(ground);
        }

        if (sky != null)
        {
            RenderSettings.skybox = sky;
        }
    }
}
