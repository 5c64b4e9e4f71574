/*
 * Builds and renders the noise that hides a text: each character gets a random noise character and
 * a reveal threshold, and rendering shows the real character once clarity reaches its threshold.
 * Thresholds are the values 1/len through 1 placed in shuffled positions, so each rise in clarity
 * reveals a proportional share of characters.
 */
using System.Text;
using UnityEngine;

public static class TextObfuscator
{
    private static readonly char[] noiseChars = { '?', '!', '*', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'X', 'N', 'S', 'Z' };

    public static void GenerateNoiseData(ObfuscatedTextData data)
    {
        if (string.IsNullOrEmpty(data.original))
        {
            data.noiseString = "";
            data.revealThresholds = new float[0];
            return;
        }

        int len = data.original.Length;
        StringBuilder sb = new StringBuilder(len);
        for (int i = 0; i < len; i++)
            sb.Append(noiseChars[Random.Range(0, noiseChars.Length)]);
        data.noiseString = sb.ToString();

        var indices = new System.Collections.Generic.List<int>(len);
        for (int i = 0; i < len; i++) indices.Add(i);
        Shuffle(indices);

        data.revealThresholds = new float[len];
        for (int k = 0; k < len; k++)
        {
            int origIndex = indices[k];
            // With length 4 the thresholds 0.25, 0.5, 0.75 and 1 land in random positions; clarity
            // 0.5 shows two characters and 1 shows all.
            data.revealThresholds[origIndex] = (float)(k + 1) / len;
        }
    }

    public static string GetDisplayedString(ObfuscatedTextData data, float clarity)
    {
        // If any part is missing the result is an empty string.
        if (data.original == null || data.noiseString == null || data.revealThresholds == null)
            return "";

        StringBuilder sb = new StringBuilder(data.original.Length);
        for (int i = 0; i < data.original.Length; i++)
        {
            // Relies on noiseString and revealThresholds having the same length as original.
            if (clarity >= data.revealThresholds[i])
                sb.Append(data.original[i]);
            else
                sb.Append(data.noiseString[i]);
        }
        return sb.ToString();
    }

    private static void Shuffle<T>(System.Collections.Generic.List<T> list)
    {
        // Fisher–Yates shuffle; integer Random.Range excludes its upper bound, so j lies in 0..i.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
