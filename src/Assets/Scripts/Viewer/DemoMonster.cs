/*
 * Spawns a grid of monster models from FBX assets, and on-screen buttons play one named clip on
 * all of them. Start fills the shared monsters array by monster number; each OnGUI button passes
 * its name to playAnime, which walks that array.
 */
using System;
using UnityEngine;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class DemoMonster : MonoBehaviour
{
    /// <summary>
    /// Indexed by monster number, so beginIndex..endIndex must stay within 0..149.
    /// </summary>
    private GameObject[] monsters = new GameObject[150];
    public int beginIndex = 81;
    public int endIndex = 142;
    public String[] animations = new String[] {
            "idle",
            "ready",
            "attack",
            "magic",
            "defence",
            "hurt",
            "dead",
            "victory",
            "run" };

    #region functions

    public virtual void Start()
    {
        var z = 4f; //distance between the monsters
        for (int i = beginIndex; i <= endIndex; i++)
        {
            // Ten per row, 4 units apart, offset by (20,0,20): i=81 gives column 0, row 8, so
            // (20,0,-12); i=82 gives (16,0,-12).
            monsters[i] = (GameObject)Instantiate(monsterFBX(String.Format("M-{0:000}", i)), new Vector3(z * 5, 0, z * 5) + new Vector3((i - 1) % 10 * -z, 0, (i - 1) / 10 * -z), Quaternion.identity);
        }
    }

    public virtual GameObject monsterFBX(String name)
    {
        name = RuntimeServices.op_Addition("monster/", name.Replace("-", "_"));
        // For "M-081" this loads "Assets/monster/monster/M_081.fbx", since name already holds
        // "monster/".
        return (GameObject)Resources.LoadAssetAtPath(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Assets/monster/", name), ".fbx"), typeof(System.Object));
    }

    public virtual void OnGUI()
    {
        for (int i = 0; i < this.animations.Length; i++)
        {
            if (GUI.Button(new Rect(100 + 90 * i, 10, 70, 40), animations[i]))
            {
                playAnime(animations[i]);
            }
        }

        if (GUI.Button(new Rect(10, 10, 70, 40), "Back"))
        {
            Application.LoadLevel(0);
        }
    }

    public virtual void playAnime(String animation)
    {
        GameObject[] gameObjectArray = monsters;
        {
            GameObject go = default(GameObject);
            int goIndex = 0;
            int goLength = gameObjectArray.Length;
            for (; goIndex < goLength; goIndex++)
            {
                go = gameObjectArray[goIndex];
                // Skips slots never filled and monsters lacking that clip.
                if (go != null && go.animation[animation])
                {
                    go.animation.Play(animation);
                }
            }
        }
    }

    public virtual void Main()
    {

    }

    #endregion
}
