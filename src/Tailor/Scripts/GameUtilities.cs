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
        int num = level * (level + 1) / 2;
        if (level < 3)
        {
            num++;
        }
        return num;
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
            int num = Random.Range(1, elements.Length);
            T result = elements[num];
            elements[num] = elements[0];
            elements[0] = result;
            return result;
        }
        return default(T);
    }
}
