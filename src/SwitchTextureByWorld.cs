/*
 * init picks the texture of the first mapping whose worlds array contains the given world number,
 * falls back to defaultTexture when none matches, and assigns it to the material.
 */
using System;
using System.Linq;
using UnityEngine;

public class SwitchTextureByWorld : MonoBehaviour
{
    [SerializeField]
    private WorldsToTexture[] worldsToTexture;
    [SerializeField]
    private Texture defaultTexture;

    public void init(int world)
    {
        var texture = (from wtt in worldsToTexture where Array.Exists(wtt.worlds, w => w == world) select wtt.texture).FirstOrDefault() ?? defaultTexture;
        renderer.material.mainTexture = texture;
    }


    [Serializable]
    public struct WorldsToTexture
    {
        public int[] worlds;
        public Texture texture;
    }
}
