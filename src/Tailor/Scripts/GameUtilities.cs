/*
 * Static helpers: a triangular-number score per level, and an array extension that picks a random
 * element other than the one it returned last time.
 */
using UnityEngine;

public static class GameUtilities
{
    public static int CalculateScore(int level)
    {
        if (level < 0)
        {
            return 0;
        }
        level++;
        // For example, level 0 scores 2, level 1 scores 4 and level 2 scores 6.
        int score = level * (level + 1) / 2;
        if (level < 3)
        {
            score++;
        }
        return score;
    }

    public static T NonRepeatingRandomElement<T>(this T[] elements)
    {
        if (elements == null)
        {
            return default(T);
        }
        if (elements.Length == 1)
        {
            return elements[0];
        }
        if (elements.Length > 1)
        {
            // Index 0 holds the last pick and is never drawn. The swap moves the new pick there.
            int index = Random.Range(1, elements.Length);
            T element = elements[index];
            elements[index] = elements[0];
            elements[0] = element;
            return element;
        }
        return default(T);
    }
}
