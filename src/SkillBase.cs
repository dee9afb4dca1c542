/*
 * Holds a skill's charge count as a reactive property that is created in Start and clamped between
 * zero and maxStock; subclasses spend a charge through UseSkill.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(Player))]
public abstract class SkillBase : MonoBehaviour
{
    public ReactiveProperty<int> availableTimes;

    protected readonly int maxStock = 1;

    protected virtual void Start()
    {
        InitSkill();
    }

    void InitSkill()
    {
        availableTimes = new ReactiveProperty<int>(0);
    }

    public void IncrementAvailableTimes(int n)
    {
        // With maxStock 1, adding 2 to 0 gives 1, and a negative n cannot go below 0.
        availableTimes.Value = Mathf.Clamp(availableTimes.Value + n, 0, maxStock);
    }

    public void IncrementAvailableTimes()
    {
        IncrementAvailableTimes(1);
    }

    protected bool UseSkill()
    {
        if (availableTimes.Value < 1)
        {
            return false;
        }
        else
        {
            availableTimes.Value--;
            return  true;
        }
    }
}
