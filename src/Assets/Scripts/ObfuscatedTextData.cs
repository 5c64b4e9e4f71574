/*
 * One block's real text, a noise string and per-character reveal thresholds of the same length,
 * and its rune.
 */
using UnityEngine;

[System.Serializable]
public class ObfuscatedTextData
{
    [TextArea(1, 5)]
    public string original;

    public string noiseString;
    public float[] revealThresholds;

    // Какая руна соответствует этому тексту
    public RuneType rune;

    /// <summary>
    /// Not serialized, so transfer state is kept only at runtime.
    /// </summary>
    [System.NonSerialized]
    public bool transferred = false;
}
