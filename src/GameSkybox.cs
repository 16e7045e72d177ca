/*
 * Picks one of five skybox materials from Resources at random when the object starts and assigns
 * it to RenderSettings.skybox.
 */
using UnityEngine;

public class GameSkybox : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Random.Range with int arguments excludes the upper bound, so skyID is 0 to 4 and every
        // value reaches a case; a path that fails to load gives null as the skybox.
        int skyID=Random.Range(0,5);
        switch(skyID)
        {
            case 0:
                RenderSettings.skybox= Resources.Load<Material>("FarlandSkies/Skyboxes/CloudyCrown_01_Midday/CloudyCrown_Midday");
                break;
            case 1:
                RenderSettings.skybox = Resources.Load<Material>("FarlandSkies/Skyboxes/CloudyCrown_02_Evening/CloudyCrown_Evening");
                break;
            case 2:
                RenderSettings.skybox = Resources.Load<Material>("FarlandSkies/Skyboxes/CloudyCrown_03_Midnight/CloudyCrown_Midnight");
                break;
            case 3:
                RenderSettings.skybox = Resources.Load<Material>("FarlandSkies/Skyboxes/CloudyCrown_04_Sunset/CloudyCrown_Sunset");
                break;
            case 4:
                RenderSettings.skybox = Resources.Load<Material>("FarlandSkies/Skyboxes/CloudyCrown_05_Daybreak/CloudyCrown_Daybreak");
                break;
        }
	}
}
