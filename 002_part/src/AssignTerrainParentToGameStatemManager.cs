/*
 * Hands this scene's terrain parent and deformable meshes to the GameStateManager singleton on
 * start, and keeps the terrain parent alive across scene loads. Each frame it counts the meshes
 * reporting created. Once all have, it fades the ambient light from its starting colour to black.
 * When the fade completes it destroys the splash screen object, disables the sandbox terrain and
 * loads nextLevel.
 */
using UnityEngine;

public class AssignTerrainParentToGameStatemManager : MonoBehaviour
{

    public GameObject TerrainParent;
    public DeformableMesh[] DiggableMeshes;

    ///////////////////////////////Notes///////////////////////////////
    ///Here You need to just assign the gameobject terrain parent to 
    ///Gamestatemanager prefabs terrain paren
    /////////////////////////////////////////////////////////////////

    SplashSceen screen;

    public int nextLevel;

    bool animate;
    float t = 0;
    Color fromColor;
    void Start()
    {
        MonoSingleton<GameStateManager>.Instance.TerrainParent = TerrainParent;
        MonoSingleton<GameStateManager>.Instance.DiggableObjects = DiggableMeshes;

        screen = FindObjectOfType(typeof(SplashSceen)) as SplashSceen;
        fromColor = RenderSettings.ambientLight;
        DontDestroyOnLoad(TerrainParent);
    }

    float Speed = 0.7f;
    void Update()
    {
        if (animate)
        {
            // At Speed 0.7, t reaches 1 after about 1.43 seconds.
            t += Time.deltaTime * Speed;
            RenderSettings.ambientLight = Color.Lerp(fromColor, Color.black, t);
            if (t >= 1)
            {
                Destroy(screen.gameObject);
                MonoSingleton<GameStateManager>.Instance.EnableSandBoxTerrain(false);
                Application.LoadLevel(nextLevel);
            }
        }
        else
        {
            int c = 0;
            foreach (DeformableMesh D in DiggableMeshes)
            {
                if (D.created)
                    c++;
            }
            // An empty array gives 0 == 0, so the fade starts on the first frame.
            if (c == DiggableMeshes.Length)
                animate = true;
        }
    }
}
