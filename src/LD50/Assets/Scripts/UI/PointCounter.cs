/*
 * Animates a score text toward a target value. It counts up with SmoothDamp, tints the text by the
 * current speed, and plays a coin sound whenever the shown whole number rises.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class PointCounter : MonoBehaviour 
{
    private Text displayText;

    [SerializeField]
    private float maxSpeed = 10f;

    [SerializeField]
    private float adjustTime = 1f;

    private float velocity;

    private int points;

    private float displayedPoints;

    private bool adjustingPoints;

    private int lastDisplayPoint;

    [SerializeField]
    private Gradient fontColor;

    public AudioSource sfxSource;

    public AudioClip[] coinClips;

    public void SetPoints(int points)
    {
        this.points = points;
        this.adjustingPoints = true;
    }

    private void Start()
    {
        displayText = GetComponent<Text>();
        displayedPoints = points - 0.01f;
    }

    private void Update() 
    {
        if (adjustingPoints)
        {
            // Only counting up is animated; a lower target, such as a reset, is shown at once.
            if (points < displayedPoints)
            {
                displayedPoints = points;
            }

            displayedPoints = Mathf.SmoothDamp(displayedPoints, points, ref velocity, adjustTime, maxSpeed, Time.deltaTime);
            displayText.text = displayedPoints.ToString("0");
            // Speed as a fraction of the maximum picks the colour: a velocity of 5 with maxSpeed
            // 10 evaluates the gradient at 0.5.
            displayText.color = fontColor.Evaluate(Mathf.Abs(velocity) / maxSpeed);

            if (Mathf.Abs(displayedPoints - points) < 0.1f) 
            {
                adjustingPoints = false;
                displayText.color = fontColor.Evaluate(0);
            }

            if (Mathf.Round(displayedPoints) > lastDisplayPoint)
            {
                // The chosen clip is swapped into slot 0, which the next pick skips, so the same
                // coin sound never plays twice in a row.
                int index = Random.Range(1, coinClips.Length);
                AudioClip randomCoin = coinClips[index];
                coinClips[index] = coinClips[0];
                coinClips[0] = randomCoin;
                sfxSource.PlayOneShot(randomCoin);

                lastDisplayPoint = Mathf.RoundToInt(displayedPoints);
            }
        }
    }
}
