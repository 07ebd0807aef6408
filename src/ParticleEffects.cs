/*
 * Spawns particle effects from four prefab lists, each picked by index, through a static instance
 * set in Awake. The lists hold plain chip effects, simple bomb effects, line bomb effects and
 * colour bomb effects. Each public method calls a matching builder, which instantiates the prefab,
 * moves it to the origin and activates it and each direct child. The public method then adds the
 * requested world position to that origin. Spawned objects are not kept in a list or destroyed by
 * this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleEffects : MonoBehaviour
{
    public static ParticleEffects instance;

    /// <summary> live list of Particle effects for every Chip/candy </summary>
    public List<GameObject> simpleChipParticleFX = new List<GameObject>();

    /// <summary> live list of Particle effect for the Simple Border Bomb </summary>
    public List<GameObject> simpleBombParticleFX = new List<GameObject>();

    /// <summary> live list of Particle effect for the Horizontal and Vertical Bomb </summary>
    public List<GameObject> horVertParticleFX = new List<GameObject>();

    /// <summary> live list of Particle effect for the Color Bomb </summary>
    public List<GameObject> colorBombParticleFX = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void StartSimplePfx(Vector3 pos, int index)
    {
        GameObject fx = StartSimpleChipFx(index);
        // The builder put fx at (0,0,0), so this sum places it exactly at pos: pos (2,3,0) gives
        // (2,3,0).
        fx.transform.position = pos + fx.transform.position;
    }

    /// <summary>
    /// index must be valid for simpleChipParticleFX. VertBomb passes a chip's id as the index into
    /// the line-bomb list in the same way.
    /// </summary>
    public GameObject StartSimpleChipFx(int index)
    {
        GameObject fx = Instantiate(simpleChipParticleFX[index]);
        fx.transform.position = new Vector3(0, 0, 0);
        fx.SetActive(true);

        // Direct children are switched on one by one, so a prefab saved with inactive children
        // still plays them. Deeper descendants are not touched.
        for (int i = 0; i < fx.transform.childCount; i++)
            fx.transform.GetChild(i).gameObject.SetActive(true);

        return fx;
    }

    public void StartSimpleBombPFX(Vector3 pos, int index)
    {
        GameObject fx = StartSimpleBombFX(index);
        fx.transform.position = pos + fx.transform.position;
    }

    /// <summary>
    /// Does the same steps as StartSimpleChipFx, but is private and reads simpleBombParticleFX.
    /// </summary>
    private GameObject StartSimpleBombFX(int index)
    {
        GameObject fx = Instantiate(simpleBombParticleFX[index]);
        fx.transform.position = new Vector3(0, 0, 0);
        fx.SetActive(true);

        for (int i = 0; i < fx.transform.childCount; i++)
            fx.transform.GetChild(i).gameObject.SetActive(true);

        return fx;
    }

    public void StartHorVertPFX(Vector3 pos, int index)
    {
        GameObject fx = StartHorVertFX(index);
        fx.transform.position = pos + fx.transform.position;
    }

    private GameObject StartHorVertFX(int index)
    {
        GameObject fx = Instantiate(horVertParticleFX[index]);
        fx.transform.position = new Vector3(0, 0, 0);
        fx.SetActive(true);

        for (int i = 0; i < fx.transform.childCount; i++)
            fx.transform.GetChild(i).gameObject.SetActive(true);

        return fx;
    }

    public void ColorBombPFX(Vector3 pos, int index)
    {
        GameObject fx = StartColorBombFX(index);
        fx.transform.position = pos + fx.transform.position;
    }

    private GameObject StartColorBombFX(int index)
    {
        GameObject fx = Instantiate(colorBombParticleFX[index]);
        fx.transform.position = new Vector3(0, 0, 0);
        fx.SetActive(true);

        for (int i = 0; i < fx.transform.childCount; i++)
            fx.transform.GetChild(i).gameObject.SetActive(true);

        return fx;
    }
}
