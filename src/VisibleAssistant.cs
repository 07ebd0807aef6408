/*
 * Gathers the RectTransforms of the LevelButtons under the listed stages once, in Awake. Each
 * frame it turns each button on when all its world corners lie within x -4 to 4 and y -6 to 6, and
 * off otherwise. The debug rays drawn each frame mark the corners of those bounds in the scene
 * view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VisibleAssistant : MonoBehaviour {
    public List<GameObject> stagesList = new List<GameObject>();
    List<RectTransform> levelsList = new List<RectTransform>();
    void Awake()
    {
        // The list is built once here, so stages or buttons added later are not tracked.
        levelsList = AssignLevelCmponents(stagesList);
    }
    void Update()
    {
        CheckLevelButtonVisibility();
    }



    void CheckLevelButtonVisibility()
    {
        for (int i = 0; i < levelsList.Count; i++)
        {
            var corners = new Vector3[4];
            levelsList[i].GetWorldCorners(corners);
            float maxY = Mathf.Max(corners.Select(c => c.y).ToArray());
            float minY = Mathf.Min(corners.Select(c => c.y).ToArray());
            float maxX = Mathf.Max(corners.Select(c => c.x).ToArray());
            float minX = Mathf.Min(corners.Select(c => c.x).ToArray());

            Debug.DrawRay(new Vector3(4f, -6, 90), Vector3.up *1, Color.grey);

            Debug.DrawRay(new Vector3(-4f, 6, 90), Vector3.right *1, Color.green);

            Debug.DrawRay(new Vector3(4f, 6, 90), Vector3.down * 1, Color.red);

            Debug.DrawRay(new Vector3(-4f, -6, 90), Vector3.left *1, Color.yellow);

            // Example: a button whose corner reaches x 4.2 is turned off even if most of it lies
            // inside the bounds.
            if (maxY > 6 | minY < -6 | (maxX > 4f | minX < -4f))
            {
                    levelsList[i].gameObject.SetActive(false);
                
            }
            else
            {
                    levelsList[i].gameObject.SetActive(true);
            }
        }

    }
    
    public List<RectTransform> AssignLevelCmponents(List<GameObject> levelObjects)
    {
        List<RectTransform> levelObjectTransforms = new List<RectTransform>();

        for (int stagecounter = 0; stagecounter < levelObjects.Count;stagecounter++)
        {
            // Without includeInactive, buttons that are inactive at Awake are skipped and are
            // never tracked or turned on.
            LevelButton[] children = levelObjects[stagecounter].GetComponentsInChildren<LevelButton>();

            for (int levelcounter=0;levelcounter < children.Length;levelcounter++)
            {
                levelObjectTransforms.Add(children[levelcounter].transform.GetComponent<RectTransform>());
            }
           
        }
        return levelObjectTransforms;
    }

}
