/*
 * On Start, gives this object's SpriteRenderer one sprite picked uniformly from the array, then
 * removes only this component.
 */
using UnityEngine;
using Luscious.Data;
using System;
using UnityEngine.UI;

public class RandomSprite : MonoBehaviour {
    public Sprite[] sprites;

    void Start()
    {

        int index = UnityEngine.Random.Range(0, sprites.Length);

        GetComponent<SpriteRenderer>().sprite = sprites[index];

        Destroy(this);
    }
}
