using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Keeps the health between 0 and 100, starting at 50, and tells OnStageChange whenever a change
/// moves the grade read from it.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public int health = 50;

    public UnityEvent<ScoreStages> OnStageChange = new UnityEvent<ScoreStages>();

    public ScoreStages currentStage
    {
        get
        {
            if (health == 0) return ScoreStages.LOST;
            if (health <= 20) return ScoreStages.ABYSMAL;
            if (health <= 40) return ScoreStages.BAD;
            if (health <= 60) return ScoreStages.OK;
            if (health <= 80) return ScoreStages.GREAT;
            return ScoreStages.PERFECT;
        }
    }

    public void AddHealth(int amount)
    {
        SetHealth(health + amount);
    }

    public void TakeAwayHealth(int amount)
    {
        SetHealth(health - amount);
    }

    private void SetHealth(int value)
    {
        ScoreStages previous = currentStage;
        health = System.Math.Clamp(value, 0, 100);

        if (currentStage != previous)
        {
            OnStageChange.Invoke(currentStage);
        }
    }
}
