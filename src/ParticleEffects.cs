using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns copies of particle prefabs. The index picks the prefab from the list, and VertBomb passes
/// chip.id, so list order must follow chip ids.
/// </summary>
public class ParticleEffects : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last ParticleEffects to wake is the one used.
    /// </summary>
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
        GameObject tmpFX = StartSimpleChipFx(index);
        // The copy was placed at the origin, so this sum is just pos. Changing that reset changes
        // the final position.
        tmpFX.transform.position = pos + tmpFX.transform.position;
    }

    public GameObject StartSimpleChipFx(int index)
    {
        // An index past the list end throws. The copy is not destroyed here, so the prefab must
        // end its own lifetime.
        GameObject tmpFx = (GameObject)Instantiate(simpleChipParticleFX[index]);
        tmpFx.transform.position = new Vector3(0, 0, 0);
        tmpFx.SetActive(true);

        // Only direct children are activated, one level deep.
        for (int i = 0; i < tmpFx.transform.childCount; i++)
            tmpFx.transform.GetChild(i).gameObject.SetActive(true);

        return tmpFx;
    }

    public void StartSimpleBombPFX(Vector3 pos, int index)
    {
        GameObject tmpFX = StartSimpleBombFX(index);
        tmpFX.transform.position = pos + tmpFX.transform.position;
    }

    /// <summary>
    /// Same steps as StartSimpleChipFx, using the bomb list.
    /// </summary>
    private GameObject StartSimpleBombFX(int index)
    {
        GameObject tmpFx = (GameObject)Instantiate(simpleBombParticleFX[index]);
        tmpFx.transform.position = new Vector3(0, 0, 0);
        tmpFx.SetActive(true);

        for (int i = 0; i < tmpFx.transform.childCount; i++)
            tmpFx.transform.GetChild(i).gameObject.SetActive(true);

        return tmpFx;
    }

    public void StartHorVertPFX(Vector3 pos, int index)
    {
        GameObject tmpFX = StartHorVertFX(index);
        tmpFX.transform.position = pos + tmpFX.transform.position;
    }

    private GameObject StartHorVertFX(int index)
    {
        GameObject tmpFx = (GameObject)Instantiate(horVertParticleFX[index]);
        tmpFx.transform.position = new Vector3(0, 0, 0);
        tmpFx.SetActive(true);

        for (int i = 0; i < tmpFx.transform.childCount; i++)
            tmpFx.transform.GetChild(i).gameObject.SetActive(true);

        return tmpFx;
    }

    public void ColorBombPFX(Vector3 pos, int index)
    {
        GameObject tmpFX = StartColorBombFX(index);
        tmpFX.transform.position = pos + tmpFX.transform.position;
    }

    private GameObject StartColorBombFX(int index)
    {
        GameObject tmpFx = (GameObject)Instantiate(colorBombParticleFX[index]);
        tmpFx.transform.position = new Vector3(0, 0, 0);
        tmpFx.SetActive(true);

        for (int i = 0; i < tmpFx.transform.childCount; i++)
            tmpFx.transform.GetChild(i).gameObject.SetActive(true);

        return tmpFx;
    }
}
