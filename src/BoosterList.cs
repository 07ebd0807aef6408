/*
 * On Awake, pairs each child with every target in its BoosterButton mode mask; each time the
 * object is enabled, it asks BoosterManager to fetch data for the current level.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class BoosterList : MonoBehaviour
{
	/// <summary>
	/// A child with several targets appears once per target.
	/// </summary>
	private List<KeyValuePair<FieldTarget, Transform>> pairs = new List<KeyValuePair<FieldTarget, Transform>>();

	private void Awake()
	{
		Initialize();
	}

	private void Initialize()
	{
		foreach (Transform t in transform)
		{
			// Every direct child must carry a BoosterButton.
			BoosterButton btn = t.GetComponent<BoosterButton>();

			foreach (FieldTarget target in btn.modeMask)
			{
				KeyValuePair<FieldTarget, Transform> pair = new KeyValuePair<FieldTarget, Transform>(target, t);
				pairs.Add(pair);
			}
		}
	}

	private void OnEnable()
	{
		Refresh();
	}

	private void Refresh()
	{
		BoosterManager.instance.FetchData(LevelProfile.main.level);
	}
}
