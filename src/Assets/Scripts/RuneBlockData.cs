/*
 * Serializable pair of block text and a rune sprite.
 */
using UnityEngine;

[System.Serializable]
public class RuneBlockData
{
    public string blockText;
    public Sprite runeSprite;
}
