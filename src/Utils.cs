using System;
using System.Collections;
using UnityEngine;

public static class Utils
{
	/// <summary>
	/// Waits until the condition holds, then lets the board settle for delay seconds; if the
	/// condition no longer holds after the delay it waits again.
	/// </summary>
	public static IEnumerator WaitFor (Func<bool> condition, float delay)
	{
		while (true) {
			while (!condition ())
				yield return 0;
			yield return new WaitForSeconds (delay);
			if (condition ())
				yield break;
		}
	}
}
