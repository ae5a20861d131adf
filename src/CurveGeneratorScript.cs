/*
 * Fills output with an AnimationCurve whose key i sits at the time when a cosine ease-in, blended
 * with a straight line by linearization, reaches i. Each time is found by bisection over
 * 0..totalTime, and the ends are fixed at (0, 0) and (totalTime, keyAmount).
 */
using UnityEngine;

public class CurveGeneratorScript : MonoBehaviour
{
    [Range(0f, 1f)]
    public float linearization;
    public AnimationCurve output;
    public float totalTime = 0.9f;
    public int keyAmount = 10;
    private float tolerance = 0.00001f;

    public void Generate()
    {
        output = new AnimationCurve();
        output.AddKey(0, 0);
        for (int i = 1; i < keyAmount; i++)
        {
            output.AddKey(StartSearch(i), i);
        }
        output.AddKey(totalTime, keyAmount);
    }

    private float StartSearch(float y)
    {
        return Search(0, totalTime, y);
    }

    private float Search(float left, float right, float y)
    {
        var middle = (right + left) / 2;
        var middleValue = GetValue(middle);

        if (Mathf.Abs(middleValue - y) <= tolerance)
        {
            Debug.Log(middle);
            return middle;
        }
        else if (middleValue >= y)
        {
            return Search(left, middle, y);
        }
        else
        {
            return Search(middle, right, y);
        }
    }

    private float GetValue(float x)
    {
        // Rises from 0 at x = 0 to keyAmount at totalTime. With keyAmount 10, totalTime 0.9,
        // linearization 0 and x 0.45 it gives 10 − 10·cos(π/4) ≈ 2.93.
        return (-keyAmount * Mathf.Cos(x / totalTime * Mathf.PI / 2) + keyAmount) * (1 - linearization) + linearization * (keyAmount / totalTime * x);
    }
}
